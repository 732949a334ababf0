namespace ActTransmission
{
    /// <summary>
    /// サーバーへの送信データ(GET)
    /// </summary>
    public class GetData
    {
        public string Key { get; }

        public object Value { get; }

        /// <summary>
        /// "&amp;key=value"
        /// </summary>
        public override string ToString()
        {
            return PublicMethod.StringBuild("&", Key, "=", Value);
        }
    }
}
