using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.DOLLanguageSpecific;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using System;
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the attributes present in "Comment" tag children "MultiLanguageText" tag in Openness file.
    /// </summary>
    public class MultiLanguageTextAttributes : GeneralAttributesOpns
    {
        /// <summary>
        /// Gets or sets the Lang.
        /// </summary>
        /// <value>
        /// The Lang.
        /// </value>
        public string Lang { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLanguageTextAttributes"/> class.
        /// </summary>
        public MultiLanguageTextAttributes()
        {
            // Starts with no UId, so a copy or an import without a UId attribute compares equal on
            // that field.
            IsUIdDefined = false;
            UId = 0;
            // Defaults Lang to the LAD language name so a freshly built instance already passes
            // the empty-Lang checks in both Fill overloads.
            Lang = ProgrammingLanguage.LAD.ToString();
        }

        /// <summary>
        /// Copy constructor- Initializes a new instance of the <see cref="MultiLanguageTextAttributes"/> class.
        /// </summary>
        public MultiLanguageTextAttributes(MultiLanguageTextAttributes multiLanguageTextAttributes)
            : this()
        {
            // Checked before any field is read; the chained default constructor has already run,
            // so the defaults are in place but are overwritten below.
            if (multiLanguageTextAttributes == null)
            {
                throw new ArgumentNullException("multiLanguageTextAttributes");
            }

            Lang = multiLanguageTextAttributes.Lang;
            IsUIdDefined = multiLanguageTextAttributes.IsUIdDefined;
            UId = multiLanguageTextAttributes.UId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLanguageTextAttributes"/> class.
        /// </summary>
        /// <param name="xmlReader">The XmlReader.</param>
        /// <param name="parentUId">parent Uid.</param>
        public MultiLanguageTextAttributes(XmlReader xmlReader, String parentUId)
            : this()
        {
            Import(xmlReader, parentUId);
        }


        /// <summary>
        /// Deserialize the XML content to current MultiLanguageTextAttributes class to get attributes information of multiLanguageTextAttributes class.
        /// </summary>
        /// <param name="xmlReader">XmlReader instance holding xml content.</param>
        /// <param name="parentUId">the Parent UId.</param>
        /// <exception cref="System.ArgumentNullException">XmlReader.</exception>
        /// <exception cref="Siemens.Automation.CommonServices.UserException">Openness_FeedBack_MissingMandatoryElement.</exception>
        public override void Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            bool isUIdDefined = false;
            int UId = 0;

            // Reads the optional UId attribute; the parent id passed here is only used for error
            // text.
            Siemens.Welrator.PlcLanguages.BlockLogic.Openness.GeneralAttributesOpns.Import(xmlReader, parentUId, ref isUIdDefined, ref UId);

            IsUIdDefined = isUIdDefined;
            this.UId = UId;
            // When this element has its own UId, later errors are reported against it rather than
            // against the enclosing element.
            if (IsUIdDefined)
            {
                parentUId = this.UId.ToString();
            }

            Lang = xmlReader.GetAttribute("Lang");
            // Both a missing attribute (null) and Lang="" are rejected.
            if (string.IsNullOrEmpty(Lang))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryElement", (MultilingualText)"Lang", (MultilingualText)"MultiLanguageText", (MultilingualText)parentUId);
            }
        }

        /// <summary>
        /// Export class attributes to file.
        /// </summary>
        /// <param name="xmlWriter">the XmlWriter.</param>
        /// <param name="flags">the CompileUnitExportFlags.</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            xmlWriter.WriteAttributeString("Lang", Lang);
        }

        /// <summary>
        /// Fills the specified comment item.
        /// </summary>
        /// <param name="commentItem">The comment item.</param>
        /// <returns>A new MultiLanguageTextAttributes instance.</returns>
        /// <exception cref="Siemens.Automation.CommonServices.UserException">
        /// Missing Mandatory Attribute: Lang.
        /// </exception>
        internal static MultiLanguageTextAttributes Fill(ICommentItemEOM commentItem)
        {
            MultiLanguageTextAttributes multiLanguageTextAttributes = new MultiLanguageTextAttributes();

            // Lang was just set to the LAD default in the constructor, so this check cannot throw
            // here; the comment item argument is not read.
            if (string.IsNullOrEmpty(multiLanguageTextAttributes.Lang))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", (MultilingualText)"Lang", (MultilingualText)"MultiLanguageText", (MultilingualText)String.Empty);
            }

            return multiLanguageTextAttributes;
        }

        /// <summary>
        /// creating a new MultiLanguageTextAttributes.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns>A new MultiLanguageTextAttributes instance for the culture.</returns>
        internal static MultiLanguageTextAttributes Fill(CultureInfo cultureInfo)
        {
            MultiLanguageTextAttributes newMultiLanguageTextAttributes = new MultiLanguageTextAttributes();
            // CultureInfo.Name is empty for the invariant culture, which the check below turns
            // into an error.
            newMultiLanguageTextAttributes.Lang = cultureInfo.Name;

            if (string.IsNullOrEmpty(newMultiLanguageTextAttributes.Lang))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", (MultilingualText)"Lang", (MultilingualText)"MultiLanguageText", (MultilingualText)String.Empty);
            }

            return newMultiLanguageTextAttributes;
        }

        /// <summary>
        /// Make a deep copy.
        /// </summary>
        /// <returns>A new Object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new MultiLanguageTextAttributes(this);
        }

        /// <summary>
        /// Equalses the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>true if the attributes are equal.</returns>
        public override bool Equals(object obj)
        {
            MultiLanguageTextAttributes attributes = obj as MultiLanguageTextAttributes;
            if (attributes == null)
            {
                return false;
            }

            // Compares Lang with ordinal case-sensitive string equality, so "de-DE" and "de-de"
            // differ.
            bool result = this.Lang == attributes.Lang;
            result &= IsUIdDefined == attributes.IsUIdDefined;
            result &= UId == attributes.UId;
            return result;
        }

        /// <summary>
        /// The isImport flag does not change the comparison for this type.
        /// </summary>
        public override bool Equals(object obj, bool isImport)
        {
            return Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            // Equals is overridden by value but the hash stays the base one, so equal instances
            // may hash differently in dictionaries and sets.
            return base.GetHashCode();
        }
    }
}
