/*
 * Tracks held items in a list whose order is the item bar's order, keeps a Session flag per item
 * tag that is true while the item is held, and remembers one selected tag. Every change ends in
 * ItemBarUpdate, which sends the image names and the selected index to the toolbar; ItemGet also
 * notifies the callback given to Init.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// 所持アイテムの管理。アイテムのタグ（アップ画面のタグ）で Session に所持フラグを立てる
	/// </summary>
	public class ItemManager : MonoBehaviour
	{
		/// <summary>
		/// アイテムを手に入れた時のイベント
		/// </summary>
		public delegate void ItemUpEvent( string itemuptag );

		private class Item
		{
			/// <summary>アイテム画像名</summary>
			public string texname;
			/// <summary>アイテムのタグ</summary>
			public string itemtag;
		}

		private BaseGameManager manager;
		private ItemUpEvent itemupevent;
		private List<Item> items = new List<Item>();
		/// <summary>選択中のアイテムのタグ</summary>
		private string selecttag;
		/// <summary>アイテムのタップを受け付けるかどうか</summary>
		private bool iscoll = true;

		public void Init( BaseGameManager _manager, ItemUpEvent _itemupevent )
		{
			manager = _manager;
			itemupevent = _itemupevent;
			// Items got before Init were not drawn, since ItemBarUpdate returns early without a
			// manager; this draws them.
			ItemBarUpdate();
		}

		/// <summary>
		/// アイテム入手
		/// </summary>
		/// <param name="texname">アイテム画像名</param>
		/// <param name="itemtag">アイテムのタグ（アップ画面のタグ）</param>
		/// <param name="isselect">選択中にするかどうか</param>
		public void ItemGet( string texname, string itemtag, bool isselect = true )
		{
			// Getting a tag already held keeps its bar slot and only changes its image, so no
			// duplicate appears.
			Item item = items.Where( i => i.itemtag == itemtag ).FirstOrDefault();
			if( item == null )
			{
				items.Add( new Item { texname = texname, itemtag = itemtag } );
			}
			else
			{
				item.texname = texname;
			}
			// This is the flag UpScreenManager.RemoveUpObj checks to keep a held item's close-up.
			Session.SetBoolean( itemtag, true );
			if( isselect )
			{
				selecttag = itemtag;
			}
			ItemBarUpdate();
			// Called after the bar is redrawn, so the handler sees the new state.
			if( itemupevent != null )
			{
				itemupevent( itemtag );
			}
		}

		/// <summary>
		/// アイテムを使い切る
		/// </summary>
		public void ItemUsed( params string[] itemtags )
		{
			foreach( string itemtag in itemtags )
			{
				// Removes every entry with this tag and clears its flag; a tag not held only has
				// its flag set false.
				items.RemoveAll( i => i.itemtag == itemtag );
				Session.SetBoolean( itemtag, false );
				if( selecttag == itemtag )
				{
					selecttag = null;
				}
			}
			ItemBarUpdate();
		}

		/// <summary>
		/// アイテムを使ったが持ったまま枠に戻す（選択を外す）
		/// </summary>
		public void ItemUsedToFrame( string itemtag )
		{
			// The item stays in the list and its flag stays true; only the selection goes.
			if( selecttag == itemtag )
			{
				selecttag = null;
			}
			ItemBarUpdate();
		}

		/// <summary>
		/// アイテム画像の変更
		/// </summary>
		public void ItemTexChange( string texname, string itemtag )
		{
			Item item = items.Where( i => i.itemtag == itemtag ).FirstOrDefault();
			if( item != null )
			{
				item.texname = texname;
			}
			ItemBarUpdate();
		}

		/// <summary>
		/// アイテムのタップを受け付けるかどうか
		/// </summary>
		public void IsItemColl( bool iscoll )
		{
			this.iscoll = iscoll;
		}

		/// <summary>
		/// 選択中にする
		/// </summary>
		public void ItemSelect( string itemtag )
		{
			// Tags not held are ignored and the selection is left as it was.
			if( items.Any( i => i.itemtag == itemtag ) )
			{
				selecttag = itemtag;
				ItemBarUpdate();
			}
		}

		/// <summary>
		/// アイテム欄の index 番目がタップされた時：そのアイテムを選択してアップ表示
		/// </summary>
		public void OnItem( int index )
		{
			if( !iscoll || index < 0 || index >= items.Count )
			{
				return;
			}
			manager.GetUpScreen.SelectShow( items[ index ].itemtag );
		}

		/// <summary>
		/// ツールバーのアイテム欄を更新
		/// </summary>
		void ItemBarUpdate()
		{
			if( manager == null || manager.GetUIManager == null )
			{
				return;
			}
			// FindIndex gives -1 when nothing is selected; for example, items A, B, C with B
			// selected send index 1.
			manager.GetUIManager.ToolBar.ItemBarUpdate( items.Select( i => i.texname ).ToList(), items.FindIndex( i => i.itemtag == selecttag ) );
		}
	}
}
