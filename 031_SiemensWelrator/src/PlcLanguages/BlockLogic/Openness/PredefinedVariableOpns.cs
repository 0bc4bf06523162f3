using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.OpnsInterface;
using System;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the PredefinedVariable tag present in Openness file.
    /// </summary>
    public class PredefinedVariableOpns : GeneralOpns
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PredefinedVariableOpns"/> class.
        /// </summary>
        /// <param name="attributes">The PredefinedVariableAttributesOpns class instance.</param>
        public PredefinedVariableOpns(PredefinedVariableAttributesOpns attributes)
        {
            this.Attributes = attributes;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PredefinedVariableOpns()
        {
        }

        /// <summary>
        /// Copy constructor- Initializes a new instance of the <see cref="PredefinedVariableOpns" /> class.
        /// </summary>
        /// <param name="opns">the opns instance.</param>
        public PredefinedVariableOpns(PredefinedVariableOpns opns)
            : base(opns)
        {
        }

        /// <summary>
        /// Implement IOpnsClass
        /// </summary>
        public override void Clear()
        {
            // Clear resets the attributes to empty predefined-variable attributes.
            this.Attributes = new PredefinedVariableAttributesOpns();
        }

        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public override object Clone()
        {
            return new PredefinedVariableOpns(this);
        }

        /// <summary>
        /// Equalses the logic.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="isImport">if set to <c>true</c> [is import].</param>
        /// <returns>true if the objects are equal.</returns>
        public override bool Equals(object obj, bool isImport)
        {
            PredefinedVariableOpns opns = obj as PredefinedVariableOpns;

            if (opns == null)
            {
                return false;
            }

            // Calls the single-argument base Equals, not this overload.
            bool result = base.Equals(obj);
            result &= this.Attributes.Equals(opns.Attributes);

            return result;
        }

        /// <summary>
        /// Exports to xml file.
        /// </summary>
        /// <param name="xmlWriter">XmlWriter instance to be used for serialization.</param>
        /// <param name="flags">CompileUnitExportFlags instance.</param>
        /// <exception cref="System.ArgumentNullException">xmlWriter</exception>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            xmlWriter.WriteStartElement("PredefinedVariable");
            this.Attributes.Export(xmlWriter, flags);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Deserializes the xml to PredefinedVariableOpns class.
        /// </summary>
        /// <param name="xmlReader">The xml reader instance containing xml information.</param>
        /// <param name="language">The programming language.</param>
        /// <param name="parentUId">The parent UId.</param>
        /// <param name="textextraParams">The object containing any extra params.</param>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException">Import method does not Supported in BRIVOBEX Language!</exception>
        /// <exception cref="System.ArgumentNullException">xmlReader</exception>
        /// <exception cref="Siemens.Automation.CommonServices.UserException">Openness_Fbk_LanguageSpecificNotSupportedTagOrAttribute</exception>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object textextraParams)
        {
            if (ProgrammingLanguage.BRIVOBEX == language)
            {
                // BRIVOBEX input has to go through ImportBRIVOBEX instead.
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
            else
            {
                if (xmlReader == null)
                {
                    throw new System.ArgumentNullException("xmlReader");
                }

                // The attributes are read only so that the error below can name this element's
                // UId; outside BRIVOBEX a PredefinedVariable is always rejected.
                PredefinedVariableAttributesOpns attributes = new PredefinedVariableAttributesOpns(xmlReader, parentUId);
                if (attributes.IsUIdDefined)
                {
                    parentUId = attributes.UId.ToString();
                }

                throw new UserException("FeedbackOpenness", "Openness_Fbk_LanguageSpecificNotSupportedTagOrAttribute", (Siemens.Automation.Basics.MultilingualText)"PredefinedVariable", (Siemens.Automation.Basics.MultilingualText)language.ToString(), (Siemens.Automation.Basics.MultilingualText)parentUId);
            }            
        }

        /// <summary>
        /// Deserializes the xml to PredeinedVariableOpns class.
        /// </summary>
        /// <param name="xmlReader">The XmlReader instance containing xml information.</param>
        /// <param name="parentUId">parent Uid.</param>
        /// <returns>The imported statement text.</returns>
        internal static string ImportBRIVOBEX(XmlReader xmlReader, String parentUId)
        {
            StringBuilder statementText = new StringBuilder();

            ImportBRIVOBEX(statementText, xmlReader, OpnsOperandScope.PredefinedVariable, parentUId);

            return statementText.ToString();
        }

        /// <summary>
        /// Importing BRIVOBEX
        /// </summary>
        /// <param name="sb">The string builder.</param>
        /// <param name="xmlReader">The XmlReader instance containing the xml.</param>
        /// <param name="scope">OpnsOperandScope scope.</param>
        /// <param name="parentUId">parent Uid.</param>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, OpnsOperandScope scope, String parentUId)
        {
            string statement = string.Empty;

            PredefinedVariableAttributesOpns attributes = new PredefinedVariableAttributesOpns(xmlReader, parentUId);

            // A UId is mandatory in BRIVOBEX even though the general attribute import treats it as
            // optional.
            if (!attributes.IsUIdDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", (Siemens.Automation.Basics.MultilingualText)"UId", (Siemens.Automation.Basics.MultilingualText)"PredefinedVariable", (Siemens.Automation.Basics.MultilingualText)parentUId);
            }

            parentUId = attributes.UId.ToString();
            statement = attributes.Name;

            // The single-line check runs only while the reader is still on a start element and the
            // name is not empty.
            if (xmlReader.IsStartElement() && !String.IsNullOrEmpty(statement))
            {
                OpnsStaticHelper.CheckSingleLineText(statement, "PredefinedVariable", "PredefinedVariable", parentUId);
            }

            // The variable name is appended to the BRIVOBEX statement text verbatim.
            sb.Append(statement);
        }
    }
}
