/*
 * Base for background touch handlers: a derived class calls ExecutionEvent with a fixed tag from
 * each touch method, and the game manager binds behaviour to those tags through SetEvent. A later
 * SetEvent on an existing tag replaces the earlier delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 背景のメソッド基底クラス
	/// </summary>
	public class BaseBgMethod : MonoBehaviour
	{
		#region クラス定義
		[System.Serializable]
		public class Options
		{
			public string tag;
			public bool isdelete;

			public Options( string _tag )
			{
				this.tag = _tag;
			}
		}

		#endregion

		protected BaseGameManager manager;
		[HideInInspector] [SerializeField]
		private List<Options> eventtags = new List<Options>();
		protected Dictionary<string, MethodEvent> events = new Dictionary<string, MethodEvent>();

		public List<Options> GetEventTags
		{
			get
			{
				return eventtags;
			}
		}

		public void Init( BaseGameManager _manager )
		{
			manager = _manager;
		}

		public void SetEvent( string eventtag, MethodEvent methodevent )
		{
			if( !events.ContainsKey( eventtag ) )
			{
				events.Add( eventtag, methodevent );
			}
			else
			{
				events[ eventtag ] = methodevent;
			}
		}

		public void ExecutionEvent( string eventtag )
		{
			if( events.ContainsKey( eventtag ) )
			{
				events[ eventtag ]();
			}
			else
			{
				// An unbound tag is only logged, not thrown, so a touch with no registered event
				// has no other effect.
				Debug.Log( eventtag + "------>イベントがないよ！！！" );
			}
		}
	}
}
