namespace TenkeyBase
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// テンキースクリプト　2d
	/// </summary>
	public class Tenkey2DtoToggle : MonoBehaviour
	{
		/// <summary>
		/// Flip mirrors the key sprite, Sprite cycles through changesprites, and Label cycles the
		/// key's label through changelabels.
		/// </summary>
		private enum SystemType
		{ Flip, Sprite, Label }

		private enum FlipType
		{ Horizontally, Vertically }

		[SerializeField]
		private SystemType systemtype;

		[SerializeField]
		private FlipType fliptype;

		/// <summary>
		/// テンキー入力待ちコールバック
		/// </summary>
		protected PushedKeyCheck pushedkey_delegate = null;

		/// <summary>
		/// テンキーの表示: ゲームオブジェクト
		/// </summary>
		[SerializeField]
		protected List<GameObject> tenkeyinfos;

		/// <summary>
		/// テンキーの切り替え: スプライト
		/// </summary>
		[SerializeField]
		protected List<Sprite> changesprites;

		/// <summary>
		/// The changelabels.
		/// </summary>
		[SerializeField]
		protected List<string> changelabels;

		/// <summary>
		/// 暗証番号.
		/// </summary>
		protected List<int> pushedkeys = new List<int>();

		/// <summary>
		/// スイッチ切り替わるcollider2d
		/// </summary>
		protected List<Collider2D> coll2ds = new List<Collider2D>();

		/// <summary>
		/// labelキャッシュリスト
		/// </summary>
		private Dictionary<string, UILabel> labels = new Dictionary<string, UILabel>();

		/// <summary>
		/// Gets or sets a value indicating whether チェックしていないかどうか.
		/// </summary>
		public bool IsPushedCheck { get; set; }

		/// <summary>
		/// 初期化
		/// </summary>
		public virtual void Init(PushedKeyCheck pushedevent)
		{
			this.SetEvent(pushedevent);

			List<Collider2D> tmps = this.gameObject.GetComponentsInChildren<Collider2D>(true).ToList();

			// ボタンのリストを取得
			tmps.ForEach(temp => this.coll2ds.Add(temp));

			// Two placeholder sprites make changesprites.Count 2, so in Flip mode each key's state
			// alternates between 0 and 1.
			if (this.systemtype == SystemType.Flip)
			{
				for (int i = 0; i < 2; i++)
				{
					changesprites.Add(Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
				}
			}

			// One state slot per key collider, with the OK collider excluded. A key's numeric name
			// is its index into pushedkeys.
			for (int i = 0; i < this.coll2ds.Count; i++)
			{
				if (this.coll2ds[i].name != "OK")
				{
					this.pushedkeys.Add(0);
				}
			}
		}

		/// <summary>
		/// テンキーで使ったpushedkeys配列の初期化
		/// </summary>
		public virtual void PushedKeyClear()
		{
			// One slot per key stays, since OnTenKey indexes it by the key's name. A key that was
			// changed shows state 0 again.
			for (int i = 0; i < this.pushedkeys.Count; i++)
			{
				bool changed = this.pushedkeys[i] != 0;
				this.pushedkeys[i] = 0;
				if (changed)
				{
					ToggleChange(this.coll2ds.Find(coll2d => coll2d.name == i.ToString()).GetComponent<UI2DSprite>(), i);
				}
			}
		}

		/// <summary>
		/// テンキー押下
		/// </summary>
		/// <returns>Void</returns>
		public void OnTenKey(UIBasicSprite key, UI2DSprite ui2dsprite)
		{
			AudioController.Play("Tenkey_Btn");

			// 入力した数字のキーをint型に変換してresultに代入
			int result = 0;
			string keyname = key.name;
			int.TryParse(keyname, out result);

			// The key name is the state index. A name that is not a number parses to 0.
			int index = this.pushedkeys[result];

			if (systemtype != SystemType.Label)
			{
				// テンキー入力した配列インデックスを切り替え
				this.pushedkeys[result] = index < this.changesprites.Count - 1 ? index + 1 : 0;
			}
			else
			{
				// The state wraps back to 0 after the last entry. With 3 labels a key goes 0, 1,
				// 2, 0.
				this.pushedkeys[result] = index < this.changelabels.Count - 1 ? index + 1 : 0;
			}

			ToggleChange(ui2dsprite, result);

			// With IsPushedCheck set, every toggle reports the full state right away, as if OK
			// were pressed.
			if (IsPushedCheck)
			{
				OnEnterKey();
			}
		}

		/// <summary>
		/// テンキー完了ボタン
		/// </summary>
		/// <returns>Void</returns>
		public void OnEnterKey()
		{
			AudioController.Play("Tenkey_Btn");

			// デリゲート実行
			if (this.pushedkey_delegate != null)
			{
				// The callback receives this same list object, so any change it makes alters the
				// key state here.
				this.pushedkey_delegate(this.pushedkeys);
			}
		}

		/// <summary>
		/// Sets the type of the flip.
		/// </summary>
		/// <param name="ui2dsprite">Ui2dsprite.</param>
		/// <param name="index">Index.</param>
		private void ToggleChange(UI2DSprite ui2dsprite, int index)
		{
			if (systemtype == SystemType.Flip)
			{
				if (ui2dsprite.flip == UIBasicSprite.Flip.Nothing)
				{
					if (fliptype == FlipType.Vertically)
					{
						ui2dsprite.flip = UIBasicSprite.Flip.Vertically;
					}
					else
					{
						ui2dsprite.flip = UIBasicSprite.Flip.Horizontally;
					}
				}
				else
				{
					ui2dsprite.flip = UIBasicSprite.Flip.Nothing;
				}
			}
			else if (systemtype == SystemType.Sprite)
			{
				ui2dsprite.sprite2D = changesprites[pushedkeys[index]];
			}
			else if (systemtype == SystemType.Label)
			{
				// The label is cached by sprite name, so sprites that share a name share one
				// label.
				if (!labels.ContainsKey(ui2dsprite.name))
				{
					labels.Add(ui2dsprite.name, ui2dsprite.GetComponentInChildren<UILabel>(true));
				}

				labels[ui2dsprite.name].text = changelabels[pushedkeys[index]];
			}
		}

		/// <summary>
		/// テンキー離した時押下
		/// </summary>
		/// <returns>Void</returns>
		public virtual void UpTenKey(Tenkey2DButton key)
		{
			key.ButtonSwitch(false);
		}

		/// <summary>
		/// デリゲート設定
		/// </summary>
		/// <returns>Void</returns>
		/// <param name="pushedevent">Pushedevent.</param>
		public void SetEvent(PushedKeyCheck pushedevent)
		{
			this.pushedkey_delegate = pushedevent;
		}

		/// <summary>
		/// T.KErr回数停止
		/// </summary>
		public Coroutine TenkeyErr()
		{
			return StartCoroutine(ITenkeyErrActive());
		}

		/// <summary>
		/// TKerr回数オーバー
		/// </summary>
		protected virtual IEnumerator ITenkeyErrActive()
		{
			// The blink runs only when there are one or two lamp objects. Otherwise it waits one
			// frame and changes nothing.
			if (this.tenkeyinfos.Count > 0 && this.tenkeyinfos.Count <= 2)
			{
				this.SetLampActive(TenkeySystemInfo.Err, true);
				this.SetColl2DEnable(false);

				// Keys stay disabled for the 0.5 s blink, so no input arrives while the error lamp
				// shows.
				yield return new WaitForSeconds(0.5f);

				this.SetLampActive(TenkeySystemInfo.Err, false);
				this.SetColl2DEnable(true);
			}
			else
			{
				yield return null;
			}
		}

		/// <summary>
		/// T.K lamp blue clear
		/// </summary>
		public virtual void SetLampActive(TenkeySystemInfo index, bool isactive)
		{
			if (this.tenkeyinfos.Count == 0)
			{
				return;
			}

			// The TenkeySystemInfo value is used directly as the index into tenkeyinfos.
			this.tenkeyinfos[(int)index].SetActive(isactive);

			if (isactive)
			{
				string str = index == TenkeySystemInfo.Err ? "Tenkey_Error" : "Tenkey_Open";
				AudioController.Play(str);

				// Success disables every key collider, OK included. Nothing in this class enables
				// them again except OnEnable and a later blink.
				if (index == TenkeySystemInfo.Success)
				{
					this.SetColl2DEnable(false);
				}
			}
		}

		public void SetColl2DEnable(bool isenable)
		{
			this.coll2ds.ForEach(coll2d => coll2d.enabled = isenable);
		}

		protected virtual void OnEnable()
		{
			// Unity stops coroutines when an object is disabled. If that happens mid-blink, this
			// clears the error lamp and re-enables the keys unless an object at index 1 is
			// active.
			if (this.tenkeyinfos.Count < 2 || this.tenkeyinfos[1].activeSelf == false)
			{
				SetLampActive(TenkeySystemInfo.Err, false);
				SetColl2DEnable(true);
			}
		}
	}
}
