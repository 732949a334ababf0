/*
 * One tile of a sliding puzzle board: it knows its solved slot, whether it is the blank, and its
 * current slot, and tweens its local position to a target, reporting back through one callback.
 */
using UnityEngine;
using System;

namespace Puzzle {

	/// <summary>
	/// パズルのピース(盤の子)
	/// タップはシーンで PuzzleBoard.OnPiece に繋ぐ
	/// </summary>
	public class PuzzlePiece : MonoBehaviour {

		// 正解の位置(0~8)
		[SerializeField]
		int index;
		// 空きのピースかどうか
		[SerializeField]
		bool isempty;
		// 移動終了イベント
		Action<PuzzlePiece> onfinish;

		/// <summary>
		/// 今いる位置(0~8)
		/// </summary>
		public int layer;

		public int Index {
			get { return index; }
		}

		public bool IsEmpty {
			get { return isempty; }
		}

		public Vector3 LocalPos {
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		/// <summary>
		/// 移動を始めた位置
		/// </summary>
		public Vector3 InitPos {
			get;
			private set;
		}

		public bool IsColl {
			// Write-only: turns the Collider2D on or off, which decides whether taps reach this
			// piece.
			set { GetComponent<Collider2D> ().enabled = value; }
		}

		public TweenAlpha GetTweenColor {
			get { return GetComponent<TweenAlpha> (); }
		}

		/// <summary>
		/// 移動終了イベントのセット
		/// </summary>
		public void SetFinish (Action<PuzzlePiece> callback) {
			this.onfinish = callback;
		}

		/// <summary>
		/// 今の位置から target へ移動
		/// </summary>
		public void Play (Vector3 target) {
			// The start position is kept before the tween so InitPos holds where this move began.
			InitPos = LocalPos;
			TweenPosition tween = GetComponent<TweenPosition> ();
			tween.from = LocalPos;
			tween.to = target;
			tween.SetOnFinished (() => {
				if (onfinish != null) {
					onfinish (this);
				}
			});
			// Rewinding first lets the same tween replay from the new from value on every move.
			tween.ResetToBeginning ();
			tween.PlayForward ();
		}

		/// <summary>
		/// 移動後の位置にセット
		/// </summary>
		public void Reset (Vector3 pos) {
			LocalPos = pos;
		}
	}
}
