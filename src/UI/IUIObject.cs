namespace UI
{
	/// <summary>
	/// UIManager が初期化する UI オブジェクト
	/// </summary>
	public interface IUIObject
	{
		void Init( BaseGameManager manager );
	}
}
