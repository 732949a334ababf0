/*
 * Runs stage 8. A book, a whistle and a gem are found, and the whistle's five holes must be
 * pressed in the order held in answers. Playing that tune on the "荒野" background sends a bird that
 * delivers the gem. Placing the gem on the input device starts the stone animation that clears the
 * stage and enables the exit door. The lock taken when the tune is completed lasts through the
 * bird animation and is released only when the gem tween ends.
 */
using UnityEngine;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ゲームステージ8用のGameManager
/// </summary>
public class GameStage08 : BaseGameManager
{
	/// <summary>
	/// Holds one tone-effect prefab per whistle hole, indexed by hole number minus one, so at least
	/// five entries are needed.
	/// </summary>
	[SerializeField]
	private List<GameObject> toneprefabs;


	#region GameStage08Component

	private IObjEvent itembook;
	private IObjEvent itemwhistle;
	private IObjEvent itemgem;
	private List<IObjEvent> bookpages = new List<IObjEvent>();
	private IObjEvent upstonegem;
	/// <summary>
	/// The correct hole order for the whistle. pushpoints collects the holes pressed since the last
	/// reset.
	/// </summary>
	private List<int> answers = new List<int> { 1, 3, 4, 5, 2 };
	private List<int> pushpoints = new List<int>();
	private int pushflags;
	private Animator animatorbird;
	private TweenPosition tweenergem;
	private List<UpObjEvent> whistleholes = new List<UpObjEvent>();
	/// <summary>
	/// Every tone effect spawned by a press is kept here so that closing the enlarged whistle can
	/// finish them all.
	/// </summary>
	private List<AnimationPool> toneeffects = new List<AnimationPool>();

	#endregion



	#region フェイズ進行

	/// <summary>
	/// 初期化
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		this.GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		this.GetAmbienteLight.SetLightColor("暁");
		this.GetAmbienteLight.AddColorSaturation(-0.1f);

		this.upstonegem = this.GetUpScreen.GetUpObjEvent("入力装置", "ジェム");
		this.itembook = this.GetUpScreen.GetUpObjEvent("草", "本");
		this.itemwhistle = this.GetUpScreen.GetUpObjEvent("樽", "笛");

		bookpages.Add(this.GetUpScreen.GetUpObjEvent("本拡大(アイテム)", "1ページ目"));
		bookpages.Add(this.GetUpScreen.GetUpObjEvent("本拡大(アイテム)", "2ページ目"));

		this.itemgem = this.GetBgObj.GetBgObjEvent("荒野", "ジェム");
		// The bird's animation event calls BirdAnimaEvent, which starts the gem tween. The end of
		// that tween calls GemTweenFinish.
		this.animatorbird = this.GetBgObj.GetBgObjEventComponent<Animator>("荒野", "鳥");
		this.animatorbird.GetComponent<AddEventSystem>().AddEvent(BirdAnimaEvent);
		this.tweenergem = itemgem.GetObjComponent<TweenPosition>();
		tweenergem.SetOnFinished(GemTweenFinish);

		// Hole names are zero-padded, so i = 1 looks up "01" and i = 5 looks up "05".
		for (int i = 1; i <= 5; i++)
		{
			this.whistleholes.Add(this.GetUpScreen.GetUpObjEvent("笛拡大(アイテム)", i.ToString("d2")));
		}
		this.GetUpScreen.GetUpObj("笛拡大(アイテム)").AddCloseEvent(() => 
			{
				this.toneeffects.ForEach(toneeffect => toneeffect.AnimationFinish());
				this.toneeffects.Clear();
			});

		this.GetUpScreen.GetUpObj("笛(アイテム)").AddShowEvent(() =>
			{
				TextWindowShow("ステージ8", "笛_小");
			});
		this.GetUpScreen.GetUpObj("笛拡大(アイテム)").AddShowEvent(() => 
			{
				TextWindowShow("ステージ8", "笛_大");
			});
		this.GetUpScreen.GetUpObj("ジェム(アイテム)").AddShowEvent(() => 
			{
				TextWindowShow("ステージ8", "宝石");
			});

		this.GetUpScreen.GetUpObj("本(アイテム)").AddShowEvent(() => 
			{
				TextWindowShow("ステージ8", "本");
			});

	}

	/// <summary>
	/// フェードイン終了時
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine(base.IFadeEnd());

	}

	protected override void EscapeDoorOpen(bool isfirst = true)
	{
		if (!this.GetBgEffect.IsDoorFire)
			return ;

		base.EscapeDoorOpen(isfirst);
	}

	#endregion

	// 宝石設置
	public void OnSetGem()
	{
		if (!Session.GetBoolean("ジェム(アイテム)", false))
			return ;

		this.GetItem.ItemUsed("ジェム(アイテム)");
		this.upstonegem.IsActive = true;

		EventLock(UI.ToolBarType.All, true);
		CoroutineCommon.Wait(0.5f, () => {
			this.GetUpScreen.AllClose(false);
			this.GetObjStoneInput.EventStart();
		});
	}
	private void StoneInputEventEnd()
	{
		this.IsCleared = true;
		this.GetBgEffect.IsDoorFire = true;
		EventLock(UI.ToolBarType.All, false);
	}


	// 本入手
	public void OnGetBook()
	{
		this.itembook.IsActive = false;
		this.ItemGet("item_08_book", "本(アイテム)");
	}

	// 本読む
	public void OnBook()
	{
		AudioController.Play("st_04_08_09_16_25_本を開く");
		this.GetUpScreen.Show("本拡大(アイテム)");

		this.GetUpScreen.RemoveUpObj("本(アイテム)");
		// The text follows whichever page was left active, starting with the first page.
		var pagename = bookpages[1].IsActive ? "2ページ" : "1ページ";
		TextWindowShow("ステージ8", pagename);
	}

	// 本読み
	public void OnZoomBook()
	{
		AudioController.Play("st_04_08_09_16_25_本を開く");
		// Flips the first page and sets the second page to the opposite, so exactly one page is
		// active. For example, if the first page was showing, it hides and the "2ページ" text is
		// shown.
		bookpages[0].IsActive = !bookpages[0].IsActive;
		bookpages[1].IsActive = !bookpages[0].IsActive;
		var pagename = bookpages[1].IsActive ? "2ページ" : "1ページ";
		TextWindowShow("ステージ8", pagename);
	}

	//　笛
	public void OnGetWhistle()
	{
		this.itemwhistle.IsActive = false;
		this.ItemGet("item_08_whistle", "笛(アイテム)");
	}

	// 吹く
	public void OnWhistle()
	{
		// Clears the pressed sequence each time the whistle is opened, so a tune always starts
		// from its first note.
		WhistlePushedInit();
		this.GetUpScreen.Show("笛拡大(アイテム)");

		this.GetUpScreen.RemoveUpObj("笛(アイテム)");
	}

	// 笛拡大
	// 01 02 03 04 05
	public void OnZoomWhistle_01()
	{
		AnswerChek(1);
	}
	public void OnZoomWhistle_02()
	{
		AnswerChek(2);

	}

	public void OnZoomWhistle_03()
	{
		AnswerChek(3);

	}
	public void OnZoomWhistle_04()
	{
		AnswerChek(4);

	}
	public void OnZoomWhistle_05()
	{
		AnswerChek(5);
	}

	private void AnswerChek(int pushpoint)
	{
		// The tone effect and sound play for every press, right or wrong, before the sequence is
		// checked.
		var toneeffect = ObjectPool.GetGameObject(this.toneprefabs[pushpoint-1]).GetComponent<AnimationPool>();
		toneeffect.Init(this.whistleholes[pushpoint - 1].CacheTransform);

		this.toneeffects.Add(toneeffect);

		pushpoints.Add(pushpoint);

		var soundname = PublicMethod.StringBuild("st_08_笛_", pushpoint.ToString("d2"));
		AudioController.Play(soundname);

		bool ismatch = true;
		// Compares only the pressed prefix with answers. For example, pressing 1 then 3 keeps
		// ismatch true, but pressing 1 then 4 fails at index 1 and clears the sequence.
		for (int i = 0; i < pushpoints.Count && i < answers.Count; i++)
		{
			ismatch &= pushpoints[i] == answers[i];
		}

		if (ismatch)
		{
			// Only a full five-press match acts. A correct but shorter prefix just waits for more
			// presses.
			if (MyExtention.ListEqual(pushpoints, answers))
			{
				// Away from the "荒野" background the tune is reset, and IErr shows a hint text
				// before lifting the lock.
				if (!GetBgObj.GetBgName.Contains("荒野"))
				{
					EventLock(UI.ToolBarType.All, true);
					this.GetItem.ItemUsedToFrame("笛(アイテム)");
					CoroutineCommon.Wait(0.5f, () => {
						this.GetUpScreen.AllClose(false);
						WhistlePushedInit();
						StartCoroutine(this.IErr());
					});
				}
				else
				{
					this.GetUIManager.GetTextWindow.OnClose();
					EventLock(UI.ToolBarType.All, true);
					this.GetItem.ItemUsed("笛(アイテム)");
					CoroutineCommon.Wait(0.5f, () => {
						this.GetUpScreen.AllClose(false);
						this.animatorbird.SetBool("Event", true);
					});
				}
			}
		}
		else
			WhistlePushedInit();
	}

	private IEnumerator IErr()
	{
		yield return TextWindowShow("ステージ8", "笛_別の場所");

		yield return null;

		EventLock(UI.ToolBarType.All, false);

	}

	private void WhistlePushedInit()
	{
		this.pushflags = 0;
		this.pushpoints.Clear();
	}

	//ジェム
	public void OnGetGem()
	{
		this.itemgem.IsActive = false;
		this.ItemGet("item_06_gem", "ジェム(アイテム)");
	}



	//鳥アニメアニメ
	private void BirdAnimaEvent()
	{
		//音
		AudioController.Play("st_08_鳥の声_宝石持ってくるとき");
		this.itemgem.IsActive = true;
		tweenergem.Play();
	}

	private void GemTweenFinish()
	{
		// The gem becomes clickable only after it has landed. Then the bird is hidden and the lock
		// taken for the tune is released.
		this.itemgem.IsColl = true;
		this.animatorbird.gameObject.SetActive(false);
		EventLock(UI.ToolBarType.All, false);
	}
}
