/*
 * Registers OnUp under the "地面" key with the manager's common method table; OnUp shows that up
 * screen, then runs the OnShow hook if one is set, otherwise a default text window.
 */
using UnityEngine;
using EscapeSystem.ObjReferenceInterface;

namespace EscapeSystem.ObjReference
{
	public class Ground : ReferenceEvent, IReference
	{
		private BaseGameManager manager;

		public void Init (BaseGameManager _manager)
		{
			manager = _manager;
			manager.GetCommonMethod.SetEvent("地面", OnUp);
		}
		public void OnUp()
		{
			manager.GetUpScreen.Show("地面");
			OnTextShow();
		}

		private void OnTextShow()
		{
			if (OnShow != null)
			{
				OnShow();
			}
			else
			{
				manager.TextWindowShow("共通", "野原の地面アップ(通常)");
			}
		}
	}
}
