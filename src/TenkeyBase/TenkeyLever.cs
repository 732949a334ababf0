/*
 * Drives a lever puzzle in which each lever collider is named by its index. OnLever moves the
 * lever to the next point under the matching target parent, wrapping back after the last point,
 * and stores that point index in pushedkeys. It then passes the whole list to the callback set by
 * Init or SetEvent. Init has to run before OnLever because it builds both the point lists and the
 * zero-filled pushedkeys. TenkeyErr lights the error lamp and blocks the colliders for half a
 * second.
 */
namespace TenkeyBase
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// テンキースクリプト　レバー
	/// </summary>
	public class TenkeyLever : MonoBehaviour
	{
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
		/// レバー移動先ポイントの親
		/// </summary>
		[SerializeField]
		private List<Transform> target_parents;

		/// <summary>
		/// Holds one PointObj per target parent, in the same order, so the lever named "2" moves
		/// along target_parents[2].
		/// </summary>
		private List<PointObj> targets = new List<PointObj>();

		/// <summary>
		/// 暗証番号.
		/// </summary>
		protected List<int> pushedkeys = new List<int>();

		/// <summary>
		/// スイッチ切り替わるcollider2d
		/// </summary>
		protected List<Collider2D> coll2ds = new List<Collider2D>();

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="pushedevent">Pushedevent.</param>
		public virtual void Init(PushedKeyCheck pushedevent)
		{
			this.SetEvent(pushedevent);

			List<Collider2D> tmps = this.gameObject.GetComponentsInChildren<Collider2D>(true).ToList();

			// ボタンのリストを取得
			tmps.ForEach(temp => this.coll2ds.Add(temp));

			// Adds one zero slot per collider that is not named "OK", so colliders "0", "1" and
			// "OK" give [0, 0]. OnLever indexes these slots by the lever's name.
			for (int i = 0; i < this.coll2ds.Count; i++)
			{
				if (this.coll2ds[i].name != "OK")
				{
					this.pushedkeys.Add(0);
				}
			}

			for(int i = 0; i < target_parents.Count; i++)
			{
				targets.Add(new PointObj(target_parents[i]));
			}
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
		/// テンキー押下
		/// </summary>
		/// <returns>Void</returns>
		public void OnLever(UIBasicSprite key)
		{
			AudioController.Play("Tenkey_Btn");

			// 入力した数字のキーをint型に変換してresultに代入
			int result = 0;
			string keyname = key.name;
			// A name that does not parse leaves result at 0, so that lever drives slot and target
			// 0.
			int.TryParse(keyname, out result);

			// GetNextPoint advances count before returning, so the stored value is the point the
			// lever now sits on. The first press goes to points[1], because count starts at 0.
			key.cachedTransform.position = targets[result].GetNextPoint();
			pushedkeys[result] = targets[result].count;

			// デリゲート実行
			if (this.pushedkey_delegate != null)
			{
				this.pushedkey_delegate(this.pushedkeys);
			}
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
			// The blink runs only with one or two lamp objects. With none, or with more than two,
			// the coroutine just yields one frame.
			if (this.tenkeyinfos.Count > 0 && this.tenkeyinfos.Count <= 2)
			{
				this.SetLampActive(TenkeySystemInfo.Err, true);
				this.SetColl2DEnable(false);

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
			// With no lamp objects, the lamp calls and their sounds do nothing.
			if (this.tenkeyinfos.Count == 0)
			{
				return;
			}

			this.tenkeyinfos[(int)index].SetActive(isactive);

			if (isactive)
			{
				string str = index == TenkeySystemInfo.Err ? "Tenkey_Error" : "Tenkey_Open";
				AudioController.Play(str);

				// Lighting the Success lamp also disables every collider, so the levers stay where
				// they are after the callback has accepted them.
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
			// Unity stops coroutines on disable, so this clears an unfinished error blink unless an
			// object at index 1 is active.
			if (this.tenkeyinfos.Count < 2 || this.tenkeyinfos[1].activeSelf == false)
			{
				SetLampActive(TenkeySystemInfo.Err, false);
				SetColl2DEnable(true);
			}
		}

		private class PointObj
		{
			public int count = 0;
			public List<Transform> points = new List<Transform>();

			public PointObj(Transform parent)
			{
				// The points are kept in the order GetAllChildren returns the children, and that
				// order sets the lever's cycle.
				parent.GetAllChildren<Transform>(true).ForEach(child => points.Add(child));
			}

			public Vector3 GetNextPoint()
			{
				// With three points, count goes 0→1→2→0.
				count = count < points.Count - 1 ? count + 1 : 0;
				return points[count].position;
			}
		}
	}
}
