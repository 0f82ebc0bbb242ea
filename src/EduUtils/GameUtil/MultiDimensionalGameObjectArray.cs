using UnityEngine;

namespace EduUtils.GameUtil
{
	/// <summary>
	/// One row of objects, so that an array of them gives the inspector a two-dimensional list.
	/// </summary>
	[System.Serializable]
	public class MultiDimensionalGameObjectArray
	{
		public GameObject[] elements;

		public GameObject this[int i]
		{
			get { return elements[i]; }
			set { elements[i] = value; }
		}
	}
}
