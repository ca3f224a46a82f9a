// Stand-in for Prime31's JSON helpers (Prime31.JsonExtensions).
using System.Collections.Generic;
using StubSupport;

namespace Prime31
{
    public static class JsonExtensions
    {
        public static Dictionary<string, object> dictionaryFromJson(this string json)
        {
            return JsonWalker.Parse(json) as Dictionary<string, object>;
        }
    }
}
