// Stand-in for Facebook.MiniJSON: JSON text to dictionaries, lists and plain values.
using StubSupport;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return JsonWalker.Parse(json);
        }
    }
}
