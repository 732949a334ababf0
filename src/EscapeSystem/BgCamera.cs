/*
 * Wraps the background camera. ImageEffectSwitch flips the IsImageEffect flag, which starts false,
 * and GetCamera looks up the camera on each call.
 */
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// 背景カメラ（フィルター付き）
	/// </summary>
	public class BgCamera : MonoBehaviour
	{
		/// <summary>フィルターがオンかどうか</summary>
		public bool IsImageEffect
		{
			get;
			private set;
		}

		public Camera GetCamera
		{
			get { return GetComponent<Camera>(); }
		}

		/// <summary>
		/// フィルターの切り替え
		/// </summary>
		public void ImageEffectSwitch()
		{
			IsImageEffect = !IsImageEffect;
		}
	}
}
