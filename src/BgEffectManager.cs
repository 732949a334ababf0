using System.Collections;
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

	/// <summary>
	/// 脱出ドアの炎（点いている間ドアが開く）
	/// </summary>
	public bool IsDoorFire
	{
		get { return isdoorfire; }
		set
		{
			isdoorfire = value;
			if( doorfire != null )
			{
				doorfire.SetActive( value );
			}
		}
	}

	/// <summary>
	/// 初期化：ドアの炎は消えた状態から
	/// </summary>
	public IEnumerator Init( BaseGameManager manager = null )
	{
		IsDoorFire = false;
		yield return null;
	}
}
