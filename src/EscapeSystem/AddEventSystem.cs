/*
 * Collects callbacks for an animation clip's event. Listeners are only ever added, so a callback
 * added twice runs twice on each event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EscapeSystem
{
	/// <summary>
	/// アニメーションイベントの受け口。クリップのイベントが OnAnimationEvent を呼ぶと、追加したコールバックを呼ぶ
	/// </summary>
	public class AddEventSystem : MonoBehaviour
	{
		private UnityEvent events = new UnityEvent();

		public void AddEvent( UnityAction callback )
		{
			events.AddListener( callback );
		}

		/// <summary>
		/// アニメーションイベントから呼ばれる
		/// </summary>
		public void OnAnimationEvent()
		{
			events.Invoke();
		}
	}
}
