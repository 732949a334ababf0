/*
 * Button-style stone input: each tap appends the stone's PushedButton to pushedkey instead of
 * setting a slot, and Inspector enums choose the behaviour. Normal stones press and spring back,
 * while Toggle stones flip on each tap. With OKEnable.OFF every tap runs the answer check;
 * otherwise only OnOK does. OnEnable and Err both clear the sequence and release the stones.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
namespace EscapeSystem.StoneInput
{
	public class UpStoneInputButton : UpStoneInputBase
	{
		[SerializeField]
		private InputType inputtype;
		[SerializeField]
		private OKEnable okenable;
		[SerializeField]
		private AddType addtype;
		enum InputType
		{
			Normal,
			Toggle
		}
		enum OKEnable
		{
			ON,
			OFF
		}
		enum AddType
		{
			None,
			Add
		}
		private void OnEnable()
		{
			KeyInit();
		}
		public override void Init (StoneInputAnswerCheck answercheck)
		{
			base.Init(answercheck);
		}
		public override void OnKeyDown (UpStoneButton button)
		{
			if (IsAnswer)
			{
				return;
			}
			if (!AudioController.IsPlaying("Input_button"))
			{
				AudioController.Play("Input_button");
			}
			// Collision stays off while the press animation runs, so a stone ignores taps
			// meanwhile; only Normal stones get it back when IScale ends.
			button.IsColl2D = false;
			if (inputtype == InputType.Normal)
			{
				button.OnPush();
			}
			StartCoroutine(IScale(button));
				
		}
		public override void OnOK(UpStoneButton button)
		{
			if (IsAnswer || button.IsPushed)
			{
				return;
			}
			StartCoroutine(IOKButtonRelease(button));
			if (OnAnswerCheck != null)
			{
				OnAnswerCheck(pushedkey);
			}
		}

		public override void OnKeyRelease (UpStoneButton button)
		{
			if (IsAnswer)
			{
				return;
			}
			isdragover = false;
		}
		public override void OnKeyDragOver (UpStoneButton button)
		{
			if (inputtype == InputType.Normal)
			{
				button.OnRelease();
			}
			isdragover = true;
		}
		public override void Err ()
		{
			base.Err();
			// KeyInit runs after base.Err because the base only rewrites existing entries to "00";
			// clearing the list makes the next sequence start empty.
			KeyInit();
		}

		void KeyInit()
		{
			buttons.ForEach(button =>
				{
					button.OnRelease();
					button.IsColl2D = true;
					button.IsSwitch = false;
				});
			pushedkey.Clear();
		}
		IEnumerator IOKButtonRelease(UpStoneButton button)
		{
			button.OnPush();
			yield return new WaitForSeconds(0.1f);
			button.OnRelease();
		}

		protected override IEnumerator IScale (UpStoneButton button)
		{
			float starttime = Time.realtimeSinceStartup;
			float diff = Time.realtimeSinceStartup - starttime;
			float interval = 0.025f;
			Vector3 to =new Vector3 (1.1f, 1.1f, 1.1f);
			while(diff <= interval)
			{
				diff =  Time.realtimeSinceStartup - starttime;
				Vector3 temp = button.LocalScale;
				temp =  Vector3.Lerp(temp, to, diff / interval);
				button.LocalScale = temp;
				yield return null;
			}
			// Unlike the base, no pushedkey slot is written at this point; the stone is appended
			// only after the shrink step.
			if (inputtype == InputType.Toggle)
			{
				button.IsSwitch = !button.IsSwitch;
				if (button.IsSwitch)
				{
					button.OnPush();
				} else {
					button.OnRelease();
				}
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
			if (inputtype == InputType.Normal)
			{
				button.IsColl2D = true;
				button.OnRelease();
			}
			// For example, taps on 2, 2, 5 give ["2","5"] with AddType.None and ["2","2","5"] with
			// AddType.Add.
			if (!pushedkey.Contains(button.PushedButton) || addtype == AddType.Add)
			{
				pushedkey.Add(button.PushedButton);
			}
			if (OnAnswerCheck != null && okenable == OKEnable.OFF)
			{
				OnAnswerCheck(pushedkey);
			}
		}

	}
}
