/*
 * Drives the wooden box close-up, which has two lid objects that toggle between open and closed.
 * Init registers OnUp and OnLidSwitch with the common event table and hooks Close to the
 * close-up's close event. Init must run first, since every handler reads manager and lids.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EscapeSystem {
	namespace ObjReference {
		public class WoodenBox : ObjReferenceInterface.ReferenceEvent,ObjReferenceInterface.IReference {
			BaseGameManager manager;
			/// <summary>
			/// Index 0 holds the open-lid object and index 1 the close-lid object, in the order
			/// Init adds them.
			/// </summary>
			List<IObjEvent> lids = new List<IObjEvent>();

			public WoodenBox() {
			}

			public bool IsOpen {
				get;
				private set;
			}

			public void Init( BaseGameManager _manager ) {
				manager = _manager;
				
				lids.Add( manager.GetUpScreen.GetUpObjEvent("木箱","開ける") );
				lids.Add( manager.GetUpScreen.GetUpObjEvent("木箱","閉める") );
				manager.GetCommonMethod.SetEvent( "木箱",new MethodEvent(OnUp) );
				manager.GetCommonMethod.SetEvent( "木箱の蓋", new MethodEvent(OnLidSwitch) );

				var upobj = manager.GetUpScreen.GetUpObj("木箱");
				upobj.AddCloseEvent(Close);
			}

			public void OnUp() {
				manager.GetUpScreen.Show("木箱");
				OnTextShow();
			}

			public void OnLidSwitch() {
				// lids[1] is set from the already toggled lids[0], so after a switch exactly one
				// is active, and the box counts as open while the close object shows.
				lids[0].IsActive = !lids[0].IsActive;
				lids[1].IsActive = !lids[0].IsActive;
				IsOpen = lids[1].IsActive;
			}

			void Close() {
				// Leaving the close-up puts an open box back to closed before OnClose runs.
				if( lids[1].IsActive ) {
					lids[0].IsActive = true;
					lids[1].IsActive = false;
					IsOpen = false;
				}

				if( OnClose != null ) OnClose();
			}

			void OnTextShow() {
				if( OnShow != null ) OnShow();
				else {
					manager.TextWindowShow("共通", "街の木箱アップ(通常)");
				}
			}
		}
	}
}
