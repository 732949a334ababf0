/*
 * Shows a tagged text from the TextDataAsset one line at a time, with the speaker's name, body and
 * sprites; each line stays until the send button sets issend or its wait time runs out. Every
 * public OnShow goes through the private overload, which closes any text already showing first, so
 * one runs at a time, and returns the coroutine for callers to yield on.
 */
using System.Collections;
using UnityEngine;

using EscapeSystem;

namespace UI
{
	/// <summary>
	/// テキストウィンドウ：TextDataAsset のレベルタグと呼び出しタグのテキストを１行ずつ表示する。
	/// 次の行へは送りボタンか待ち時間で進む
	/// </summary>
	public class UITextWindow : MonoBehaviour
	{
		[SerializeField]
		private TextDataAsset textdata;
		[SerializeField]
		private GameObject window;
		[SerializeField]
		private UILabel namelabel;
		[SerializeField]
		private UILabel textlabel;
		[SerializeField]
		private UI2DSprite chara;
		[SerializeField]
		private UI2DSprite face;
		[SerializeField]
		private GameObject sendbutton;
		/// <summary>１行の表示時間</summary>
		[SerializeField]
		private float waittime = 3f;

		private Coroutine showing;
		private bool issend;

		/// <summary>ロック中は送りボタンを受け付けない</summary>
		public bool IsLock
		{
			get;
			set;
		}

		public bool IsActive
		{
			get { return window.activeSelf; }
		}

		/// <summary>
		/// テキスト表示。終わるまで待てる
		/// </summary>
		public Coroutine OnShow( string leveltag, string calltag )
		{
			return OnShow( leveltag, calltag, true, waittime );
		}

		/// <summary>
		/// テキスト表示（送りボタンの有無）
		/// </summary>
		public Coroutine OnShow( string leveltag, string calltag, bool issendbutton )
		{
			return OnShow( leveltag, calltag, issendbutton, waittime );
		}

		/// <summary>
		/// テキスト表示（１行の表示時間）
		/// </summary>
		public Coroutine OnShow( string leveltag, string calltag, float waittime )
		{
			return OnShow( leveltag, calltag, true, waittime );
		}

		/// <summary>
		/// テキストを閉じる
		/// </summary>
		public void OnClose()
		{
			if( showing != null )
			{
				StopCoroutine( showing );
				showing = null;
			}
			window.SetActive( false );
		}

		/// <summary>
		/// 送りボタン：次の行へ
		/// </summary>
		public void OnSendButton()
		{
			// The button's active state is set per call from issendbutton, so a text shown without
			// it cannot be skipped.
			if( !IsLock && sendbutton.activeSelf )
			{
				issend = true;
			}
		}

		Coroutine OnShow( string leveltag, string calltag, bool issendbutton, float waittime )
		{
			OnClose();
			TextDataAsset.TextData text = null;
			// The text is looked up only when the level tag exists; otherwise text stays null and
			// a warning is logged.
			if( textdata.GetLevelData( leveltag ) != null )
			{
				text = textdata.GetTextData( leveltag, calltag );
			}
			if( text == null )
			{
				Debug.LogWarningFormat( "{0}に{1}のテキストはありません！！", leveltag, calltag );
			}
			// With null text the coroutine still starts and ends at once, so a caller yielding on
			// it does not hang.
			showing = StartCoroutine( IShow( text, issendbutton, waittime ) );
			return showing;
		}

		IEnumerator IShow( TextDataAsset.TextData text, bool issendbutton, float waittime )
		{
			if( text == null )
			{
				yield break;
			}
			window.SetActive( true );
			sendbutton.SetActive( issendbutton );
			foreach( TextDataAsset.DataObj dataobj in text.dataobjs )
			{
				namelabel.text = dataobj.charaname;
				textlabel.text = dataobj.text;
				chara.sprite2D = textdata.GetCharaSprite( dataobj.charatag );
				face.sprite2D = textdata.GetCharaSprite( dataobj.charatag, dataobj.facetag );
				// Cleared for each line, so a press skips only the current line; with waittime 3 a
				// line lasts 3 seconds or until the press.
				issend = false;
				float starttime = Time.time;
				while( !issend && Time.time - starttime < waittime )
				{
					yield return null;
				}
			}
			window.SetActive( false );
			// Cleared so a later OnClose does not try to stop a finished coroutine.
			showing = null;
		}
	}
}
