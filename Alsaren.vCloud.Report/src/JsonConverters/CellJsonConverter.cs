/*
 * Reads a report cell from JSON in one direction only, since WriteJson refuses with
 * NotSupportedException. ReadJson loads the whole token and checks its element type name. It then
 * lets the shared base fill the common element fields and reads background, borders, group field
 * and the nested blocks, each with its own converter settings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;

namespace Alsaren.vCloud.Report.JsonConverters
{
    public class CellJsonConverter : AbstractElementConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.ReadFrom(reader);
            // A token whose ElementType.Name is anything other than RTCell yields null rather than
            // an error, so the caller gets no cell for it.
            if (jToken["ElementType"]["Name"].ToString() != "RTCell")
            {
                return null;
            }

            var cell = new RTCell(null);
            InitializeElement(cell, jToken);
            var backgroundSettings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter> {new RTColorJsonConverter()}
            };
            cell.Background = JsonConvert.DeserializeObject<RTColor>(jToken["Background"].ToString(), backgroundSettings);
            var borderSettings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter> {new StringEnumConverter(), new RTColorJsonConverter()}
            };
            // StringEnumConverter lets border enum values appear as their names in the JSON, next
            // to the color converter for border colors.
            cell.Borders = JsonConvert.DeserializeObject<Borders>(jToken["Borders"].ToString(), borderSettings);
            // GroupField is optional, and a missing key leaves it null.
            cell.GroupField = jToken["GroupField"]?.ToObject<string>();
            var blocksSetting = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Converters = new List<JsonConverter> {new BlockJsonConverter()}
            };
            var blocks = JsonConvert.DeserializeObject<List<IBlockElement>>(jToken["Blocks"].ToString(), blocksSetting);
            // Each block is given the new cell as parent before AddBlock, so every block read from
            // the Blocks array belongs to this cell. The Blocks key itself must be present.
            foreach (var block in blocks)
            {
                block.Parent = cell;
                cell.AddBlock(block);
            }

            return cell;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(ICell).IsAssignableFrom(objectType);
        }
    }
}
