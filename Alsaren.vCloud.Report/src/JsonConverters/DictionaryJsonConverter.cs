using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.JsonConverters
{
    public class DictionaryJsonConverter<TKey, TValue> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Dictionary<TKey, TValue>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // Entries are read as an array of key and value pairs rather than a JSON object, which
            // lets keys be more than strings; a repeated key throws, and null reads back as null.
            return serializer.Deserialize<KeyValuePair<TKey, TValue>[]>(reader)
                ?.ToDictionary(x => x.Key, x => x.Value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Entries are written as a key and value array to match what ReadJson expects.
            var array = ((Dictionary<TKey, TValue>) value).ToArray();
            serializer.Serialize(writer, array);
        }
    }
}
