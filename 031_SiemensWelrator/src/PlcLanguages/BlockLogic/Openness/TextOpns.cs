using System;
using System.Linq;
using System.Xml;

using Siemens.Automation.Opns.ObjectModel;
using Siemens.Welrator.Lang.ResourceHandling.TIA.Internal;
using Siemens.Welrator.Lang.Platform.Interfaces.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.Basics.OpennessConfigReader;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.OpennessAddins.Interfaces.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.ErrorLogging;
using Siemens.Welrator.Lang.DtErrorLogging.DOLExternal;
using System.Text;
using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Automation.Basics.Threading;
using Unb = Siemens.Automation.CommonServices.Workaround.UnitTestBreaker;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Structured text text (struct with text and attributes)
    /// </summary>
    public class TextOpns : GeneralOpns
    {
        private string _text = String.Empty;
        /// <summary>
        /// Text
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // BRIVOBEX text may span lines; every other language, such as labels, must stay on one
                // line. Language must therefore be set before Text.
                if (Language == ProgrammingLanguage.BRIVOBEX)
                {
                    OpnsStaticHelper.CheckForMultiLineText(value, String.Empty, "Text", String.Empty);
                }
                else //only for labels
                {
                    OpnsStaticHelper.CheckSingleLineText(value, String.Empty, "Text", String.Empty);
                }
                _text = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TextOpns()
        {
            Clear();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TextOpns(TextAttributesOpns attributes, String text, ProgrammingLanguage language)
        {
            this.Attributes = attributes;
            // Language is assigned before Text because the Text setter picks its check by
            // Language.
            this.Language = language;
            this.Text = text;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public TextOpns(TextOpns opns)
            : base(opns)
        {
            // Attributes are cloned so the copy does not share the attribute object with the
            // source.
            this.Attributes = (TextAttributesOpns)opns.Attributes.Clone();
            this.Language = opns.Language;
            this.Text = opns.Text;
        }

        /// <summary>
        /// Constructor based on xmlReader
        /// </summary>
        public TextOpns(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams = null)
        {
            Import(xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// Method will clear this instance to initial state
        /// </summary>
        public override void Clear()
        {
            this.Attributes = new TextAttributesOpns();
            // Text is cleared while Language still holds its earlier value; the empty string
            // passes either check.
            this.Text = String.Empty;
            this.Language = ProgrammingLanguage.NONE;
        }

        /// <summary>
        /// Method writes structured text text to xmlWriter
        /// </summary>
        /// <param name="xmlWriter">Destination xml writer</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            xmlWriter.WriteStartElement("Text");

            this.Attributes.Export(xmlWriter, flags);

            // Text is written as element content after the attributes, since attributes must
            // precede content in XmlWriter.
            xmlWriter.WriteString(Text);

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Method reads structured text text from xmlReader
        /// </summary>
        /// <param name="xmlReader">Source xml reader</param>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            bool outIsUIdDefined = false;
            int outUId = 0;
            string outText = String.Empty;
            // The static helper reads UId and text without changing this instance, so a failure
            // there leaves the object as it was.
            Import(xmlReader, parentUId, ref outIsUIdDefined, ref outUId, ref outText);

            var tmpParentUId = parentUId;
            if (outIsUIdDefined)
            {
                tmpParentUId = outUId.ToString();
            }

            this.Attributes = new TextAttributesOpns();
            this.Attributes.IsUIdDefined = outIsUIdDefined;
            this.Attributes.UId = outUId;

            // Language must be set before Text so the matching single or multi line check runs.
            this.Language = language;

            try
            {
                this.Text = outText;
            }
            catch (UserException ex)
            {
                var parameters = ex.MessageParameters.ToArray();
                // The check was raised without a UId, so the second to last message parameter is
                // replaced by the UId of this text, or its parent's when it has none.
                parameters[parameters.Length - 2] = tmpParentUId;
                throw new UserException("FeedbackOpenness", ex.MessageId, parameters);
            }
        }

        private static void Import(XmlReader xmlReader, string parentUId, ref bool outIsUIdDefined, ref int outUId, ref string outText)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            #region General attributes

            GeneralAttributesOpns.Import(xmlReader, parentUId, ref outIsUIdDefined, ref outUId);
            if (outIsUIdDefined)
            {
                parentUId = outUId.ToString();
            }

            #endregion

            // Only a non-empty start element has content; the reader is advanced one node and that
            // node's value is taken as the text, so an empty element leaves outText empty.
            if (!xmlReader.IsEmptyElement && xmlReader.NodeType == XmlNodeType.Element)
            {
                xmlReader.Read();
                outText = xmlReader.Value;
            }
        }

        public static String ImportBRIVOBEX(XmlReader xmlReader, string parentUId)
        {
            var sb = new StringBuilder();
            TextOpns.ImportBRIVOBEX(sb, xmlReader, parentUId);
            return sb.ToString();
        }

        public static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, string parentUId)
        {
            #region Check parameters

            if (sb == null)
            {
                throw new ArgumentNullException(nameof(sb));
            }
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            #endregion

            bool outIsUIdDefined = false;
            int outUId = 0;
            string outText = String.Empty;
            Import(xmlReader, parentUId, ref outIsUIdDefined, ref outUId, ref outText);

            // In BRIVOBEX every text needs its own UId; the message names the parent UId when one is
            // given.
            if (!outIsUIdDefined)
            {
                if (!String.IsNullOrEmpty(parentUId))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute",
                        new MultilingualText("UId"),
                        new MultilingualText("Text"),
                        parentUId
                        );
                }
                else
                {
                    // This assignment has no effect on the exception thrown next.
                    parentUId = outUId.ToString();
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_MissingAttribute",
                        new MultilingualText("UId"),
                        new MultilingualText("Text")
                        );
                }
            }

            // BRIVOBEX text is always checked as multi line here, whatever language the caller uses.
            OpnsStaticHelper.CheckForMultiLineText(outText, String.Empty, "Text", parentUId);

            sb.Append(outText);
        }

        /// <summary>
        /// Determines whether this instance equals to another one
        /// </summary>
        /// <param name="other">Another instance</param>
        /// <param name="isImport">isImport flag is for implicit conversion</param>
        /// <returns>True if instances are equal, False otherwise</returns>
        public override bool Equals(object other, bool isImport)
        {
            var opns = other as TextOpns;
            if (opns == null)
            {
                return false;
            }

            bool result = base.Equals(other);
            result = result && this.Attributes.Equals(opns.Attributes);
            result = result && this.Text.Equals(opns.Text);

            return result;
        }

        /// <summary>
        /// Determines whether this instance equals to another one
        /// </summary>
        /// <param name="other">Another instance</param>
        /// <returns>True if instances are equal, False otherwise</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other, false);
        }

        /// <summary>
        /// Returns hash code for this instance
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Creates a deep copy of this instance
        /// </summary>
        /// <returns>Cloned instance of this class</returns>
        public override object Clone()
        {
            return new TextOpns(this);
        }
    }
}
