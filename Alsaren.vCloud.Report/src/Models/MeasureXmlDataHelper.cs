/*
 * Extension helpers for reading measurement XML with LINQ to XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Alsaren.vCloud.Report.Models {
    public static class MeasureXmlDataHelper {

        /// <summary>
        /// Returns null instead of throwing when the attribute, or in the next helper the child
        /// element, is absent.
        /// </summary>
        public static string GetAttributeValue(this XElement element, string name) {
            return element.Attribute(name)?.Value;
        }
        public static string GetElementValue(this XElement element, string name) {
            return element.Element(name)?.Value;
        }
        /// <summary>
        /// Empty pieces are dropped, so "a;;b;" gives ["a","b"].
        /// </summary>
        public static string[] SplitSemicolon(this string src) {
            return src.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        }
        /// <summary>
        /// Keys by the Id attribute, so a duplicate or missing Id makes ToDictionary throw.
        /// </summary>
        public static Dictionary<string, XElement> ToIdDictionary(this IEnumerable<XElement> element) {
            return element.ToDictionary(x => x.GetAttributeValue("Id"));
        }
    }
}
