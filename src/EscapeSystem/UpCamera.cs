/*
 * Exposes the close-up camera and turns it on or off through its enabled flag.
 */
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// アップ画面カメラ
	/// </summary>
	public class UpCamera : MonoBehaviour
	{
		public Camera GetCamera
		{
			// Looked up on each access, not cached.
			get { return GetComponent<Camera>(); }
		}

		/// <summary>カメラが有効か（無効の間アップ画面はタップを受け付けない）</summary>
		public bool IsActive
		{
			get { return GetCamera.enabled; }
			set { GetCamera.enabled = value; }
		}
	}
}
