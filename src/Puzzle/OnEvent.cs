namespace Puzzle {

	/// <summary>
	/// パズル完成時のイベント
	/// </summary>
	public delegate void OnEvent ();
}
