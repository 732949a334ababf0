/*
 * Keeps a 3x3 sliding puzzle in which the list position is the grid slot: slot n is row n / 3,
 * column n % 3, and each piece's layer mirrors its slot. Init gathers the child pieces, scrambles
 * them with fixed swaps and numbers the slots. A tap moves a piece beside the empty one by tween.
 * The tween's end swaps the two list entries and tests whether every piece's Index equals its
 * slot, calling the Init callback when it does.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Puzzle {
	
	public class PuzzleBoard : MonoBehaviour {
		
		// Index0のピースのColEndイベント
		OnEvent onevent;
		// ピースリスト
		List<PuzzlePiece> pieces;
		// 入れ替えindex情報リスト
		List<List<int>> changeindexs;
		
		public PuzzleBoard() {
			this.pieces = new List<PuzzlePiece> ();
			// ランダムに並び変える情報リスト(初期化時配列の順番が代わる)
			this.changeindexs = new List<List<int>>{
				new List<int>{ 2, 8, 6, 1, 0, 3, 4, 5 },
				new List<int>{ 0, 3, 5, 4, 8, 1, 2, 6 }
			};
		}

		/// <summary>
		/// イベントと、子の初期化
		/// 子をランダムに並び代える
		/// </summary>
		/// <param name="callback">OnEvent</param>
		public void Init (OnEvent callback) {
			this.onevent = callback;
			var children = transform.GetAllChildren<PuzzlePiece> (true);
			children.ForEach (temp => {
				temp.SetFinish (PieceTweenFinish);
				this.pieces.Add (temp);
			});
			RandomSort (100);
			// Numbering after the scramble makes each layer the slot its piece now holds.
			for (int ppnt = 0; ppnt < this.pieces.Count; ppnt++) {
				this.pieces [ppnt].layer = ppnt;
			}
		}

		/// <summary>
		/// 子ピースがタップされた時
		/// </summary>
		public void OnPiece (PuzzlePiece tappiece)
		{
			if (!PieceEvaluation (tappiece)) {
				return;
			}
			// All pieces stay untouchable until PieceTweenFinish, so only one piece moves at a
			// time.
			PieceCollActive (false);
			PuzzlePiece emptypiece = pieces.Where (piece => piece.IsEmpty).FirstOrDefault ();
			if (emptypiece != null) {
				Vector3 emptypiecepos = emptypiece.LocalPos;
				AudioController.Play ("st_01_17_23_25_くち_puzle_lever動く");
				tappiece.Play (emptypiecepos);
			}
		}

		/// <summary>
		/// 可変など許可判断
		/// </summary>
		bool PieceEvaluation (PuzzlePiece tappiece)
		{
			int myindex = tappiece.layer;
			int endindex = pieces.Count - 1;
			int left = myindex - 1;
			int right = myindex + 1;
			int up = myindex - 3;
			int down = myindex + 3;
			// Each slot checks only its real grid neighbours, so row edges do not wrap; for
			// example, slot 3 has no left, because 2 ends the row above.
			if (myindex == 0) {
				return pieces[right].IsEmpty
					| pieces[down].IsEmpty;
			} else if (myindex == 1) {
				return pieces[left].IsEmpty
					| pieces[right].IsEmpty 
					| pieces[down].IsEmpty;
			} else if (myindex == 2) {
				return pieces[left].IsEmpty 
					| pieces[down].IsEmpty;
			} else if (myindex == 3) {
				return pieces[up].IsEmpty 
					| pieces[right].IsEmpty 
					| pieces[down].IsEmpty;
			} else if (myindex == 4) {
				return pieces[up].IsEmpty 
					| pieces[left].IsEmpty 
					| pieces[right].IsEmpty 
					| pieces[down].IsEmpty;
			} else if (myindex == 5) {
				return pieces[up].IsEmpty 
					| pieces[left].IsEmpty 
					| pieces[down].IsEmpty;
			} else if (myindex == 6) {
				return pieces[up].IsEmpty 
					| pieces[right].IsEmpty;
			} else if (myindex == 7) {
				return pieces[up].IsEmpty 
					| pieces[left].IsEmpty 
					| pieces[right].IsEmpty;
			} else if (myindex == 8) { 
				return pieces[up].IsEmpty 
					| pieces[left].IsEmpty;
			}
			// A layer outside 0 to 8 is never movable.
			return false;
		}

		/// <summary>
		/// PieceTween終了イベント
		/// </summary>
		void PieceTweenFinish (PuzzlePiece finishpiece)
		{
			PuzzlePiece emptypiece = pieces.Where (piece => piece.IsEmpty).FirstOrDefault ();
			if(emptypiece != null){
				// The moved piece takes the empty piece's position, and the empty piece takes the
				// moved piece's InitPos.
				finishpiece.Reset(emptypiece.LocalPos);
				emptypiece.LocalPos = finishpiece.InitPos;
				int myindex = finishpiece.layer;
				int empindex = emptypiece.layer;
				// Swaps list entries and layers. For example, a tapped slot 4 with the empty piece
				// at slot 1 leaves the moved piece at index 1 with layer 1, and the empty piece at
				// index 4 with layer 4.
				var mypiece = pieces [myindex];
				var empty = pieces [myindex].layer;
				pieces [myindex].layer = pieces [empindex].layer;
				pieces [myindex] = pieces [empindex];
				pieces [empindex].layer = empty;
				pieces [empindex] = mypiece;
			}
			bool iscompleate = true;
			for (int ppnt = 0; ppnt < pieces.Count; ppnt++) {
				iscompleate &= pieces[ppnt].Index == ppnt;
			}

			// Collision comes back only while the board is unsolved; a solved board stays
			// untouchable.
			if (!iscompleate) {
				PieceCollActive (true);
				return;
			}
			if (onevent != null) {
				// 完成
				onevent ();
			}
		}

		/// <summary>
		/// ピースの当たり判定のアクティブ切り替え
		/// </summary>
		void PieceCollActive (bool isactive)
		{
			pieces.ForEach (piece => {
				piece.IsColl = isactive;
			});
		}
		
		/// <summary>
		/// ピースのアルファ切り替え
		/// </summary>
		public void TweenAlphaStart (EventDelegate.Callback callback)
		{
			// Only the piece with Index 0 gets the callback, so it fires once for the whole fade.
			var el0 = pieces.Where (piece => piece.Index == 0).FirstOrDefault ();
			if (el0 != null) {
				el0.GetTweenColor.SetOnFinished (callback);
			}
			pieces.ForEach (piece => {
				piece.GetTweenColor.Play ();
			});
		}

		/// <summary>
		/// 子の並び順をランダムに入れ替え配置する
		/// </summary>
		void RandomSort (int count)
		{
			int length = changeindexs [0].Count;
			for (int ppnt = 0; ppnt < length; ppnt++) {
				int index = changeindexs [0] [ppnt];
				int moveindex = changeindexs [1] [ppnt];
				PieceSwap (index, moveindex);
			}
		}

		/// <summary>
		/// ピースを入れ替える
		/// </summary>
		void PieceSwap (int index, int moveindex)
		{
			// Exchanges the positions, layers and list places of two slots. For example,
			// PieceSwap(2, 0) puts slot 2's piece at slot 0's position and slot 0's piece at slot
			// 2's.
			PuzzlePiece tempindexobj = pieces [index];
			Vector3 tempindexpos = pieces [index].LocalPos;
			int tempindexlayer = pieces [index].layer;
			pieces [index].LocalPos = pieces [moveindex].LocalPos;
			pieces [index].layer = pieces [moveindex].layer;
			pieces [index] = pieces [moveindex];
			pieces [moveindex].LocalPos = tempindexpos;
			pieces [moveindex].layer = tempindexlayer;
			pieces [moveindex] = tempindexobj;
		}
	}
}
