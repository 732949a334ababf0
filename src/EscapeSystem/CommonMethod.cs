/*
 * Registers the tap events every background method shares: Init gathers and initialises all
 * BaseBgMethod components under the manager, then passes each tag and handler to every one of
 * them. Plain tags open the close-up of the same name, lid tags swap an open/close pair of event
 * objects, and the door pair enters the vacant house and returns to the saved spot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// 全ての背景メソッド（Bg01Method～）に共通のイベントを登録する。
	/// シーンでタップに繋いだ背景メソッドが ExecutionEvent(tag) で呼ぶ
	/// </summary>
	public class CommonMethod : MonoBehaviour
	{
		private BaseGameManager manager;
		private List<BaseBgMethod> bgmethods = new List<BaseBgMethod>();
		/// <summary>空家に入る前の場所と背景</summary>
		private string backlocation;
		private string backtag;

		public void Init( BaseGameManager _manager )
		{
			manager = _manager;
			bgmethods = manager.GetComponentsInChildren<BaseBgMethod>( true ).ToList();
			// Each method is initialised before any SetEvent call reaches it.
			bgmethods.ForEach( bgmethod => bgmethod.Init( manager ) );

			// 参照オブジェクトの無いタグ
			foreach( string uptag in new[] { "壁の表面", "樽", "空家前の棚", "空家の棚", "空家の机", "空家の倉庫", "空家の倉庫ドア" } )
			{
				SetEvent( uptag, () => manager.GetUpScreen.Show( uptag ) );
			}
			SetEvent( "空家前の棚の上の蓋", () => LidSwitch( "空家前の棚", "上の蓋" ) );
			SetEvent( "空家前の棚の下の蓋", () => LidSwitch( "空家前の棚", "下の蓋" ) );
			SetEvent( "空家ドア", OnVacantHouseDoor );
			SetEvent( "空家前に戻る", OnVacantHouseBack );
		}

		/// <summary>
		/// 全ての背景メソッドにイベントを登録（同じタグは差し替え）
		/// </summary>
		public void SetEvent( string eventtag, MethodEvent methodevent )
		{
			bgmethods.ForEach( bgmethod => bgmethod.SetEvent( eventtag, methodevent ) );
		}

		/// <summary>
		/// 蓋の開閉：「～を開ける」と「～を閉める」を入れ替える
		/// </summary>
		void LidSwitch( string upobjtag, string lidtag )
		{
			IObjEvent open = manager.GetUpScreen.GetUpObjEvent( upobjtag, lidtag + "を開ける" );
			IObjEvent close = manager.GetUpScreen.GetUpObjEvent( upobjtag, lidtag + "を閉める" );
			// Open is flipped first and close is then set to its opposite: if open was shown, open
			// becomes hidden and close shown, and the reverse.
			open.IsActive = !open.IsActive;
			close.IsActive = !open.IsActive;
		}

		/// <summary>
		/// 空家に入る
		/// </summary>
		void OnVacantHouseDoor()
		{
			BgObjManager bgobj = manager.GetBgObj;
			// Location and stage tag are read before ActiveStage switches the stage, so
			// OnVacantHouseBack can restore them.
			backlocation = bgobj.GetLocationName;
			backtag = bgobj.GetStageTag( bgobj.NowStageID() );
			bgobj.ActiveStage( "空き家" );
			manager.GetUIManager.ToolBar.MovedLocation( bgobj.GetLocationName );
		}

		/// <summary>
		/// 空家前に戻る
		/// </summary>
		void OnVacantHouseBack()
		{
			BgObjManager bgobj = manager.GetBgObj;
			bgobj.ActiveStage( backlocation, backtag );
			manager.GetUIManager.ToolBar.MovedLocation( bgobj.GetLocationName );
		}
	}
}
