/*
 * Controls the background effects. The door fire object follows the IsDoorFire flag, and Init
 * turns the fire off and starts each cloud within the cloud range, then yields once so it can run
 * as a coroutine step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 背景エフェクトの管理
/// </summary>
public class BgEffectManager : MonoBehaviour
{
	/// <summary>空の門の脱出ドアの炎</summary>
	[SerializeField]
	private GameObject doorfire;

	private bool isdoorfire;

	/// <summary>流れる雲</summary>
	[SerializeField]
	private List<EffectCloud> clouds = new List<EffectCloud>();

	/// <summary>雲の流れる範囲</summary>
	[SerializeField]
	private Rect cloudrange;

	/// <summary>
	/// 脱出ドアの炎（点いている間ドアが開く）
	/// </summary>
	public bool IsDoorFire
	{
		get { return isdoorfire; }
		set
		{
			isdoorfire = value;
			// The flag is stored even when no fire object is set, so the getter still reports what
			// was last assigned.
			if( doorfire != null )
			{
				doorfire.SetActive( value );
			}
		}
	}

	/// <summary>
	/// 初期化：ドアの炎は消えた状態から、雲は流し始める
	/// </summary>
	public IEnumerator Init( BaseGameManager manager = null )
	{
		IsDoorFire = false;
		clouds.ForEach( cloud => cloud.Init( transform, cloudrange, null ) );
		yield return null;
	}
}
