using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Events
{
	public enum KeyboardEventType
	{
		DOWN,
		PRESSED,
		UP
	}

	/// <summary>
	/// The one keyboard reader, on its own object: for each added key, and for each alias as the key
	/// it stands for, raises DOWN on press, PRESSED on each later frame it is held, UP on release.
	/// </summary>
	public class KeyboardEventSystem : MonoBehaviour
	{
		public delegate void KeyboardDelegate(KeyboardEventType type, KeyCode key);

		public event KeyboardDelegate KeyBoardEvent;

		static KeyboardEventSystem instance;

		List<KeyValuePair<KeyCode, KeyCode>> keys = new List<KeyValuePair<KeyCode, KeyCode>>();

		public static KeyboardEventSystem getInstance()
		{
			if (instance == null)
				instance = new GameObject("KeyboardEventSystem").AddComponent<KeyboardEventSystem>();
			return instance;
		}

		public void addKey(KeyCode key)
		{
			addMap(key, key);
		}

		/// <summary>
		/// The alias key raises the events of key.
		/// </summary>
		public void addMap(KeyCode alias, KeyCode key)
		{
			KeyValuePair<KeyCode, KeyCode> map = new KeyValuePair<KeyCode, KeyCode>(alias, key);
			if (!keys.Contains(map))
				keys.Add(map);
		}

		void Update()
		{
			for (int i = 0; i < keys.Count && KeyBoardEvent != null; i++)
			{
				KeyCode key = keys[i].Key, reported = keys[i].Value;
				if (Input.GetKeyDown(key))
					KeyBoardEvent(KeyboardEventType.DOWN, reported);
				else if (Input.GetKey(key))
					KeyBoardEvent(KeyboardEventType.PRESSED, reported);
				if (Input.GetKeyUp(key))
					KeyBoardEvent(KeyboardEventType.UP, reported);
			}
		}
	}
}
