namespace EscapeSystem
{
	/// <summary>
	/// タップ時などに呼ばれるメソッド
	/// </summary>
	public delegate void MethodEvent();
}
