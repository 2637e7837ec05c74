/*
 * Holds a string, and Value returns it unchanged, so comparisons and the number and bool reads use
 * this raw text.
 */
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        private string data;

        public JSONString(string aData)
        {
            data = aData;
        }

        public override string Value
        {
            get { return data; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStringValue(data);
        }
    }
}
