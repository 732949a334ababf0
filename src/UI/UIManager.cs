/*
 * Finds the stage UI's tool bar, text window and clear screen among its children, inactive ones
 * included, and hands each the game manager; Init must run before ToolBar, GetTextWindow or
 * StageClear are used, as they are null until then.
 */
using UnityEngine;

namespace UI
{
	/// <summary>
	/// ステージの UI（"UI" シーンの "UI Root"）：ツールバー、テキストウィンドウ、ステージクリア画面
	/// </summary>
	public class UIManager : MonoBehaviour
	{
		/// <summary>クリアボタンを押してからクリア画面が出るまでの時間</summary>
		[SerializeField]
		private float clearfadetime = 1f;

		private UIStageClear stageclear;

		public UIToolBar ToolBar
		{
			get;
			private set;
		}

		public UITextWindow GetTextWindow
		{
			get;
			private set;
		}

		public void Init( BaseGameManager manager )
		{
			ToolBar = GetComponentInChildren<UIToolBar>( true );
			GetTextWindow = GetComponentInChildren<UITextWindow>( true );
			stageclear = GetComponentInChildren<UIStageClear>( true );
			// UIToolBar is not an IUIObject, so the loop below would not reach it and it needs
			// this call.
			ToolBar.Init( manager );
			foreach( IUIObject uiobject in GetComponentsInChildren<IUIObject>( true ) )
			{
				uiobject.Init( manager );
			}
		}

		/// <summary>
		/// ステージクリア：画面を暗くしてクリアボタンを出す。押されたらクリア画面へ
		/// </summary>
		public void StageClear()
		{
			stageclear.FadeInit( clearfadetime, stageclear.EventStart );
			stageclear.FadeStart();
		}
	}
}
