/*
 * Init finds the background and close-up camera components among the children, inactive ones
 * included; the properties stay null until it runs.
 */
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// 背景カメラとアップ画面カメラ
	/// </summary>
	public class CameraController : MonoBehaviour
	{
		public BgCamera GetBgCamera
		{
			get;
			private set;
		}

		public UpCamera GetUpCamera
		{
			get;
			private set;
		}

		public void Init()
		{
			GetBgCamera = GetComponentInChildren<BgCamera>( true );
			GetUpCamera = GetComponentInChildren<UpCamera>( true );
		}
	}
}
