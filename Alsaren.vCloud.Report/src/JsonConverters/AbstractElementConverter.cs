/*
 * Base for Json.NET converters that rebuild report elements from a parsed JSON token. A derived
 * converter creates the concrete element and calls InitializeElement to fill the fields every
 * element shares, then reads its own fields.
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
    public abstract class AbstractElementConverter : JsonConverter
    {
        /// <summary>
        /// Id, Index, Tag, HorizontalAlignment, VerticalAlignment and Margin must be present in the
        /// token, because each is read by calling ToString on the indexer result. Only MeasureTag
        /// may be absent, in which case empty text is passed on instead of a null token.
        /// </summary>
        protected void InitializeElement(IElement element, JToken jToken)
        {
            element.Id = jToken["Id"].ToString();
            // An Index that is not integer text, such as "2.5", leaves the element's Index
            // unchanged instead of failing.
            if (int.TryParse(jToken["Index"].ToString(), out var index))
            {
                element.Index = index;
            }

            var tagSettings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter> {new ElementTagJsonConverter()}
            };
            element.Tag = JsonConvert.DeserializeObject<ElementTag>(jToken["Tag"].ToString(), tagSettings);
            element.MeasureTag = JsonConvert.DeserializeObject<MeasureTag>(jToken["MeasureTag"]?.ToString() ?? "");
            // Enum.TryParse accepts a member name or numeric text. Any other text keeps the
            // element's current alignment.
            if (Enum.TryParse<HorizontalLayout>(jToken["HorizontalAlignment"].ToString(),
                out var horizontalLayout))
            {
                element.HorizontalAlignment = horizontalLayout;
            }

            if (Enum.TryParse<VerticalLayout>(jToken["VerticalAlignment"].ToString(), out var verticalLayout))
            {
                element.VerticalAlignment = verticalLayout;
            }

            element.Margin = JsonConvert.DeserializeObject<RTThickness>(jToken["Margin"].ToString());
        }
    }
}
