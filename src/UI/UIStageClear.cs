/*
 * Runs the stage-clear overlay. Init reads the stage number from the active scene name and adds
 * two alpha tweens to the fade sprite. FadeInit must configure those tweens before FadeStart plays
 * the first one. The first tween fades to 0.3 and then enables the clear button. Tapping the
 * button plays the second tween up to 1, which hides the fade and runs the caller's action.
 * EventStart logs the clear, stores unlock and clear flags and shows the clear screen, and the
 * navigation buttons share one tap guard before starting a scene transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace UI {
    public class UIStageClear : MonoBehaviour, IUIObject {
        [SerializeField]
        private GameObject panel;

        [SerializeField]
        private GameObject clearfade;

        [SerializeField]
        private GameObject fadesprite;

        [SerializeField]
        private TweenAlpha clearbutton;

        [SerializeField]
        private GameObject clearobj;

        /// <summary>
        /// Init fills this with exactly two tweens: index 0 is the partial fade and index 1 the
        /// full fade. FadeInit and FadeStart index into it, so Init must run first.
        /// </summary>
        private List<TweenAlpha> clearfades = new List<TweenAlpha>();

        private BaseGameManager manager;

        private Collider2D coll_clearbutton;

        /// <summary>
        /// Stays 0 when the scene name does not parse as a number, because TryParse writes 0 on
        /// failure.
        /// </summary>
        private int stageid;

        /// <summary>
        /// Set by the first navigation tap and never cleared here, so later taps are ignored until
        /// the scene changes.
        /// </summary>
        private bool istap;

        /// <summary>
        /// Makes the second fade play only once, however many times the clear button is tapped.
        /// </summary>
        private bool isclearbutton;

        public bool IsActive {
            get => panel.activeSelf;
            set => panel.SetActive(value);
        }

        public bool IsFadeScreen {
            get => clearfade.activeSelf;
            set {
                // Turning a screen on also activates the panel, but turning it off never hides the
                // panel.
                if (!IsActive) {
                    IsActive = value;
                }
                clearfade.SetActive(value);
            }
        }

        public bool IsClearScreen {
            get => clearobj.activeSelf;
            set {
                if (!IsActive) {
                    IsActive = value;
                }
                clearobj.SetActive(value);
            }
        }

        public void Init(BaseGameManager _manager) {
            manager = _manager;
            // For example, "Stage12" becomes "12", giving stageid 12.
            var stagenumber = SceneMerge.GetActiveSceneName().Replace("Stage", string.Empty);
            int.TryParse(stagenumber, out stageid);
            for (var i = 0; i < 2; i++) {
                clearfades.Add(fadesprite.AddComponent<TweenAlpha>());
                clearfades[i].enabled = false;
            }
            coll_clearbutton = clearbutton.GetComponent<Collider2D>();
            coll_clearbutton.enabled = false;
        }

        public void FadeInit(float fadetime, Action action) {
            clearfades[0].duration = 0.5f;
            clearfades[0].from = 0f;
            clearfades[0].to = 0.3f;
            // The button's collider stays disabled until the first fade has finished, so earlier
            // taps cannot trigger the second fade.
            clearfades[0].SetOnFinished(new EventDelegate.Callback(delegate {
                CoroutineCommon.Wait(delegate {
                    coll_clearbutton.enabled = true;
                });
            }));
            clearfades[1].duration = fadetime;
            // Starts from the first tween's end value, 0.3, so the full fade continues without a
            // jump in alpha.
            clearfades[1].from = clearfades[0].to;
            clearfades[1].to = 1f;
            clearfades[1].SetOnFinished(new EventDelegate.Callback(delegate {
                IsFadeScreen = false;
                action();
            }));
        }

        public void FadeStart() {
            AudioController.Play("joint");
            IsFadeScreen = true;
            clearfades[0].Play();
            clearbutton.Play();
        }

        public void OnClearButton() {
            if (isclearbutton) {
                return;
            }
            AudioController.Play("UI_Btn");
            isclearbutton = true;
            clearfades[1].Play();
        }

        public void EventStart() {
            StartCoroutine(ActTransmission.DataTransmission.LogToServer(false, new ActTransmission.PostData("clearstage", stageid)));
            // Unlocks the following stage: clearing stage 3 writes the key built from 4.
            var unlockkey = PublicMethod.StringBuild(new object[]
            {
                "ステージ",
                stageid + 1,
                "_解放"
            });
            PlayerPrefs.SetInt(unlockkey, 1);
            var clearkey = PublicMethod.StringBuild(new object[]
            {
                "ステージ",
                stageid,
                "_クリア"
            });
            PlayerPrefs.SetInt(clearkey, 1);
            IsClearScreen = true;
            // Ad calls are skipped entirely when no AdManager instance exists.
            if (Singleton<AdManager>.Instance != null) {
                Singleton<AdManager>.Instance.BannerHide(string.Empty);
                Singleton<AdManager>.Instance.RectangleShow("レクタングル");
            }
        }

        public void OnHome() {
            // A new transition starts only when no camera fade is running and no other button has
            // been tapped.
            if (CameraFade.IsActive || istap) {
                return;
            }
            istap = true;
            StartCoroutine(OnButton("Home"));
        }

        public void OnSelect() {
            if (CameraFade.IsActive || istap) {
                return;
            }
            istap = true;
            StartCoroutine(OnButton("Select"));
        }

        public void OnRetry() {
            if (CameraFade.IsActive || istap) {
                return;
            }
            istap = true;
            StartCoroutine(OnButton(SceneMerge.GetActiveSceneName()));
        }

        public void OnNext() {
            if (CameraFade.IsActive || istap) {
                return;
            }
            istap = true;
            StartCoroutine(OnButton(SceneMerge.NextStageSceneName()));
        }

        public void OnMail() {
            AdManager.IsExclusion = true;
            var address = "support@mail.example";
            var subj = Constans.OS + " " + Constans.バンドルバージョン + " " + Constans.アプリ名 + "：不具合報告";
            // The subject is URL-escaped before the mailto URI is assembled, so spaces and
            // non-ASCII text survive.
            subj = PublicMethod.StringBuild(new object[] { PublicMethod.MyEscapeURL(subj) });
            var uri = PublicMethod.StringBuild(new object[]
            {
                "mailto:",
                address,
                "?subject=",
                subj
            });
            Application.OpenURL(uri);
        }

        public void OnSNS() {
        }

        private IEnumerator OnButton(string scenename, IEnumerator ienumerator = null) {
            if (Singleton<AdManager>.Instance != null) {
                Singleton<AdManager>.Instance.RectangleHide(string.Empty);
            }
            var audio = AudioController.Play("UI_Btn");
            // Waits for the button sound's clip length, or 0.1 seconds when Play returns null,
            // before the fade starts.
            yield return new WaitForSeconds((audio != null) ? audio.clipLength : 0.1f);
            CameraFade.IsLoadingTextShow = true;
            CameraFade.IsFadeLock = true;
            yield return CameraFade.Trans(Constans.FadeInterval, scenename);
            yield break;
        }
    }
}
