using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Alsaren.IUS.Common.Utilities
{
    /// <summary>
    /// Looks texts up by key in the language file that the host program embeds as the resource
    /// "ReportTemplateDesigner.Resources.{CurrentLanguage}.xml" (LocaleItem elements with a key
    /// attribute). A key that is not found, or a host without the file, gives the key back.
    /// </summary>
    public static class TranslateHelper
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Languages = new Dictionary<string, Dictionary<string, string>>();

        public static string CurrentLanguage { get; set; } = "English";

        public static string Translate(string key)
        {
            return GetLanguage(CurrentLanguage).TryGetValue(key, out var text) ? text : key;
        }

        private static Dictionary<string, string> GetLanguage(string language)
        {
            lock (Languages)
            {
                if (!Languages.TryGetValue(language, out var texts))
                {
                    using (var stream = Assembly.GetEntryAssembly()?.GetManifestResourceStream($"ReportTemplateDesigner.Resources.{language}.xml"))
                    {
                        // The first text of a repeated key wins.
                        texts = stream == null
                            ? new Dictionary<string, string>()
                            : XDocument.Load(stream).Descendants("LocaleItem")
                                .GroupBy(x => (string)x.Attribute("key"), x => x.Value)
                                .Where(x => x.Key != null)
                                .ToDictionary(x => x.Key, x => x.First());
                    }
                    Languages[language] = texts;
                }
                return texts;
            }
        }
    }
}
