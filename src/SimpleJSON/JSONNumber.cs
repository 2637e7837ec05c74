using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNumber : JSONNode
    {
        private double data;

        public JSONNumber(double aData)
        {
            data = aData;
        }

        /// <summary>
        /// Goes through the float's shortest text, so 0.45f is kept and written as 0.45.
        /// </summary>
        public JSONNumber(float aData)
        {
            data = double.Parse(aData.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        public override string Value
        {
            get { return data.ToString("R", CultureInfo.InvariantCulture); }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteNumberValue(data);
        }
    }
}
