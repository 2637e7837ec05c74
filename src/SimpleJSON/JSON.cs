/*
 * Static shortcut that hands JSON text to JSONNode.Parse unchanged.
 */
#pragma warning disable 414, 649

namespace SimpleJSON
{
	public static class JSON {
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
