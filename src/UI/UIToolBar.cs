/*
 * Drives the stage tool bar: the left and right buttons step through the backgrounds of the
 * current location in the manager's BgObjManager, wrapping at either end, and each move or
 * location change reports the new background name through the callback set with SetBgMoveDelegate.
 * It also shows or hides its parts, passes item slot taps to the manager's item object and draws
 * owned items with a frame over the selected one. Init must give it the manager before any button
 * is used.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// ツールバーの部位
	/// </summary>
	public enum ToolBarType
	{
		/// <summary>左右の移動ボタンと下のバー</summary>
		All,
		/// <summary>下のバー</summary>
		Bottom,
	}

	/// <summary>
	/// ツールバー：左右の背景移動ボタンと、アイテム欄のある下のバー
	/// </summary>
	public class UIToolBar : MonoBehaviour
	{
		/// <summary>
		/// 背景を移動した時（移動先の背景名）
		/// </summary>
		public delegate void BgMoveDelegate( string bgtag );

		[SerializeField]
		private GameObject leftbutton;
		[SerializeField]
		private GameObject rightbutton;
		[SerializeField]
		private GameObject bottombar;
		/// <summary>下のバーのアイテム欄</summary>
		[SerializeField]
		private GameObject itembar;
		[SerializeField]
		private List<UI2DSprite> itemslots = new List<UI2DSprite>();
		/// <summary>選択中のアイテムの枠</summary>
		[SerializeField]
		private GameObject selectframe;
		/// <summary>アイテム画像</summary>
		[SerializeField]
		private List<Sprite> itemsprites = new List<Sprite>();

		private BaseGameManager manager;
		private BgMoveDelegate bgmove;

		public void Init( BaseGameManager _manager )
		{
			manager = _manager;
		}

		public void SetBgMoveDelegate( BgMoveDelegate callback )
		{
			bgmove = callback;
		}

		/// <summary>
		/// ツールバーの表示・非表示
		/// </summary>
		public void IsToolBarActive( ToolBarType type, bool isactive )
		{
			if( type == ToolBarType.All )
			{
				leftbutton.SetActive( isactive );
				rightbutton.SetActive( isactive );
			}
			bottombar.SetActive( isactive );
		}

		/// <summary>
		/// 下のバーのアイテム欄の開閉
		/// </summary>
		public void BottombarActiveSwitch()
		{
			itembar.SetActive( !itembar.activeSelf );
		}

		/// <summary>
		/// 左ボタン：場所の中で一つ前の背景へ（最初なら最後へ）
		/// </summary>
		public void OnLeft()
		{
			Move( -1 );
		}

		/// <summary>
		/// 右ボタン：場所の中で次の背景へ（最後なら最初へ）
		/// </summary>
		public void OnRight()
		{
			Move( 1 );
		}

		/// <summary>
		/// 場所が変わった時
		/// </summary>
		public void MovedLocation( string location )
		{
			manager.GetBgObj.SetLocation( location );
			Moved();
		}

		/// <summary>
		/// アイテム欄の index 番目のタップ
		/// </summary>
		public void OnItem( int index )
		{
			manager.GetItem.OnItem( index );
		}

		/// <summary>
		/// アイテム欄の表示
		/// </summary>
		/// <param name="texnames">所持アイテムの画像名</param>
		/// <param name="selectindex">選択中のアイテム（無ければ-1）</param>
		public void ItemBarUpdate( List<string> texnames, int selectindex )
		{
			for( int i = 0; i < itemslots.Count; i++ )
			{
				// Slots past the owned count are hidden; with 5 slots and 3 names, slots 0 to 2
				// show. A name with no matching sprite leaves a shown slot with a null sprite.
				bool ishave = i < texnames.Count;
				itemslots[ i ].gameObject.SetActive( ishave );
				itemslots[ i ].sprite2D = ishave ? itemsprites.Where( sprite => sprite.name == texnames[ i ] ).FirstOrDefault() : null;
			}
			// The frame shows only for an index inside the slot list, so -1 hides it; only then is
			// its position read from that slot.
			selectframe.SetActive( selectindex >= 0 && selectindex < itemslots.Count );
			if( selectframe.activeSelf )
			{
				selectframe.transform.position = itemslots[ selectindex ].transform.position;
			}
		}

		void Move( int direction )
		{
			EscapeSystem.BgObjManager bgobj = manager.GetBgObj;
			int id = bgobj.NowStageID() + direction;
			// Wraps within the location's id range: with ids 3 to 5, Right from 5 gives 3 and Left
			// from 3 gives 5.
			if( id > bgobj.GetLocationMaxID() )
			{
				id = bgobj.GetLocationMinID();
			}
			else if( id < bgobj.GetLocationMinID() )
			{
				id = bgobj.GetLocationMaxID();
			}
			bgobj.EventGroupActive( id );
			Moved();
		}

		void Moved()
		{
			if( bgmove != null )
			{
				bgmove( manager.GetBgObj.GetBgName );
			}
		}
	}
}
