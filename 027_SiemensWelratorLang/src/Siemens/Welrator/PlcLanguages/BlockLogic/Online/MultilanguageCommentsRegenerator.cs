using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Rebuilds the multi-language comments and titles of an uploaded block or tag list from the comment IFRs the
    /// download wrote: Comment elements (with the RefID of their network, or of their tag, and for element comments
    /// the UId of the comment) holding one DictEntry per language.
    /// </summary>
    internal class MultilanguageCommentsRegenerator : IMultilanguageCommentsRegenerator
    {
        /// <summary>The texts name their cultures themselves, so the context of the block is not needed to read them.</summary>
        public MultilanguageCommentsRegenerator(ICoreContext context)
        {
        }

        public void RegenerateElementComments(IList<string> networkLineComments, ICompileUnitCollection compileUnits)
        {
            if (networkLineComments == null || compileUnits == null)
            {
                return;
            }
            int position = 0;
            foreach (ICompileUnit unit in compileUnits)
            {
                if (position >= networkLineComments.Count)
                {
                    break;
                }
                var elementComments = unit as IElementCommentDictionary;
                string comments = networkLineComments[position++];
                if (elementComments == null)
                {
                    continue;
                }
                foreach (var comment in ReadComments(comments, "UId", null))
                {
                    // Only the comments the unit's code names (their dictionary id is known) get their texts.
                    if (elementComments.IsElementCommentDictionaryIdValid((int)comment.Key))
                    {
                        elementComments.UpdateElementCommentDictionary((int)comment.Key, comment.Value);
                    }
                }
            }
        }

        public void RegenerateNetworkCommentsAndTitles(IList<string> networkTitlesOrNetworkComments, ICompileUnitCollection compileUnits, bool isTitle)
        {
            if (networkTitlesOrNetworkComments == null || compileUnits == null)
            {
                return;
            }
            int position = 0;
            foreach (ICompileUnit unit in compileUnits)
            {
                if (position >= networkTitlesOrNetworkComments.Count)
                {
                    break;
                }
                foreach (var comment in ReadComments(networkTitlesOrNetworkComments[position++], "RefID", null))
                {
                    foreach (KeyValuePair<CultureInfo, string> text in comment.Value)
                    {
                        if (isTitle)
                        {
                            unit.SetTitle(text.Key, text.Value);
                        }
                        else
                        {
                            unit.SetComment(text.Key, text.Value);
                        }
                    }
                }
            }
        }

        public IDictionary<uint, IDictionary<CultureInfo, string>> RegenerateTagComments(string tagComments, IDictionary<string, CultureInfo> loadedCultures)
        {
            var result = new Dictionary<uint, IDictionary<CultureInfo, string>>();
            foreach (var comment in ReadComments(tagComments, "RefID", loadedCultures))
            {
                result[comment.Key] = comment.Value;
            }
            return result;
        }

        /// <summary>
        /// The Comment elements of the IFR, keyed by the attribute given, with their texts by culture. Cultures are taken
        /// from (and added to) the cache given, so one culture object stands for each language name.
        /// </summary>
        private static IEnumerable<KeyValuePair<uint, IDictionary<CultureInfo, string>>> ReadComments(string ifr, string keyAttribute, IDictionary<string, CultureInfo> cultureCache)
        {
            if (string.IsNullOrEmpty(ifr))
            {
                yield break;
            }
            var settings = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment };
            using (XmlReader reader = XmlReader.Create(new StringReader(ifr), settings))
            {
                reader.MoveToContent();
                while (!reader.EOF)
                {
                    if (reader.NodeType != XmlNodeType.Element || reader.Name != "Comment")
                    {
                        reader.Read();
                        continue;
                    }
                    var comment = (XElement)XNode.ReadFrom(reader);
                    uint key;
                    uint.TryParse((string)comment.Attribute(keyAttribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out key);
                    IDictionary<CultureInfo, string> texts = new Dictionary<CultureInfo, string>();
                    foreach (XElement entry in comment.Elements("DictEntry"))
                    {
                        CultureInfo culture = GetCulture((string)entry.Attribute("Language"), cultureCache);
                        if (culture != null)
                        {
                            texts[culture] = entry.Value;
                        }
                    }
                    yield return new KeyValuePair<uint, IDictionary<CultureInfo, string>>(key, texts);
                }
            }
        }

        private static CultureInfo GetCulture(string name, IDictionary<string, CultureInfo> cultureCache)
        {
            if (name == null)
            {
                return null;
            }
            CultureInfo culture;
            if (cultureCache != null && cultureCache.TryGetValue(name, out culture))
            {
                return culture;
            }
            try
            {
                culture = CultureInfo.GetCultureInfo(name);
            }
            catch (CultureNotFoundException)
            {
                return null;
            }
            if (cultureCache != null)
            {
                cultureCache[name] = culture;
            }
            return culture;
        }
    }
}
