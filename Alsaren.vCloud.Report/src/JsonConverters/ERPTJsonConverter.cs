/*
 * Newtonsoft.Json converters that rebuild a report model from JSON. Each reader loads the whole
 * token, reads a discriminator (ElementType.Name for elements, ValueType for values) and
 * deserializes into the matching concrete class. BlockJsonConverter builds block elements; it
 * hands a paragraph's children to ElementJsonConverter and a table's cells to
 * ReadOnlyCellDictionaryJsonConverter. ElementTagJsonConverter is registered wherever tags appear
 * and turns tag JSON that lacks ElementTagType into a full ElementTag. Nested reads go through
 * static JsonConvert calls with freshly built settings, so they do not inherit the converters of
 * the serializer passed in. ReportJsonConverter is the entry point for a whole ReportInfo.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;
using ValueType = Alsaren.vCloud.Report.Models.ValueType;

namespace Alsaren.vCloud.Report.JsonConverters
{
    #region 自定義解析JSON的Converters

    /// <summary>
    /// Reads block-level elements. Unknown type names yield null, and writing produces no output.
    /// </summary>
    public class BlockJsonConverter : AbstractElementConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        { }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The whole object is buffered so fields can be read in any order. The
            // ElementType.Name value chooses the concrete class below.
            var jsonObject = JToken.ReadFrom(reader);
            var typeName = jsonObject["ElementType"]["Name"].ToString();

            // These settings serve only the ImageList and AtlasElement branches, where they supply
            // the tag converter.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter> { new ElementTagJsonConverter() }
            };

            switch(typeName)
            {
                case nameof(ElementType.Paragraph):
                    // The paragraph starts with a null parent. The base-class InitializeElement is
                    // then applied to it with the raw JSON.
                    var paragraph = new Paragraph(null);
                    InitializeElement(paragraph, jsonObject);

                    float lineSpace;
                    // If LineSpace is not a parseable float, the paragraph keeps its default.
                    // Parsing uses the current culture.
                    if (float.TryParse(jsonObject["LineSpace"].ToString(), out lineSpace))
                    {
                        paragraph.LineSpace = lineSpace;
                    }

                    // The children are read as a list of IElement, so ElementJsonConverter picks
                    // each child's class. StringEnumConverter lets enum fields be given by name.
                    JsonSerializerSettings elementSettings = new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        Converters = new List<JsonConverter>
                        {
                            new StringEnumConverter(), //轉換字串為Enum使用
                            new ElementJsonConverter()
                        }
                    };
                    foreach (var inLineElem in JsonConvert.DeserializeObject<List<IElement>>(jsonObject["Elements"].ToString(), elementSettings))
                    {
                        // Only inline elements are kept. Nulls returned for unknown type names
                        // fail this test and are dropped silently.
                        if (inLineElem is IInLineElemnt inlineElement)
                        {
                            // Children are deserialized on their own, so the back-reference to the
                            // paragraph has to be set here before adding.
                            inlineElement.Parent = paragraph; //Add Parent
                            paragraph.AddElement(inlineElement); //Add Elements
                        }
                    }
                    return paragraph;
                case nameof(ElementType.RTTable):
                    // Tables are built in steps: common fields, then column and row definitions,
                    // then cells, then layout flags.
                    var table = new RTTable(null);

                    InitializeElement(table, jsonObject);
                    //設定column及row
                    var colList = JsonConvert.DeserializeObject<List<RTColumnDefinition>>(jsonObject["ColumnDefinitions"].ToString());
                    var rowList = JsonConvert.DeserializeObject<List<RTRowDefinition>>(jsonObject["RowDefinitions"].ToString());
                    table.SetColumnDefinitions(colList);
                    table.SetRowDefinitions(rowList);

                    var readonlyCellSettings = new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        Converters = new List<JsonConverter> { new ReadOnlyCellDictionaryJsonConverter() }
                    };
                    // The Cells JSON is a flat array that alternates position and cell, not a JSON
                    // object. See ReadOnlyCellDictionaryJsonConverter.
                    var cellsDict = JsonConvert.DeserializeObject<IReadOnlyDictionary<CellPostion, ICell>>(jsonObject["Cells"].ToString(), readonlyCellSettings);
                    foreach (var pair in cellsDict)
                    {
                        // Cells are created without a table, so each one's Parent is pointed at
                        // this table before the dictionary is attached.
                        pair.Value.Parent = table;
                    }

                   

                    // Each flag works the same way. A missing property gives "", which
                    // deserializes to null and keeps the table's current value. A present boolean
                    // prints as "True", so it is lowercased to the JSON literal "true" before
                    // parsing. A JSON null also prints as "" and keeps the current value.
                    table.AutoHide = JsonConvert.DeserializeObject<bool?>(jsonObject["AutoHide"]?.ToString().ToLower() ?? "") ?? table.AutoHide;
                    table.IsAverageColumnWidth = JsonConvert.DeserializeObject<bool?>(jsonObject["IsAverageColumnWidth"]?.ToString().ToLower() ?? "") ?? table.IsAverageColumnWidth;
                    table.AllowBreakAcrossPages = JsonConvert.DeserializeObject<bool?>(jsonObject["AllowBreakAcrossPages"]?.ToString().ToLower() ?? "") ?? table.AllowBreakAcrossPages;
                    table.IsFoldOccupy = JsonConvert.DeserializeObject<bool?>(jsonObject["IsFoldOccupy"]?.ToString().ToLower() ?? "") ?? table.IsFoldOccupy;

                    // The cells are attached only after every cell's Parent has been set.
                    table.Cells = cellsDict;

                    return table;
                case nameof(ElementType.ImageList):
                    // Image lists and atlas elements are deserialized whole with only the tag
                    // converter, without InitializeElement.
                    return JsonConvert.DeserializeObject<Models.InputImageList>(jsonObject.ToString(), settings);
                case nameof(ElementType.AtlasElement):
                    return JsonConvert.DeserializeObject<Models.AtlasElement>(jsonObject.ToString(), settings);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Applies to any type assignable to IBlockElement, including the interface itself.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(IBlockElement).IsAssignableFrom(objectType);
        }
    }

    /// <summary>
    /// Reads inline elements by ElementType.Name. Unknown names yield null, which
    /// BlockJsonConverter then filters out.
    /// </summary>
    public class ElementJsonConverter : AbstractElementConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        { }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObject = JToken.ReadFrom(reader);

            // The JSON is re-serialized once here and passed to whichever concrete type the switch
            // selects.
            var jsonString = jsonObject.ToString();

            var typeName = jsonObject["ElementType"]["Name"].ToString();

            // These settings convert enum names, colors and tags. The Space branch does not use
            // them.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter> { new StringEnumConverter(), new RTColorJsonConverter(), new ElementTagJsonConverter() }
            };

            switch (typeName)
            {
                case nameof(ElementType.Space):
                    // Space is read with default settings. A positive SpaceUnitCount overrides
                    // SpaceWidth at 9 per unit, so 3 units give a width of 27. A count of zero or
                    // less leaves the width from the JSON unchanged.
                    var spaceTemp = JsonConvert.DeserializeObject<Space>(jsonString);
                    if (spaceTemp.SpaceUnitCount > 0)
                    {
                        spaceTemp.SpaceWidth = spaceTemp.SpaceUnitCount * 9;
                    }
                    return spaceTemp;
                case nameof(ElementType.Line):
                    return JsonConvert.DeserializeObject<Line>(jsonString, settings);
                case nameof(ElementType.StaticImage):
                    return JsonConvert.DeserializeObject<StaticImage>(jsonString, settings);
                case nameof(ElementType.InputImage):
                    return JsonConvert.DeserializeObject<InputImage>(jsonString, settings);
                case nameof(ElementType.StaticText):
                    return JsonConvert.DeserializeObject<StaticText>(jsonString, settings);
                case nameof(ElementType.InputText):
                    var inputTextTemp = JsonConvert.DeserializeObject<InputText>(jsonString, settings);

                    // Input and selection elements get a derived LineWidth when none was given.
                    // See SetLineWidth.
                    SetLineWidth(inputTextTemp);

                    return inputTextTemp;
                case nameof(ElementType.SingleSelected):
                    var singleTemp = JsonConvert.DeserializeObject<SingleSelected>(jsonString, settings);

                    SetLineWidth(singleTemp);

                    return singleTemp;
                case nameof(ElementType.SingleSelectedVertical):
                    var singleVTemp = JsonConvert.DeserializeObject<SingleSelectedVertical>(jsonString, settings);

                    SetLineWidth(singleVTemp);

                    return singleVTemp;
                case nameof(ElementType.MultiSelected):
                    var multiTemp = JsonConvert.DeserializeObject<MultiSelected>(jsonString, settings);

                    SetLineWidth(multiTemp);

                    return multiTemp;
                case nameof(ElementType.MultiSelectedVertical):
                    var multiVTemp = JsonConvert.DeserializeObject<MultiSelectedVertical>(jsonString, settings);

                    SetLineWidth(multiVTemp);

                    return multiVTemp;
                case nameof(ElementType.DateTime):
                    return JsonConvert.DeserializeObject<DateTimeElement>(jsonString, settings);
                case nameof(ElementType.PageNumber):
                    return JsonConvert.DeserializeObject<PageNumberElement>(jsonString, settings);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fills in LineWidth only when it is unset (zero or less) and LineLength is positive, as
        /// LineLength × 10.5. Elements tagged ReportSummary or ReportDescription are capped at a
        /// length of 46. So length 20 gives 210. Length 60 with one of those tags gives 483, and
        /// without them gives 630. Elements that are not ITextElement are left untouched.
        /// </summary>
        private void SetLineWidth(IElement element)
        {
            if (element is ITextElement textElement)
            {
                if (textElement.LineWidth <= 0 && textElement.LineLength > 0)
                {
                    if (ElementTag.ReportSummary.Equals(textElement.Tag) || ElementTag.ReportDescription.Equals(textElement.Tag))
                    {
                        if (textElement.LineLength > 46)
                        {
                            textElement.LineWidth = 46 * 10.5;
                            // The return skips the uncapped assignment below. A tagged element of
                            // length 46 or less falls through to it instead.
                            return;
                        }
                    }
                    textElement.LineWidth = textElement.LineLength * 10.5;
                }
            }
        }

        /// <summary>
        /// Claims every IElement type, so registering it routes every IElement read through this
        /// dispatcher.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(IElement).IsAssignableFrom(objectType);
        }
    }

    /// <summary>
    /// Reads ElementTag and accepts both the current shape and a shape without ElementTagType.
    /// </summary>
    public class ElementTagJsonConverter : Newtonsoft.Json.JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Reading only. A serializer that writes an ElementTag with this converter registered
            // will throw.
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObject = JToken.ReadFrom(reader);

            // An empty object, a JSON null or a primitive has no values and yields a null tag.
            if (jsonObject.HasValues)
            {
                // Without ElementTagType, the tag is rebuilt from Id, Name and IsDefault. Its type
                // is DiagnosticEntry if the id matches the built-in ReportDescription or
                // ReportSummary tag, and General otherwise.
                if (jsonObject["ElementTagType"] == null)
                {
                    //需做向前相容
                    var id = jsonObject["Id"].ToObject<string>();
                    var name = jsonObject["Name"].ToObject<string>();
                    var isDefault = jsonObject["IsDefault"].ToObject<bool>();
                    var tagType = Interfaces.ElementTagType.General;
                    if (id == ElementTag.ReportDescription.Id || id == ElementTag.ReportSummary.Id)
                    {
                        tagType = Interfaces.ElementTagType.DiagnosticEntry;
                    }
                    return new ElementTag(id, name, isDefault, tagType);
                }
                else
                {
                    // No converters are passed here, so this converter is not re-entered for the
                    // nested read.
                    return JsonConvert.DeserializeObject<ElementTag>(jsonObject.ToString());
                }
            }
            else
            {
                return null;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(ElementTag).IsAssignableFrom(objectType);
        }
    }

    /// <summary>
    /// Stores a tag-to-value dictionary as one flat array, [tag1, value1, tag2, value2, …], instead
    /// of a JSON object, because ElementTag keys are objects.
    /// </summary>
    [Obsolete]
    public class ElementValueDictionaryJsonConverter : Newtonsoft.Json.JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var d = value as Dictionary<ElementTag, IElementValue>;
            if (d != null)
            {
                writer.WriteStartArray();
                foreach (var pair in d)
                {
                    serializer.Serialize(writer, pair.Key);
                    serializer.Serialize(writer, pair.Value);
                }
                writer.WriteEndArray();
            }
            else
            {
                // A null or non-Dictionary value is written as an empty object {}.
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Reading expects the flat array. Any other starting token returns an empty dictionary.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var dict = new Dictionary<ElementTag, IElementValue>();
            if (reader.TokenType == JsonToken.StartArray)
            {
                var arr = JArray.Load(reader);
                if (arr != null && arr.Count >= 2)
                {
                    // Keys and values are taken two at a time, even index as key and the next as
                    // value.
                    for (int i = 0; i < arr.Count; i += 2)
                    {
                        var key = arr[i].ToString();
                        var value = arr[i + 1].ToString();

                        // The tag is read with default settings, without ElementTagJsonConverter.
                        var tag = JsonConvert.DeserializeObject<ElementTag>(key);
                        JsonSerializerSettings settings = new JsonSerializerSettings
                        {
                            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                            Converters = new List<JsonConverter>
                        {
                            new StringEnumConverter(), //轉換字串為Enum使用
                            new ElementValueJsonConverter()
                        }
                        };
                        // The value goes through ElementValueJsonConverter, which chooses the
                        // class from its ValueType.
                        var elementValue = JsonConvert.DeserializeObject<IElementValue>(value, settings);
                        // On duplicate tags the first pair wins and later ones are ignored.
                        // Duplicates are judged by ElementTag's own equality.
                        if (!dict.ContainsKey(tag))
                        {
                            dict.Add(tag, elementValue);
                        }
                    }
                }
            }
            return dict;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Dictionary<ElementTag, IElementValue>).IsAssignableFrom(objectType);
        }
    }

    /// <summary>
    /// Reads IElementValue JSON by its ValueType field.
    /// </summary>
    public class ElementValueJsonConverter : Newtonsoft.Json.JsonConverter
    {
        public override bool CanWrite
        {
            // With CanWrite false, Newtonsoft never calls WriteJson and serializes values with the
            // default contract.
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonValue = JToken.ReadFrom(reader);
            var jsonString = jsonValue.ToString();
            ValueType valueType;
            // Enum.TryParse accepts either the enum name or a numeric string. If parsing fails,
            // the method returns null.
            if (Enum.TryParse(jsonValue["ValueType"].ToString(), out valueType))
            {
                switch (valueType)
                {
                    case ValueType.String:
                        // Scalar and image value types are deserialized directly with default
                        // settings.
                        return JsonConvert.DeserializeObject<TextElementValue>(jsonString);
                    case ValueType.Integer:
                        return JsonConvert.DeserializeObject<IntegerElementValue>(jsonString);
                    case ValueType.Float:
                        return JsonConvert.DeserializeObject<FloatElementValue>(jsonString);
                    case ValueType.Datetime:
                        return JsonConvert.DeserializeObject<DateTimeElementValue>(jsonString);
                    case ValueType.BufferImage:
                        return JsonConvert.DeserializeObject<BufferImageValue>(jsonString);
                    case ValueType.FileImage:
                        return JsonConvert.DeserializeObject<FileImageValue>(jsonString);
                    case ValueType.StringList:
                        JsonSerializerSettings stringListSettings = new JsonSerializerSettings
                        {
                            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                            Converters = new List<JsonConverter>
                        {
                            new StringEnumConverter(), //轉換字串為Enum使用
                            new ElementValueJsonConverter()
                        }
                        };
                        // List values read their inner Value array with this converter registered,
                        // so each item is handled on its own, and the result is wrapped in the
                        // list value class.
                        var strList = JsonConvert.DeserializeObject<List<TextElementValue>>(jsonValue["Value"].ToString(), stringListSettings);
                        return new StringListElementValue(strList);
                    case ValueType.ImageList:
                        JsonSerializerSettings imageListSettings = new JsonSerializerSettings
                        {
                            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                            Converters = new List<JsonConverter>
                        {
                            new StringEnumConverter(), //轉換字串為Enum使用
                            new ElementValueJsonConverter()
                        }
                        };
                        // The image list is read as the IImageElementValue interface, so the
                        // registered converters decide the concrete class of each item.
                        var imageList = JsonConvert.DeserializeObject<IEnumerable<IImageElementValue>>(jsonValue["Value"].ToString(), imageListSettings);
                        return new ImageListElementValue(imageList);
                    case ValueType.CommentString:
                        return JsonConvert.DeserializeObject<CommentTextElementValue>(jsonString);
                    case ValueType.CommentStringList:
                        JsonSerializerSettings commentListSettings = new JsonSerializerSettings
                        {
                            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                            Converters = new List<JsonConverter>
                        {
                            new StringEnumConverter(), //轉換字串為Enum使用
                            new ElementValueJsonConverter()
                        }
                        };
                        var commentList = JsonConvert.DeserializeObject<List<CommentTextElementValue>>(jsonValue["Value"].ToString(), commentListSettings);
                        return new ReportCommentsElementValue(commentList);
                    default:
                        break;
                }
            }

            // Reached when ValueType does not parse or names an enum member without a branch
            // above.
            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IElementValue).IsAssignableFrom(objectType);
        }
    }

    /// <summary>
    /// Stores table cells in the same flat, alternating position-and-cell array used for element
    /// values.
    /// </summary>
    public class ReadOnlyCellDictionaryJsonConverter : Newtonsoft.Json.JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var d = value as IReadOnlyDictionary<CellPostion, ICell>;
            if (d != null)
            {
                writer.WriteStartArray();
                foreach (var pair in d)
                {
                    serializer.Serialize(writer, pair.Key);
                    serializer.Serialize(writer, pair.Value);
                }
                writer.WriteEndArray();
            }
            else
            {
                // A null or non-matching value is written as an empty object.
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var dict = new Dictionary<CellPostion, ICell>();
            // Any token other than an array yields an empty dictionary.
            if (reader.TokenType == JsonToken.StartArray)
            {
                var arr = JArray.Load(reader);
                if (arr != null && arr.Count >= 2)
                {
                    for (int i = 0; i < arr.Count; i += 2)
                    {
                        var key = arr[i].ToString();
                        var value = arr[i + 1].ToString();

                        // The position is read with default settings.
                        var position = JsonConvert.DeserializeObject<CellPostion>(key);
                        JsonSerializerSettings settings = new JsonSerializerSettings
                        {
                            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                            Converters = new List<JsonConverter>
                            {
                                new StringEnumConverter(),
                                new CellJsonConverter(),
                                new ElementTagJsonConverter(),
                            }
                        };
                        // Every cell is built as a concrete RTCell, and CellJsonConverter and the
                        // tag converter are applied inside it.
                        var cell = JsonConvert.DeserializeObject<RTCell>(value, settings);
                        // Duplicate positions keep the first cell. Equality comes from
                        // CellPostion.
                        if (!dict.ContainsKey(position))
                        {
                            dict.Add(position, cell);
                        }
                    }
                }
            }
            // A Dictionary is returned, which satisfies the IReadOnlyDictionary that
            // BlockJsonConverter asks for.
            return dict;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IReadOnlyDictionary<CellPostion, ICell>).IsAssignableFrom(objectType);
        }
    }

    /// <summary>
    /// Entry point for reading a ReportInfo. It writes nothing.
    /// </summary>
    public class ReportJsonConverter : Newtonsoft.Json.JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObject=JToken.ReadFrom(reader);

            // The template converter, the legacy dictionary format and the generic dictionary
            // converters are registered together here, because nested reads do not see the outer
            // serializer's converters.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Converters = new List<JsonConverter> {
                    new StringEnumConverter(),
                    new ReportTemplateDocumentJsonConverter(), 
                    new ElementValueDictionaryJsonConverter(), 
                    new ElementValueJsonConverter(),
                    new DictionaryJsonConverter<MeasureTag, TextElementValue>(),
                    new DictionaryJsonConverter<ElementTag, Dictionary<MeasureTag, Models.TextElementValue>>()
                }
            };
            // ReportJsonConverter is not in this settings list. The inner read therefore
            // deserializes ReportInfo with these converters and does not come back through this
            // method.
            return JsonConvert.DeserializeObject<ReportInfo>(jsonObject.ToString(), settings);
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(ReportInfo).IsAssignableFrom(objectType);
        }
    }

    #endregion 自定義解析JSON的Converters
}
