/*
 * Plays a serialized tween forward and, when it finishes, calls whichever callback was last set.
 */
using UnityEngine;

namespace EscapeSystem.StoneInput
{
	/// <summary>
	/// 背景の入力装置。正解後の演出（Tween）が終わったらコールバックを呼ぶ
	/// </summary>
	public class ObjStoneInput : MonoBehaviour
	{
		/// <summary>正解後の演出</summary>
		[SerializeField]
		private UITweener tweener;

		private MethodEvent finishevent;

		/// <summary>
		/// 演出終了時のコールバックをセット
		/// </summary>
		public void SetTweenFinishedEvent( MethodEvent callback )
		{
			finishevent = callback;
		}

		/// <summary>
		/// 演出開始
		/// </summary>
		public void EventStart()
		{
			tweener.SetOnFinished( () =>
			{
				// The field is read when the tween ends, so a callback set after EventStart still
				// runs.
				if( finishevent != null )
				{
					finishevent();
				}
			} );
			tweener.PlayForward();
		}
	}
}
