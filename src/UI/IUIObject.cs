namespace UI
{
	/// <summary>
	/// UIManager が初期化する UI オブジェクト
	/// </summary>
	public interface IUIObject
	{
		bool IsActive { get; set; }

		void Init( BaseGameManager manager );
	}
}
