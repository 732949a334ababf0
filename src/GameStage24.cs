/*
 * Runs a stage where four brick items are taken from the street, placed into or pulled back out of
 * three wall slots, and a four-key stone code opens the exit. IInit wires the code device to
 * AnswerCheck and the stone-input animation's end to StoneInputEventEnd, so a correct code locks
 * the toolbar, plays that animation and only then sets IsCleared and IsDoorFire. EscapeDoorOpen
 * stays inert until that flag is on. Depression is the single handler behind the three slot
 * buttons and moves a block between its slot and the shared parent saved in blockparent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Events;
using ActTransmission;
using EscapeSystem;
using EscapeSystem.StoneInput;
using EscapeSystem.ObjReference;

public class GameStage24 : BaseGameManager {
	private UpStoneInputButton input;

	/// <summary>
	/// Expected key sequence, filled in the constructor; its length (4) is also the point at which
	/// a wrong entry counts as a failed attempt.
	/// </summary>
	private List<string> answer = new List<string>();

	private IObjEvent itemblock;

	private List<UpObjEvent> blockpoints = new List<UpObjEvent>();

	private List<UpObjEvent> blocks = new List<UpObjEvent>();

	/// <summary>
	/// Original parent of the brick objects, taken from the first brick, so a brick pulled out of a
	/// slot goes back under it.
	/// </summary>
	private Transform blockparent;

	public GameStage24() {
		this.answer.Add("01");
		this.answer.Add("06");
		this.answer.Add("04");
		this.answer.Add("04");
	}

	protected override IEnumerator IInit() {
		yield return this.StartCoroutine(base.IInit());

		// 装置
		this.input = this.GetUpScreen.GetUpObjComponent<UpStoneInputButton>("入力装置");
		this.input.Init(this.AnswerCheck);
		this.GetObjStoneInput.SetTweenFinishedEvent(this.StoneInputEventEnd);

		// 環境
		this.GetAmbienteLight.SetLightColor("夜");
		this.GetAmbienteLight.LerpLightColor("暁", 0.05f);
		this.GetAmbienteLight.SetLightIntensity(1.1f);

		//アイテム
		this.itemblock = this.GetBgObj.GetBgObjEvent("街道", "ブロック");
		this.blockpoints.Add(this.GetUpScreen.GetUpObjEvent("壁", "右上"));
		this.blockpoints.Add(this.GetUpScreen.GetUpObjEvent("壁", "左下"));
		this.blockpoints.Add(this.GetUpScreen.GetUpObjEvent("壁", "右下"));
		this.blocks.Add(this.GetUpScreen.GetUpObjEvent("壁", "ブロックEXIT(アイテム)"));
		this.blocks.Add(this.GetUpScreen.GetUpObjEvent("壁", "ブロックLAND(アイテム)"));
		this.blocks.Add(this.GetUpScreen.GetUpObjEvent("壁", "ブロックLEAF(アイテム)"));
		this.blocks.Add(this.GetUpScreen.GetUpObjEvent("壁", "ブロックTELL(アイテム)"));
		// The four bricks must share one parent for this single saved parent to be right for all
		// of them.
		this.blockparent = this.blocks[0].Parent;
		this.GetUpScreen.GetUpObj("ブロックEXIT(アイテム)").AddShowEvent(() => {
			this.TextWindowShow("ステージ24", "レンガ_EXIT");
		});
		this.GetUpScreen.GetUpObj("ブロックLAND(アイテム)").AddShowEvent(() => {
			this.TextWindowShow("ステージ24", "レンガ_LAND");
		});
		this.GetUpScreen.GetUpObj("ブロックLEAF(アイテム)").AddShowEvent(() => {
			this.TextWindowShow("ステージ24", "レンガ_LEAF");
		});
		this.GetUpScreen.GetUpObj("ブロックTELL(アイテム)").AddShowEvent(() => {
			this.TextWindowShow("ステージ24", "レンガ_TELL");
		});

		// 参照
		this.GetObjReference.GetReference<Wall>().OnShow = () => {
			this.TextWindowShow("ステージ24", "ブロック壁");
		};
	}

	protected override IEnumerator IFadeEnd() {
		yield return this.StartCoroutine(base.IFadeEnd());
	}

	protected override void EscapeDoorOpen(bool isfirst = true) {
		// IsDoorFire is set in this class only by StoneInputEventEnd, so the door stays shut until
		// the code is solved.
		if (!this.GetBgEffect.IsDoorFire) return;
		base.EscapeDoorOpen(isfirst);
	}

	private void AnswerCheck(List<string> pushedkey) {
		// On a match the toolbar stays locked through the 0.5 s wait and the stone animation;
		// StoneInputEventEnd is what unlocks it.
		if (pushedkey.ListEqual(this.answer)) {
			this.EventLock(UI.ToolBarType.All);
			this.input.IsAnswer = true;
			CoroutineCommon.Wait(0.5f, () => {
				this.GetUpScreen.AllClose();
				this.GetObjStoneInput.EventStart();
			});
		} else {
			// Shorter wrong entries are left alone so the player can keep pressing; with 4 or more
			// keys the device is marked full and the error text plays before input.Err() runs.
			if (pushedkey.Count >= this.answer.Count) {
				this.input.AllPushed();
				this.StartCoroutine(this.IErr());
			}
		}
	}

	private IEnumerator IErr() {
		yield return this.TextWindowShow("共通", "不正解");
		this.input.Err();
	}

	/// <summary>
	/// Called when the stone-input tween finishes, after AnswerCheck has started it through
	/// EventStart.
	/// </summary>
	private void StoneInputEventEnd() {
		this.IsCleared = true;
		this.GetBgEffect.IsDoorFire = true;
		this.EventLock(UI.ToolBarType.All, false);
	}

	/// <summary>
	/// ブロックゲット
	/// 街道のクリックで発生
	/// </summary>
	public void OnGetBlock() {
		// All four bricks are granted at once, and the street object is hidden so they cannot be
		// taken twice.
		this.itemblock.IsActive = false;
		this.GetItem.ItemGet("item_24_bricks_exit", "ブロックEXIT(アイテム)", true);
		this.GetItem.ItemGet("item_24_bricks_land", "ブロックLAND(アイテム)", true);
		this.GetItem.ItemGet("item_24_bricks_leaf", "ブロックLEAF(アイテム)", true);
		this.GetItem.ItemGet("item_24_bricks_tell", "ブロックTELL(アイテム)", true);
		this.GetUpScreen.Show(false, "ブロック(アイテム)");
		this.TextWindowShow("ステージ24", "レンガ");
	}

	/// <summary>
	/// ブロックの場所を押した時(右上)
	/// </summary>
	public void OnDepressionRT() {
		this.Depression("右上");
	}

	/// <summary>
	/// ブロックの場所を押した時(左下)
	/// </summary>
	public void OnDepressionLB() {
		this.Depression("左下");
	}

	/// <summary>
	/// ブロックの場所を押した時(右下)
	/// </summary>
	public void OnDepressionRB() {
		this.Depression("右下");
	}

	/// <summary>
	/// ブロックの場所を押した時
	/// </summary>
	/// <param name="search">検索タグ</param>
	private void Depression(string search) {
		// An unknown tag gives null and the press does nothing.
		var blockpoint = this.blockpoints.Where(point => point.SearchTag == search).FirstOrDefault();
		if (blockpoint != null) {
			// A child under the slot means a brick is already placed, so this press takes it back;
			// an empty slot means this press places one.
			if (blockpoint.CacheTransform.childCount > 0) {
				var upobj = blockpoint.CacheTransform.GetChild(0).GetComponent<UpObjEvent>();
				if (upobj != null) {
					var block = this.blocks.Where(element => element.eventtag == upobj.SearchTag).FirstOrDefault();
					if (block != null) {
						block.IsActive = false;
						// The brick is hidden and re-parented before the item is granted back, so
						// it leaves the slot and the next press on this slot places a brick again.
						block.Parent = this.blockparent;
						var texname = string.Empty;
						if (block.eventtag == "ブロックEXIT(アイテム)") texname = "item_24_bricks_exit";
						else if (block.eventtag == "ブロックLAND(アイテム)") texname = "item_24_bricks_land";
						else if (block.eventtag == "ブロックLEAF(アイテム)") texname = "item_24_bricks_leaf";
						else if (block.eventtag == "ブロックTELL(アイテム)") texname = "item_24_bricks_tell";
						this.GetItem.ItemGet(texname, block.eventtag, true);
						this.GetUpScreen.Show(block.eventtag);
					}
				}
			} else {
				// The brick placed is the first held one in the fixed order EXIT, LAND, LEAF,
				// TELL, judged by the session flags; the player does not pick which.
				var upobjtag = string.Empty;
				if (this.Session.GetBoolean("ブロックEXIT(アイテム)")) upobjtag = "ブロックEXIT(アイテム)";
				else if (this.Session.GetBoolean("ブロックLAND(アイテム)")) upobjtag = "ブロックLAND(アイテム)";
				else if (this.Session.GetBoolean("ブロックLEAF(アイテム)")) upobjtag = "ブロックLEAF(アイテム)";
				else if (this.Session.GetBoolean("ブロックTELL(アイテム)")) upobjtag = "ブロックTELL(アイテム)";
				var block = this.blocks.Where(element => element.eventtag == upobjtag).FirstOrDefault();
				if (block != null) {
					// Zeroing LocalPosition after re-parenting snaps the brick onto the slot's
					// origin.
					block.Parent = blockpoint.CacheTransform;
					block.LocalPosition = Vector3.zero;
					block.IsActive = true;
					this.GetItem.ItemUsed(block.eventtag);
				}
			}
		}
	}
}
