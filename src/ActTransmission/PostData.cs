namespace ActTransmission
{
    /// <summary>
    /// サーバーへの送信データ(POST)
    /// </summary>
    public class PostData
    {
        public string Key { get; private set; }

        /// <summary>
        /// string か int の値だけが送られる
        /// </summary>
        public object Value { get; private set; }

        public PostData(string key, object value)
        {
            Key = key;
            Value = value;
        }
    }
}
