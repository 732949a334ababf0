using System;

namespace NendUnityPlugin.Common
{
    /// <summary>
    /// 公開イベントの引数を格納するために使用するクラスです。
    /// </summary>
    public class NendAdErrorEventArgs : EventArgs
    {
        /// <summary>
        /// エラーコードプロパティを取得します。
        /// </summary>
        public NendErrorCode ErrorCode { get; set; }

        /// <summary>
        /// メッセージプロパティを取得します。
        /// </summary>
        public string Message { get; set; }
    }
}
