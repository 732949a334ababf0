namespace TenkeyBase
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// テンキースクリプト（T.K　2Dとspriteの実装）
	/// </summary>
	public class Tenkey2DtoSprite : Tenkey2DBase
	{
		[SerializeField]
		private List<Sprite> sprites = null;

		/// <summary>
		/// テンキー表示グループ
		/// </summary>
		[SerializeField]
		private Transform display = null;
		
		/// <summary>
		/// テンキー表示: ゲームオブジェクトリスト
		/// </summary>
		private List<UI2DSprite> displays = new List<UI2DSprite>();

		/// <summary>
		/// T.Kの表示カウント
		/// </summary>
		private int tapcount = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="TenkeyBase.Tenkey2DtoSprite" /> class.
		/// </summary>
		public Tenkey2DtoSprite()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init(PushedKeyCheck pushedevent)
		{
			base.Init(pushedevent);

			List<UI2DSprite> temps = display.GetAllChildren<UI2DSprite>(true);

			temps.ForEach(temp => this.displays.Add(temp));

			this.tapcount = 0;
		}

		/// <summary>
		/// 入力と表示の初期化
		/// </summary>
		public override void PushedKeyClear()
		{
			base.PushedKeyClear();
			this.displays.ForEach(display => display.sprite2D = this.sprites[0]);
			this.tapcount = 0;
		}

		/// <summary>
		/// 文字入力
		/// </summary>
		/// <returns>Void</returns>
		public override void OnTenKey(UIBasicSprite key)
		{
			AudioController.Play("Tenkey_Btn");

			int result = 0;
			int.TryParse(key.name, out result);

			// Once every display slot holds a digit, further presses are ignored, so this method
			// never records more digits than there are displays.
			if (this.tapcount >= this.displays.Count)
			{
				return;
			}

			this.pushedkeys.Add(result);

			// Shifts shown digits one slot right so the newest always lands in slot 0. For
			// example, pressing 1 then 2 shows 2 in slot 0 and 1 in slot 1.
			for (int i = this.tapcount; i > 0; i--)
			{
				if (i - 1 >= 0)
				{
					this.displays[i].sprite2D = this.displays[i - 1].sprite2D;
				}
				else
				{
					break;
				}
			}

			// The key's name is its index into sprites. A name that is not a number parses to 0.
			this.displays[0].sprite2D = this.sprites[result];
			this.tapcount++;
		}

		/// <summary>
		/// Enters the key.
		/// </summary>
		public override void OnEnterKey()
		{
			AudioController.Play("Tenkey_Btn");
			base.OnEnterKey();
		}

		/// <summary>
		/// Clears the key.
		/// </summary>
		public override void OnClearKey()
		{
			AudioController.Play("Tenkey_Btn");

			if (this.pushedkeys.Count >= 1)
			{
				this.pushedkeys.RemoveAt(this.pushedkeys.Count - 1);

				// Slot 0 holds the newest digit, so shifting left drops the same digit just
				// removed from pushedkeys. The freed last slot then gets sprites[0].
				for (int i = 0; i < this.tapcount; i++)
				{
					if (i + 1 <= this.displays.Count - 1)
					{
						this.displays[i].sprite2D = this.displays[i + 1].sprite2D;
					}
					else
					{
						break;
					}
				}

				this.displays[this.tapcount - 1].sprite2D = this.sprites[0];
				this.tapcount--;
			}
			else
			{
				this.tapcount = 0;
			}
		}

		/// <summary>
		/// T.K Err回数停止
		/// </summary>
		protected override IEnumerator ITenkeyErrActive()
		{
			// Digits are hidden for the length of the error blink and shown again afterwards.
			this.displays.ForEach(display => display.SetActive(false));

			yield return StartCoroutine(base.ITenkeyErrActive());

			this.displays.ForEach(display => display.SetActive(true));
		}

		/// <summary>
		/// Raises the enable event.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			if (this.tenkeysysteminfo.Count < 2 || this.tenkeysysteminfo[1].activeSelf == false)
			{
				this.displays.ForEach(display => display.SetActive(true));
			}
		}

		/// <summary>
		/// Sets the lamp active.
		/// </summary>
		/// <returns>The lamp active.</returns>
		/// <param name="index">Index.</param>
		/// <param name="isactive">If set to <c>true</c> isactive.</param>
		public override void SetLampActive(TenkeySystemInfo index, bool isactive)
		{
			base.SetLampActive(index, isactive);

			// Any lamp change hides the digit displays, including turning a lamp off.
			this.displays.ForEach(display => display.SetActive(false));
		}
	}
}
