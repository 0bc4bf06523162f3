using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using Siemens.Automation.AdvancedProtection.ExportFlags;
using Siemens.Automation.Basics.Properties;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Constant;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class represents an Constant.
    /// </summary>
    public class ConstantOpns : StructuredOpnsClass
    {
        internal ConstantOpns(ConstantAttributesOpns constantAttributesOpns, List<IOpnsClass> list, ProgrammingLanguage brivoBex, OpnsOperandScope localConstant)
        {
            this.Attributes = constantAttributesOpns;
            this.StructuredItems = list;
            this.Language = brivoBex;
            this.Scope = localConstant;
        }

        private const string c_LocalScope = "local";
        private const string c_GlobalScope = "global";

        internal OpnsOperandScope Scope { get; set; }
        public AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format> FormatStringAttribute { get; set; }
        public Boolean IsFormatStringAttributeDefined { get; set; }
        public AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags> FormatFlagsStringAttribute { get; set; }
        public Boolean IsFormatFlagsStringAttributeDefined { get; set; }
        public ConstantTypeOpns ConstantType { get; set; }
        public bool IsConstantTypeDefined { get => this.ConstantType != null; }
        public ConstantValueOpns ConstantValue { get; set; }
        public Boolean IsValueDefined { get => this.ConstantValue != null; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantOpns"/> class.
        /// </summary>
        public ConstantOpns()
        {
            Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Constant"/> class with the given params.
        /// </summary>
        /// <param name="attributes">Privat attributes of Constant</param>
        public ConstantOpns(ConstantAttributesOpns attributes, ProgrammingLanguage language)
        {
            this.Clear();
            this.Attributes = attributes;
            this.Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Constant"/> class with the given params.
        /// </summary>
        /// <param name="attributes">Privat attributes of Constant</param>
        /// <param name="constantValue">Value handling of a constant</param>
        public ConstantOpns(ConstantAttributesOpns attributes, ConstantValueOpns constantValue, ProgrammingLanguage language)
        {
            this.Clear();
            this.Attributes = attributes;
            this.ConstantValue = constantValue;
            this.Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Constant"/> class with the given params.
        /// </summary>
        /// <param name="attributes">Privat attributes of Constant</param>
        /// <param name="constType">Type if ConstantTag.</param>  
        /// <param name="constVal">Welrator format of a ConstantTag</param>
        internal ConstantOpns(ConstantAttributesOpns attributes, ConstantTypeOpns constType, ConstantValueOpns constVal, ProgrammingLanguage language, OpnsOperandScope operandscope = OpnsOperandScope.Undef)
        {
            this.Clear();
            this.Attributes = attributes;
            this.ConstantValue = constVal;
            this.ConstantType = constType;
            this.Language = language;
            this.Scope = operandscope;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Constant"/> class with the given params.
        /// </summary>
        /// <param name="attributes">Privat attributes of Constant</param>
        /// <param name="constType">Type if ConstantTag.</param>  
        /// <param name="constVal">Welrator format of a ConstantTag</param>
        /// <param name="formatAttribute">StringAttribute: Format</param>
        public ConstantOpns(ConstantAttributesOpns attributes, ConstantTypeOpns constType, ConstantValueOpns constVal, AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format> formatAttribute, ProgrammingLanguage language)
            : this(attributes, constType, constVal, language, OpnsOperandScope.Undef)
        {
            if (formatAttribute != null)
            {
                this.FormatStringAttribute = formatAttribute;
                this.IsFormatStringAttributeDefined = true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Constant"/> class with the given params.
        /// </summary>
        /// <param name="attributes">Privat attributes of Constant</param>
        /// <param name="constType">Type if ConstantTag.</param>  
        /// <param name="constVal">Welrator format of a ConstantTag</param>
        /// <param name="formatAttribute">StringAttribute: Format</param>
        /// <param name="formatFlagsAttribute">StringAttribute: FormatFlags</param>
        public ConstantOpns(ConstantAttributesOpns attributes, ConstantTypeOpns constType, ConstantValueOpns constVal, AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format> formatAttribute, AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags> formatFlagsAttribute, ProgrammingLanguage language)
            : this(attributes, constType, constVal, formatAttribute, language)
        {
            if (formatFlagsAttribute != null)
            {
                this.FormatFlagsStringAttribute = formatFlagsAttribute;
                this.IsFormatFlagsStringAttributeDefined = true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Constant"/> class with the given params.
        /// This instance is a clone from the given variable constantOpns.
        /// </summary>
        /// <param name="constantOpns">The Instance which should be clone.</param>
        public ConstantOpns(ConstantOpns constantOpns)
            : base((StructuredOpnsClass)constantOpns)
        {
            if (constantOpns == null) throw new ArgumentNullException("constantOpns");
            // Attributes, type and value are cloned, while the format attribute handlers are
            // shared with the source object.
            this.Attributes = (ConstantAttributesOpns)constantOpns.Attributes?.Clone();
            this.FormatFlagsStringAttribute = constantOpns.FormatFlagsStringAttribute;
            this.FormatStringAttribute = constantOpns.FormatStringAttribute;
            this.IsFormatFlagsStringAttributeDefined = constantOpns.IsFormatFlagsStringAttributeDefined;
            this.IsFormatStringAttributeDefined = constantOpns.IsFormatStringAttributeDefined;
            this.ConstantType = (ConstantTypeOpns)constantOpns.ConstantType?.Clone();
            this.ConstantValue = (ConstantValueOpns)constantOpns.ConstantValue?.Clone();
            this.Scope = constantOpns.Scope;
            this.Language = constantOpns.Language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantOpns"/> class with the given XmlReader.
        /// </summary>
        /// <param name="xmlReader">The XmlReader to be read from an xml file.</param>
        public ConstantOpns(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.STL, string parentUId = "")
        {
            this.Import(xmlReader, language, parentUId, 0);
        }

        /// <summary>
        /// Clear all instruclearance of the structured XML element.
        /// </summary>
        public override void Clear()
        {
            this.Attributes = new ConstantAttributesOpns();
            this.FormatFlagsStringAttribute = new AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags>();
            this.FormatStringAttribute = new AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format>();
            this.IsFormatFlagsStringAttributeDefined = false;
            this.IsFormatStringAttributeDefined = false;
            this.ConstantType = null;
            this.ConstantValue = null;
            this.Scope = OpnsOperandScope.Undef;
            this.Language = ProgrammingLanguage.STL;
        }

        /// <summary>
        /// Get the current instance from xml string of the XML element Constant.
        /// </summary>
        /// <param name="language">DOL Programming Language</param>
        /// <param name="parentUId">
        ///     UId from parent instruction. This is takes effekt for Informative operand.<br/>
        ///     Parent UId will be set, because operand can only informative if parent is also informative.
        /// </param>
        /// <param name="xmlReader">The text writer.</param>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.STL, string parentUId = "", object extraParams = null)
        {
            ConstantOpns.Import(xmlReader, this, language, parentUId);
        }

        /// <summary>
        /// Writes the open and the close tags corresponding to this item.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter to be writen into an xml file.</param>
        /// <param name="flags">More specified filter for what should be exported</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            ConstantOpns.Export(xmlWriter, flags, this);
        }

        /// <summary>
        /// This static method import the data of an XML element Constant to the
        /// object which have been given as a parameter.
        /// </summary>
        /// <param name="xmlReader">The xmlReader which contains the xml string to be read.</param>
        /// <param name="constant">The object to be assigned to the xml content.</param>
        /// <param name="language">DOL Programming Language</param>
        /// <param name="parentUId">
        ///     UId from parent instruction. This is takes effekt for Informative operand.<br/>
        ///     Parent UId will be set, because operand can only informative if parent is also informative.
        /// </param>
        public static void Import(XmlReader xmlReader, ConstantOpns constant, ProgrammingLanguage language = ProgrammingLanguage.STL, string parentUId = "")
        {
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");
            // A null target is replaced with a local instance, so whatever is read in that case is
            // not visible to the caller.
            if (constant == null) constant = new ConstantOpns();
            
            constant.Attributes = ConstantAttributesOpns.Import(xmlReader, parentUId);
            constant.Language = language;

            // Child elements report errors against this constant's UId when it has one, otherwise
            // against the parent's.
            if (constant.Attributes.IsUIdDefined) parentUId = constant.Attributes.UId.ToString();

            // Reaching the end of input right after the Constant start tag is accepted; the
            // constant then has no type, value or format attributes.
            if (xmlReader.Read() == false) return; // It's ok, that ConstantValue is not set and that's why it doesn't throw an exception
            //check Boolean with wrong id
            if (xmlReader.Name == "BooleanAttribute") throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "Constant", parentUId);
            if (xmlReader.Name == "ConstantType")
            {
                constant.ConstantType = new ConstantTypeOpns(xmlReader, language, parentUId);
            }
            // The EndElement test keeps an empty or closing Constant tag from being read as a
            // value.
            if (xmlReader.NodeType != XmlNodeType.EndElement && xmlReader.Name == "ConstantValue")
            {
                constant.ConstantValue = new ConstantValueOpns(xmlReader, language, parentUId);
            }

            // StringAttribute can be used more than once! Get Format and FormatFlags values?
            for (int i = 0; i < 2; i++)
            {
                //check Boolean with wrong id
                if (xmlReader.Name == "BooleanAttribute") throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "Constant", parentUId);
                if (xmlReader.Name != "StringAttribute") break;
                //wrong xml data
                var name = xmlReader.GetAttribute("Name") ?? string.Empty;

                //New Attribute
                if (name.Equals("Format"))
                {
                    if (constant.IsFormatStringAttributeDefined) throw new UserException("FeedbackOpenness", "Openness_Feedback_AlreadyDefinedAttribute", "StringAttribute", "Format", parentUId);

                    constant.FormatStringAttribute = AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format>.Import(xmlReader, parentUId);
                    if (constant.FormatStringAttribute != null) constant.IsFormatStringAttributeDefined = true;
                }
                else if (name.Equals("FormatFlags"))
                {
                    if (constant.IsFormatFlagsStringAttributeDefined) throw new UserException("FeedbackOpenness", "Openness_Feedback_AlreadyDefinedAttribute", "StringAttribute", "FormatFlags", parentUId);

                    constant.FormatFlagsStringAttribute = AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags>.Import(xmlReader, parentUId);
                    if (constant.FormatFlagsStringAttribute != null) constant.IsFormatFlagsStringAttributeDefined = true;
                }
                else
                {
                    throw new UserException("FeedbackOpenness", "Openness_Feedback_NotSupportedAttribute", "Format, FormatFlags", name, parentUId);
                }

                xmlReader.Read();
                //check Boolean with wrong id
                if (xmlReader.Name == "BooleanAttribute") throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "Constant", parentUId);
            }
        }

        /// <summary>
        /// This class method export the Constant to xml
        /// </summary>
        /// <param name="xmlWriter">The text writer</param>
        /// <param name="constant">The Constant objekt to be exported</param>
        /// <param name="flags">More specified filter for what should be exported</param>
        internal static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, ConstantOpns constant)
        {
            if (xmlWriter == null) throw new ArgumentNullException("xmlWriter");
            if (constant == null) throw new ArgumentNullException("constant");

            xmlWriter.WriteStartElement("Constant");

            ConstantAttributesOpns.Export(xmlWriter, (ConstantAttributesOpns)constant.Attributes);

            // A typed constant writes only its value, and that value is required; the type is
            // never written for this scope.
            if (constant.Scope != OpnsOperandScope.TypedConstant)
            {
                if (constant.IsConstantTypeDefined)
                {
                    constant.ConstantType.Export(xmlWriter, flags);
                }
                if (constant.IsValueDefined)
                {
                    constant.ConstantValue.Export(xmlWriter, flags);
                }
            }
            else
            {
                if (constant.IsValueDefined)
                {
                    constant.ConstantValue.Export(xmlWriter, flags);
                }
                else
                {
                    throw new BlockLogicException("Constant must defined, before xmlWrite");
                }
            }

            if (constant.IsFormatStringAttributeDefined)
            {
                AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format>.Export(xmlWriter, flags, constant.FormatStringAttribute);
            }
            if (constant.IsFormatFlagsStringAttributeDefined)
            {
                AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags>.Export(xmlWriter, flags, constant.FormatFlagsStringAttribute);
            }

            // Structured child items are written after the format attributes, just before the
            // closing tag.
            foreach (IOpnsClass localitem in constant.StructuredItems)
            {
                localitem.Export(xmlWriter, flags);
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Create a new Constant object for use in the compiler
        /// </summary>
        /// <param name="createParams">Additional parameters for creating IIdent</param>
        /// <returns> Single Constant</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the input parameter <paramref name="createParams"/> is null.</exception>
        /// <exception cref="System.ArgumentException">Thrown if the input parameter <paramref name="createParams"/> has wrong type or missing a value.</exception>
        /// <exception cref="UserException">Thrown if the input values conflict the programming language rules.</exception>
        /// <returns>Returns a new created IConstantDataEOM from input and scopes</returns>
        internal static IIdentDataEOM Create(ConstantOpns constant, CreateParameters createParams, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            if (constant == null) throw new ArgumentNullException("constant");
            ConstantAttributesOpns attributes = (ConstantAttributesOpns)constant.Attributes;

            if (createParams == null) throw new ArgumentNullException("createParams");

            if (createParams.Dependency == null)
                throw new ArgumentException("createParams.Dependency == null", nameof(createParams));

            if (createParams.Dependency.CompileUnit == null)
                throw new ArgumentException("createParams.Dependency.CompileUnit == null", nameof(createParams));

            if (createParams.Dependency.IdentManager == null)
                throw new ArgumentException("createParams.Dependency.IdentManager == null", nameof(createParams));

            if (createParams.Dependency.FactoryForIdentData == null)
                throw new ArgumentException("createParams.Dependency.FactoryForIdentData == null", nameof(createParams));

            if (createParams.Dependency.WorkingContext == null)
                throw new ArgumentException("createParams.Dependency.WorkingContext == null", nameof(createParams));

            if (createParams.IsSetOperationID == false)
                throw new ArgumentException("OperationID should be set.");

            if (createParams.IsSetUid == false)
                throw new ArgumentException("Uid should be set.");

            // An action position is required only for FBD; the other languages may leave it unset.
            if (language == ProgrammingLanguage.FBD)
            {
                if (createParams.IsSetActPosition == false)
                    throw new ArgumentException("ActPosition should be set.");
            }

            if (createParams.IsSetOperandType == false)
                throw new ArgumentException("Operandtype should be set.");
            if (createParams.IsSetScope)
            {
                // Local variables and local constants are resolved by name, so an unnamed one is
                // rejected here.
                if (createParams.Scope == OpnsOperandScope.LocalVariable || createParams.Scope == OpnsOperandScope.LocalConstant)
                {
                    if (attributes.IsNameDefined == false)
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingLocalConstantName", createParams.ParentUid);
                    }
                }
            }

            bool constantTypeInformative = false;
            if (constant.IsConstantTypeDefined && constant.ConstantType.Attributes != null && ((ConstantTypeAttributesOpns)constant.ConstantType.Attributes).IsInformative)
                constantTypeInformative = true;

            bool constantValueInformative = false;
            if (constant.IsValueDefined && constant.ConstantValue.Attributes != null && ((ConstantValueAttributesOpns)constant.ConstantValue.Attributes).IsInformative)
                constantValueInformative = true;

            string value = string.Empty;
            if (constant.IsValueDefined)
                value = constant.ConstantValue.Value;

            // Format and FormatFlags can never be imported as real data; they are accepted only
            // when marked informative.
            if (constant.IsFormatStringAttributeDefined && constant.FormatStringAttribute.Attributes.IsInformative == false)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotinformativeTagOrAttribute", language.ToString(), "Format", createParams.ParentUid);
            }

            if (constant.IsFormatFlagsStringAttributeDefined && constant.FormatFlagsStringAttribute.Attributes.IsInformative == false)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotinformativeTagOrAttribute", language.ToString(), "FormatFlags", createParams.ParentUid);
            }

            // A typed constant gets its type from elsewhere, so any ConstantType element is
            // rejected for that scope, informative or not.
            if (constant.IsConstantTypeDefined && createParams.Scope == OpnsOperandScope.TypedConstant)
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedConstantType", createParams.ParentUid);
            }

            // ActPosition is advanced before any scope validation, so it has already moved even
            // when one of the checks below throws.
            createParams.ActPosition++;

            ConstantKindEOM scope;

            // The operand scope has to map to a ConstantKindEOM. An unmapped scope is reported as
            // a wrong scope constellation for this constant.
            if(!OpnsOperandScopeMapper.TryGetConstantKindEOM(createParams.Scope, out scope))
            { 
                throw new UserException("FeedbackOpenness", "Opns_Fbk_WrongScopeConstellation", OpnsOperandScopeMapper.GetOpnsOperandString(createParams.Scope), "Constant", createParams.ParentUid);
            }
            else
            {
                // For typed, immediate and parameter constants the type and value come from the
                // compiler, so a type or value that is given but not marked informative is
                // rejected.
                if (scope == ConstantKindEOM.Typed || scope == ConstantKindEOM.Immediate || scope == ConstantKindEOM.Parameter)
                {
                    if (constant.IsConstantTypeDefined && !constantTypeInformative)
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotinformativeTagOrAttribute", OpnsOperandScopeMapper.GetOpnsOperandString(createParams.Scope), "ConstantType", createParams.ParentUid);
                    }

                    if (constant.IsValueDefined && constant.ConstantValue.IsValueDefined && !constantValueInformative)
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotinformativeTagOrAttribute", OpnsOperandScopeMapper.GetOpnsOperandString(createParams.Scope), "ConstantValue", createParams.ParentUid);
                    }

                }
                else if (scope == ConstantKindEOM.Literal || scope == ConstantKindEOM.Symbolic)
                {
                    if (constant.IsValueDefined && !constant.ConstantValue.IsValueDefined)
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", "ConstantValue", createParams.ParentUid);
                    }
                }
            }

            // optlimization for parameter assignments
            if (scope == ConstantKindEOM.Literal && !String.IsNullOrWhiteSpace(value) && value.StartsWith("P#", StringComparison.InvariantCultureIgnoreCase))
            {
                scope = ConstantKindEOM.Parameter;
            }

            // check and fallback for predefined blocks
            if (scope == ConstantKindEOM.Predefined)
            { 
                if (constant.IsValueDefined && constant.ConstantValue.IsValueDefined && constant.IsConstantTypeDefined == false)
                {
                    scope = ConstantKindEOM.Literal;
                }
                else
                {
                    // fallback can not handled
                    return null;
                }
            }

            // A literal with no name whose value is "null" (any letter case) is also treated as a
            // parameter. This check comes after the Predefined fallback, so a predefined constant
            // that fell back to Literal is converted as well.
            if (scope == ConstantKindEOM.Literal && string.IsNullOrWhiteSpace(attributes.Name) && string.Equals("null", value, StringComparison.InvariantCultureIgnoreCase))
            {
                scope = ConstantKindEOM.Parameter;
            }


            IIdentDataEOM constantNamedCommentData = null;
            // Only parameter constants get extra named ident data, and only when the attribute
            // scope is exactly "global" or "local". Otherwise constantNamedCommentData stays null.
            if (scope == ConstantKindEOM.Parameter)
            {
                // ConstantName optimized
                if (attributes.Scope == ConstantOpns.c_GlobalScope)
                {
                    createParams.Dependency.FactoryForIdentData.TryCreateGlobalData(null, null, null, null, null, null, null, null, null, null, out constantNamedCommentData);
                }
                else if (attributes.Scope == ConstantOpns.c_LocalScope)
                {
                    createParams.Dependency.FactoryForIdentData.TryCreateLocalData(null, null, null, null, null, out constantNamedCommentData);
                }
            }

            IIdentDataEOM cst = null;
            // An informative value or type is passed as null, so the compiler data never takes
            // content that was marked informative in the XML.
            if (FactoryForIdentDataEOMExtension.TryCreateConstantDataForImport(
                createParams.Dependency.FactoryForIdentData,
                scope,
                constantValueInformative ? null : value,
                constantTypeInformative ? null : createParams.OperandType,
                attributes.Name,
                constantNamedCommentData,
                out cst
            ))
                return cst;

            // The factory could not build constant data, so the import is reported as having
            // produced nothing instead of returning null.
            throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", string.Empty, createParams.ParentUid);
        }

        /// <summary>
        /// Create a new Constant object from IOperand
        /// </summary>
        /// <param name="constant">IOperand to be filled</param>
        /// <param name="scope">Setting the scope</param>
        /// <param name="language">DOL Programming Language</param>
        /// <returns>Single Constant from the given IOperand</returns>
        /// <exception cref="System.ArgumentException">Thrown if the input parameter <paramref name="constant"/> has wrong type or missing a value.</exception>
        internal static ConstantOpns Fill(IIdentDataEOM constant, OpnsOperandScope scope, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            if (constant == null)
                throw new ArgumentException($"{nameof(constant)}.{nameof(constant.Constant)} == null", nameof(constant));

            var ConstantOperand = constant.Constant;
            var cOpns = new ConstantOpns();

            cOpns.Attributes = ConstantAttributesOpns.Fill(constant);
            cOpns.Language = language;
            cOpns.Scope = scope;

            // The type is left out only when the format flags contain
            // StringIsAddressSymbolDeclaration and the symbol is empty. With no flags, or with a
            // symbol, the type is always written.
            if (!ConstantOperand.ConstantFormatFlags.HasValue || (ConstantOperand.ConstantFormatFlags & Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.StringIsAddressSymbolDeclaration) != Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.StringIsAddressSymbolDeclaration || !String.IsNullOrEmpty(ConstantOperand.Symbol))
            {
                cOpns.ConstantType = new ConstantTypeOpns(new ConstantTypeAttributesOpns(), ConstantOperand.Type, language);
            }
            cOpns.ConstantValue = new ConstantValueOpns(new ConstantValueAttributesOpns(), ConstantOperand.Value, language);

            var localKind = ConstantOperand.Kind;
            // A parameter constant with no storage name is handled as a literal, so its type and
            // value stay editable and are not marked informative.
            if(ConstantOperand.Kind.Value == ConstantKindEOM.Parameter && String.IsNullOrWhiteSpace(ConstantOperand.SimaticStorageName))
            {
                localKind = ConstantKindEOM.Literal;
            }

            // Any kind except literal, predefined or symbolic is exported with informative type
            // and value, which matches the check in Create that rejects non-informative ones for
            // those kinds.
            if (localKind != ConstantKindEOM.Literal && localKind != ConstantKindEOM.Predefined && localKind != ConstantKindEOM.Symbolic)
            {
                if (cOpns.IsConstantTypeDefined)
                {
                    ((ConstantTypeAttributesOpns)cOpns.ConstantType.Attributes).IsInformative = true;
                    ((ConstantTypeAttributesOpns)cOpns.ConstantType.Attributes).IsInformativeDefined = true;
                }
                ((ConstantValueAttributesOpns)cOpns.ConstantValue.Attributes).IsInformative = true;
                ((ConstantValueAttributesOpns)cOpns.ConstantValue.Attributes).IsInformativeDefined = true;
            }

            // Format and FormatFlags are exported only when they are set and not None, and they
            // are always marked informative, as Create requires.
            if (ConstantOperand.ConstantFormat != null)
            {
                if (ConstantOperand.ConstantFormat != Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.None)
                {
                    cOpns.FormatStringAttribute = AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format>.Fill(AttributeTypeOpns.String, "Format", ConstantOperand.ConstantFormat.Value, true, null);
                    cOpns.IsFormatStringAttributeDefined = true;
                }
            }

            if (ConstantOperand.ConstantFormatFlags != null)
            {
                if (ConstantOperand.ConstantFormatFlags != Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None)
                {
                    cOpns.FormatFlagsStringAttribute = AttributeTagHandlerOpns<Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags>.Fill(AttributeTypeOpns.String, "FormatFlags", ConstantOperand.ConstantFormatFlags.Value, true, null);
                    cOpns.IsFormatFlagsStringAttributeDefined = true;
                }
            }
            return cOpns;
        }

        /// <summary>
        /// Create a new Constant object from IOperand
        /// </summary>
        /// <param name="oNode">Compiler Node with IOperand to be filled</param>
        /// <param name="scope">Setting the scope</param>
        /// <param name="uIdProvider">Required for creating UIds</param>
        /// <param name="language">DOL Programming Language</param>
        /// <returns>Single Constant from the given Compiler Node with IOperand </returns>
        internal static ConstantOpns Fill(ISCLOpennessNode oNode, OpnsOperandScope scope, UIdProvider uIdProvider, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            // When the node is not an operand, constant is null and the Fill call below throws
            // ArgumentException.
            var constant = (oNode as ISCLOpennessOperand)?.OperandData;
            var cOpns = ConstantOpns.Fill(constant, scope, language);

            // ConstantInfo is used without a null check, so the node must also implement
            // ISCLOpennessConstant.
            var ConstantInfo = oNode as ISCLOpennessConstant;
            Siemens.Welrator.PlcLanguages.BlockLogic.Openness.BooleanAttributeOpns.FillQuote(cOpns, ConstantInfo.HasQuotes, uIdProvider);

            // for automatic jumps a boolean constant is tagged informative
            if (cOpns.IsConstantTypeDefined && language == ProgrammingLanguage.BRIVOBEX)
            {
                ((ConstantTypeAttributesOpns)cOpns.ConstantType.Attributes).IsInformative = true;
                ((ConstantTypeAttributesOpns)cOpns.ConstantType.Attributes).IsInformativeDefined = true;
            }

            // The element and its type and value children each get a new UId only if they lack
            // one, so UIds that already exist are kept.
            if (cOpns.Attributes.IsUIdDefined == false)
            {
                cOpns.Attributes.UId = uIdProvider.GetUId();
                cOpns.Attributes.IsUIdDefined = true;
            }

            if (cOpns.IsConstantTypeDefined && cOpns.ConstantType.Attributes.IsUIdDefined == false)
            {
                cOpns.ConstantType.Attributes.UId = uIdProvider.GetUId();
                cOpns.ConstantType.Attributes.IsUIdDefined = true;
            }

            if (cOpns.IsValueDefined && cOpns.ConstantValue.Attributes.IsUIdDefined == false)
            {
                cOpns.ConstantValue.Attributes.UId = uIdProvider.GetUId();
                cOpns.ConstantValue.Attributes.IsUIdDefined = true;
            }

            return cOpns;
        }

        /// <summary>
        /// Imports the Constant of the xmlReader as a BRIVOBEX code string
        /// </summary>
        /// <param name="xmlReader">The XmlReader to be read from an xml file.</param>
        /// <param name="BRIVOBEXOpennessSupport">Persisting context information during the import</param>
        /// <param name="scope">Setting the scope</param>
        /// <returns>BRIVOBEX code of the constant value as a string</returns>
        internal static string ImportBRIVOBEX(XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, string parentUId)
        {
            StringBuilder sb = new StringBuilder();
            ConstantOpns.ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, scope, parentUId);
            return sb.ToString();
        }


        /// <summary>
        /// This method import the data of an XML element Constant to
        /// the stringbuilder which has been given as a parameter.
        /// </summary>
        /// <param name="sb">String builder object that collects the operand string name defined in constant.</param>
        /// <param name="xmlReader">The xmlReaer which contains the xml string to be read.</param>
        /// <param name="BRIVOBEXOpennessSupport">Persisting context information during the import</param>
        /// <param name="scope">Setting the scope</param>
        /// <param name="parentUId">The UId of the parent element containing the constant being imported</param>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, string parentUId)
        {
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");
            
            ConstantAttributesOpns attributes = ConstantAttributesOpns.Import(xmlReader, parentUId);
            if (attributes.IsUIdDefined == false) throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", "UId", "Constant", parentUId);
            parentUId = attributes.UId.ToString();
            string name = attributes.Name;
            bool hasQuotes = false;
            bool setHasQuotes = false;

            var bSkipRead = false;
            // After Skip the reader already stands on the next node, so bSkipRead skips one Read
            // to avoid passing over a sibling element.
            while (bSkipRead || xmlReader.Read())
            {
                bSkipRead = false;
                if (xmlReader.IsStartElement())
                {
                    // The subtree reader limits each child parser to the current element, and Skip
                    // then moves the main reader past it.
                    XmlReader subtreeReader = xmlReader.ReadSubtree();
                    // Move the reader to the first node of the subtree.
                    subtreeReader.MoveToContent();
                    switch (xmlReader.Name)
                    {
                        case "ConstantType":
                            // No BRIVOBEX support for ConstantType for scope OpnsOperandScope.GurdMove, OpnsOperandScope.IdentifierDiagram, OpnsOperandScope.ConstantValueDiagram
                            // or constant in function calls or spare connectors
                            ConstantTypeOpns.ImportBRIVOBEX(subtreeReader, parentUId);
                            break;
                        case "ConstantValue":
                            // A name taken from the attributes wins over the value text, so the
                            // ConstantValue is not parsed when a name exists.
                            if (!string.IsNullOrEmpty(name))
                            {
                                break;
                            }
                            name = ConstantValueOpns.ImportBRIVOBEX(subtreeReader, parentUId);
                            break;
                        case "BooleanAttribute":
                            BooleanAttributeOpns attr = new BooleanAttributeOpns(subtreeReader, ProgrammingLanguage.BRIVOBEX, parentUId);
                            // Global constants allow neither quoted nor hashed flags. Hashed is
                            // rejected for every scope, and a quote flag may be set only once.
                            if (scope == OpnsOperandScope.GlobalConstant)
                            {
                                if (attr.IsQuoted || attr.IsHashed)
                                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "Constant", parentUId);
                            }
                            if (attr.IsHashed)
                            {
                                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "Constant", parentUId);
                            }
                            if (attr.IsQuoteDefined)
                            {
                                if (setHasQuotes)
                                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "Constant", parentUId);

                                hasQuotes = attr.IsQuoted;
                                setHasQuotes = true;
                            }
                            break;
                        // A StringAttribute is allowed only when marked informative; its content
                        // is not used for the code.
                        case "StringAttribute": // Legacy check for unexpected string attributes. TypeParams not supported.
                            var attrib = AttributeTagHandlerAttributesOpns.Import(subtreeReader, parentUId);
                            if (attrib != null && !attrib.IsInformative)
                                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
                            break;
                    }
                    bSkipRead = true;
                    xmlReader.Skip();
                }
            }
            // Either a Name attribute or a ConstantValue is needed to produce code; without one of
            // them the constant is rejected.
            if (string.IsNullOrEmpty(name))
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "Constant", parentUId);
            if (!string.IsNullOrEmpty(name))
            {
                // Local names are decorated with the quote flag, global names without it, and any
                // other scope appends the plain name or value.
                if (scope == OpnsOperandScope.LocalConstant)
                {
                    name = BRIVOBEXOpennessSupport.DecorateLocalName(name, hasQuotes);
                    sb.Append(name);
                    return;
                }

                if (scope == OpnsOperandScope.GlobalConstant)
                {
                    sb.Append(BRIVOBEXOpennessSupport.DecorateGlobalName(name));
                    return;
                }

                sb.Append(name);  // No BRIVOBEX support for constant in function calls or spare connectors
            }
        }

        /// <summary>
        /// Override standard function ToString();
        /// </summary>
        /// <returns>Name or value of  this constant.</returns>
        public override string ToString()
        {
            // The name takes priority over the value, and an empty string is returned when neither
            // is set.
            if (((ConstantAttributesOpns)this.Attributes).IsNameDefined)
                return ((ConstantAttributesOpns)this.Attributes).Name;
            if (this.IsValueDefined)
                return this.ConstantValue.Value;
            return string.Empty;
        }

        /// <summary>
        /// Handle equality of FormatFlagsAttribute
        /// </summary>
        /// <param name="otherConstantOpns">otherConstantOpns attribute to compare to</param>
        /// <param name="isImport">true if import else false</param>
        private bool FormatStringAttributeEqual(ConstantOpns otherConstantOpns, bool isImport)
        {
            bool b = false;
            // During import a Format that is informative on either side counts as equal, because
            // informative content is not imported.
            if (isImport)
            {
                if (this.IsFormatStringAttributeDefined && this.FormatStringAttribute.Attributes.IsInformative)
                {
                    b = true;
                }
                else if (otherConstantOpns.IsFormatStringAttributeDefined && otherConstantOpns.FormatStringAttribute.Attributes.IsInformative)
                {
                    b = true;
                }
                else
                {
                    b = this.IsFormatStringAttributeDefined == otherConstantOpns.IsFormatStringAttributeDefined;
                    if (IsFormatStringAttributeDefined && otherConstantOpns.IsFormatStringAttributeDefined)
                    {
                        b &= this.FormatStringAttribute.Equals(otherConstantOpns.FormatStringAttribute);
                    }
                }
            }
            else
            {
                b = this.IsFormatStringAttributeDefined == otherConstantOpns.IsFormatStringAttributeDefined;
                if (IsFormatStringAttributeDefined && otherConstantOpns.IsFormatStringAttributeDefined)
                {
                    b &= this.FormatStringAttribute.Equals(otherConstantOpns.FormatStringAttribute);
                }
            }

            return b;
        }

        /// <summary>
        /// Handle equality of FormatFlagsAttribute
        /// </summary>
        /// <param name="otherConstantOpns">otherConstantOpns attribute to compare to</param>
        /// <param name="isImport">true if import else false</param>
        private bool FormatFlagsStringAttributeEqual(ConstantOpns otherConstantOpns, bool isImport)
        {
            bool b = false;
            // Same rule as for Format: during import a FormatFlags that is informative on either
            // side counts as equal.
            if (isImport)
            {
                if (this.IsFormatFlagsStringAttributeDefined && this.FormatFlagsStringAttribute.Attributes.IsInformative)
                {
                    b = true;
                }
                else if (otherConstantOpns.IsFormatFlagsStringAttributeDefined && otherConstantOpns.FormatFlagsStringAttribute.Attributes.IsInformative)
                {
                    b = true;
                }
                else
                {
                    b = this.IsFormatFlagsStringAttributeDefined == otherConstantOpns.IsFormatFlagsStringAttributeDefined;
                    if (IsFormatFlagsStringAttributeDefined && otherConstantOpns.IsFormatFlagsStringAttributeDefined)
                    {
                        b &= this.FormatFlagsStringAttribute.Equals(otherConstantOpns.FormatFlagsStringAttribute);
                    }
                }
            }
            else
            {
                b = this.IsFormatFlagsStringAttributeDefined == otherConstantOpns.IsFormatFlagsStringAttributeDefined;
                if (IsFormatFlagsStringAttributeDefined && otherConstantOpns.IsFormatFlagsStringAttributeDefined)
                {
                    b &= this.FormatFlagsStringAttribute.Equals(otherConstantOpns.FormatFlagsStringAttribute);
                }
            }

            return b;
        }

        /// <summary>
        /// Override standard method for equal. Check contenct.
        /// </summary>
        /// <param name="other">Other ConstantOpns to compare</param>
        /// <param name="isImport">true if import else false</param>
        /// <returns>true if equal</returns>
        public override bool Equals(object other, bool isImport)
        {
            var otherConstantOpns = other as ConstantOpns;
            if (otherConstantOpns == null) return false;
            Boolean ret = true;

            // Scope must match. Each side's type and value must both be null or both compare
            // equal.
            ret = this.Scope.Equals(otherConstantOpns.Scope);
            ret &= FormatStringAttributeEqual(otherConstantOpns, isImport);
            ret &= FormatFlagsStringAttributeEqual(otherConstantOpns, isImport);

            if (ConstantType != null && otherConstantOpns.ConstantType != null)
            {
                ret &= ConstantType.Equals(otherConstantOpns.ConstantType, isImport);
            }
            else if (ConstantType != null || otherConstantOpns.ConstantType != null)
            {
                ret = false;
            }
            if (ConstantValue != null && otherConstantOpns.ConstantValue != null)
            {
                ret &= ConstantValue.Equals(otherConstantOpns.ConstantValue, isImport);
            }
            else if (ConstantValue != null || otherConstantOpns.ConstantValue != null)
            {
                ret = false;
            }
            if (base.Equals(otherConstantOpns, isImport) == false)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Override standard method for equal. Check contenct.
        /// </summary>
        /// <param name="other">Other ConstantOpns to compare</param>
        /// <returns>true if equal</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other, false);
        }

        /// <summary>
        /// Override standard method for standard.ss hash code.
        /// </summary>
        /// <returns>HasCode from current object</returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class alone, so it does not reflect the fields compared
            // in Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Override standard clone method.
        /// </summary>
        /// <returns>DeepCoppy of this Constant-Object.</returns>
        public override object Clone()
        {
            return new ConstantOpns(this);
        }
    }
}
