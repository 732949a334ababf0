/*
 * Runs the pulley close-up. Init registers OnUp and OnRope as the handlers for "滑車" and "ロープ",
 * finds the rope object and the pulley Animator, and hooks OnAnimaFinished to the Animator's
 * AddEventSystem. Touching the rope flips IsRopeUp, turns off the rope's collision and plays a
 * moving clip. When the finish event fires, CoroutineCommon.Wait defers a step that clears
 * IsPlaying, restores collision and calls OnFinishEvent. Opening the close-up replays the resting
 * clip for the current direction. Init must run before the other methods, because they use
 * manager, rope and finishevent.
 */
using UnityEngine;
using EscapeSystem.ObjReferenceInterface;

namespace EscapeSystem.ObjReference
{
    /// <summary>
    /// 滑車
    /// </summary>
    public class Pulley : ReferenceEvent, IReference
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="_manager">Manager.</param>
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
            manager.GetCommonMethod.SetEvent("滑車", OnUp);
            manager.GetCommonMethod.SetEvent("ロープ", OnRope);
            rope = manager.GetUpScreen.GetUpObjEvent("滑車", "ロープ");
            // The rope starts raised, so the first close-up plays "ロープ上げている" and the first touch
            // switches it to pulling.
            IsRopeUp = true;
            anima = manager.GetUpScreen.GetUpObjComponent<Animator>("滑車");
            if (anima != null)
            {
                finishevent = anima.GetComponent<AddEventSystem>();
                if (finishevent != null)
                {
                    finishevent.AddEvent(OnAnimaFinished);
                }
            }
        }

        /// <summary>
        /// アニメーションの終了時にコールバックの追加
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void AddFinishEvent(UnityEngine.Events.UnityAction callback)
        {
            // This works only if Init found an AddEventSystem on the Animator; otherwise
            // finishevent stays null.
            finishevent.AddEvent(callback);
        }

        /// <summary>
        /// 下画面オブジェクトが選択された時の処理
        /// </summary>
        public void OnUp()
        {
            manager.GetUpScreen.Show("滑車");
            OnTextShow();
        }

        /// <summary>
        /// ロープの表示
        /// </summary>
        public void ShowRope()
        {
            // For example, IsRopeUp true plays "ロープ上げている". If a moving clip was still marked as
            // playing, the resting clip replaces it, so collision is restored and the flag is
            // cleared here.
            AnimaPlay(IsRopeUp ? "ロープ上げている" : "ロープ引いている");
            if (IsPlaying)
            {
                rope.IsColl = true;
                IsPlaying = false;
            }
        }

        /// <summary>
        /// ロープをタッチされた時の処理
        /// </summary>
        public void OnRope()
        {
            AudioController.Play("滑車");
            // Collision stays off until the animation finishes, so repeated touches cannot toggle
            // the rope mid-motion.
            rope.IsColl = false;
            // The direction flips before the clip is chosen: from raised (true) it becomes false
            // and plays "ロープ引く".
            IsRopeUp = !IsRopeUp;
            IsPlaying = true;
            AnimaPlay(IsRopeUp ? "ロープ上げる" : "ロープ引く");
        }

        /// <summary>
        /// アニメーションの終了時に呼ばれる
        /// </summary>
        void OnAnimaFinished()
        {
            // Resetting the state is deferred through CoroutineCommon.Wait; that class sets the
            // delay.
            CoroutineCommon.Wait(() =>
            {
                IsPlaying = false;
                rope.IsColl = true;
                if (OnFinishEvent != null)
                {
                    OnFinishEvent();
                }
            });
        }

        /// <summary>
        /// アニメーションの開始
        /// </summary>
        /// <param name="animaname">Animaname.</param>
        void AnimaPlay(string animaname)
        {
            if (anima != null)
            {
                anima.Play(animaname);
            }
        }

        void OnTextShow()
        {
            ShowRope();
            // An OnShow handler from ReferenceEvent replaces the default close-up text.
            if (OnShow != null)
            {
                OnShow();
            }
            else
            {
                manager.TextWindowShow("共通", "遺跡の滑車アップ(通常)");
            }
        }

        public bool IsRopeUp
        {
            get;
            private set;
        }

        public bool IsPlaying
        {
            get;
            private set;
        }

        public bool IsRopeColl
        {
            get;
            set;
        }

        public System.Action OnFinishEvent;
        BaseGameManager manager;
        Animator anima;
        /// <summary>終了時のイベントシステム</summary>
        AddEventSystem finishevent;
        /// <summary>ロープオブジェクト</summary>
        IObjEvent rope;
    }
}
