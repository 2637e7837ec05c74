using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON null, and what a key or index that is not there reads as.
    /// </summary>
    public class JSONNull : JSONNode
    {
        public override string Value
        {
            get { return null; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteNullValue();
        }
    }
}
