/*
 * Keeps the close-up screens found under this object and shows at most one at a time, tracked in
 * nowupobj. Every Show overload funnels into the four-argument form, which closes the previous
 * screen before showing the new one; item selection and Session flags come in through SelectShow
 * and RemoveUpObj. Screens removed from the list can no longer be found by tag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// アップ画面の管理。子のアップ画面をタグ（オブジェクト名）で開閉する。
	/// 表示中のアップ画面は１つ
	/// </summary>
	public class UpScreenManager : MonoBehaviour
	{
		private BaseGameManager manager;
		private List<UpObj> upobjs = new List<UpObj>();
		/// <summary>表示中のアップ画面</summary>
		private UpObj nowupobj;

		/// <summary>アップ画面が表示中かどうか</summary>
		public bool IsUp
		{
			get { return nowupobj != null; }
		}

		/// <summary>Raycast処理中かどうか（trueの間アップ画面のタップは無視）</summary>
		public bool IsColl
		{
			get;
			set;
		}

		/// <summary>
		/// 初期化：子のアップ画面を集めて全て閉じる
		/// </summary>
		public void Init( BaseGameManager _manager )
		{
			manager = _manager;
			upobjs = GetComponentsInChildren<UpObj>( true ).ToList();
			// Everything starts hidden without firing close events, since nothing counts as shown
			// yet.
			upobjs.ForEach( upobj => upobj.IsActive = false );
		}

		/// <summary>
		/// アップ画面を表示
		/// </summary>
		public void Show( string upobjtag )
		{
			Show( true, upobjtag, true, false );
		}

		/// <summary>
		/// アップ画面を表示
		/// </summary>
		/// <param name="isclose">表示中のアップ画面の閉じた時のイベントを呼ぶかどうか</param>
		public void Show( bool isclose, string upobjtag )
		{
			Show( isclose, upobjtag, true, false );
		}

		/// <summary>
		/// アップ画面を表示。表示中のアップ画面をもう一度表示しても何もしない
		/// </summary>
		/// <param name="isclose">表示中のアップ画面の閉じた時のイベントを呼ぶかどうか</param>
		/// <param name="upobjtag">アップ画面のタグ</param>
		/// <param name="isevent">表示時のイベントを呼ぶかどうか</param>
		/// <param name="isselect">アイテムを選択中にするかどうか</param>
		public void Show( bool isclose, string upobjtag, bool isevent, bool isselect )
		{
			UpObj upobj = GetUpObj( upobjtag );
			if( upobj == null )
			{
				return;
			}
			// Selection happens before the same-screen check, so tapping the item whose close-up
			// is already shown still selects it.
			if( isselect && manager.GetItem != null )
			{
				manager.GetItem.ItemSelect( upobjtag );
			}
			// Re-showing the current screen fires neither close nor show events.
			if( upobj == nowupobj )
			{
				return;
			}

			UpObj before = nowupobj;
			// nowupobj changes before the old screen's close event runs, so its handlers see the
			// new screen as current and IsUp stays true.
			nowupobj = upobj;
			if( before != null )
			{
				before.Close( isclose );
			}
			upobj.Show( isevent );
		}

		/// <summary>
		/// 表示時のイベントを呼ばずに表示
		/// </summary>
		public void NoEventShow( string upobjtag )
		{
			Show( true, upobjtag, false, false );
		}

		/// <summary>
		/// アイテムのアップ画面を表示して選択中にする
		/// </summary>
		public void SelectShow( string itemtag )
		{
			Show( true, itemtag, true, true );
		}

		/// <summary>
		/// 表示中のアップ画面を閉じる
		/// </summary>
		public void Close()
		{
			AllClose( true );
		}

		/// <summary>
		/// アップ画面を全て閉じる
		/// </summary>
		/// <param name="isclose">閉じた時のイベントを呼ぶかどうか</param>
		public void AllClose( bool isclose = true )
		{
			// Cleared first so close handlers see IsUp false; every screen is hidden, but only the
			// one that was shown gets Close and its event.
			UpObj before = nowupobj;
			nowupobj = null;
			upobjs.ForEach( upobj => upobj.IsActive = false );
			if( before != null )
			{
				before.Close( isclose );
			}
		}

		/// <summary>
		/// アップ画面を外す（表示中なら閉じる。以後表示できない）。ただし持ったままのアイテムの画面は、アイテム欄からまた表示できるように残す
		/// </summary>
		public void RemoveUpObj( params string[] upobjtags )
		{
			foreach( string upobjtag in upobjtags )
			{
				UpObj upobj = GetUpObj( upobjtag );
				if( upobj == null )
				{
					continue;
				}
				if( upobj == nowupobj )
				{
					Close();
				}
				// A tag whose Session flag is true (a held item, set by ItemManager.ItemGet) stays
				// in the list; any other is dropped for good.
				if( !Session.GetBoolean( upobjtag ) )
				{
					upobjs.Remove( upobj );
				}
			}
		}

		public UpObj GetUpObj( string upobjtag )
		{
			// First screen whose GameObject name equals the tag; a miss logs a warning and returns
			// null, which every caller here checks.
			UpObj upobj = upobjs.Where( obj => obj.Tag == upobjtag ).FirstOrDefault();
			if( upobj == null )
			{
				Debug.LogWarningFormat( "{0}はありません！！", upobjtag );
			}
			return upobj;
		}

		public UpObjEvent GetUpObjEvent( string upobjtag, string eventtag )
		{
			UpObj upobj = GetUpObj( upobjtag );
			return upobj != null ? upobj.GetUpObjEvent( eventtag ) : null;
		}

		/// <summary>
		/// アップ画面（eventtag が空ならアップ画面自身、あればそのイベントオブジェクト）のコンポーネント取得
		/// </summary>
		public T GetUpObjComponent<T>( string upobjtag, string eventtag = "" ) where T : Component
		{
			if( string.IsNullOrEmpty( eventtag ) )
			{
				UpObj upobj = GetUpObj( upobjtag );
				return upobj != null ? upobj.GetObjComponent<T>() : null;
			}
			UpObjEvent upobjevent = GetUpObjEvent( upobjtag, eventtag );
			return upobjevent != null ? upobjevent.GetObjComponent<T>() : null;
		}
	}
}
