/*
 * Registers the grass close-up with the common event table; a call to OnUp opens that close-up and
 * then shows either the assigned OnShow handler or the default text.
 */
using UnityEngine;

namespace EscapeSystem {
	namespace ObjReference {
		public class Grass : ObjReferenceInterface.ReferenceEvent,ObjReferenceInterface.IReference {
			BaseGameManager manager;

			public Grass() {
			}

			public void Init( BaseGameManager _manager ) {
				manager = _manager;
				
				manager.GetCommonMethod.SetEvent( "草",new MethodEvent(OnUp) );
			}

			public void OnUp() {
				manager.GetUpScreen.Show("草");
				OnTextShow();
			}

			void OnTextShow() {
				// An assigned OnShow handler fully replaces the default text window.
				if( OnShow != null ) OnShow();
				else {
					manager.TextWindowShow("共通", "野原の草アップ(通常)");
				}
			}
		}
	}
}
