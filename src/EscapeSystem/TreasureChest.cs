/*
 * Models a chest on the "宝箱" up-screen that has two lid objects: lid 0 is active while the chest
 * is closed and lid 1 while it is open. Init stores both lids and registers the view and
 * lid-toggle handlers with the common-method table. It also hooks Close to the up-screen's close
 * event, so leaving the view returns an open chest to closed before any OnClose delegate runs.
 * Init must run before any handler fires.
 */
using UnityEngine;
using System.Collections.Generic;
using EscapeSystem.ObjReferenceInterface;

namespace EscapeSystem
{
    namespace ObjReference
    {
        /// <summary>
        /// 宝箱
        /// </summary>
        public class TreasureChest : ReferenceEvent, IReference
        {
            private BaseGameManager manager;

            public bool IsOpen
            {
                get; private set;
            }

            /// <summary>
            /// Index 0 is the "開ける" object and index 1 is the "閉める" object; the order of the Add
            /// calls in Init fixes these indexes.
            /// </summary>
            private List<IObjEvent> lids = new List<IObjEvent>();

            public void Init(BaseGameManager _manager)
            {
                manager = _manager;
                lids.Add(manager.GetUpScreen.GetUpObjEvent("宝箱", "開ける"));
                lids.Add(manager.GetUpScreen.GetUpObjEvent("宝箱", "閉める"));
                manager.GetCommonMethod.SetEvent("宝箱", new MethodEvent(OnUp));
                manager.GetCommonMethod.SetEvent("宝箱の蓋", new MethodEvent(OnTreasureChestSwitch));
                UpObj obj = manager.GetUpScreen.GetUpObj("宝箱");
                obj.AddCloseEvent(Close);
            }

            public void OnUp()
            {
                manager.GetUpScreen.Show("宝箱");
                OnTextShow();
            }

            public void OnTreasureChestSwitch()
            {
                // Flips lid 0, then sets lid 1 to its opposite so that exactly one lid stays
                // active. For example, if lid 0 is active, it becomes inactive, lid 1 becomes
                // active and IsOpen becomes true.
                lids[0].IsActive = !lids[0].IsActive;
                lids[1].IsActive = !lids[0].IsActive;
                IsOpen = lids[1].IsActive;
            }

            private void Close()
            {
                if (lids[1].IsActive)
                {
                    lids[0].IsActive = true;
                    lids[1].IsActive = false;
                    IsOpen = false;
                }

                if(OnClose != null)
                {
                    OnClose();
                }
            }

            private void OnTextShow()
            {
                if (OnShow != null)
                {
                    OnShow();
                }
                else
                {
                    manager.TextWindowShow("共通", "街道の宝箱アップ(通常)");
                }
            }
        }
    }
}
