/*
 * Each button cycles its symbol through a list of colors. A tap advances that button's count,
 * plays a short scale pulse, and then stores the count as a two-digit key and passes the full key
 * list to the answer-check callback. Init must run first so that every button has a count and a
 * key slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EscapeSystem.StoneInput
{
    public class UpStoneInputColor : UpStoneInputBase
    {

        [SerializeField]
        private List<Color> colors;

        [SerializeField]
        private List<SpriteRenderer> buttonsymbols;

        /// <summary>
        /// Tap count per button, indexed by the button number minus one; each value is an index
        /// into colors.
        /// </summary>
        private List<int> tapcounts = new List<int>();


        public override void Init(StoneInputAnswerCheck answercheck)
        {
            base.Init(answercheck);

            for (int i = 0; i < buttonsymbols.Count; i++)
            {
                tapcounts.Add(0);
                // Each button starts at key "00", matching its starting count of 0.
                pushedkey.Add("00");
            }
        }


        public override void Err()
        {
            base.Err();
            // Resets every count to 0 and every symbol to the first color.
            for (int i = 0; i < tapcounts.Count; i++)
            {
                tapcounts[i] = 0;
                buttonsymbols[i].color = colors[0];
            }
        }

        public override void OnKeyDown(UpStoneButton button)
        {
            if (IsAnswer)
                return;

            // Disabling the collider blocks more taps until the pulse ends and re-enables it.
            button.IsColl2D = false;
            if (!AudioController.IsPlaying("Input_button"))
                AudioController.Play("Input_button");
            StartCoroutine(IScale(button));
        }

        protected override IEnumerator IScale(UpStoneButton button)
        {
            float starttime = Time.realtimeSinceStartup;
            float diff = Time.realtimeSinceStartup - starttime;
            float interval = 0.025f;
            Vector3 to = new Vector3(1.1f, 1.1f, 1.1f);
            int index = 0;
            // PushedButton holds one-based text, so "3" becomes index 2.
            int.TryParse(button.PushedButton, out index);
            index--;
            // The count wraps after the last color: with 3 colors, a count of 2 goes back to 0.
            tapcounts[index] = tapcounts[index] < (colors.Count - 1) ? tapcounts[index] + 1 : 0;

            // Uses real time, so the 0.025-second grow and shrink ignore timeScale.
            while (diff <= interval)
            {
                diff = Time.realtimeSinceStartup - starttime;
                Vector3 temp = button.LocalScale;
                temp = Vector3.Lerp(temp, to, diff / interval);
                button.LocalScale = temp;
                yield return null;
            }

            starttime = Time.realtimeSinceStartup;
            diff = Time.realtimeSinceStartup - starttime;

            while (diff <= interval)
            {
                diff = Time.realtimeSinceStartup - starttime;
                Vector3 temp = button.LocalScale;
                temp = Vector3.Lerp(temp, Vector3.one, diff / interval);
                button.LocalScale = temp;
                yield return null;
            }

            // The "d2" format pads the count, so 1 becomes "01".
            pushedkey[index] = tapcounts[index].ToString("d2");
            buttonsymbols[index].color = colors[tapcounts[index]];

            button.IsColl2D = true;
            if (OnAnswerCheck != null)
                OnAnswerCheck(pushedkey);
        }
    }
}
