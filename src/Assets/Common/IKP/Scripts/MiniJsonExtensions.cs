/*
 * Thin extension methods that pass a Hashtable or a string-keyed Dictionary to
 * MiniJSON.jsonEncode, and pass JSON strings to MiniJSON.jsonDecode, then cast the decoded value
 * to the collection type the caller asked for.
 */
using System.Collections.Generic;
using System.Collections;


namespace Assets.Common.IKP.Scripts
{
    public static class MiniJsonExtensions
    {
        public static string toJson(this Hashtable obj)
        {
            return MiniJSON.jsonEncode(obj);
        }

        public static string toJson(this Dictionary<string, string> obj)
        {
            return MiniJSON.jsonEncode(obj);
        }

        public static ArrayList arrayListFromJson(this string json)
        {
            // The as cast gives null when the decoded value is not an ArrayList, so callers must
            // check for null; hashtableFromJson behaves the same way for Hashtable.
            return MiniJSON.jsonDecode(json) as ArrayList;
        }

        public static Hashtable hashtableFromJson(this string json)
        {
            return MiniJSON.jsonDecode(json) as Hashtable;
        }
    }
}
