// Stands in for Facebook.MiniJSON (the copy of MiniJSON shipped inside the Facebook SDK).
// Same behaviour as MiniJSON.Json, to which it hands every call.
namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return global::MiniJSON.Json.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return global::MiniJSON.Json.Serialize(obj);
        }
    }
}
