using System;
using System.Xml;

using Siemens.Automation.Opns.ObjectModel;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.OpennessConfigReader;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Opns.ObjectModel.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// STL token attributes structure
    /// </summary>
    /// <remarks>
    /// Text name is placed to token attributes to avoid corresponding attributes in OperatorOpns class
    /// </remarks>
    public class StlTokenAttributesOpns : GeneralAttributesOpns
    {
        /// <summary>
        /// Parameterless constructor leaves Text at its default enum value and IsUIdDefined unset;
        /// Fill relies on assigning both afterwards.
        /// </summary>
        public StlTokenAttributesOpns()
        {

        }

        internal StlTokenAttributesOpns(OperatorOpns operatorOpnsText)
        {
            this.Text = operatorOpnsText;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public StlTokenAttributesOpns(StlTokenAttributesOpns opns)
        {
            if (opns == null)
            {
                throw new ArgumentNullException(nameof(opns));
            }

            this.IsUIdDefined = opns.IsUIdDefined;
            this.UId = opns.UId;
            this.Text = opns.Text;
        }

        /// <summary>
        /// Constructor based on xmlReader (string extraParams doesn't exist at the time being)
        /// </summary>
        public StlTokenAttributesOpns(XmlReader xmlReader, string parentUId)
        {
            Import(xmlReader, parentUId);
        }

        internal StlTokenAttributesOpns(bool isUIdDefined, int UId, OperatorOpns Text)
        {
            this.IsUIdDefined = isUIdDefined;
            this.UId = UId;
            this.Text = Text;
        }

        /// <summary>
        /// Token text
        /// </summary>
        internal OperatorOpns Text
        {
            get;
            set;
        }

        /// <summary>
        /// Operator name up to the first underscore, so variants that differ only after it share
        /// one value, e.g. a name "A_B" yields "A"; a name without an underscore is returned whole.
        /// </summary>
        public string OperationTokenValue
        {
            get
            {
                string operationValue = this.Text.ToString();
                if (operationValue.Contains("_"))
                {
                    int startIndex = operationValue.IndexOf('_');
                    operationValue = operationValue.Substring(0, startIndex);
                }
                return operationValue;
            }
        }

        /// <summary>
        /// Method reads STL token attributes from xmlReader
        /// </summary>
        /// <param name="xmlReader">Source xml reader</param>
        /// <param name="parentUId">Parent UId</param>
        public override void Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            #region General attributes

            // The base import runs first so that, when the token has its own UId, errors below
            // report that UId instead of the parent's.
            base.Import(xmlReader, parentUId);
            if (this.IsUIdDefined)
            {
                parentUId = this.UId.ToString();
            }

            #endregion

            #region StlToken attributes

            var strText = xmlReader.GetAttribute("Text");
            // A missing or empty Text attribute is rejected before parsing, so the enum default is
            // never silently used.
            if (String.IsNullOrEmpty(strText))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingText",
                    new MultilingualText("StlToken"),
                    parentUId);
            }

            // Parsing ignores case, so "text" and "TEXT" map to the same operator; any name
            // outside OperatorOpns is reported as a wrong type.
            if (Enum.TryParse(strText, true, out OperatorOpns operatorOpnsText))
            {
                this.Text = operatorOpnsText;
            }
            else
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType",
                    new MultilingualText("Text"),
                    new MultilingualText("STL token"),
                    new MultilingualText(strText),
                    parentUId);
            }

            #endregion
        }

        /// <summary>
        /// Writes STL token attributes to xmlWriter
        /// </summary>
        /// <param name="xmlWriter">Destination xml writer</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            // Ignore Flags
            xmlWriter.WriteAttributeString("Text", this.Text.ToString());

            #region General attributes

            ExportUId(this, xmlWriter);

            #endregion
        }

        internal static StlTokenAttributesOpns Fill(OperatorOpns operation, TokenBase token)
        {
            StlTokenAttributesOpns stlTokenAttributesOpns = new StlTokenAttributesOpns();
            if (token != null)
            {
                // The assignment doubles as the test: a token UId of zero counts as undefined and
                // leaves UId at its default.
                if (stlTokenAttributesOpns.IsUIdDefined = token.UId != 0)
                {
                    stlTokenAttributesOpns.UId = token.UId;
                }
            }

            stlTokenAttributesOpns.Text = operation;
            return stlTokenAttributesOpns;
        }

        /// <summary>
        /// Creates a deep copy of this instance
        /// </summary>
        /// <returns>Cloned instance of this class</returns>
        public override object Clone()
        {
            return new StlTokenAttributesOpns(this);
        }

        /// <summary>
        /// Determines whether this instance equals to another one
        /// </summary>
        /// <param name="obj">Another instance</param>
        /// <param name="isImport">isImport flag is for implicit conversion</param>
        /// <returns>True if instances are equal, False otherwise</returns>
        public override bool Equals(object obj, bool isImport)
        {
            // Objects of another type and null both reach the false branch.
            var stlTokenAttributes = obj as StlTokenAttributesOpns;
            if (stlTokenAttributes == null)
            {
                return false;
            }

            bool areEquals = IsUIdDefined == stlTokenAttributes.IsUIdDefined;
            areEquals = areEquals && this.UId == stlTokenAttributes.UId;
            areEquals = areEquals && this.Text == stlTokenAttributes.Text;

            // OperationTokenValue derives from Text, so once Text is equal this comparison always
            // holds too.
            areEquals = areEquals && this.OperationTokenValue == stlTokenAttributes.OperationTokenValue;

            return areEquals;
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
            // Hash comes from the base while equality compares UId and Text here; equal instances
            // hash alike only if the base hash ignores those differences.
            return base.GetHashCode();
        }
    }
}
