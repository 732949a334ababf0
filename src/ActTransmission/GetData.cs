/*
 * Holds one key and value of a GET request; ToString renders it as an "&key=value" fragment, so
 * several pairs can be appended one after another to a query string.
 */
namespace ActTransmission
{
    /// <summary>
    /// サーバーへの送信データ(GET)
    /// </summary>
    public class GetData
    {
        public string Key { get; private set; }

        public object Value { get; private set; }

        public GetData(string key, object value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// "&amp;key=value"
        /// </summary>
        public override string ToString()
        {
            return PublicMethod.StringBuild("&", Key, "=", Value);
        }
    }
}
