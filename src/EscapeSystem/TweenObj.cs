/*
 * Groups one object's position and alpha tweens under a flags enum: a caller can attach a finish
 * callback to one of them, or play several at once by OR-ing types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
	public static class TweenObjExtention
	{
		[Flags]
		public enum TweenerType
		{
			Position = 1,
			Alpha = 2,
		}
	}

	/// <summary>
	/// オブジェクトについている Tween をまとめて扱う
	/// </summary>
	public class TweenObj
	{
		private Dictionary<TweenObjExtention.TweenerType, UITweener> tweeners = new Dictionary<TweenObjExtention.TweenerType, UITweener>();

		public TweenObj( GameObject obj )
		{
			// Both keys are stored even when the component is missing, so the indexer in
			// SetFinishEvent finds either single type and a null value just means skip.
			tweeners[ TweenObjExtention.TweenerType.Position ] = obj.GetComponent<TweenPosition>();
			tweeners[ TweenObjExtention.TweenerType.Alpha ] = obj.GetComponent<TweenAlpha>();
		}

		/// <summary>
		/// 指定した Tween の終了時のコールバック
		/// </summary>
		public void SetFinishEvent( TweenObjExtention.TweenerType type, EventDelegate.Callback callback )
		{
			if( tweeners[ type ] != null )
			{
				tweeners[ type ].SetOnFinished( callback );
			}
		}

		/// <summary>
		/// 指定した Tween（組み合わせ可）を再生
		/// </summary>
		/// <param name="isforward">順再生かどうか</param>
		public void Play( TweenObjExtention.TweenerType types, bool isforward )
		{
			foreach( var tweener in tweeners )
			{
				// Bit test: Position | Alpha is 3, which matches both keys (1 and 2); a missing
				// tween is skipped.
				if( ( types & tweener.Key ) != 0 && tweener.Value != null )
				{
					tweener.Value.Play( isforward );
				}
			}
		}
	}
}
