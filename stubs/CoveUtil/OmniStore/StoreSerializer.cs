// Stand-in for the maker's CoveUtil library (OmniStore): copies of stored objects, as the change
// sets that one store hands to another carry them.
using Newtonsoft.Json;

namespace CoveUtil.OmniStore
{
    public static class StoreSerializer
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, typeof(object), Settings);
        }

        public static object Deserialize(string text)
        {
            return JsonConvert.DeserializeObject(text, typeof(object), Settings);
        }

        /// <summary>
        /// Copies the data of a serialized object into an existing one, so those who hold it see
        /// the new values.
        /// </summary>
        public static void Populate(string text, object target)
        {
            JsonConvert.PopulateObject(text, target, Settings);
        }

        public static object Clone(object value)
        {
            return Deserialize(Serialize(value));
        }
    }
}
