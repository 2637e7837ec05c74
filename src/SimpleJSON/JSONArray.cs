/*
 * Keeps the child nodes in a List in the order they were added. Parse fills it by appending. Reads
 * outside the range give a fresh JSONNull, and Write emits the items in list order.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Values by position. Setting an index outside the array adds the value at the end.
    /// </summary>
    public class JSONArray : JSONNode
    {
        private List<JSONNode> list = new List<JSONNode>();

        public override string Value
        {
            get { return ToString(); }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // A negative or too-large index gives a new JSONNull that is not stored, so
                // writing into it leaves the array unchanged.
                return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONNull();
            }
            set
            {
                if (aIndex >= 0 && aIndex < list.Count)
                {
                    // A null value is stored as a JSONNull, so Write never meets a null item.
                    list[aIndex] = value ?? new JSONNull();
                }
                else
                {
                    list.Add(value ?? new JSONNull());
                }
            }
        }

        public override IEnumerable<JSONNode> Values
        {
            get { return list; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode node in list)
            {
                node.Write(writer);
            }
            writer.WriteEndArray();
        }
    }
}
