/*
 * Pairs an event tag with the MethodEvent delegate it should invoke.
 */
namespace EscapeSystem
{
	/// <summary>
	/// イベントタグとメソッドの組
	/// </summary>
	public struct Option
	{
		public string eventtag;
		public MethodEvent methodevent;

		public Option( string tag, MethodEvent m_event )
		{
			eventtag = tag;
			methodevent = m_event;
		}
	}
}
