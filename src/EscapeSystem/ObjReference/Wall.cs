/*
 * Registers OnUp for "壁". Selecting the wall shows its close-up on the upper screen, then either
 * calls OnShow or shows the default "荒野の壁アップ(通常)" text from the common table.
 */
using EscapeSystem.ObjReferenceInterface;
using UnityEngine;

namespace EscapeSystem.ObjReference
{
    /// <summary>
    /// 下画面の遺跡アップ
    /// </summary>
    public class Wall : ReferenceEvent , IReference
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="_manager">Manager.</param>
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
            manager.GetCommonMethod.SetEvent("壁", OnUp);
        }

        /// <summary>
        /// 下画面オブジェクトが選択された時の処理
        /// </summary>
        public void OnUp()
        {
            manager.GetUpScreen.Show("壁");
            OnTextShow();
        }

        void OnTextShow()
        {
            // When OnShow is set it fully replaces the default text.
            if (OnShow != null)
            {
                OnShow();
            }
            else
            {
                manager.TextWindowShow("共通", "荒野の壁アップ(通常)");
            }
        }

        BaseGameManager manager;
    }
}
