/*
 * Base of the node tree. Parse turns text into nodes through a JsonDocument, and ToString writes
 * nodes back through a Utf8JsonWriter, with each subclass writing itself in Write. AsInt, AsFloat,
 * the bool conversion and the string conversion all read through the Value text, so a JSONString
 * "3" reads as 3 and text that is not a number reads as 0. The implicit conversions let callers
 * put plain strings, ints, floats and bools into the tree and read them back without casts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// One value of a JSON document. A key or index that is not there reads as a JSONNull, which
    /// equals null and whose string is null, so lookups can be chained without checks.
    /// Comparing with a string or number compares the values as text.
    /// </summary>
    public abstract class JSONNode
    {
        public abstract string Value { get; }

        public virtual JSONNode this[string aKey]
        {
            get { return new JSONNull(); }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONNull(); }
            set { }
        }

        public virtual IEnumerable<string> Keys
        {
            get { return new string[0]; }
        }

        public virtual IEnumerable<JSONNode> Values
        {
            get { return new JSONNode[0]; }
        }

        public virtual bool HasKey(string aKey)
        {
            return false;
        }

        public int AsInt
        {
            // The cast drops the fraction toward zero, so 3.9 gives 3 and -2.5 gives -2.
            get { return (int)AsDouble(); }
        }

        public float AsFloat
        {
            get { return (float)AsDouble(); }
        }

        private double AsDouble()
        {
            double number;
            // Parses with the invariant culture, so "1.5" reads as 1.5 under any system locale.
            // Text that is not a number gives 0, and so do a JSONNull's null Value and the JSON
            // text of an object or array.
            return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        internal abstract void Write(Utf8JsonWriter writer);

        public override string ToString()
        {
            return ToString(0);
        }

        /// <summary>
        /// The JSON text, compact for 0 and indented by that many spaces otherwise.
        /// </summary>
        public string ToString(int indent)
        {
            JsonWriterOptions options = new JsonWriterOptions();
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            if (indent > 0)
            {
                options.Indented = true;
                options.IndentSize = indent;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                // The writer must be disposed before the stream is read, because disposing flushes
                // its buffered bytes; reading inside this using could return cut-off text.
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Text that is empty or not JSON gives a JSONNull, which compares equal to null.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            // Null is answered here because JsonDocument.Parse throws ArgumentNullException on it,
            // which the catch below does not handle.
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return new JSONNull();
            }
            JsonDocumentOptions options = new JsonDocumentOptions();
            options.AllowTrailingCommas = true;
            options.CommentHandling = JsonCommentHandling.Skip;
            try
            {
                // The nodes are built inside the using because JsonElement values can't be used
                // once the document is disposed.
                using (JsonDocument document = JsonDocument.Parse(aJSON, options))
                {
                    return FromElement(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return new JSONNull();
            }
        }

        private static JSONNode FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        // A key repeated in the text replaces the earlier value in its first
                        // position, so {"a":1,"a":2} gives a = 2.
                        obj[property.Name] = FromElement(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        // Index -1 is out of range, so the JSONArray setter appends and the items
                        // keep their text order.
                        array[-1] = FromElement(item);
                    }
                    return array;
                case JsonValueKind.String:
                    return new JSONString(element.GetString());
                case JsonValueKind.Number:
                    // Every number becomes a double, so integers beyond 2^53 lose precision.
                    return new JSONNumber(element.GetDouble());
                case JsonValueKind.True:
                    return new JSONBool(true);
                case JsonValueKind.False:
                    return new JSONBool(false);
                default:
                    return new JSONNull();
            }
        }

        public static implicit operator JSONNode(string s)
        {
            // A null string becomes a JSONNull, so assigning null into an object stores a JSON
            // null.
            return s == null ? (JSONNode)new JSONNull() : new JSONString(s);
        }

        public static implicit operator string(JSONNode d)
        {
            // "is null" skips the overloaded ==, which would treat a JSONNull as null; a JSONNull
            // still reaches Value here and gives null.
            return d is null ? null : d.Value;
        }

        public static implicit operator JSONNode(int n)
        {
            // The cast selects the double constructor rather than the float one.
            return new JSONNumber((double)n);
        }

        public static implicit operator int(JSONNode d)
        {
            return d is null ? 0 : d.AsInt;
        }

        public static implicit operator JSONNode(float n)
        {
            // Uses the float constructor, so 0.45f is stored as 0.45 and not as the double nearest
            // the float.
            return new JSONNumber(n);
        }

        public static implicit operator float(JSONNode d)
        {
            return d is null ? 0 : d.AsFloat;
        }

        public static implicit operator JSONNode(bool b)
        {
            return new JSONBool(b);
        }

        public static implicit operator bool(JSONNode d)
        {
            bool b;
            // "true" or "false" in any letter case parses directly. Other text is read as a
            // number, so "1" is true, "0.5" is false because AsInt truncates it to 0, and a
            // JSONNull is false.
            return d is null ? false : bool.TryParse(d.Value, out b) ? b : d.AsInt != 0;
        }

        /// <summary>
        /// Null and JSONNull are equal to each other only; objects and arrays only to themselves;
        /// strings, numbers and bools by their text, so "1" equals 1.
        /// </summary>
        public static bool operator ==(JSONNode a, JSONNode b)
        {
            bool aNull = a is null || a is JSONNull;
            bool bNull = b is null || b is JSONNull;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            if (a is JSONObject || a is JSONArray || b is JSONObject || b is JSONArray)
            {
                return ReferenceEquals(a, b);
            }
            // Scalars compare by text. The number 1 (text "1") equals the string "1", and true
            // equals the string "true", but a parsed 1.0 does not equal "1.0" because the number's
            // text is "1".
            return a.Value == b.Value;
        }

        public static bool operator !=(JSONNode a, JSONNode b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // An argument that is not a JSONNode becomes null here, so it equals only a JSONNull.
            return this == (obj as JSONNode);
        }

        public override int GetHashCode()
        {
            // Scalars hash their Value text, so nodes that == calls equal, such as 1 and "1", get
            // the same hash. Objects and arrays use the identity hash, matching their reference
            // equality.
            return this is JSONObject || this is JSONArray || Value == null ? base.GetHashCode() : Value.GetHashCode();
        }
    }
}
