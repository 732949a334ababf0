/*
 * Turns each child rotation button an eighth of a turn per tap and, when a turn's tween ends,
 * hands the list of all tap counts to the callback given to Init. Init must run first: it fills
 * tapcounts and bitflags with one entry per button, and OnButtonDown and TweenFinish index those
 * lists by button.Index - 1, so buttons are numbered from 1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EscapeSystem.StoneInput {
	public class UpStoneInputRotation : MonoBehaviour {
		// (RotationButton button)
		protected AnswerCheck OnAnswerCheck;

		List<int> bits = new List<int> {
			1,2,4,8,16,32,64,128,256
		};
		List<int> tapcounts;
		List<int> bitflags;
		List<RotationButton> rotebuttons;

		public bool IsAnswer {
			set;
			get;
		}

		public UpStoneInputRotation(){
			this.tapcounts = new List<int> ();
			this.bitflags = new List<int> ();
			this.rotebuttons = new List<RotationButton> ();
		}
		public void Init (AnswerCheck answercheck) {
			this.OnAnswerCheck = answercheck;
			var butons = transform.GetAllChildren <RotationButton>(true);
			butons.ForEach (temp => {
				this.rotebuttons.Add (temp);
			});
			for (int i = 0; i < this.rotebuttons.Count; i++) {
				RotationButton button = this.rotebuttons [i];
				button.SetFinishEvent (TweenFinish);
				this.tapcounts.Add (0);
				this.bitflags.Add (this.bits [0]);
			}
		}

		public void OnButtonDown(RotationButton button)
		{
			if (IsAnswer) {
				return;
			}
			// Collision stays off until TweenFinish, so a turning button ignores further taps.
			button.IsColl = false;
			int index = button.Index - 1;
			this.tapcounts [index] = this.tapcounts [index] < 7 ? this.tapcounts [index] + 1 : 0;
			button.Tweener.from = button.LocalRota.eulerAngles;
			if (this.tapcounts [index] != 0) {
				button.Tweener.to = Quaternion.Euler (0, 0, this.tapcounts [index] * 45f).eulerAngles;
			} else {
				// On the tap after 7 the target grows from 315 to 360, so the tween keeps turning
				// forward instead of back to 0.
				button.Tweener.to += Vector3.forward * 45f;
			}
			this.bitflags [index] = this.bits [this.tapcounts [index]];
			if (!AudioController.IsPlaying ("Input_button")) {
				AudioController.Play ("Input_button");
			}
			button.Play ();
		}

		void TweenFinish (RotationButton button)
		{
			if (IsAnswer) {
				button.IsColl = false;
				return;
			}
			button.IsColl = true;
			button.Reset ();
			int index = button.Index - 1;
			if (this.tapcounts [index] != 0) {
				button.LocalRota = Quaternion.Euler (button.Tweener.to);
			} else {
				button.LocalRota = Quaternion.Euler (Vector3.zero);
			}
			// The counts are reported only after a turn has settled, not on the tap itself.
			OnAnswerCheck (this.tapcounts);
		}
	}
}
