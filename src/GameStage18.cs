/*
 * Runs stage 18, a chain of item puzzles ending in the escape door. The knife cuts the barrel
 * rope, which gives the rope and shows the barrel lid, and the hook comes from inside the barrel.
 * The rope, then the hook, go onto the pulley. Raising the rope with the hook attached reveals the
 * jute bag. Cutting the bag with the knife yields the gem. Setting the gem starts the stone input
 * sequence, whose end sets the door fire that EscapeDoorOpen requires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using EscapeSystem.ObjReference;

public class GameStage18 : BaseGameManager {
	IObjEvent itemgem,itemknif,itemfook,itemjutebag;
	IObjEvent upstonegem, barrellid;
	/// <summary>
	/// Index 0 is the rope wound on the barrel and index 1 the loose rope that can be taken.
	/// </summary>
	List<IObjEvent> ropes = new List<IObjEvent>();
	// 滑車用
	Pulley pulleyrope;
	/// <summary>
	/// Indexes are 0 rope set, 1 hook, 2 pulley body, in the order IInit adds them.
	/// </summary>
	List<IObjEvent> pulleyparts = new List<IObjEvent>();
	/// <summary>
	/// Holds background variants: index 0 has no rope, index 1 shows the raised rope and index 2
	/// the lowered rope.
	/// </summary>
	List<IObjEvent> bgpulley = new List<IObjEvent>();

	protected override IEnumerator IInit() {
		yield return StartCoroutine(base.IInit());

		GetObjStoneInput.SetTweenFinishedEvent( StoneInputEventEnd );

		GetAmbienteLight.SetLightColor( "暁" );
		GetAmbienteLight.AddColorSaturation( -0.1f );

		// i runs 1 to 3, so keys suffixed 1, 2 and 3 land at indexes 0, 1 and 2.
		for( int i = 1; i <= 3; i++ ) {
			bgpulley.Add( GetBgObj.GetBgObjEvent("遺跡", PublicMethod.StringBuild("滑車",i) ) );
		}

		upstonegem = GetUpScreen.GetUpObjEvent( "入力装置","ジェム" );
		barrellid  = GetUpScreen.GetUpObjEvent( "樽","蓋" );
		ropes.Add( GetUpScreen.GetUpObjEvent( "樽","巻き付きロープ" ) );
		ropes.Add( GetUpScreen.GetUpObjEvent( "樽","ロープ" ) );

		itemknif = GetUpScreen.GetUpObjEvent( "空家前の棚","ナイフ" );
		itemfook = GetUpScreen.GetUpObjEvent( "樽の中","フック" );
		pulleyparts.Add( GetUpScreen.GetUpObjEvent( "滑車","ロープセット" ) );
		pulleyparts.Add( GetUpScreen.GetUpObjEvent( "滑車","フック" ) );
		pulleyparts.Add( GetUpScreen.GetUpObjEvent( "滑車","本体" ) );
		itemjutebag = GetUpScreen.GetUpObjEvent( "滑車","麻袋" );

		pulleyrope = GetObjReference.GetReference<Pulley>();
		// The stage takes over the pulley's finish callback and close-up text.
		pulleyrope.OnFinishEvent = UpRopeFinish;
		pulleyrope.OnShow = OnPulley;

		GetCommonMethod.SetEvent( "ロープ", OnRope );

		var itemupobj = GetUpScreen.GetUpObj("ナイフ(アイテム)");
		itemupobj.AddShowEvent(()=>{
			TextWindowShow( "ステージ18", "ナイフ" );
		});

		itemupobj = GetUpScreen.GetUpObj("フック(アイテム)");
		itemupobj.AddShowEvent(()=>{
			TextWindowShow( "ステージ18", "アーム" );
		});

		itemupobj = GetUpScreen.GetUpObj("ロープ(アイテム)");
		itemupobj.AddShowEvent(()=>{
			TextWindowShow( "ステージ18", "ロープ" );
		});

		itemupobj = GetUpScreen.GetUpObj("ジェム(アイテム)");
		itemupobj.AddShowEvent(()=>{
			TextWindowShow( "ステージ8", "宝石" );
		});
	}

	protected override IEnumerator IFadeEnd() {
		yield return StartCoroutine(base.IFadeEnd());

		// The toolbar stays locked until the opening text has been shown and one more frame has
		// passed.
		EventLock( ToolBarType.All );
		yield return TextWindowShow( "ステージ18", "開始イベント" );
		yield return null;
		EventLock( ToolBarType.All, false );
	}

	protected override void EscapeDoorOpen( bool isfirst = true ) {
		// Until StoneInputEventEnd sets the door fire, the door request is ignored.
		if( !GetBgEffect.IsDoorFire )
			return;
			
		base.EscapeDoorOpen(isfirst);
	}

	public void OnSetGem () {
		// アイテムがなければ終了
		if( !Session.GetBoolean( "ジェム(アイテム)",false ) )
			return;
		
		GetItem.ItemUsed( "ジェム(アイテム)" );

		upstonegem.IsActive = true;

		// The lock set here is released only in StoneInputEventEnd, after the stone input tween
		// finishes.
		EventLock( ToolBarType.All );
		CoroutineCommon.Wait( 0.5f, () => {
			GetUpScreen.AllClose(false);
			GetObjStoneInput.EventStart();
		});
	}

	void StoneInputEventEnd() {
		IsCleared = true;
		GetBgEffect.IsDoorFire = true;
		EventLock( ToolBarType.All, false );
	}

	// 宝石取得
	public void OnGetGem()
	{
		if( !Session.GetBoolean( "ナイフ(アイテム)",false ) ) {
			TextWindowShow( "ステージ18", "袋" );
			return;
		}

		AudioController.Play("st_11_18_23_ナイフ");

		// Uses up both the knife and the jute bag to give the gem.
		GetItem.ItemUsed( "ナイフ(アイテム)","麻袋(アイテム)" );
		ItemGet( "item_06_gem","ジェム(アイテム)" );
		GetUpScreen.SelectShow( "ジェム(アイテム)" );
	}

	public void OnBarrelRope() {
		if( !Session.GetBoolean( "ナイフ(アイテム)",false ) )
			return;

		// Swaps the wound rope for the loose one and reveals the barrel lid.
		ropes[0].IsActive = false;
		ropes[1].IsActive = true;
		barrellid.IsActive = true;

		AudioController.Play("st_11_18_23_ナイフ");
		GetItem.ItemUsedToFrame( "ナイフ(アイテム)" );
	}

	public void OnGetRope() {
		ropes[1].IsActive = false;
		GetItem.ItemGet( "item_18_rope","ロープ(アイテム)", true );
		GetUpScreen.Show("ロープ(アイテム)");
	}

	public void OnBarrelLid() {
		GetUpScreen.Show( "樽の中" );
		TextWindowShow( "ステージ18", "樽の中" );
	}

	public void OnGetKnif() {
		itemknif.IsActive = false;

		GetItem.ItemGet( "item_11_knife","ナイフ(アイテム)", true );
		GetUpScreen.Show("ナイフ(アイテム)");
	}

	public void OnGetFook() {
		itemfook.IsActive = false;

		GetItem.ItemGet( "item_06_arm","フック(アイテム)", true );
		GetUpScreen.Show("フック(アイテム)");
	}

	void OnPulley() {
		if( bgpulley[0].IsActive ) {
			TextWindowShow( "ステージ18", "滑車_ロープ無" );
		} else {
			TextWindowShow("共通", "遺跡の滑車アップ(通常)");
		}
	}

	public void OnSetRope() {
		if( !Session.GetBoolean("ロープ(アイテム)", false) )
			return;

		GetUIManager.GetTextWindow.OnClose();

		GetItem.ItemUsed("ロープ(アイテム)");
		// The pulley body image is replaced by the rope set, and the background moves from the
		// no-rope variant to the raised-rope one.
		pulleyparts[0].IsActive = true;
		pulleyparts[2].IsActive = false;

		bgpulley[0].IsActive = false;
		bgpulley[1].IsActive = true;
	}

	public void OnSetFook() {
		// A hook needs the rope already set on the pulley.
		if( !Session.GetBoolean("フック(アイテム)", false) || !pulleyparts[0].IsActive )
			return;

		Session.SetBoolean( "フックセット", true );
		
		GetItem.ItemUsed("フック(アイテム)");

		// The hook becomes visible but stays unclickable once attached.
		pulleyparts[1].IsRender = true;
		pulleyparts[1].IsColl = false;
	}

	void OnRope() {
		// Clicks on the hook and the bag are turned off while the rope moves; UpRopeFinish turns
		// them back on.
		pulleyparts[1].IsColl = false;
		itemjutebag.IsColl = false;
		pulleyrope.OnRope();

		bgpulley[1].IsActive = pulleyrope.IsRopeUp;
		bgpulley[2].IsActive = !pulleyrope.IsRopeUp;
	}

	void UpRopeFinish() {
		// If the hook is attached, the bag appears unless it has been taken already. Otherwise,
		// the hook object becomes clickable again unless the hook has been set.
		if( pulleyparts[1].IsRender ) {
			if( !Session.GetBoolean("麻袋ゲット", false) ) {
				itemjutebag.IsActive = true;
			}
		} else {
			if( !Session.GetBoolean("フックセット",false) ) {
				pulleyparts[1].IsColl = true;
			}
		}

		if( itemjutebag.IsActive ) {
			itemjutebag.IsColl = true;
		}
	}

	public void OnGetJuteBag() {
		// This flag keeps the bag from reappearing on later rope raises.
		Session.SetBoolean( "麻袋ゲット",true );

		itemjutebag.IsActive = false;

		GetItem.ItemGet( "item_12_bag_02","麻袋(アイテム)", true );
		GetUpScreen.Show("麻袋(アイテム)");
	}
}
