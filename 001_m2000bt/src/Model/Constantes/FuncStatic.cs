/*
 * Provides a generic deep-copy extension that round-trips an object through Newtonsoft JSON.
 */
using Newtonsoft.Json;

namespace m2000bt.Model.Constantes
{
    public static class FuncStatic
    {
        public static T Clone<T>(this T source)
        {
            // A null source returns default(T) without serializing.
            if (source == null)
            {
                return default(T);
            }
            var s = JsonConvert.SerializeObject(source);
            // Replace makes the deserializer build new collections instead of adding to ones the
            // constructor created.
            var d = JsonConvert.DeserializeObject<T>(s, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            return d;
        }
    }
}
