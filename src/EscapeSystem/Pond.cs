/*
 * Registers OnUp under the "池" key in the manager's common-method table, so triggering that key
 * shows the "池" up-screen and then its text. The text comes from the inherited OnShow delegate
 * when a stage assigns one, and from a fixed common entry otherwise. Init must run before OnUp,
 * because OnUp uses the stored manager.
 */
using UnityEngine;
using EscapeSystem.ObjReferenceInterface;

namespace EscapeSystem
{
    namespace ObjReference
    {
        /// <summary>
        /// 池
        /// </summary>
        public class Pond : ReferenceEvent, IReference
        {
            private BaseGameManager manager;

            public void Init(BaseGameManager _manager)
            {
                manager = _manager;
                manager.GetCommonMethod.SetEvent("池", new MethodEvent(OnUp));
            }

            public void OnUp()
            {
                manager.GetUpScreen.Show("池");
                OnTextShow();
            }

            /// <summary>
            /// テキスト表示
            /// </summary>
            private void OnTextShow()
            {
                if (OnShow != null)
                {
                    OnShow();
                }
                else
                {
                    manager.TextWindowShow("共通", "公園の泉アップ(通常)");
                }
            }

        }
    }
}
