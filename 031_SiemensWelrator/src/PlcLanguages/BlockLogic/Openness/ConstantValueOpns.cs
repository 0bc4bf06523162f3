using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness    
{
    /// <summary>
    /// Class <see cref="ConstantValueOpns">to Conatant Value.</see>
    /// </summary> 
    public class ConstantValueOpns : GeneralOpns
    {
        
        #region Properties

        //value of constant
        public string Value { get; set; }
        /// <summary>
        /// Null or empty both mean no value; Export then writes an empty element.
        /// </summary>
        public bool IsValueDefined
        {
            get
            {
                return !string.IsNullOrEmpty(Value);
            }
        }
        #endregion

        #region Constructor/ Destructor       
        /// <summary>
        /// Initilizes an empty ConstantValueOpns.
        /// </summary>
        public ConstantValueOpns()
        {
            // Clear gives non-null Attributes and an empty Value, so Equals and Export work on a
            // default instance.
            this.Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantValueOpns"/> class.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="value">The value.</param>
        /// <param name="language">The language.</param>
        public ConstantValueOpns(ConstantValueAttributesOpns attributes, string value, ProgrammingLanguage language)
        {
			this.Attributes = attributes;
          this.Value = value;
		  this.Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantValueOpns"/> class from an <see cref="XmlReader" /> object.
        /// </summary>
        /// <param name="xmlReader">The <see cref="XmlReader"/> object.</param>
        /// <param name="language">The <see cref="ProgrammingLanguage"/> object.</param>
        /// <param name="parentUId">The parent UId.</param>
        /// <param name="extraParams">extra params</param>
        public ConstantValueOpns(System.Xml.XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.STL, string parentUId = "", object extraParams = null)
            : this()
        {
            this.Import(xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantValueOpns"/> class.
        /// </summary>
        /// <param name="opns">The Opns.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public ConstantValueOpns(ConstantValueOpns opns)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }
            // Null source attributes stay null in the copy; this constructor does not chain to the
            // default one.
            if(opns.Attributes!=null)
            {
                this.Attributes = new ConstantValueAttributesOpns((ConstantValueAttributesOpns)opns.Attributes);
            }
            
            this.Language = opns.Language;
            this.Value = opns.Value;
        }
        #endregion

        #region Methods
        #region Import/ Export
        /// <summary>
        /// brivobex import method
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="parentUId">The parent u identifier.</param>
        internal static string ImportBRIVOBEX(System.Xml.XmlReader xmlReader, string parentUId)
        {
            StringBuilder sb = new StringBuilder();
            ImportBRIVOBEX(sb, xmlReader, parentUId);
            return sb.ToString();
        }

        /// <summary>
        /// Imports the BRIVOBEX variable declaration 
        /// </summary>
        /// <param name="sb">The string builder where to import the attribute string.</param>
        /// <param name="xmlReader">Reader</param>
        /// <param name="parentUId">Declaration Section UId</param>
        internal static void ImportBRIVOBEX(StringBuilder sb, System.Xml.XmlReader xmlReader, string parentUId)
        {
            // In BRIVOBEX a constant value must carry its own UId; its absence is an error, not a
            // fallback to the parent.
            string constValue = string.Empty;

            ConstantValueAttributesOpns attributes = new ConstantValueAttributesOpns(xmlReader, parentUId);

            //Validate Expression UId
            if (!attributes.IsUIdDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", new MultilingualText[] { "UId", "ConstantValue", parentUId });
            }
            // From here on, error messages name this element's UId instead of the parent's.
            parentUId = attributes.UId.ToString();

            //Validate Member constant value
            constValue = xmlReader.ReadElementContentAsString();
            // Multi-line text is rejected before it can be appended to the BRIVOBEX source.
            OpnsStaticHelper.CheckSingleLineText(constValue, string.Empty, "Constant", parentUId);

            // An informative constant may only be empty; informative with text is reported as
            // unsupported.
            if (!string.IsNullOrEmpty(constValue) && attributes.IsInformative)
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[] { "Constant", parentUId });
            }

            // The constant text is appended as is, with no separator, so the caller must place any
            // delimiters.
            sb.Append(constValue);
        }

        /// <summary>
        /// Imports the <see cref="ConstantValueOpns" /> object via the given <see cref="XmlReader" /> object.
        /// </summary>
        /// <param name="xmlReader">Source <see cref="XmlReader" /> object</param>
        /// <param name="language">The <see cref="ProgrammingLanguage" /> object.</param>
        /// <param name="parentUId">The parent UId.</param>
        /// <param name="extraParams">extra params</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="BlockLogicException"></exception>
        public override void Import(System.Xml.XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.STL, string parentUId = "", object extraParams = null)
        {
            #region Pre-Conditions
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            // Imports are not supported for BRIVOBEX
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
           

            #endregion		
            this.Language = language;
            string constValue = string.Empty;
             // Attributes are read first, because reading the content afterwards moves the reader
             // past the start tag.
             Attributes=new ConstantValueAttributesOpns(xmlReader,parentUId);
            if(Attributes.IsUIdDefined)
            {
             
             // A UId is optional here, unlike in ImportBRIVOBEX; without one, messages keep the
             // parent's UId.
             parentUId=Attributes.UId.ToString();
            }
            //Validate Member constant value
            constValue = xmlReader.ReadElementContentAsString();
            // The reader has already moved past the element, so the element name is given
            // explicitly rather than taken from the reader.
            OpnsStaticHelper.CheckSingleLineText(constValue, string.Empty, "ConstantValue", parentUId);

            this.Value = constValue;
        }
        /// <summary>
        /// Export the <see cref="ConstantValueOpns" /> object via the given<see cref="XmlWriter" />
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="flags">Export flags</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public override void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            #region Pre-Conditions
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }                 
            #endregion
         
            if (CanExport(flags))
            {
                xmlWriter.WriteStartElement("ConstantValue");
                this.Attributes.Export(xmlWriter, flags);
                // An undefined value leaves the element empty, so export then reimport gives an
                // empty Value again.
                if (IsValueDefined)
                {
                    xmlWriter.WriteString(this.Value);
                }
                xmlWriter.WriteEndElement();     
            }
        }
        #endregion

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
        {
            Attributes = new ConstantValueAttributesOpns();
            this.Value = string.Empty;
            Language = ProgrammingLanguage.STL;
        }

     

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            return new ConstantValueOpns(this);
        }

        /// <summary>
        /// Compares this instance with another object and return the result.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <param name="isImport">if set to <c>true</c> [is import].</param>
        public override bool Equals(object obj, bool isImport)
        {
            ConstantValueOpns other = obj as ConstantValueOpns;
            if (other == null)
                return false;
            return Language == other.Language
                    && Attributes.Equals(other.Attributes, isImport)
                    && string.Equals(Value, other.Value);
        }
        #endregion
    }
}
