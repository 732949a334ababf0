using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tenkey.
/// </summary>
public class ToggleTenkey : MonoBehaviour
{
	/// <summary>
	/// テンキー入力待ちコールバック
	/// </summary>
	protected PushedKeyCheck pushedkey_delegate = null;

	/// <summary>
	/// テンキーの表示: ゲームオブジェクト
	/// </summary>
	[SerializeField]
	protected EscapeSystem.UpObjEvent greenlamp;

	/// <summary>
	/// テンキーの表示: ゲームオブジェクト
	/// </summary>
	[SerializeField]
	protected List<Renderer> keys;

	/// <summary>
	/// 暗証番号.
	/// </summary>
	protected List<int> pushkeys = new List<int>();

	/// <summary>
	/// ポイント選択色
	/// </summary>
	[SerializeField]
	protected Color pressedcolor = Color.gray;

	/// <summary>
	/// キーイベントのオンオフ
	/// </summary>
	/// <value><c>true</c> if this instance is key active; otherwise, <c>false</c>.</value>
	public bool IsKeyActive { get; set; }

	/// <summary>
	/// テンキー入力待ちコールバック
	/// </summary>
	public delegate void PushedKeyCheck(List<int> pushedkeys);

	/// <summary>
	/// On first enable only: input is turned on and one 0/1 slot is made per key renderer.
	/// </summary>
	private void OnEnable()
	{
		// 初めてオンになった時
		if (this.pushkeys.Count == 0)
		{
			this.IsKeyActive = true;

			for (int i = 0; i < this.keys.Count; i++)
			{
				this.pushkeys.Add(0);
			}
		}
	}

	/// <summary>
	/// キー押下イベント
	/// </summary>
	/// <param name="key">Key.</param>
	public virtual void OnTenKey(EscapeSystem.UpObjEvent key)
	{
		// IsKeyActive gates all press, release and drag input.
		if (!IsKeyActive)
		{
			return;
		}

		// オブジェクトの名前末尾の数字を取得し、代入
		int index = 0;
		int.TryParse(key.ObjName.Replace("Key", string.Empty), out index);

		key.AnimationPlay(0, "押す");
	}

	/// <summary>
	/// キー離したイベント
	/// </summary>
	/// <param name="key">Key.</param>
	public virtual void UpTenKey(EscapeSystem.UpObjEvent key)
	{
		if (!IsKeyActive)
		{
			return;
		}

		AudioController.Play("Tenkey_Btn");

		// オブジェクトの名前末尾の数字を取得し、代入
		int index = 0;
		int.TryParse(key.ObjName.Replace("Key", string.Empty), out index);

		// Key N toggles slot N-1 between 0 and 1 and tints keys[N-1]: pressedcolor when 1, white
		// when 0. Names must be Key1 to KeyN, matching the order of keys.
		key.AnimationPlay(0, "離す");

		// 1:1  2:0 cortrol
		this.pushkeys[index - 1] = this.pushkeys[index - 1] != 0 ? 0 : 1;

		// 色判定
		Color ct = this.pushkeys[index - 1] != 0 ? this.pressedcolor : Color.white;

		// レンダーの色変更
		this.keys[index - 1].material.color = ct;

		// The full state is reported after every release.
		if (this.pushedkey_delegate != null)
		{
			this.pushedkey_delegate(this.pushkeys);
		}
	}

	/// <summary>
	/// ドラックイベント
	/// </summary>
	/// <param name="key">Key.</param>
	public virtual void MovedTenKey(EscapeSystem.UpObjEvent key)
	{
		if (!IsKeyActive)
		{
			return;
		}

		// A drag plays the release animation without toggling any state.
		key.AnimationPlay(0, "離す");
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
	/// キーの色初期化
	/// </summary>
	public void InitColor()
	{
		// Resets only the colors; pushkeys keeps its values.
		for (int i = 0; i < this.keys.Count; i++)
		{
			this.keys[i].material.color = Color.white;
		}
	}

	/// <summary>
	/// green lamp
	/// </summary>
	public void SetLampActive(bool isactive)
	{
		// The green lamp is optional; without it this does nothing.
		if (this.greenlamp == null)
		{
			return;
		}

		this.greenlamp.IsActive = isactive;
		if (isactive)
		{
			AudioController.Play("Tenkey_Open");
		}
	}
}
