using UnityEngine;

namespace UI
{
	/// <summary>
	/// ステージの UI（"UI" シーンの "UI Root"）：ツールバー、テキストウィンドウ、ステージクリア画面
	/// </summary>
	public class UIManager : MonoBehaviour
	{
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
			ToolBar.Init( manager );
			foreach( IUIObject uiobject in GetComponentsInChildren<IUIObject>( true ) )
			{
				uiobject.Init( manager );
			}
		}
	}
}
