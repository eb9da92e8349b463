// Stand-in for GameSparks.Core.GSJson: JSON text to and from plain objects (dictionaries, List<object>, long, double, string, bool).
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    public static class GSJson
    {
        public static object From(string json)
        {
            if (json == null)
                return null;
            return FromToken(JToken.Parse(json));
        }

        public static string To(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        static object FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties())
                        dict[p.Name] = FromToken(p.Value);
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                        list.Add(FromToken(item));
                    return list;
                case JTokenType.Integer:
                    return (long)token;
                case JTokenType.Float:
                    return (double)token;
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    // JToken.Parse turns an ISO 8601 date string into a Date token, which is
                    // returned here as DateTime's invariant text rather than as written;
                    // GameSparks' GSJson keeps strings unchanged.
                    return (string)token;
            }
        }
    }
}
