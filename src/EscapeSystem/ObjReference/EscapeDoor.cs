/*
 * A door that, when opened, may play its opening animation to the end and then asks the UI manager
 * to show stage clear.
 */
using System.Collections;
using UnityEngine;
using EscapeSystem.ObjReferenceInterface;

namespace EscapeSystem.ObjReference
{
	/// <summary>
	/// 脱出ドア。開いたらステージクリア画面へ
	/// </summary>
	public class EscapeDoor : ReferenceEvent, IReference
	{
		BaseGameManager manager;

		public void Init( BaseGameManager _manager )
		{
			manager = _manager;
		}

		/// <summary>
		/// ドアを開く
		/// </summary>
		/// <param name="isfirst">初回ならドアが開くアニメーションを再生</param>
		public void Open( bool isfirst )
		{
			StartCoroutine( IOpen( isfirst ) );
		}

		IEnumerator IOpen( bool isfirst )
		{
			Animator anima = GetComponent<Animator>();
			// Without the first-time flag or an Animator the coroutine never yields, so StageClear
			// runs inside the Open call itself.
			if( isfirst && anima != null )
			{
				anima.Play( "開く" );
				yield return new WaitWhile( () => anima.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1f );
			}
			manager.GetUIManager.StageClear();
		}
	}
}
