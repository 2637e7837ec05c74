/*
 * Holds a JSON true or false. Value gives lowercase "true" or "false", which the bool conversion
 * parses back.
 */
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONBool : JSONNode
    {
        private bool data;

        public JSONBool(bool aData)
        {
            data = aData;
        }

        public override string Value
        {
            get { return data ? "true" : "false"; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteBooleanValue(data);
        }
    }
}
