/*
 * Represents a MultiLanguageText element, one text in one culture, and converts between these
 * elements and culture-to-text dictionaries. ImportMultiLanguageTextList walks consecutive sibling
 * elements and parses each one through a subtree reader into Import, which reads the Lang
 * attributes and the text. Fill produces the list from a dictionary in a fixed culture order, and
 * Create turns the list back into a dictionary keyed by CultureInfo. Equality compares text and
 * attributes only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Class MultiLanguageTextOpns.
    /// </summary>
    public class MultiLanguageTextOpns : GeneralOpns
    {
        #region Properties

        public string Value { get; set; }

        #endregion

        #region Constructors

        public MultiLanguageTextOpns()
        {
            Clear();
        }

        /// <summary>
        /// The uId is stored but marked undefined.
        /// </summary>
        public MultiLanguageTextOpns(string lang, int uId, string value, ProgrammingLanguage language) : this()
        {
            Language = language;
            ((MultiLanguageTextAttributes)this.Attributes).Lang = lang;
            Attributes.IsUIdDefined = false;
            Attributes.UId = uId;
            Value = value;
        }

        /// <summary>
        /// Copies a clone of the attributes and the text but not Language.
        /// </summary>
        public MultiLanguageTextOpns(MultiLanguageTextOpns multiLanguageTextOpns)
        {
            if (multiLanguageTextOpns == null)
            {
                throw new ArgumentNullException("multiLanguageTextOpns");
            }

            if (multiLanguageTextOpns.Attributes != null)
            {
                this.Attributes = (MultiLanguageTextAttributes)multiLanguageTextOpns.Attributes.Clone();
            }

            this.Value = multiLanguageTextOpns.Value;
        }

        #endregion //Constructors

        /// <summary>
        /// Parses straight from the reader, which must be on a MultiLanguageText element.
        /// </summary>
        public MultiLanguageTextOpns(XmlReader xmlReader, ProgrammingLanguage language, string parentUId)
        {
            Import(xmlReader, language, parentUId);
        }

        public override void Clear()
        {
            Attributes = new MultiLanguageTextAttributes();
            Language = ProgrammingLanguage.AWL;
            Value = string.Empty;
        }

        #region Static Methods

        #region Import
        /// <summary>
        /// Reads MultiLanguageText siblings until a node of another name or type appears and
        /// returns them in document order, or an empty list if the first node does not match.
        /// </summary>
        public static IList<MultiLanguageTextOpns> ImportMultiLanguageTextList(XmlReader xmlReader, ProgrammingLanguage language, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            IList<MultiLanguageTextOpns> multiLanguageTexts = new List<MultiLanguageTextOpns>();
            while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "MultiLanguageText")
            {
                var multiLanguageTextReader = xmlReader.ReadSubtree();
                multiLanguageTextReader.MoveToContent();
                var multilingualItem = new MultiLanguageTextOpns(multiLanguageTextReader, language, parentUId);
                // An empty element has no text or end tag, so one Read moves to the next sibling.
                if (xmlReader.IsEmptyElement)
                {
                    xmlReader.Read();
                    multiLanguageTexts.Add(multilingualItem);
                }
                else
                {
                    // Advances past the text until an end element or a node named
                    // MultiLanguageText; the Read that follows moves past it to the next sibling.
                    while (xmlReader.NodeType != XmlNodeType.EndElement && xmlReader.Name != "MultiLanguageText")
                    {
                        xmlReader.Read();
                    }
                    multiLanguageTexts.Add(multilingualItem);
                    xmlReader.Read();
                }
            }

            return multiLanguageTexts;
        }

        public override void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams = null)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            this.Language = language;
            this.Attributes = new MultiLanguageTextAttributes(xmlReader, parentUId);
            if (this.Attributes.IsUIdDefined)
            {
                // Once a UId is present it replaces parentUId in the error reports of this text.
                parentUId = this.Attributes.UId.ToString();
            }

            xmlReader.Read();
            // Line feeds are turned into the platform newline, so "a\nb" becomes "a\r\nb" on
            // Windows.
            this.Value = xmlReader.Value.Replace("\n", Environment.NewLine);
            // Only non-empty text content is checked; an empty element leaves Value empty without
            // a check.
            if (!string.IsNullOrEmpty(Value) && xmlReader.NodeType == XmlNodeType.Text && xmlReader.Name != "MultiLanguageText")
            {
                OpnsStaticHelper.CheckForMultiLineText(Value, "Value", "MultiLanguageText", parentUId);
            }

        }
        #endregion //Import

        #region Export
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            xmlWriter.WriteStartElement("MultiLanguageText");
            Attributes.Export(xmlWriter, flags);
            xmlWriter.WriteValue(this.Value);
            xmlWriter.WriteEndElement();
        }
        #endregion //Export

        #region Fill

        /// <summary>
        /// Only the attributes are filled; Value keeps the empty string set by Clear.
        /// </summary>
        internal static MultiLanguageTextOpns Fill(ICommentItemEOM commentItem)
        {
            var multiLanguageTextOpns = new MultiLanguageTextOpns();
            multiLanguageTextOpns.Attributes = MultiLanguageTextAttributes.Fill(commentItem);
            return multiLanguageTextOpns;
        }

        internal static IList<MultiLanguageTextOpns> Fill(
            IDictionary<CultureInfo, string> comment, ProgrammingLanguage language = ProgrammingLanguage.AWL, UIdProvider uidProvider = null)
        {
            IList<MultiLanguageTextOpns> multiLanguageTexts = new List<MultiLanguageTextOpns>();
            // Sorting by culture name with ordinal comparison gives a fixed order, for example
            // "de-DE" before "en-US", whatever the order of the dictionary.
            var orderedComment = comment.ToList().OrderBy(keyValuePair => keyValuePair.Key.Name, StringComparer.Ordinal);
            foreach (var curMultiLanguageText in orderedComment)
            {
                // Empty texts are dropped for graph languages and kept for every other language.
                if (!string.IsNullOrEmpty(curMultiLanguageText.Value) || !OpnsStaticHelper2.IsGraph(language))
                {
                    var multilingualItem = new MultiLanguageTextOpns();
                    multilingualItem.Attributes = MultiLanguageTextAttributes.Fill(curMultiLanguageText.Key);
                    // With a provider each text gets a fresh UId in the sorted order; without one
                    // UIds stay undefined.
                    if (uidProvider != null)
                    {
                        multilingualItem.Attributes.UId = uidProvider.GetUId();
                        multilingualItem.Attributes.IsUIdDefined = true;
                    }
                    multilingualItem.Value = curMultiLanguageText.Value;
                    multiLanguageTexts.Add(multilingualItem);
                }
            }

            return multiLanguageTexts;
        }

        public override object Clone()
        {
            return new MultiLanguageTextOpns(this);
        }

        #endregion //Fill

        #region Create

        internal static IDictionary<CultureInfo, string> Create(IList<MultiLanguageTextOpns> multiLanguageTextList, string parentUId)
        {
            if (multiLanguageTextList == null)
            {
                throw new ArgumentNullException("multiLanguageTextList");
            }

            var dicIgnoreCase = new Dictionary<CultureInfo, string>();

            foreach (var multiLanguageText in multiLanguageTextList)
            {
                var attributes = (MultiLanguageTextAttributes)multiLanguageText.Attributes;
                try
                {
                    // An unknown or null culture name and a culture already in the dictionary all
                    // raise ArgumentException or a subclass, which is reported as an invalid Lang
                    // value.
                    dicIgnoreCase.Add(new CultureInfo(attributes.Lang), multiLanguageText.Value);
                }
                catch (ArgumentException)
                {
                    throw new UserException(
                        "FeedbackOpenness", "Openness_FeedBack_InvalidValue", "Lang", attributes.Lang, parentUId);
                }
            }

            return dicIgnoreCase;
        }

        #endregion //Create

        public override bool Equals(object obj)
        {
            // Objects of another type return false.
            var other = obj as MultiLanguageTextOpns;
            if (other == null)
            {
                return false;
            }

            // Language is not compared.
            return Value == other.Value && OpnsStaticHelper2.AreObjectsEquals(Attributes, other.Attributes);
        }

        /// <summary>
        /// isImport does not change the comparison.
        /// </summary>
        public override bool Equals(object obj, bool isImport)
        {
            return Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion //Static Methods
    }
}
