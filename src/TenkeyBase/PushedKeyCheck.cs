using System.Collections.Generic;

namespace TenkeyBase
{
    /// <summary>
    /// テンキー入力待ちコールバック
    /// </summary>
    public delegate void PushedKeyCheck(List<int> pushedkeys);
}
