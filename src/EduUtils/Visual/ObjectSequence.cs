using UnityEngine;

namespace EduUtils.Visual
{
	/// <summary>
	/// Shows one of its child objects at a time: child 0 when it wakes, or a random one at Start
	/// when startRandom is set, unless a child was chosen before.
	/// </summary>
	public class ObjectSequence : MonoBehaviour
	{
		public delegate void CurrentChildChangedDelegate(ObjectSequence sequence, uint index);

		public event CurrentChildChangedDelegate CurrentChildChanged;

		public bool startRandom;

		uint currentIndex;
		bool chosen;

		/// <summary>
		/// The child objects, in order.
		/// </summary>
		public GameObject[] children
		{
			get
			{
				GameObject[] all = new GameObject[transform.childCount];
				for (int i = 0; i < all.Length; i++)
					all[i] = transform.GetChild(i).gameObject;
				return all;
			}
		}

		public uint CurrentChildIndex
		{
			get { return currentIndex; }
		}

		public GameObject CurrentChild
		{
			get { return currentIndex < transform.childCount ? transform.GetChild((int)currentIndex).gameObject : null; }
		}

		void Awake()
		{
			if (!chosen)
				show(0);
		}

		void Start()
		{
			if (startRandom && !chosen)
				setCurrentChildIndex(Random.Range(0, transform.childCount));
		}

		/// <summary>
		/// Shows that child alone and raises CurrentChildChanged.
		/// </summary>
		public void setCurrentChildIndex(int index)
		{
			chosen = true;
			show(index);
			if (CurrentChildChanged != null)
				CurrentChildChanged(this, currentIndex);
		}

		void show(int index)
		{
			currentIndex = (uint)index;
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.SetActive(i == index);
		}
	}
}
