using System.Collections.Generic;

namespace EscapeSystem.StoneInput
{
	/// <summary>
	/// 入力されたキーの答え合わせ
	/// </summary>
	public delegate void StoneInputAnswerCheck( List<string> pushedkey );

	/// <summary>
	/// 回転ボタンの回転数の答え合わせ
	/// </summary>
	public delegate void AnswerCheck( List<int> tapcounts );

	/// <summary>
	/// 回転ボタンの回転終了時
	/// </summary>
	public delegate void RotaFinishEvent( RotationButton button );
}
