/*
 * Maps keys to child nodes in a generic OrderedDictionary, so Keys, Values, the int indexer and
 * Write all follow first-insertion order. Parse fills it key by key.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Named values in the order they were first added; setting a key that is there replaces its
    /// value in place.
    /// </summary>
    public class JSONObject : JSONNode
    {
        private OrderedDictionary<string, JSONNode> dict = new OrderedDictionary<string, JSONNode>();

        public override string Value
        {
            get { return ToString(); }
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                // A missing key gives a new JSONNull that is not added to the object.
                return dict.TryGetValue(aKey, out node) ? node : new JSONNull();
            }
            set
            {
                // Storing null keeps a JSONNull, so the key stays present and writes as null.
                dict[aKey] = value ?? new JSONNull();
            }
        }

        public override JSONNode this[int aIndex]
        {
            // Reads by insertion position: after setting "a" then "b", [1] gives b's value. Index
            // writes go to the base setter, which does nothing.
            get { return aIndex >= 0 && aIndex < dict.Count ? dict.GetAt(aIndex).Value : new JSONNull(); }
        }

        public override IEnumerable<string> Keys
        {
            get { return dict.Keys; }
        }

        public override IEnumerable<JSONNode> Values
        {
            get { return dict.Values; }
        }

        public override bool HasKey(string aKey)
        {
            return dict.ContainsKey(aKey);
        }

        public JSONNode GetValueOrDefault(string aKey, JSONNode aDefault)
        {
            JSONNode node;
            // The default comes back only for an absent key; a key holding a JSON null returns
            // that JSONNull.
            return dict.TryGetValue(aKey, out node) ? node : aDefault;
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> pair in dict)
            {
                writer.WritePropertyName(pair.Key);
                pair.Value.Write(writer);
            }
            writer.WriteEndObject();
        }
    }
}
