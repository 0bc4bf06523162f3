using System;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Opns.Mapper;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Toolbox.Tia;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Holds one ConstantType element: its attributes plus the type text that forms the element
    /// content.
    /// </summary>
    public class ConstantTypeOpns : GeneralOpns
    {
        #region Properties
        public string TypeValue { get; set; }
        public bool IsTypeValueDefined
        {
            get
            {
                // Both null and the empty string count as undefined, so a cleared instance reports
                // false.
                return !string.IsNullOrEmpty(TypeValue);
            }
        }
        #endregion
       
        #region Constructor/ Destructor

        /// <summary>
        /// Initilizes an empty ConstantTypeOpns.
        /// </summary>
        public ConstantTypeOpns()
        {
            // Clear sets fresh attributes, an empty type text and STL, so a default instance never
            // has null Attributes or TypeValue.
            this.Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantTypeOpns"/> class.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="typeValue">The type value.</param>
        /// <param name="language">The language.</param>
        public ConstantTypeOpns(ConstantTypeAttributesOpns attributes, string typeValue, ProgrammingLanguage language)
        {
            this.Attributes = attributes;
            this.TypeValue = typeValue;
            this.Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantTypeOpns"/> class from an <see cref="XmlReader"/> object.
        /// </summary>
        /// <param name="xmlReader">The <see cref="XmlReader"/> object.</param>
        /// <param name="language">The <see cref="ProgrammingLanguage"/> object.</param>
        /// <param name="parentUId">The parent UId.</param>
        /// <param name="extraParams">extra params</param>
        public ConstantTypeOpns(System.Xml.XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.STL, string parentUId = "", object extraParams = null)
            : this()
        {
            // Runs after the chained default constructor, so any part the import leaves unset
            // keeps its cleared value.
            this.Import(xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantTypeOpns"/> class.
        /// </summary>
        /// <param name="opns">The Opns.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public ConstantTypeOpns(ConstantTypeOpns opns)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }
            // Without source attributes the copy keeps Attributes null, because this constructor
            // does not chain to the default one.
            if(opns.Attributes!=null)
            {
                // The attributes get their own copy, so changing the clone's attributes leaves the
                // source unchanged.
                this.Attributes = new ConstantTypeAttributesOpns((ConstantTypeAttributesOpns)opns.Attributes);
            }
            
            this.Language = opns.Language;
            this.TypeValue = opns.TypeValue;
        }
        #endregion

        #region Methods
        #region Import/ Export
        /// <summary>
        /// Imports the <see cref="ConstantTypeOpns" /> object via the given <see cref="XmlReader" /> object.
        /// </summary>
        /// <param name="xmlReader">Source <see cref="XmlReader" /> object</param>
        /// <param name="language">The <see cref="ProgrammingLanguage" /> object.</param>
        /// <param name="parentUId">The parent UId.</param>
        /// <param name="extraParams">extra params</param>
        /// <exception cref="BlockLogicException">Import method not supported in BRIVOBEX language</exception>
        /// <exception cref="System.ArgumentNullException"></exception>
        public override void Import(System.Xml.XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.STL, string parentUId = "", object extraParams = null)
        {
            #region Pre-Conditions

            // Imports are not supported for BRIVOBEX
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                // BRIVOBEX input goes through ImportBRIVOBEX instead; this instance path rejects BRIVOBEX before
                // touching the reader.
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            #endregion		

            this.Language = language;
            // Attributes are read before the content, because reading the element content moves
            // the reader past the start tag and its attributes.
            Attributes.Import(xmlReader, parentUId);
            // Reads the text and leaves the reader after the end tag; any child element in the
            // content makes this call throw.
            this.TypeValue = xmlReader.ReadElementContentAsString();
        }
        /// <summary>
        /// Export the <see cref="ConstantTypeOpns" /> object via the given<see cref="XmlWriter" />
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
             // In BRIVOBEX a constant type can only be written as informative, so a non-informative one
             // stops the export with an error instead of writing it.
             if (Language == ProgrammingLanguage.BRIVOBEX && !((IOpnsInformativeAttribute)Attributes).IsInformative)
            {
                 throw new BlockLogicException("Constant type must be informative in BRIVOBEX language!"); 
            }
            #endregion
         
            // When the flags rule out export, nothing is written, not even an empty element.
            if (CanExport(flags))
            {
                xmlWriter.WriteStartElement("ConstantType");
                // Attributes must be written before the text content, since XmlWriter accepts
                // attributes only while the start tag is still open.
                Attributes.Export(xmlWriter, flags);
                xmlWriter.WriteString(this.TypeValue);
                xmlWriter.WriteEndElement();     
            }
        }
        #endregion

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
        {
            Attributes = new ConstantTypeAttributesOpns();
            this.TypeValue = string.Empty;
            Language = ProgrammingLanguage.STL;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            return new ConstantTypeOpns(this);
        }

        /// <summary>
        /// Compares this instance with another object and return the result.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <param name="isImport">if set to <c>true</c> [is import].</param>
        public override bool Equals(object obj, bool isImport)
        {
            // An object of another type, like a null argument, reaches the false return.
            ConstantTypeOpns other = obj as ConstantTypeOpns;
            if (other == null)
                return false;
            return Language == other.Language
                    && Attributes.Equals(other.Attributes)
                    && TypeValue.Equals(other.TypeValue);
        }
        #endregion
        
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
            // In BRIVOBEX only the attributes are checked; the type text is never read and nothing is
            // appended to the builder.
            ConstantTypeAttributesOpns attributes = new ConstantTypeAttributesOpns(xmlReader, parentUId);
            if (attributes.IsUIdDefined)
            {
                // When the element has its own UId, error messages name it instead of the
                // parent's.
                parentUId = attributes.UId.ToString();
            }

            // BRIVOBEX accepts a constant type only when it is marked informative; anything else is
            // reported as an unsupported tag.
            if (!attributes.IsInformative)
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[] { xmlReader.Name, parentUId });
            }
        }
    }

    /// <summary>
    /// Attribute set of a ConstantType element: UId and the Informative flag.
    /// </summary>
    public class ConstantTypeAttributesOpns : GeneralAttributesOpns, IOpnsInformativeAttribute
    {
        #region Properties
        public bool IsInformativeDefined { get; set; }
        public bool IsInformative { get; set; }
        #endregion

        #region Constructor/ Destructor
        /// <summary>
        /// Initializes an empty ConstantTypeAttributesOpns.
        /// </summary>
        public ConstantTypeAttributesOpns()
        {
            // The UId value itself is left to the base default; only the defined flag is cleared
            // here.
            this.IsUIdDefined = false;
            this.IsInformativeDefined = false;
            this.IsInformative = false;

    }

    /// <summary>
    /// Initializes ConstantTypeAttributesOpns from with values.
    /// </summary>
    /// <param name="isInformativeDefined">Is the informative defined.</param>
    /// <param name="isInformative">Is the informative.</param>
    public ConstantTypeAttributesOpns(bool isInformativeDefined, bool isInformative)
    {
        this.IsInformativeDefined = isInformativeDefined;
        this.IsInformative = isInformative;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConstantTypeAttributesOpns"/> class.
    /// </summary>
    /// <param name="isInformativeDefined">if set to <c>true</c> [is informative defined].</param>
    /// <param name="isInformative">if set to <c>true</c> [is informative].</param>
    /// <param name="uId">The u identifier.</param>
    public ConstantTypeAttributesOpns(bool isInformativeDefined, bool isInformative, int uId)
        : base(uId)
    {
        this.IsInformativeDefined = isInformativeDefined;
        this.IsInformative = isInformative;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConstantTypeAttributesOpns"/> class.
    /// </summary>
    /// <param name="opns">The Opns.</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public ConstantTypeAttributesOpns(ConstantTypeAttributesOpns opns)
    {
        if (opns == null)
        {
            throw new ArgumentNullException("opns");
        }
        // Copies the defined flags together with the values, so a copy reports the same defined
        // state.
        this.IsUIdDefined = opns.IsUIdDefined;
        this.UId = opns.UId;
        this.IsInformativeDefined = opns.IsInformativeDefined;
        this.IsInformative = opns.IsInformative;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConstantTypeAttributesOpns"/> class.
    /// </summary>
    /// <param name="xmlReader">The XML reader.</param>
    /// <param name="parentUId">The parent u identifier.</param>
    public ConstantTypeAttributesOpns(System.Xml.XmlReader xmlReader, string parentUId)
    {
        this.Import(xmlReader, parentUId);
    }
    #endregion

        #region Methods

        #region Import/Export

        /// <summary>
        /// Imports the attributes from an input XML
        /// </summary>
        /// <param name="xmlReader">The reader.</param>
        /// <param name="parentUId">The parent u identifier.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public override void Import(System.Xml.XmlReader xmlReader, string parentUId)
        {
            #region Pre-Conditions

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            #endregion

            base.Import(xmlReader, parentUId);
        }
        /// <summary>
        /// Exports the attributes to an XML output
        /// </summary>
        /// <param name="xmlWriter">The writer.</param>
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

             // Informative is written only when true; false and unset look the same in the
             // exported XML.
             if (IsInformative)
             { 
                    xmlWriter.WriteAttributeString("Informative", "true");
            }
             ExportUId(this, xmlWriter);
         
        }
  
        #endregion

        /// <summary>
        /// Compares two COnstantTypeAttributesOpns objects.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="isImport">if set to <c>true</c> [is import].</param>
        public override bool Equals(object obj, bool isImport)
        {
            ConstantTypeAttributesOpns other = obj as ConstantTypeAttributesOpns;
            if (other == null)
                return false;
           
            
            // During import, either side being explicitly informative makes the two equal whatever
            // their UIds, so an informative element matches any counterpart.
            if (isImport)
            {
                if ((IsInformativeDefined && IsInformative) ||
                        (other.IsInformativeDefined && other.IsInformative))
                {
                    return true;
                }

                return IsInformative == other.IsInformative
                && IsInformativeDefined == other.IsInformativeDefined
                && IsUIdDefined == other.IsUIdDefined
                && UId == other.UId;

            }
            
            // Outside import every flag and the UId must match exactly.
            return  IsInformative == other.IsInformative
            && IsInformativeDefined == other.IsInformativeDefined
            && IsUIdDefined == other.IsUIdDefined
            && UId == other.UId;
      }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            return new ConstantTypeAttributesOpns(this);
        }
        #endregion
    }
}
