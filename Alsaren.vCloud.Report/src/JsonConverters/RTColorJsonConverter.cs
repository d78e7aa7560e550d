/*
 * Reads an RTColor from a JSON object and accepts colors written without an alpha field by
 * treating them as fully opaque.
 */
using System;
using Alsaren.vCloud.Report.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alsaren.vCloud.Report.JsonConverters
{
    public class RTColorJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Serializing an RTColor through this converter throws, so it serves deserialization
            // only.
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken jo = JToken.ReadFrom(reader);

            // When A is missing, R, G and B are read as bytes and 255 is passed first for A, so
            // {R:10,G:20,B:30} becomes RTColor(255,10,20,30).
            if (jo["A"] == null)
            {
                byte r = jo["R"].ToObject<byte>();
                byte g = jo["G"].ToObject<byte>();
                byte b = jo["B"].ToObject<byte>();
                return new RTColor(255, r, g, b);
            }

            // With A present, the token is turned back into text and handed to the default
            // deserializer.
            return JsonConvert.DeserializeObject<RTColor>(jo.ToString());
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(RTColor).IsAssignableFrom(objectType);
        }
    }
}
