/*
 * Close-up trigger for the mural: Init registers the 「壁画」 tag through the common method's
 * SetEvent, and a tap shows that close-up, then runs either the stage's OnShow handler or the
 * default text.
 */
using EscapeSystem.ObjReferenceInterface;
using UnityEngine;

namespace EscapeSystem.ObjReference
{
    /// <summary>
    /// 下画面の壁画アップ
    /// </summary>
    public class Mural : ReferenceEvent , IReference
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="_manager">Manager.</param>
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
            manager.GetCommonMethod.SetEvent("壁画", OnUp);
        }

        /// <summary>
        /// 下画面オブジェクトが選択された時の処理
        /// </summary>
        public void OnUp()
        {
            manager.GetUpScreen.Show("壁画");
            OnTextShow();
        }

        void OnTextShow()
        {
            // A stage-set OnShow replaces the default text entirely rather than adding to it.
            if (OnShow != null)
            {
                OnShow();
            }
            else
            {
                manager.TextWindowShow("共通", "遺跡の壁画アップ(通常)");
            }
        }

        BaseGameManager manager;
    }
}
