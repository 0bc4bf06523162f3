using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Workflow.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.ConverterEOM.Common;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Resources;
using Siemens.Welrator.PlcLanguages.PD.DOL;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Class of simple STL,BRIVOBEX operand, available in openness
    /// </summary>
    public sealed class DataTypeOpns : GeneralOpns
    {
        #region Constants

        /// <summary>
        /// Format used to wrap a user data type name in double quotes when it is written as BRIVOBEX
        /// text, e.g. MyUdt becomes "MyUdt".
        /// </summary>
        public const string QuatedNameBRIVOBEXFormat = "\"{0}\"";

        #endregion

        #region Properties

        /// <summary>
        /// Value of operand, formatted to OPNS format
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Show, is value defined or empty
        /// </summary>
        public bool IsValueDefined { get { return !String.IsNullOrEmpty(this.Value); } }
        #endregion       

        #region Constructors

        /// <summary>
        /// Constructor. Create instance of object
        /// </summary>
        public DataTypeOpns() {
            // Every constructor chains here, so Attributes is never null and Value is never null
            // but starts as an empty string.
            Clear();
        }

        /// <summary>
        /// Constructor. Create instance of object and loads information from XML stream
        /// Offer only for STL
        /// </summary>
        public DataTypeOpns(XmlReader xmlReader, ProgrammingLanguage language, String parentUId)
            : this() {
            // Passes no block, so this path only reads and checks the element; name resolution
            // against the project happens only for BRIVOBEX, which the instance Import rejects.
            Import(xmlReader, language, parentUId, null);
        }

        /// <summary>
        /// Constructor. Create instance of object, initialization it by values
        /// </summary>
        /// <param name="value">XML information, contained in DataType section</param>
        /// <param name="isUidDefined">Unique identifier, the element is available</param>
        /// <param name="uId">Unique identifier</param>
        public DataTypeOpns(String value, Boolean isUidDefined, int uId)
            : this() {
            this.Attributes.IsUIdDefined = isUidDefined;
            this.Attributes.UId = uId;
            this.Value = value;
        }

        /// <summary>
        /// Constructor. Create instance of object, initialization it by values
        /// </summary>
        /// <param name="value">XML information, contained in DataType section</param>
        /// <param name="isUidDefined">Unique identifier, the element is available</param>
        /// <param name="uId">Unique identifier</param>
        public DataTypeOpns(String value, Boolean isUidDefined, ProgrammingLanguage language, int uId)
            : this() {
            this.Attributes.IsUIdDefined = isUidDefined;
            this.Attributes.UId = uId;
            this.Value = value;
            this.Language = language;
        }

        /// <summary>
        ///  Copy constructor
        /// </summary>
        public DataTypeOpns(DataTypeOpns opns)
            : base(opns) {
            // Attributes are cloned rather than shared, so editing the copy's UId does not change
            // the source.
            this.Attributes = (DataTypeAttributesOpns)opns.Attributes.Clone();
            this.Language = opns.Language;
            this.Value = opns.Value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method clears all variables
        /// </summary>
        override public void Clear() {
            this.Attributes = new DataTypeAttributesOpns();
            this.Language = ProgrammingLanguage.Undef;
            this.Value = String.Empty;
        }

        /// <summary>
        /// Import information from XmlReader into the object
        /// Offer only for STL
        /// </summary>
        /// <param name="xmlReader">Instance of XmlReader class. Cannot be null</param>
        /// <param name="language">Current programming language</param>
        /// <param name="parentUid">Unique identifier of parent element</param>
        /// <param name="extraParams">For this operand not acceptable</param>
        override public void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, Object extraParams) {
            // BRIVOBEX needs a block to resolve type names, and this overload has none, so BRIVOBEX callers
            // must use ImportBRIVOBEX instead.
            if (language == ProgrammingLanguage.BRIVOBEX) {
                throw new BlockLogicException("Import does not supported in BRIVOBEX language!");
            }
            bool isUIdDefined = false;
            int uId = 0;
            string value = string.Empty;
            IBlock block = null;
            OpnsOperandScope accessScope = OpnsOperandScope.Undef;
            // Block and scope stay null and Undef here; the static Import only uses them for BRIVOBEX,
            // which was rejected above.
            DataTypeOpns.Import(xmlReader,
                block,
                language,
                accessScope,
                parentUId,
                ref value,
                ref isUIdDefined,
                ref uId);
            this.Value = value;
            this.Attributes.IsUIdDefined = isUIdDefined;
            this.Attributes.UId = uId;
        }

        /// <summary>
        /// Export information from object into the stream. Information is exporting into the corresponded section of XML scheme 
        /// </summary>
        /// <param name="xmlWriter">Instance of XmlWriter class. Cannot be null</param>
        /// <param name="flags">Value of exporting flags</param>
        override public void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags) {
            if (xmlWriter == null) {
                throw new ArgumentNullException("xmlWriter");
            }
            // When CanExport is false nothing is written, not even an empty DataType element.
            if (this.CanExport(flags)) {
                xmlWriter.WriteStartElement("DataType");
                this.Attributes.Export(xmlWriter, flags);
                // Attributes must be written before the text value, because XmlWriter cannot add
                // attributes once content has started.
                xmlWriter.WriteValue(this.Value);
                xmlWriter.WriteEndElement();
            }
        }

        #region BRIVOBEX Import

        internal static string ImportBRIVOBEX (XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, String parentUId) {
            StringBuilder targetData = new StringBuilder();
            ImportBRIVOBEX(targetData, xmlReader, BRIVOBEXOpennessSupport, scope, parentUId);
            return targetData.ToString();
        }

        /// <summary>
        /// Appends to a shared builder so the caller can put together a whole BRIVOBEX statement. User
        /// types get quotes and system types do not, e.g. "MyUdt" but Int.
        /// </summary>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, String parentUId) {
            bool isUIdDefined = false;
            int uId = 0;
            string value = string.Empty;
            // Uses the block held in GeneralOpns; IsValid throws if it is null, because BRIVOBEX import
            // always resolves the name.
            IBlock block = GeneralOpns.Block;
            DataTypeOpns.Import(xmlReader,
                block,
                ProgrammingLanguage.BRIVOBEX,
                scope,
                parentUId,
                ref value,
                ref isUIdDefined,
                ref uId);
            if (scope == OpnsOperandScope.UserType) {
                sb.AppendFormat(QuatedNameBRIVOBEXFormat, value);
            } else {
                sb.Append(value);
            }
        }

        #endregion
     
        private static Boolean IsTypeFromSystemLibrary(String xmlName, ICoreObject controllerTarget, VELVOTROLibraryServiceInternal plcLibSvc) {
            VELVOTROLibraryElement plcLibraryElement = GetPLCLibraryElement(xmlName, controllerTarget, plcLibSvc);
            // Instructions live in the same system library, so they are left out here; only
            // non-instruction elements count as types.
            if ((plcLibraryElement != null) && (!plcLibraryElement.CoreObject.IsTypeOf(IECPLInstructionData.FullName))) {
                return true;
            } else {
                return false;
            }
        }
        private static Boolean IsInstructionFromSystemLibrary(String xmlName, ICoreObject controllerTarget, VELVOTROLibraryServiceInternal plcLibSvc, out ICoreObject instruction) {
            VELVOTROLibraryElement plcLibraryElement = GetPLCLibraryElement(xmlName, controllerTarget, plcLibSvc);
            // The matching element is returned so the caller can check template values against it.
            if ((plcLibraryElement != null) && (plcLibraryElement.CoreObject.IsTypeOf(IECPLInstructionData.FullName))) {
                instruction = plcLibraryElement.CoreObject;
                return true;
            } else {
                instruction = null;
                return false;
            }

        }

        private static VELVOTROLibraryElement GetPLCLibraryElement(String xmlName, ICoreObject controllerTarget, VELVOTROLibraryServiceInternal plcLibSvc) {
            VELVOTROLibraryElement plcLibraryElement = plcLibSvc.FindPlcLibraryElement(xmlName, controllerTarget, LibraryElementNamespace.SystemSimatic);
            return plcLibraryElement;
        }

        private static Boolean IsOperandType(String xmlName) {
            TypeClass typeClass;
            // The third argument is passed as true; elementary, array and struct type names are
            // accepted without a library lookup.
            Boolean isOperandType = OperandTypeUtilites.TryParse(xmlName, out typeClass, true);
            return isOperandType;
        }

        internal static void IsValidTemplateValueOrThrow(ICoreObject instruction, TemplateValueOpns templateValue, IBlock block) {

            if (block == null) {
                throw new ArgumentNullException("block");
            }

            if (instruction == null) {
                throw new ArgumentNullException("instruction");
            }

            ICoreObject controllerTarget = block.ControllerTarget;
            if (controllerTarget == null) {
                throw new BlockLogicException("Can't get controller target");
            }

            // The library service is used for the template parameter type lookup below.
            VELVOTROLibraryServiceInternal plcLibSvc = block.PLC.Services.Get<VELVOTROLibraryServiceInternal>();

            string templateValueName = ((TemplateValueAttributesOpns)templateValue.Attributes).Name;
            IGenericInterfaceData genericInterfaceData = instruction.GetAttributeSet<IGenericInterfaceData>();
            // The language id string is passed as a literal, so these parameter types are looked
            // up for BRIVOBEX.
            List<ISplSwType> paramTypes = plcLibSvc.GetTemplateParameterTypes(genericInterfaceData, templateValueName, null, null,
                null, controllerTarget, "Siemens.Simatic.Lang.BRIVOBEX", instruction);

            // Exception: no type found
            if (paramTypes.Count == 0) {
                // No candidate types is reported as an invalid template parameter.
                throw new UserException("FeedbackOpenness",
                    "Openness_Fbk_Invalid_Template_Parameter",
                    (MultilingualText)templateValueName,
                    (MultilingualText)instruction.GetName(),
                    (MultilingualText)templateValue.Attributes.UId.ToString());
            }
            // Exception: no type found that is equal value
            if (!paramTypes.Any(swType => (swType.TypeClass.ToString() == templateValue.Value))) {
                throw new UserException("FeedbackOpenness",
                    "Openness_Fbk_Invalid_Template_Value",
                    (MultilingualText)templateValue.Value,
                    (MultilingualText)templateValueName,
                    (MultilingualText)instruction.GetName(),
                    (MultilingualText)templateValue.Attributes.UId.ToString());
            }
        }

        internal static Boolean IsValid(String xmlName,
            IBlock block,
            OpnsOperandScope accessScope,
            out ICoreObject instruction) {
            instruction = null;
            if (block == null) {
                throw new ArgumentNullException("block");
            }
            ICoreObject controllerTarget = block.ControllerTarget;
            if (controllerTarget == null) {
                throw new BlockLogicException("Can't get controller target");
            }
            VELVOTROLibraryServiceInternal plcLibSvc = block.PLC.Services.Get<VELVOTROLibraryServiceInternal>();

            // Any scope other than SystemType, Call or UserType gives false, so Undef never
            // validates.
            bool systemTypeValid = false;
            // Check does name belong to TIA BlockLibrary (System Libs/TechnologyObjects)
            if (accessScope == OpnsOperandScope.SystemType) {
                // check datatypes (elementary type, array, struct)
                systemTypeValid = IsOperandType(xmlName);
                // check at library
                if (!systemTypeValid) {
                    systemTypeValid = IsTypeFromSystemLibrary(xmlName, controllerTarget, plcLibSvc);
                }
            }
            // Check does name belong to TIA BlockLibrary and is instruction
            else if (accessScope == OpnsOperandScope.Call) {
                // Sets instruction only when this branch matches; in every other case it stays
                // null.
                systemTypeValid = IsInstructionFromSystemLibrary(xmlName, controllerTarget, plcLibSvc, out instruction);
            }
            // Check does name belong to UserType
            else if (accessScope == OpnsOperandScope.UserType) {
                // User types are looked up only by name among user data type blocks; a null result
                // means the name is unknown.
                systemTypeValid = block.PLC.Lookup.FindBlockByName(null, xmlName, BlockClass.UserDataType) != null;
            }

            return systemTypeValid;
        }

        /// <summary> 
        /// User method. Import information from XmlReader into the object
        /// Can be use for STL and BRIVOBEX
        /// </summary>
        /// <param name="xmlReader">Instance of XmlReader class. Cannot be null</param>
        /// <param name="block">Current block used in project</param>
        /// <param name="language">Current programming language</param>
        /// <param name="accessScope">Scope in which the name is resolved</param> 
        /// <param name="parentUId">Unique identifier of parent element</param>
        /// <param name="outValue">Value. Ouput parameter</param>
        /// <param name="outIsUIdDefined">Show, is unique identifier defined. Ouput parameter</param>
        /// <param name="outUid">Unique identifier. Ouput parameter</param>
        internal static void Import(XmlReader xmlReader,
            IBlock block,
            ProgrammingLanguage language,
            OpnsOperandScope accessScope,
            String parentUId,
            ref String outValue,
            ref Boolean outIsUIdDefined,
            ref int outUid) {

            if (xmlReader == null) {
                throw new ArgumentNullException("xmlReader");
            }
            // Attributes must be read before ReadString, which moves the reader past the element's
            // text content.
            GeneralAttributesOpns.Import(xmlReader,
                parentUId,
                ref outIsUIdDefined,
                ref outUid);
            outValue = xmlReader.ReadString();
            if (outIsUIdDefined) {
                // Once the element's own UId is known, the error messages below report it instead
                // of the parent's UId.
                parentUId = outUid.ToString();
            }
            // BRIVOBEX needs a UId on every DataType element; STL allows the UId to be missing.
            if ((language == ProgrammingLanguage.BRIVOBEX) && (outIsUIdDefined == false)) {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute",
                (MultilingualText)"UId",
                (MultilingualText)"DataType",
                (MultilingualText)parentUId);
            }
            // An empty element is rejected in every language, before any name lookup happens.
            if (String.IsNullOrEmpty(outValue)) {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingValue",
                    (MultilingualText)"DataType", (MultilingualText)parentUId);
            }
            ICoreObject instruction;
            // Only BRIVOBEX names are resolved here. STL keeps the raw text without checking it.
            if (language == ProgrammingLanguage.BRIVOBEX && !IsValid(outValue, block, accessScope, out instruction)) {
                throw new UserException("FeedbackOpenness",
                    "Openness_Feedback_SystemTypeCanNotBeResolved",
                    (MultilingualText)outValue, (MultilingualText)parentUId);
            }
        }

        #region DataTypeOpns FILL

        internal static DataTypeOpns Fill(IIdentDataEOM ident) {
            DataTypeOpns data = new DataTypeOpns();
            if (ident.UserType != null) {
                // UserType wins if both are set. If neither is set, Value stays empty.
                data.Value = ident.UserType.Name;
            } else if (ident.SystemType != null) {
                data.Value = ident.SystemType.Name;
            }
            // Fill gives fresh attributes and does not copy the UId from ident.
            data.Attributes = DataTypeAttributesOpns.Fill(ident);
            return data;
        }

        #endregion

        #region DataTypeOpns Create

        internal static IIdentDataEOM Create(DataTypeOpns dataType, CreateParameters createParams) {
            if (dataType == null) {
                throw new ArgumentNullException("dataType");
            }
            if (createParams == null) {
                throw new ArgumentNullException("createParams");
            }
            if (!createParams.IsSetScope) {
                throw new ArgumentException("createParams.Scope not set", "createParams");
            }
            IIdentDataEOM rtnValue = null;
            // The two scope checks exclude each other. Any other scope returns null without
            // throwing.
            if (createParams.Scope == OpnsOperandScope.UserType) {
                if (!createParams.Dependency.FactoryForIdentData.TryCreateUserTypeDataEOM(dataType.Value,
                        null, null, out rtnValue)) {
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_NothingIsImported",
                        (MultilingualText)String.Empty, (MultilingualText)createParams.ParentUid);
                }
            }
            if (createParams.Scope == OpnsOperandScope.SystemType) {
                if (!createParams.Dependency.FactoryForIdentData.TryCreateSystemTypeDataEOM(dataType.Value,
                     null, null, out rtnValue)) {
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_NothingIsImported",
                        (MultilingualText)String.Empty, (MultilingualText)createParams.ParentUid);
                }
            }
            return rtnValue;
        }

        #endregion

        #region Interface IComparable

        /// <summary>
        /// Override Equals method.
        /// </summary>
        /// <returns>Boolean, are elements equal</returns>
        override public Boolean Equals(object obj, bool isImport) {
            DataTypeOpns other = obj as DataTypeOpns;
            if (other == null) {
                return false;
            }
            Boolean equal = this.Attributes.Equals(other.Attributes);
            equal &= (this.Language == other.Language);
            // Value is never null after construction, so calling Equals on it directly is fine for
            // instances built by these constructors.
            equal &= ((this.IsValueDefined == other.IsValueDefined) && (this.Value.Equals(other.Value)));
            return equal;
        }
        public override bool Equals(object other) {
            return Equals(other, false);
        }
        public override int GetHashCode() {
            // The hash comes from the base and ignores Value and Language, which Equals does
            // compare.
            return base.GetHashCode();
        }

        #endregion

        override public object Clone() {
            return new DataTypeOpns(this);
        }

        #endregion
    }
}
