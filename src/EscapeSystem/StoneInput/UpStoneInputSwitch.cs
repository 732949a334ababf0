/*
 * Switch-style stone input: Init fills pushedkey with one "00" per stone so the base IScale can
 * toggle each slot by number. Each tap plays the sound and starts that animation unless IsAnswer
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EscapeSystem.StoneInput
{
	public class UpStoneInputSwitch : UpStoneInputBase
	{
		private bool isdragend;

		public override void Init (StoneInputAnswerCheck answercheck)
		{
			base.Init (answercheck);
			for (int i = 0; i < buttons.Count; i++)
			{
				pushedkey.Add("00");
			}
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
			StartCoroutine(IScale(button));
				
		}
		public override void OnKeyRelease (UpStoneButton button)
		{
			if (IsAnswer)
			{
				return;
			}
		}

		public void DragEnd()
		{
			isdragend = true;
		}
	}
}
