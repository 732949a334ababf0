/*
 * Shared state and handlers for a stone input panel: Init collects the UpStoneButton children and
 * keeps the answer-check callback, and derived types override the key handlers. IScale grows a
 * tapped stone to 1.1 scale and back over two 0.025-second steps. Between those steps it flips the
 * stone's switch state, writes "01" or "00" into its slot in pushedkey and passes the whole list
 * to the answer check. Err resets the entries and stones, and AllPushed presses and locks every
 * stone.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
namespace EscapeSystem.StoneInput
{
	public class UpStoneInputBase : MonoBehaviour
	{
		protected StoneInputAnswerCheck OnAnswerCheck;

		/// <summary>
		/// 押されたボタン番号を格納
		/// </summary>
		protected List<string> pushedkey = new List<string>();
		protected List<UpStoneButton> buttons = new List<UpStoneButton>();
		protected bool isdragover;
		public bool IsAnswer {get; set;}
		public virtual void Init(StoneInputAnswerCheck answercheck)
		{
			OnAnswerCheck = answercheck;
			// Buttons are appended in the order GetAllChildren returns them, with true passed
			// straight through to it.
			List<UpStoneButton> temp = transform.GetAllChildren<UpStoneButton>(true);
			temp.ForEach(t => {buttons.Add(t);});
		}
		public virtual void Err()
		{
			// Entries go back to "00" in place, as the types that write pushedkey by index need one
			// per stone; the stones AllPushed switched off take taps again.
			for (int i = 0; i < pushedkey.Count; i++)
			{
				pushedkey[i] = "00";
			}
			buttons.ForEach(button => {
				button.OnRelease();
				button.IsSwitch = false;
				button.IsColl2D = true;
			});
		}
		public virtual void OnKeyDown(UpStoneButton button){}
		public virtual void OnOK(UpStoneButton button){}
		public virtual void OnClear(UpStoneButton button){}
		public virtual void OnKeyRelease(UpStoneButton button){isdragover = false;}
		public virtual void OnKeyDragOver(UpStoneButton button){isdragover = true;}
		public virtual void AllPushed()
		{
			buttons.ForEach(button => {
				button.OnPush();
				button.IsColl2D = false;
			});
		}
		protected virtual IEnumerator IScale (UpStoneButton button)
		{
			// The realtime clock is used so the animation runs at the same speed even when
			// Time.timeScale is changed.
			float starttime = Time.realtimeSinceStartup;
			float diff = Time.realtimeSinceStartup - starttime;
			float interval = 0.025f;
			Vector3 to =new Vector3 (1.1f, 1.1f, 1.1f);
			while(diff <= interval)
			{
				diff =  Time.realtimeSinceStartup - starttime;
				Vector3 temp = button.LocalScale;
				// Each frame lerps from the current scale with t = diff / interval, so once diff
				// passes 0.025 the scale lands on the target.
				temp =  Vector3.Lerp(temp, to, diff / interval);
				button.LocalScale = temp;
				yield return null;
			}
			button.IsSwitch = !button.IsSwitch;
			if (button.IsSwitch)
			{
				button.OnPush();
			}
			else
			{
				button.OnRelease();
			}
			int index = 0;
			// PushedButton holds a one-based number: for example, "3" becomes index 2. So
			// pushedkey must already hold an entry at that position, as the switch variant's Init
			// provides one per stone.
			int.TryParse(button.PushedButton, out index);
			index--;
			pushedkey[index] = !button.IsSwitch ? "00" : "01";
			if (OnAnswerCheck != null)
			{
				OnAnswerCheck(pushedkey);
			}
			starttime = Time.realtimeSinceStartup;
			diff = Time.realtimeSinceStartup - starttime;
			while(diff <= interval)
			{
				diff =  Time.realtimeSinceStartup - starttime;
				Vector3 temp = button.LocalScale;
				temp =  Vector3.Lerp(temp, Vector3.one, diff / interval);
				button.LocalScale = temp;
				yield return null;
			}
		}
	}
}
