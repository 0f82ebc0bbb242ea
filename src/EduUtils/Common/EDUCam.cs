using UnityEngine;

namespace EduUtils.Common
{
	/// <summary>
	/// Marks the scene's camera: Instance is the EDUCam of the scene, attachedCamera its Camera.
	/// </summary>
	public class EDUCam : MonoBehaviour
	{
		static EDUCam instance;

		public static EDUCam Instance
		{
			get
			{
				if (instance == null)
				{
					EDUCam[] cams = FindObjectsOfType<EDUCam>();
					instance = cams.Length > 0 ? cams[0] : null;
				}
				return instance;
			}
		}

		public Camera attachedCamera
		{
			get { return GetComponent<Camera>(); }
		}

		void Awake()
		{
			instance = this;
		}
	}
}
