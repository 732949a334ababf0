/*
 * Cycles the symbol shown above each stone button. A tap disables the button, plays a short
 * grow-and-shrink pulse and advances that button's counter through the sprite list. It then
 * updates the button's symbol and sends every counter, formatted with "d2", to the answer check.
 * Init must run first, since it sizes the counter list to the symbol count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;

namespace EscapeSystem.StoneInput
{
    public class UpStoneInputSprite : UpStoneInputBase
    {
        [SerializeField]
        List<Sprite> sprites;

        [SerializeField]
        List<SpriteRenderer> buttonsymbols;

        List<int> tapcounts = new List<int>();

        public override void Init(StoneInputAnswerCheck answercheck)
        {
            base.Init(answercheck);

            for (int i = 0; i < buttonsymbols.Count; i++)
            {
                tapcounts.Add(0);
                // pushedkey is inherited; each button gets one "01" entry alongside its zero
                // counter.
                pushedkey.Add("01");
            }
        }

        public override void OnKeyDown(UpStoneButton button)
        {
            if (IsAnswer)
                return;

            // Input on this button stays off until IScale ends, so a tap cannot start a second
            // pulse.
            button.IsColl2D = false;
            button.OnPush();

            if (!AudioController.IsPlaying("Input_button"))
            {
                AudioController.Play("Input_button");
            }

            StartCoroutine(IScale(button));
        }

        protected virtual IEnumerator IScale(UpStoneButton button)
        {
            // Real time is used, so the 0.025 s pulse runs regardless of Time.timeScale.
            float starttime = Time.realtimeSinceStartup;
            float diff = Time.realtimeSinceStartup - starttime;
            float interval = 0.025f;
            Vector3 to = new Vector3(1.1f, 1.1f, 1.1f);



            int index = 0;
            int.TryParse(button.PushedButton, out index);
            // Button names are one-based: a button named "3" drives tapcounts[2] and
            // buttonsymbols[2].
            index--;

            // Wraps to 0 after the last sprite: with four sprites the counter goes 0, 1, 2, 3, 0.
            tapcounts[index] = tapcounts[index] < sprites.Count - 1 ? tapcounts[index] + 1 : 0;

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

            button.OnRelease();
            buttonsymbols[index].sprite = sprites[tapcounts[index]];
            button.IsColl2D = true;

            if (OnAnswerCheck != null)
            {
                OnAnswerCheck(tapcounts.IntToString("d2"));
            }
        }
    }
}
