/*
 * One close-up screen, named by its GameObject: showing and closing toggle the object's active
 * state and may fire delegate chains that other code either appends to or replaces.
 */
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// アップ画面１つ分。Tag はオブジェクト名。
	/// 表示時と閉じた時に登録したイベントを呼ぶ
	/// </summary>
	public class UpObj : MonoBehaviour
	{
		private MethodEvent showevent;
		private MethodEvent closeevent;

		public string Tag
		{
			get { return gameObject.name; }
		}

		public bool IsActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive( value ); }
		}

		/// <summary>表示時のイベントを追加</summary>
		public void AddShowEvent( MethodEvent methodevent )
		{
			// Add keeps earlier handlers; the Set variants below drop them, and passing null
			// clears the event.
			showevent += methodevent;
		}

		/// <summary>表示時のイベントを差し替え</summary>
		public void SetShowEvent( MethodEvent methodevent )
		{
			showevent = methodevent;
		}

		/// <summary>閉じた時のイベントを追加</summary>
		public void AddCloseEvent( MethodEvent methodevent )
		{
			closeevent += methodevent;
		}

		/// <summary>閉じた時のイベントを差し替え</summary>
		public void SetCloseEvent( MethodEvent methodevent )
		{
			closeevent = methodevent;
		}

		/// <summary>
		/// このアップ画面のイベントオブジェクト取得
		/// </summary>
		public UpObjEvent GetUpObjEvent( string eventtag )
		{
			// Searches inactive descendants too and returns the first whose eventtag matches; a
			// miss logs a warning and returns null.
			UpObjEvent upobjevent = GetComponentsInChildren<UpObjEvent>( true ).Where( obj => obj.eventtag == eventtag ).FirstOrDefault();
			if( upobjevent == null )
			{
				Debug.LogWarningFormat( "{0}に{1}はありません！！", Tag, eventtag );
			}
			return upobjevent;
		}

		public T GetObjComponent<T>() where T : Component
		{
			return GetComponent<T>();
		}

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="isevent">表示時のイベントを呼ぶかどうか</param>
		public void Show( bool isevent )
		{
			// Activated before the event so handlers find the screen and its children active.
			IsActive = true;
			if( isevent && showevent != null )
			{
				showevent();
			}
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		/// <param name="isevent">閉じた時のイベントを呼ぶかどうか</param>
		public void Close( bool isevent )
		{
			// Deactivated before the event, so handlers see the screen already hidden.
			IsActive = false;
			if( isevent && closeevent != null )
			{
				closeevent();
			}
		}
	}
}
