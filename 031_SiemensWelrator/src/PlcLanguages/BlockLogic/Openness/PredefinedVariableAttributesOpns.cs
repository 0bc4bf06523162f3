using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the attributes present in "PredefinedVariable" tag children in Openness file.
    /// </summary>
    public class PredefinedVariableAttributesOpns : GeneralAttributesOpns
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public PredefinedVariableAttributesOpns()
        {
        }

        /// <summary>
        /// Copy constructor- Initializes a new instance of the <see cref="PredefinedVariableAttributesOpns"/> class.
        /// </summary>
        /// <param name="opns">the opns instance.</param>
        public PredefinedVariableAttributesOpns(PredefinedVariableAttributesOpns opns)
            : base(opns)
        {
            // The base copy constructor copies the UId fields; Language is not copied.
            this.Name = opns.Name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PredefinedVariableAttributesOpns"/> class.
        /// </summary>
        /// <param name="name">The name attribute value.</param>
        /// <param name="uId">The uid attribute value.</param>
        public PredefinedVariableAttributesOpns(string name, int uId)
            : base(uId)
        {
            this.Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PredefinedVariableAttributesOpns" /> class.
        /// </summary>
        /// <param name="xmlReader">The XmlReader.</param>
        /// <param name="parentUId">The parent UiD.</param>
        public PredefinedVariableAttributesOpns(System.Xml.XmlReader xmlReader, String parentUId)
        {
            this.Import(xmlReader, parentUId);
        }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>
        /// The Name.
        /// </value>
        internal string Name { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        internal ProgrammingLanguage Language { get; set; }

        /// <summary>
        /// Exports the specified XmlWriter.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance.</param>
        /// <param name="flags">The CompileUnitExportFlags</param>
        public override void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            Export(xmlWriter, this);
        }

        /// <summary>
        /// Imports the specified XmlReader.
        /// </summary>
        /// <param name="xmlReader">The XmlReader instance containing xml information.</param>
        /// <param name="parentUId">The parent UiD.</param>
        /// <exception cref="System.ArgumentNullException">xmlReader</exception>
        /// <exception cref="Siemens.Automation.CommonServices.UserException">Openness_FeedBack_MissingName</exception>
        public override void Import(System.Xml.XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            // The base import reads the optional UId before Name is checked.
            base.Import(xmlReader, parentUId);

            // Kept separate from parentUId so that errors point to this element once it has its
            // own UId.
            string attributeParentUId = parentUId;
            if (IsUIdDefined)
            {
                attributeParentUId = this.UId.ToString();
            }

            string name = string.Empty;

            name = xmlReader.GetAttribute("Name");
            // A missing or empty Name gets its own MissingName error, raised before any format
            // check.
            if (string.IsNullOrEmpty(name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", (Siemens.Automation.Basics.MultilingualText)"PredefinedVariable", (Siemens.Automation.Basics.MultilingualText)attributeParentUId);
            }

            OpnsStaticHelper.CheckForName(name, "Name", "PredefinedVariable", attributeParentUId);
            Name = name;
        }

        /// <summary>
        /// Exports the Specified XML writer.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance used for serialization of the PrefefinedVariableAttributes class.</param>
        /// <param name="attributes">The PredefinedVariable instance being serialized.</param>
        /// <exception cref="System.ArgumentNullException">xmlWriter
        /// or
        /// attributes</exception>
        private static void Export(System.Xml.XmlWriter xmlWriter, PredefinedVariableAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            if (attributes == null)
            {
                throw new System.ArgumentNullException("attributes");
            }

            xmlWriter.WriteAttributeString("Name", attributes.Name);

            // Name is written first, then the UId through the shared helper.
            GeneralAttributesOpns.ExportUId(attributes, xmlWriter);
        }

        /// <summary>
        /// Equals method for class
        /// </summary>
        /// <param name="other">The object to compare with.</param>
        /// <param name="isImport">if set to <c>true</c> [is import].</param>
        /// <returns>true if the attributes are equal.</returns>
        public override bool Equals(object other, bool isImport)
        {
            PredefinedVariableAttributesOpns attributesOpns = other as PredefinedVariableAttributesOpns;
            if (attributesOpns == null)
            {
                return false;
            }

            // Language is not part of the comparison.
            bool result = (this.IsUIdDefined == attributesOpns.IsUIdDefined &&
                           this.Name == attributesOpns.Name &&
                           this.UId == attributesOpns.UId);

            return result;
        }

        /// <summary>
        /// Clone a new object instance
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public override object Clone()
        {
            return new PredefinedVariableAttributesOpns(this);
        }
    }
}
