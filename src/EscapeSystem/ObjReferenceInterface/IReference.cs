namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary>
	/// 参照オブジェクト（ObjReferenceGroup が初期化する）
	/// </summary>
	public interface IReference
	{
		void Init( BaseGameManager manager );
	}
}
