/*
 * Holds one operand access of a block in an XML object model and converts it in both directions.
 * The Fill overloads build it from a statement, from ident data or from a BRIVOBEX node, and
 * Create checks scope and language rules before turning it back into an IIdentDataEOM. Each
 * content kind lives in its own property beside an Is...Defined flag that the conversions test.
 * XML Import and Export go through a swappable ICalculateInterface strategy, while ImportBRIVOBEX
 * streams the XML as text into a StringBuilder. Fill and Create pass a running token number or
 * ActPosition to the child types, so the order of their steps decides where each part lands.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using IIdentDataEOM = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// AccessOpns.
    /// </summary>
    public class AccessOpns : IOpnsClass, ICloneable
    {
        #region Properties

        /// <summary>
        /// Clear sets this to STL, Import and most constructors set it to the caller's value, and
        /// the data-type constructor and the BRIVOBEX Fill set it to BRIVOBEX. Equals compares it,
        /// so two accesses that differ only in language are unequal.
        /// </summary>
        public ProgrammingLanguage Language { get; set; }

        /// <summary>
        /// Zero after Clear and one after the CallInfo constructor. Outside FBD, Create rejects an
        /// access that has zero here and no UId attribute; a nonzero count lets it through, and
        /// unless index creation is running it is then given UId 0.
        /// </summary>
        public int AccessCount { get; set; }

        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        public IOpnsAttribute Attributes { get; set; }

        /// <summary>
        /// Gets or sets the NumBLsIntegerAttribute.
        /// </summary>
        public AttributeTagHandlerOpns<int> NumBLsIntegerAttribute { get; set; }

        /// <summary>
        /// Create reads NumBLsIntegerAttribute.Attributes whenever this flag is true, so the flag
        /// must not be set while the attribute is null. FillNumBLIntegerAttribute keeps both in
        /// step, while Clear and the copy constructor set them separately.
        /// </summary>
        public bool IsNumBLsIntegerAttributeDefined { get; set; }

        /// <summary>
        /// Gets or sets the DataTypeOpns.
        /// </summary>
        public DataTypeOpns DataType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDataTypeDefined is defined.
        /// </summary> 
        public bool IsDataTypeOpnsDefined { get; set; }

        /// <summary>
        /// Gets or sets the LabelOpns.
        /// </summary>
        public LabelOpns Label { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsLabelDefined is defined.
        /// </summary> 
        public bool IsLabelDefined { get; set; }

        /// <summary>
        /// Gets or sets the Constant.
        /// </summary>
        public ConstantOpns Constant { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsConstantDefined is defined.
        /// </summary> 
        public bool IsConstantDefined { get; set; }

        /// <summary>
        /// Gets or sets the CallInfoOpns.
        /// </summary>
        public CallInfoOpns CallInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsCallInfoDefined is defined.
        /// </summary> 
        public bool IsCallInfoDefined { get; set; }

        /// <summary>
        /// Gets or sets the InstructionOpns.
        /// </summary>
        public InstructionOpns Instruction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsInstructionDefined is defined.
        /// </summary> 
        public bool IsInstructionDefined { get; set; }

        /// <summary>
        /// Gets or sets the IndirectOpns.
        /// </summary>
        public IndirectOpns Indirect { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsIndirectDefined is defined.
        /// </summary> 
        public bool IsIndirectDefined { get; set; }

        /// <summary>
        /// Gets or sets the StatuswordOpns.
        /// </summary>
        public StatuswordOpns Statusword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsStatuswordDefined is defined.
        /// </summary> 
        public bool IsStatuswordDefined { get; set; }

        /// <summary>
        /// Gets or sets the ExpressionOpns.
        /// </summary>
        public ExpressionOpns Expression { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsExpressionDefined is defined.
        /// </summary> 
        public bool IsExpressionDefined { get; set; }

        /// <summary>
        /// Gets or sets the SymbolOpns.
        /// </summary>
        public SymbolOpns Symbol { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsSymbolDefined is defined.
        /// </summary> 
        public bool IsSymbolDefined { get; set; }

        /// <summary>
        /// Gets or sets the AddressOpns.
        /// </summary>
        public AddressOpns Address { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsAddressDefined is defined.
        /// </summary> 
        public bool IsAddressDefined { get; set; }

        /// <summary>
        /// Gets or sets the AbsoluteOffsetOpns.
        /// </summary>
        public AbsoluteOffsetOpns AbsoluteOffset { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceOpns.
        /// </summary>
        public ReferenceOpns Reference { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsAbsoluteOffsetDefined is defined.
        /// </summary> 
        public bool IsAbsoluteOffsetDefined { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsPredefinedVariable is defined.
        /// </summary> 
        public bool IsPredefinedVariableDefined { get; set; }

        /// <summary>
        /// Gets or sets the CommentItems.
        /// </summary>
        public IList<CommentGOpns> CommentList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsCommentListDefined is defined.
        /// </summary> 
        public bool IsCommentListDefined { get; set; }

        /// <summary>
        /// True only when the type comes from a constant, expression, address or absolute offset
        /// and is not null. A type found only through the symbol or data-type branches of ChildType
        /// does not count, so Create then leaves Width alone and sets OperandType to null.
        /// </summary>
        public bool IsChildTypeDefined
        {
            get
            {
                return (IsConstantDefined || IsExpressionDefined || IsAddressDefined || IsAbsoluteOffsetDefined) && (ChildType != null);
            }
        }
        /// <summary>
        /// Gets the type of the child. 
        /// </summary>
        public string ChildType
        {
            get
            {
                // First match wins, in this order: constant (only if it has a type), expression,
                // address, absolute offset, symbol instance address, data type. For example, an
                // access with both a typed constant and an address reports the constant's
                // TypeValue.
                if (IsConstantDefined && Constant.IsConstantTypeDefined)
                {
                    return Constant.ConstantType.TypeValue;
                }
                else if (IsExpressionDefined)
                {
                    return Expression.Attributes.Type;
                }
                else if (IsAddressDefined)
                {
                    return ((AddressAttributesOpns)Address.Attributes).Type;
                }
                else if (IsAbsoluteOffsetDefined)
                {
                    return AbsoluteOffset.Attributes.Type;
                }
                else if (IsSymbolDefined && Symbol.SymbolTInstanceT != null && Symbol.SymbolTInstanceT.IsAddressDefined)
                {
                    return ((AddressAttributesOpns)Symbol.SymbolTInstanceT.Address.Attributes).Type;
                }
                // The data-type value is the fallback, used only when no constant, expression,
                // address, offset or symbol-address branch returned first.
                if (IsDataTypeOpnsDefined && DataType.IsValueDefined)
                {
                    return DataType.Value;
                }

                // Null means no part carries a type; IsChildTypeDefined is then false even when
                // one of its four flags is set.
                return null;
            }

            set
            {
                // Writes into the same part the getter would read, in the same order. The
                // data-type fallback has no counterpart here, so when no branch matches the value
                // is dropped.
                if (IsConstantDefined && Constant.IsConstantTypeDefined)
                {
                    Constant.ConstantType.TypeValue = value;
                }
                else if (IsExpressionDefined)
                {
                    Expression.Attributes.Type = value;
                }
                else if (IsAddressDefined)
                {
                    ((AddressAttributesOpns)Address.Attributes).Type = value;
                }
                else if (IsAbsoluteOffsetDefined)
                {
                    AbsoluteOffset.Attributes.Type = value;
                }
                else if (IsSymbolDefined && Symbol.SymbolTInstanceT != null && Symbol.SymbolTInstanceT.IsAddressDefined)
                {
                    ((AddressAttributesOpns)Symbol.SymbolTInstanceT.Address.Attributes).Type = value;
                }
            }
        }


        public PredefinedVariableOpns PredefinedVariable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsReferenceDefined is defined.
        /// </summary> 
        public bool IsReferenceDefined { get; set; }
        #endregion Properties

        #region Methods

        public virtual void Clear()
        {
            // Attributes become a new empty AttributesOpns rather than null; each part is set to
            // null together with its flag set to false.
            Attributes = new AttributesOpns();
            Language = ProgrammingLanguage.STL;
            AccessCount = 0;
            IsNumBLsIntegerAttributeDefined = false;
            NumBLsIntegerAttribute = null;
            IsLabelDefined = false;
            Label = null;
            IsConstantDefined = false;
            Constant = null;
            IsCallInfoDefined = false;
            CallInfo = null;
            IsInstructionDefined = false;
            Instruction = null;
            IsIndirectDefined = false;
            Indirect = null;
            IsStatuswordDefined = false;
            Statusword = null;
            IsExpressionDefined = false;
            Expression = null;
            IsSymbolDefined = false;
            Symbol = null;
            IsAddressDefined = false;
            Address = null;
            IsAbsoluteOffsetDefined = false;
            AbsoluteOffset = null;
            IsPredefinedVariableDefined = false;
            PredefinedVariable = null;
            IsCommentListDefined = false;
            CommentList = null;
            ChildType = String.Empty;
        }


        public virtual void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            // Import and Export both depend on the strategy. Only the constructor that takes an
            // ICalculateInterface can replace the default, so passing null there makes this throw.
            if (calculateStrategy == null)
            {
                throw new BlockLogicException("Access strategy is null");
            }

            // Language is stored before delegating, so the strategy sees the access already in the
            // language being imported.
            Language = language;
            calculateStrategy.Import(this, xmlReader, language, parentUId, extraParams);
        }

        public virtual void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (calculateStrategy == null)
            {
                throw new BlockLogicException("Access strategy is null");
            }
            calculateStrategy.Export(this, xmlWriter, flags);
        }

        #region HWC

        /// <summary>
        /// NumBLs index used for statement accesses.
        /// </summary>
        private const NumBlCrIndex StatementNumBlCrIndex = NumBlCrIndex.RangePos;

        /// <summary>
        /// NumBLs index used for ident accesses.
        /// </summary>
        private const NumBlCrIndex IdentNumBlCrIndex = NumBlCrIndex.OperandPos;

        /// <summary>
        /// Create IIdentDataEod from AccessOpns
        /// </summary>
        /// <returns>IIdentDataEOM</returns>
        internal static IIdentDataEOM Create(AccessOpns access, CreateParameters createParams, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            // All argument checks run before any createParams field is changed, so a bad call
            // throws with createParams as the caller left it.
            if (access == null)
            {
                throw new ArgumentNullException("access");
            }

            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }

            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }

            if (createParams.Dependency.CompileUnit == null)
            {
                throw new ArgumentException("createParams.Dependency.CompileUnit == null", "createParams");
            }

            // OperationID must be set for every language; ActPosition is required only for FBD.
            if (!createParams.IsSetOperationID)
            {
                throw new ArgumentException("OperationID should be set.");
            }
            if (language == ProgrammingLanguage.FBD && !createParams.IsSetActPosition)
            {
                throw new ArgumentException("ActPosition should be set.");
            }

            // Scope is checked against the defined part before anything else, so a wrong scope
            // constellation is reported ahead of any missing-UId or type error.
            ValidateScope(access, language, createParams.ParentUid);

            // OperandType is cleared before the checks below, so if one of them throws, no type
            // left by an earlier call remains in createParams.
            createParams.OperandType = null;
            // The access's own scope is passed down for the child Create calls; the cast requires
            // Attributes to be an AttributesOpns.
            createParams.Scope = ((AttributesOpns)access.Attributes).Scope;

            IIdentDataEOM retVal = null;

            // Outside FBD an access needs a UId unless AccessCount is nonzero. For example, an
            // access built by Fill has AccessCount 0 and its UId flag cleared, so it is rejected
            // here until a UId is set again.
            if (language != ProgrammingLanguage.FBD && access.AccessCount == 0 && !access.Attributes.IsUIdDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingUID", (MultilingualText)"UId", (MultilingualText)(createParams.ParentUid));
            }

            // FBD takes no UId on an access at all. ParentUid is switched to the access's UId
            // before throwing so the message points at the access itself.
            if (access.Attributes.IsUIdDefined && language == ProgrammingLanguage.FBD)
            {
                createParams.ParentUid = access.Attributes.UId.ToString();
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTagOrAttribute", (MultilingualText)"UId", (MultilingualText)(createParams.ParentUid));
            }

            // A defined UId becomes both the Uid and the ParentUid, so child parts and later error
            // messages name this access.
            if (access.Attributes.IsUIdDefined)
            {
                createParams.Uid = access.Attributes.UId;
                createParams.ParentUid = createParams.Uid.ToString();
            }
            else
            {
                // Without a UId and outside index creation, the access is given UId 0 and marked
                // as defined; this changes the caller's object, not only createParams.
                if (!createParams.IsIndexCreating)
                {
                    createParams.Uid = 0;
                    access.Attributes.UId = createParams.Uid;
                    access.Attributes.IsUIdDefined = true;
                }
            }

            // An address without a type is accepted only when IsInformative is both defined and
            // true; in every other case it is rejected as missing its address type.
            if (access.IsAddressDefined && !((AddressAttributesOpns)access.Address.Attributes).IsTypeDefined)
            {
                if (((AddressAttributesOpns)access.Address.Attributes).IsInformativeDefined && ((AddressAttributesOpns)access.Address.Attributes).IsInformative == true)
                {
                    // OK
                }
                else
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_MissingAddressType", (MultilingualText)createParams.ParentUid);
                }
            }

            // Applies only when no call info is defined; the test mirrors the address check above
            // but for the symbol instance's address.
            if (!access.IsCallInfoDefined && access.IsSymbolDefined)
            {
                SymbolTInstanceTOpns symbol = access.Symbol.SymbolTInstanceT;
                // if symbol is informative, then if Type is not defined, it would be ignore for read, as automatically will
                //  take the longest WidthOpns (like Double (64 bits)) for Type 
                if (symbol != null && symbol.IsAddressDefined && !((AddressAttributesOpns)symbol.Address.Attributes).IsTypeDefined
                    && (!((AddressAttributesOpns)symbol.Address.Attributes).IsInformativeDefined || ((AddressAttributesOpns)symbol.Address.Attributes).IsInformative == false))
                {
                    // otherwise, need to throw exception for missing address type
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_MissingAddressType", (MultilingualText)createParams.ParentUid);
                }
            }

            // Width oder OperandType hinzufügen
            if (access.IsChildTypeDefined)
            {
                // ChildType is read once. A type that WidthOpnsMapper maps to a width replaces
                // createParams.Width; a type that maps to UNDEF keeps whatever Width the caller
                // had set.
                string childType = access.ChildType;

                WidthOpns width = WidthOpnsMapper.TypeStringToWidthOpns(childType);
                if (width != WidthOpns.UNDEF)
                {
                    createParams.Width = width;
                }

                // OperandType gets the raw type string even when no width matched it.
                createParams.OperandType = childType;
            }
            else
            {
                createParams.OperandType = null;
            }

            // In FBD a NumBLs attribute is tolerated only when informative. The next check is
            // stricter: when IsKopFup(language) is true, any NumBLs attribute is rejected,
            // informative or not.
            if (language == ProgrammingLanguage.FBD && access.IsNumBLsIntegerAttributeDefined && !access.NumBLsIntegerAttribute.Attributes.IsInformative)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTagOrAttribute", (MultilingualText)"NumBLs", (MultilingualText)(createParams.ParentUid));
            }

            if (OpnsStaticHelper2.IsKopFup(language) && access.IsNumBLsIntegerAttributeDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedIntegerAttribute", (MultilingualText)createParams.ParentUid);
            }

            // The part checks below are independent ifs, not else-ifs. When several parts are
            // defined each Create runs, and the last in this order decides retVal: reference,
            // label, constant, call info, instruction, indirect, symbol, address, data type.
            if (access.IsReferenceDefined)
            {
                retVal = ReferenceOpns.Create(access.Reference, createParams, language);
            }
            if (access.IsLabelDefined)
            {
                retVal = LabelOpns.Create(access.Label, createParams, language);
            }
            if (access.IsConstantDefined)
            {
                retVal = ConstantOpns.Create(access.Constant, createParams, language);
            }
            // Call info, instruction, indirect and comments are rejected when IsKopFup(language)
            // is true; their Create calls run only for the other languages.
            if (access.IsCallInfoDefined)
            {
                if (OpnsStaticHelper2.IsKopFup(language))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedCallInfo", (MultilingualText)createParams.ParentUid);
                }
                // Call info also receives ChildType, so a typed constant, expression, address or
                // symbol address on the same access is passed to it.
                retVal = CallInfoOpns.Create(access.CallInfo, createParams, language, access.ChildType);
            }
            if (access.IsInstructionDefined)
            {
                if (OpnsStaticHelper2.IsKopFup(language))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedInstruction", (MultilingualText)createParams.ParentUid);
                }
                retVal = InstructionOpns.Create(access.Instruction, createParams, language);
            }
            if (access.IsIndirectDefined)
            {
                if (OpnsStaticHelper2.IsKopFup(language))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedIndirect", (MultilingualText)createParams.ParentUid);
                }
                // Indirect receives ParentUid, which at this point is the access's own UId when it
                // has one.
                retVal = IndirectOpns.Create(access.Indirect, createParams, language, createParams.ParentUid);
            }
            if (access.IsStatuswordDefined)
            {
                // Throws only when IsKopFup holds and the PLC behind the compile unit reports
                // IsPlusPLC. Because of &&, CompileUnit.Parent is cast to ITargetInfoProvider only
                // for IsKopFup languages.
                if (OpnsStaticHelper2.IsKopFup(language) && ((ITargetInfoProvider)createParams.Dependency.CompileUnit.Parent).PLC.IsPlusPLC)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedStatusword", (MultilingualText)createParams.ParentUid);
                }
                createParams.Condition = StatuswordOpns.Create(access.Statusword);
                // The statusword goes into createParams.Condition instead of retVal, and
                // ActPosition moves on by one for it; the final null check exempts statusword
                // accesses for this reason.
                createParams.ActPosition++;
            }
            // Expressions are accepted only in BRIVOBEX. Even there no Create call sets retVal from
            // them.
            if (access.IsExpressionDefined && language != ProgrammingLanguage.BRIVOBEX)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedExpression", (MultilingualText)createParams.ParentUid);
            }
            if (access.IsSymbolDefined)
            {
                // A LocalVariable symbol whose instance address is in the Local area is refused.
                // The condition reads Symbol.SymbolTInstanceT directly, so a symbol access in
                // LocalVariable scope must carry an instance here.
                if (((AttributesOpns)access.Attributes).Scope == OpnsOperandScope.LocalVariable &&
                    access.Symbol.SymbolTInstanceT.IsAddressDefined &&
                    ((AddressAttributesOpns)access.Symbol.SymbolTInstanceT.Address.Attributes).Area == AreaOpns.Local)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_AddressNodeNotSupported", (MultilingualText)createParams.ParentUid);
                }
                retVal = SymbolOpns.Create(access.Symbol, createParams, language);
            }
            if (access.IsAddressDefined)
            {
                retVal = AddressOpns.Create(access.Address, createParams, language);
            }
            if (access.IsDataTypeOpnsDefined)
            {
                retVal = DataTypeOpns.Create(access.DataType, createParams);
            }

            if (access.IsCommentListDefined)
            {
                if (OpnsStaticHelper2.IsKopFup(language))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedComment", (MultilingualText)createParams.ParentUid);
                }
                // ActPosition is a property and cannot be passed by ref, so it is copied to a
                // local, advanced by CommentGOpns.Create, then written back.
                int actPosition = createParams.ActPosition;
                var commentList = CommentGOpns.Create(access.CommentList, createParams.Dependency, ref actPosition, language, createParams.ParentUid);
                createParams.ActPosition = actPosition;
                // The list is created on first use and then appended to, so comments from several
                // accesses created with the same createParams collect in creation order.
                if (createParams.CommentList == null)
                {
                    createParams.CommentList = new List<ICommentItemEOM>();
                }
                createParams.CommentList.AddRange(commentList);
            }

            // A null result is an error unless a statusword set Condition, or the access is a
            // constant in AlarmConstant scope. IsKopFup languages report a wrong scope, the others
            // an ident that was not found, and both quote ToString of the access.
            if (retVal == null && !access.IsStatuswordDefined)
            {
                if (access.IsConstantDefined &&
                    ((AttributesOpns)access.Attributes).Scope == OpnsOperandScope.AlarmConstant)
                {
                    // valid 
                }
                else
                {
                    if (OpnsStaticHelper2.IsKopFup(language))
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongScope", (MultilingualText)access.ToString(), (MultilingualText)createParams.Scope.ToString(), (MultilingualText)createParams.ParentUid);
                    }
                    else
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_IdentNotFound", (MultilingualText)access.ToString(), (MultilingualText)createParams.ParentUid);
                    }
                }
            }
            // Null is returned only in the statusword and alarm-constant cases; every other path
            // either sets retVal or throws.
            return retVal;
        }

        /// <summary>
        /// Converts a whole statement into one access. The first matching branch decides its kind:
        /// a statusword condition, an indirect access or completion-state range, a call or
        /// instruction, or otherwise the first operand.
        /// </summary>
        internal static AccessOpns Fill(CreateDependency dependency, IStatementDataEOM statement)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            if (dependency.FactoryForIdentData == null)
            {
                throw new ArgumentException("dependency.FactoryForIdentData == null", "dependency");
            }

            // A null statement yields null, while a null dependency throws.
            if (statement == null)
            {
                return null;
            }

            AccessOpns accessOpns = null;
            // actTokenPosition starts at the statement's current token and is advanced by the
            // child fills, so trailing comments are attached after the tokens already used.
            int actTokenPosition = statement.CurrentTokenNumber;
            // Comments are keyed by token position; this dictionary serves the first-operand
            // branch and the trailing comment step.
            Dictionary<int, ICommentItemEOM> commentsDict = LineCommentOpns.GetCommentDict(statement.CommentArray);

            // The STL operator must map to an operator and a condition; an unmapped operator fails
            // the import, quoting an empty text and the statement's UId.
            if (!OperatorOpnsMapper.TryToOperatorOpns(statement.STLOperator, out var operatorOpns, out var conditionOpns))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportError", (MultilingualText)string.Empty, (MultilingualText)statement.UId.ToString());
            }

            // A non-default condition means the statement is read as a statusword, and no operand
            // is used. The access first gets LocalVariable attributes, then its scope is set to
            // Statusword, the only scope ValidateScope accepts for a statusword part.
            if (conditionOpns != default(ConditionOpns))
            {
                accessOpns = new AccessOpns();
                accessOpns.Attributes = AttributesOpns.Fill(OpnsOperandScope.LocalVariable, null, 0, 0);
                FillNumBLIntegerAttribute(accessOpns, StatementNumBlCrIndex);
                accessOpns.Statusword = StatuswordOpns.Fill(conditionOpns);
                accessOpns.IsStatuswordDefined = true;
                ((AttributesOpns)accessOpns.Attributes).Scope = OpnsOperandScope.Statusword;
            }
            else if ((statement.FirstOperand != null && statement.FirstOperand.OperandData.Label == null && STLAccessEOMExtension.IsIndirectAccess(statement.Access)) || statement.IsCompletionStateRange)
            {
                // SaveConvert fills IStatementDataEOM for indirect access and range of completion states to descibe "$O[...]", "$S[...]", "R[...]"
                accessOpns = new AccessOpns();
                accessOpns.Attributes = AttributesOpns.Fill(statement.FirstOperand.OperandData, statement.FirstOperand.UId, null);
                FillNumBLIntegerAttribute(accessOpns, StatementNumBlCrIndex);
                // The statement's token cursor is reset to the local position before
                // IndirectOpns.Fill reads from it, and is read back afterwards, so the local
                // counter continues after the tokens the indirect part consumed.
                statement.CurrentTokenNumber = actTokenPosition;
                accessOpns.Indirect = IndirectOpns.Fill(dependency, statement);
                accessOpns.IsIndirectDefined = true;

                // After the position is read back, the scope is set to Address, the only scope
                // ValidateScope accepts for an indirect part.
                actTokenPosition = statement.CurrentTokenNumber;
                ((AttributesOpns)accessOpns.Attributes).Scope = OpnsOperandScope.Address;
            }
            else if (statement.FirstOperand != null && statement.CallInfo != null)
            {
                accessOpns = new AccessOpns();
                accessOpns.Attributes = AttributesOpns.Fill(statement.FirstOperand.OperandData, statement.FirstOperand.UId, statement.CallInfo);
                FillNumBLIntegerAttribute(accessOpns, StatementNumBlCrIndex);
                // Instruction is tested before Call. If IdentData has neither, the access keeps
                // only its attributes and NumBLs attribute, with no part defined.
                if (statement.CallInfo.IdentData.Instruction != null)
                {
                    var instructionComments = LineCommentOpns.GetCommentDict(statement.CommentArray);
                    accessOpns.Instruction = InstructionOpns.Fill(dependency, statement.CallInfo, statement.SecondOperand, ref actTokenPosition, instructionComments);
                    accessOpns.IsInstructionDefined = true;
                    // An instruction keeps a Call or CallWithType scope as filled, and any other
                    // scope is replaced by Call, matching ValidateScope's rule. A call-info access
                    // below is always set to Call.
                    var scope = ((AttributesOpns)accessOpns.Attributes).Scope;
                    if (scope != OpnsOperandScope.Call && scope != OpnsOperandScope.CallWithType)
                    {
                        ((AttributesOpns)accessOpns.Attributes).Scope = OpnsOperandScope.Call;
                    }
                }
                else if (statement.CallInfo.IdentData.Call != null)
                {
                    var callComments = LineCommentOpns.GetCommentDict(statement.CommentArray);
                    accessOpns.CallInfo = CallInfoOpns.Fill(dependency, statement.CallInfo, statement.SecondOperand, ref actTokenPosition, callComments);
                    accessOpns.IsCallInfoDefined = true;
                    ((AttributesOpns)accessOpns.Attributes).Scope = OpnsOperandScope.Call;
                }
            }
            else if (statement.FirstOperand != null)
            {
                accessOpns = new AccessOpns();
                // The ident-data overload builds the plain-operand access and also takes comments
                // from the same dictionary, with writeCommentsToEnd true.
                accessOpns = AccessOpns.Fill(dependency, statement.FirstOperand.UId, statement.FirstOperand.OperandData, ref actTokenPosition, commentsDict, true);
            }

            // Trailing comments are added only when the branch above has not already filled a
            // comment list, so the first-operand path does not get them twice.
            if (commentsDict != null && commentsDict.Count > 0 && accessOpns != null && !accessOpns.IsCommentListDefined)
            {
                var fctComment = CommentGOpns.Fill(commentsDict, ref actTokenPosition, true);
                if (fctComment != null && fctComment.Count > 0)
                {
                    accessOpns.CommentList = fctComment;
                    accessOpns.IsCommentListDefined = true;
                }
            }

            // Attribute UId is treated as input parameter, not as export parameter !!! #618808
            if (accessOpns != null && accessOpns.Attributes != null)
            {
                // Every access from this method therefore reaches Create with the UId flag false;
                // outside FBD it then needs a nonzero AccessCount or a newly set UId.
                accessOpns.Attributes.IsUIdDefined = false;
            }
            return accessOpns;
        }

        /// <summary>
        /// Builds an access for one operand. language is passed on to the constant and symbol
        /// fills, and writeCommentsToEnd to the comment fill.
        /// </summary>
        internal static AccessOpns Fill(CreateDependency dependency, int identUid, IIdentDataEOM identData, ref int currentTokenNumber, IDictionary<int, ICommentItemEOM> commentItems, bool writeCommentsToEnd = true, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            if (dependency.FactoryForIdentData == null)
            {
                throw new ArgumentException("dependency.FactoryForIdentData == null", "dependency");
            }

            if (identData == null)
            {
                return null;
            }
            AccessOpns retVal = new AccessOpns();
            
            // Attributes are filled first because the constant branch reads the scope they set.
            retVal.Attributes = AttributesOpns.Fill(identData, identUid, null);
            retVal.Language = language;
            FillNumBLIntegerAttribute(retVal, IdentNumBlCrIndex);
            // The first non-null part wins, in this order: label, constant, user type, system
            // type, reference, symbolic access, address. Single-token parts move
            // currentTokenNumber on by one; reference and symbol move it themselves through ref.
            if (identData.Label != null)
            {
                retVal.Label = LabelOpns.Fill(identData);
                retVal.IsLabelDefined = true;
                currentTokenNumber++;
            }
            else if (identData.Constant != null)
            {
                retVal.Constant = ConstantOpns.Fill(identData, ((AttributesOpns)retVal.Attributes).Scope, language);
                retVal.IsConstantDefined = true;
                currentTokenNumber++;
            }
            else if (identData.UserType != null)
            {
                retVal.DataType = DataTypeOpns.Fill(identData);
                retVal.IsDataTypeOpnsDefined = true;
                currentTokenNumber++;
            }
            else if (identData.SystemType != null)
            {
                retVal.DataType = DataTypeOpns.Fill(identData);
                retVal.IsDataTypeOpnsDefined = true;
                currentTokenNumber++;
            }
            else if (identData.Reference != null)
            {
                retVal.Reference = ReferenceOpns.Fill(dependency, identUid, ref currentTokenNumber, identData.Reference.ReferencedIdent);
                retVal.IsReferenceDefined = true;
            }
            else if (IsSymbolicAccess(identData))
            {
                retVal.Symbol = SymbolOpns.Fill(dependency, identData, ref currentTokenNumber, commentItems, language);
                retVal.IsSymbolDefined = true;
            }
            else
            {
                // Address is the fallback. If AddressOpns.Fill returns null, the access has
                // attributes only and the token position does not move.
                retVal.Address = AddressOpns.Fill(identData);
                if (retVal.Address != null)
                {
                    retVal.IsAddressDefined = true;
                    currentTokenNumber++;
                    // Scope is set to Address so that ValidateScope accepts the address part
                    // later.
                    if (retVal.Attributes != null)
                    {
                        ((AttributesOpns)retVal.Attributes).Scope = OpnsOperandScope.Address;
                    }
                }
            }

            // Comments are gathered after the part, so CommentGOpns.Fill starts at the token
            // position just past it.
            if (commentItems != null && commentItems.Count > 0)
            {
                var fctComment = CommentGOpns.Fill(commentItems, ref currentTokenNumber, writeCommentsToEnd);
                if (fctComment != null && fctComment.Count > 0)
                {
                    retVal.CommentList = fctComment;
                    retVal.IsCommentListDefined = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Indirect access, a non-empty local or global symbol path, or a non-blank global name
        /// count as symbolic. The == true comparisons turn the null from ?. into false, so a
        /// missing LocalVariable or GlobalVariable does not match. Example: a GlobalVariable with
        /// an empty path but a Name set still counts.
        /// </summary>
        private static bool IsSymbolicAccess(IIdentDataEOM identData)
        {
            if (identData == null)
            {
                return false;
            }
            if (identData.IndirectAccess != null)
            {
                return true;
            }
            if (identData.LocalVariable?.SymbolPath.Any() == true)
            {
                return true;
            }
            if (identData.GlobalVariable?.SymbolPath.Any() == true)
            {
                return true;
            }
            if (!string.IsNullOrWhiteSpace(identData.GlobalVariable?.Name))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks is NumBLsIntegerAttributeDefined and updates the corresponding flags
        /// </summary>
        /// <param name="accessOpns">AccessOpns</param>
        /// <param name="index">NumBlCrIndex</param>      
        private static void FillNumBLIntegerAttribute(AccessOpns accessOpns, NumBlCrIndex index)
        {
            // The flag mirrors whether the helper produced an attribute. Statements pass RangePos
            // and ident accesses pass OperandPos.
            accessOpns.NumBLsIntegerAttribute = OpnsStaticHelper2.FillNumBLIntegerAttribute(index);
            accessOpns.IsNumBLsIntegerAttributeDefined = accessOpns.NumBLsIntegerAttribute != null;
        }

        /// <summary>
        /// Checks that the scope is compatible with the operand type.
        /// </summary>
        /// <param name="access">AccessOpns</param>
        /// <param name="language">ProgrammingLanguage</param>
        private static void ValidateScope(AccessOpns access, ProgrammingLanguage language, string parentUId)
        {
            // The checks form an else-if chain, so only the first part whose flag is set and whose
            // scope does not fit is reported. Example: a Label in Address scope throws naming
            // Label, even if other parts are also wrong.
            var scope = ((AttributesOpns)access.Attributes).Scope;
            var isValid = true;
            string opName = null;

            if (access.IsLabelDefined && scope != OpnsOperandScope.Label)
            {
                isValid = false;
                opName = nameof(access.Label);
            }
            else if (access.IsConstantDefined
                && (!OpnsOperandScopeMapper.TryGetConstantKindEOM(scope, out var constantKind) || constantKind == ConstantKindEOM.NotDefined))
            {
                isValid = false;
                opName = nameof(access.Constant);
            }
            else if (access.IsCallInfoDefined && scope != OpnsOperandScope.Call)
            {
                isValid = false;
                opName = nameof(access.CallInfo);
            }
            else if (access.IsInstructionDefined
                && scope != OpnsOperandScope.Call
                && scope != OpnsOperandScope.CallWithType)
            {
                isValid = false;
                opName = nameof(access.Instruction);
            }
            else if (access.IsIndirectDefined && scope != OpnsOperandScope.Address)
            {
                isValid = false;
                opName = nameof(access.Indirect);
            }
            else if (access.IsStatuswordDefined && scope != OpnsOperandScope.Statusword)
            {
                isValid = false;
                opName = nameof(access.Statusword);
            }
            else if (access.IsSymbolDefined
                && scope != OpnsOperandScope.GlobalVariable
                && scope != OpnsOperandScope.LocalVariable)
            {
                isValid = false;
                opName = nameof(access.Symbol);
            }
            else if (access.IsAddressDefined && scope != OpnsOperandScope.Address)
            {
                isValid = false;
                opName = nameof(access.Address);
            }
            else if (access.IsExpressionDefined && scope != OpnsOperandScope.Expression)
            {
                isValid = false;
                opName = nameof(access.Expression);
            }
            else if (access.IsDataTypeOpnsDefined
                && scope != OpnsOperandScope.UserType
                && scope != OpnsOperandScope.SystemType)
            {
                isValid = false;
                opName = nameof(access.DataType);
            }
            else if (scope == OpnsOperandScope.CallWithType)
            {
                if (language != ProgrammingLanguage.FBD)
                {
                    isValid = false;
                    opName = nameof(access.Instruction);
                }
                else if (!access.Instruction.IsInstanceDefined)
                {
                    isValid = false;
                    opName = nameof(access.Instruction);
                }
                else
                {
                    // The instance symbol must be in LocalVariable scope, or in GlobalVariable
                    // scope with more than one component. Example: a global instance with a single
                    // component fails.
                    var instanceSymbol = access.Instruction.Instance.SymbolTInstanceT;
                    if (instanceSymbol.Attributes.Scope != OpnsOperandScope.LocalVariable)
                    {
                        // Select followed by ToList().Count is the number of entries in
                        // ComponentAndCommentList.
                        if (instanceSymbol.Attributes.Scope != OpnsOperandScope.GlobalVariable || instanceSymbol.ComponentAndCommentList.Select(x => x.Component).ToList().Count <= 1)
                        {
                            isValid = false;
                            opName = nameof(access.Instruction);
                        }
                    }
                }
            }

            if (!isValid)
            {
                // The message names the scope as text, the part that clashed and the parent UId.
                throw new UserException("FeedbackOpenness", "Opns_Fbk_WrongScopeConstellation", (MultilingualText)OpnsOperandScopeMapper.GetOpnsOperandString(scope), (MultilingualText)opName, (MultilingualText)parentUId);
            }
        }
        #endregion

        /// <summary>
        /// Gets the string representation of this instance.
        /// </summary>
        /// <returns>The string representation of this instance.</returns>
        public override string ToString()
        {
            // Checks symbol, then constant, then instruction, then call info; any other access
            // falls back to object.ToString, which gives the type name. Create quotes this text in
            // its error messages.
            if (IsSymbolDefined)
            {
                return Symbol.ToString();
            }
            if (IsConstantDefined)
            {
                return Constant.ToString();
            }
            else if (IsInstructionDefined)
            {
                return Instruction.ToString();
            }
            else if (IsCallInfoDefined)
            {
                return CallInfo.ToString();
            }
            return base.ToString();
        }

        #endregion Methods
        #region Construction

        /// <summary>
        /// Choose which Logic to use for Import / Export of openness.
        /// </summary>
        private ICalculateInterface calculateStrategy = new OtherLanguageAccessLogicV15();

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        public AccessOpns()
        {
            // Every constructor that chains here starts from Clear's state; the field initializer
            // has already placed the default strategy.
            Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="attributes">AttributesOpns</param>
        /// <param name="isDataTypeDefined">bool</param>
        /// <param name="dataTypeOpns">DataTypeOpns</param>
        public AccessOpns(AttributesOpns attributes, bool isDataTypeDefined, DataTypeOpns dataTypeOpns)
        {
            // Calls Clear directly instead of chaining to this(), with the same starting state;
            // Language ends as BRIVOBEX.
            Clear();
            Attributes = attributes;
            IsDataTypeOpnsDefined = isDataTypeDefined;
            DataType = dataTypeOpns;
            Language = ProgrammingLanguage.BRIVOBEX;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="attributes">AttributesOpns</param>
        /// <param name="isConstantDefined">bool</param>
        /// <param name="constant">ConstantOpns</param>
        /// <param name="language">ProgrammingLanguage</param>
        public AccessOpns(AttributesOpns attributes, bool isConstantDefined, ConstantOpns constant, ProgrammingLanguage language)
            : this()
        {
            Attributes = attributes;
            IsConstantDefined = isConstantDefined;
            Constant = constant;
            Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="attributes">AttributesOpns</param>
        /// <param name="isCallInfoDefined">bool</param>
        /// <param name="callInfo">CallInfoOpns</param>
        /// <param name="language">ProgrammingLanguage</param>
        public AccessOpns(AttributesOpns attributes, bool isCallInfoDefined, CallInfoOpns callInfo, ProgrammingLanguage language)
            : this()
        {
            // AccessCount 1 lets a call-info access built here pass Create outside FBD without a
            // UId attribute; the other constructors leave it at 0.
            AccessCount = 1;
            Attributes = attributes;
            IsCallInfoDefined = isCallInfoDefined;
            CallInfo = callInfo;
            Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="attributes">AttributesOpns</param>
        /// <param name="isSymbolDefined">bool</param>
        /// <param name="symbol">SymbolOpns</param>
        /// <param name="language">ProgrammingLanguage</param>
        public AccessOpns(AttributesOpns attributes, bool isSymbolDefined, SymbolOpns symbol, ProgrammingLanguage language)
            : this()
        {
            Attributes = attributes;
            IsSymbolDefined = isSymbolDefined;
            Symbol = symbol;
            Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="attributes">AttributesOpns</param>
        /// <param name="isLabelDefined">bool</param>
        /// <param name="label">LabelOpns</param>
        /// <param name="language">ProgrammingLanguage</param>
        public AccessOpns(AttributesOpns attributes, bool isLabelDefined, LabelOpns label, ProgrammingLanguage language)
            : this()
        {
            Attributes = attributes;
            IsLabelDefined = isLabelDefined;
            Label = label;
            Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="attributes">AttributesOpns</param>
        /// <param name="isInstructionDefined">bool</param>
        /// <param name="instruction">InstructionOpns</param>
        /// <param name="language">ProgrammingLanguage</param>
        public AccessOpns(AttributesOpns attributes, bool isInstructionDefined, InstructionOpns instruction, ProgrammingLanguage language)
            : this()
        {
            Attributes = attributes;
            IsInstructionDefined = isInstructionDefined;
            Instruction = instruction;
            Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="attributes">AttributesOpns</param>
        /// <param name="predefinedVariable">PredefinedVariableOpns</param>
        public AccessOpns(AttributesOpns attributes, PredefinedVariableOpns predefinedVariable, ProgrammingLanguage language)
            : this()
        {
            Attributes = attributes;
            PredefinedVariable = predefinedVariable;
            IsPredefinedVariableDefined = true;
            Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="attributes">AttributesOpns</param>
        /// <param name="address">AddressOpns</param>
        public AccessOpns(AttributesOpns attributes, AddressOpns address, ProgrammingLanguage language)
            : this()
        {
            Attributes = attributes;
            Address = address;
            IsAddressDefined = true;
            Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="obj">AccessOpns</param>
        public AccessOpns(AccessOpns opns)
        {
            // Indirect, Statusword, Expression, DataType and Reference are shared with the
            // original, not cloned. NumBLsIntegerAttribute is
            // shared, not cloned.
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            // A null Attributes on the source stays null in the copy; otherwise it is cloned.
            if (opns.Attributes != null)
            {
                Attributes = (AttributesOpns)((AttributesOpns)opns.Attributes).Clone();
            }
            AccessCount = opns.AccessCount;

            IsNumBLsIntegerAttributeDefined = opns.IsNumBLsIntegerAttributeDefined;
            if (IsNumBLsIntegerAttributeDefined)
            {
                NumBLsIntegerAttribute = opns.NumBLsIntegerAttribute;
            }

            IsLabelDefined = opns.IsLabelDefined;
            if (IsLabelDefined)
            {
                // Label, constant, call info, instruction, symbol, address, offset, comments and
                // predefined variable are copied only when their flag is set, so a part present
                // without its flag is not carried over.
                Label = (LabelOpns)opns.Label.Clone();
            }

            IsConstantDefined = opns.IsConstantDefined;
            if (IsConstantDefined)
            {
                Constant = (ConstantOpns)opns.Constant.Clone();
            }

            IsCallInfoDefined = opns.IsCallInfoDefined;
            if (IsCallInfoDefined)
            {
                CallInfo = (CallInfoOpns)opns.CallInfo.Clone();
            }

            IsInstructionDefined = opns.IsInstructionDefined;
            if (IsInstructionDefined)
            {
                Instruction = (InstructionOpns)opns.Instruction.Clone();
            }

            IsIndirectDefined = opns.IsIndirectDefined;
            Indirect = opns.Indirect;

            IsStatuswordDefined = opns.IsStatuswordDefined;
            Statusword = opns.Statusword;

            IsExpressionDefined = opns.IsExpressionDefined;
            Expression = opns.Expression;

            IsDataTypeOpnsDefined = opns.IsDataTypeOpnsDefined;
            DataType = opns.DataType;

            IsReferenceDefined = opns.IsReferenceDefined;
            Reference = opns.Reference;

            IsSymbolDefined = opns.IsSymbolDefined;
            if (IsSymbolDefined)
            {
                Symbol = (SymbolOpns)opns.Symbol.Clone();
            }

            IsAddressDefined = opns.IsAddressDefined;
            if (IsAddressDefined)
            {
                Address = (AddressOpns)opns.Address.Clone();
            }

            IsAbsoluteOffsetDefined = opns.IsAbsoluteOffsetDefined;
            if (IsAbsoluteOffsetDefined)
            {
                // AbsoluteOffset is copied through its copy constructor instead of Clone.
                AbsoluteOffset = new AbsoluteOffsetOpns(opns.AbsoluteOffset);
            }
            IsCommentListDefined = opns.IsCommentListDefined;
            if (IsCommentListDefined)
            {
                // The copy gets a new list of new CommentGOpns objects, so adding or removing
                // comments on one side leaves the other list unchanged.
                CommentList = opns.CommentList.Select(c => new CommentGOpns(c)).ToList();
            }

            IsPredefinedVariableDefined = opns.IsPredefinedVariableDefined;
            if (IsPredefinedVariableDefined)
            {
                PredefinedVariable = (PredefinedVariableOpns)opns.PredefinedVariable.Clone();
            }

            // ChildType goes through the setter, which writes the source's type back into the
            // matching part of the copy; for a shared part such as Expression that is the source's
            // own object.
            ChildType = opns.ChildType;
            // Neither Clear nor calculateStrategy is copied, so the copy uses the default strategy
            // from the field initializer whatever the source used.
            Language = opns.Language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="logic">ICalculateInterface</param>
        /// <param name="xmlReader">XmlReader</param>
        /// <param name="language">ProgrammingLanguage</param>
        /// <param name="parentUId">string</param>
        /// <param name="extraParams">object</param>
        public AccessOpns(ICalculateInterface logic, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams = null)
            : this()
        {
            Language = language;
            // The strategy is replaced before Import runs, so the given logic does the reading; a
            // null logic makes Import throw.
            calculateStrategy = logic;
            Import(xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessOpns"/> class.
        /// </summary>
        /// <param name="xmlReader">The XML reader to read from.</param>
        public AccessOpns(XmlReader xmlReader, string parentUId, ProgrammingLanguage language, object extraParams)
        {
            // This overload neither chains to this() nor calls Clear, so only the field
            // initializers apply before Import: the default strategy, with Attributes and every
            // part still unset.
            Language = language;
            Import(xmlReader, language, parentUId, extraParams);
        }


        #endregion Construction

        #region BRIVOBEX

        #region Import BRIVOBEX
        /// <summary>
        /// Imports BRIVOBEX ICU-RefNode
        /// </summary>
        /// <param name="xmlRead"></param>
        /// <param name="BRIVOBEXOpennessSupport"></param>
        /// <param name="parentUid"></param>
        internal static string ImportBRIVOBEX(XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUid)
        {
            // Collects the generated text in a new StringBuilder and returns it as a string.
            System.Text.StringBuilder accessCommandBuilder = new System.Text.StringBuilder();
            ImportBRIVOBEX(accessCommandBuilder, xmlReader, BRIVOBEXOpennessSupport, parentUid);
            return accessCommandBuilder.ToString();
        }

        internal static void ImportBRIVOBEX(System.Text.StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUid)
        {
            // Reading the attributes of the current element also yields the scope that each child
            // tag is checked against.
            AttributesOpns evtaLinttributesOpns = new AttributesOpns(xmlReader, parentUid);
            OpnsOperandScope operandScope = evtaLinttributesOpns.Scope;

            // BRIVOBEX import requires a UId. The error text depends on whether a parent UId is known.
            if (!evtaLinttributesOpns.IsUIdDefined)
            {
                if (!String.IsNullOrEmpty(parentUid))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", (MultilingualText)"UId", (MultilingualText)"Access", (MultilingualText)parentUid);
                }
                else
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_MissingAttribute", (MultilingualText)"UId", (MultilingualText)"Access");
                }
            }
            else
            {
                // From here on parentUid is the access's own UId, so child errors name this
                // access.
                parentUid = evtaLinttributesOpns.UId.ToString();
            }

            // operandPosition is passed by ref only to Symbol children, so its value carries over
            // from one Symbol child to the next.
            int operandPosition = 0;
            bool subTreeAlreadyRead = false;

            // After a child is handled, Skip has already moved the reader to the next node, so
            // subTreeAlreadyRead suppresses one Read. Example: for two adjacent Constant elements,
            // Skip lands on the second and the loop tests it without calling Read, which would
            // otherwise jump over it.
            while (subTreeAlreadyRead || xmlReader.Read())
            {
                subTreeAlreadyRead = false;

                // Text, whitespace and end-tag nodes fall through and are passed over by the next
                // Read.
                if (xmlReader.IsStartElement())
                {
                    // The child importer gets a reader bounded to this element, moved onto its
                    // start tag by MoveToContent, so it cannot read past the element.
                    XmlReader xmlSubReader = xmlReader.ReadSubtree();
                    xmlSubReader.MoveToContent();

                    // Each known child is first checked against the scope; any other tag name
                    // stops the import with a not-supported error naming that tag.
                    switch (xmlReader.Name)
                    {
                        case "Constant":
                            ValidateBRIVOBEXScope(operandScope, parentUid, xmlReader.Name);
                            ConstantOpns.ImportBRIVOBEX(sb, xmlSubReader, BRIVOBEXOpennessSupport, operandScope, parentUid);
                            break;
                        case "CallInfo":
                            ValidateBRIVOBEXScope(operandScope, parentUid, xmlReader.Name);
                            CallInfoOpns.ImportBRIVOBEX(sb, xmlSubReader, BRIVOBEXOpennessSupport, operandScope, parentUid);
                            break;
                        case "DataType":
                            ValidateBRIVOBEXScope(operandScope, parentUid, xmlReader.Name);
                            DataTypeOpns.ImportBRIVOBEX(sb, xmlSubReader, BRIVOBEXOpennessSupport, operandScope, parentUid);
                            break;
                        case "Symbol":
                            ValidateBRIVOBEXScope(operandScope, parentUid, xmlReader.Name);
                            SymbolOpns.ImportBRIVOBEX(sb, xmlSubReader, BRIVOBEXOpennessSupport, operandScope, ref operandPosition, parentUid);
                            break;
                        case "Label":
                            ValidateBRIVOBEXScope(operandScope, parentUid, xmlReader.Name);
                            LabelOpns.ImportBRIVOBEX(sb, xmlSubReader, BRIVOBEXOpennessSupport, operandScope, parentUid);
                            break;
                        case "Instruction":
                            ValidateBRIVOBEXScope(operandScope, parentUid, xmlReader.Name);
                            InstructionOpns.ImportBRIVOBEX(sb, xmlSubReader, BRIVOBEXOpennessSupport, operandScope, parentUid);
                            break;
                        case "Address":
                            ValidateBRIVOBEXScope(operandScope, parentUid, xmlReader.Name);
                            // Address import takes no scope argument; the scope is only checked by
                            // the line above.
                            AddressOpns.ImportBRIVOBEX(sb, xmlSubReader, BRIVOBEXOpennessSupport, parentUid);
                            break;
                        case "PredefinedVariable":
                            ValidateBRIVOBEXScope(operandScope, parentUid, xmlReader.Name);
                            PredefinedVariableOpns.ImportBRIVOBEX(sb, xmlSubReader, operandScope, parentUid);
                            break;
                        default:
                            throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", (MultilingualText)(xmlReader.Name), (MultilingualText)parentUid);
                    }

                    subTreeAlreadyRead = true;

                    xmlReader.Skip();
                }
            }
        }
        #endregion

        #region Fill BRIVOBEX
        /// <summary>
        /// Uses BRIVOBEX as the language. Unknown node types give an access that has only attributes.
        /// </summary>
        internal static AccessOpns Fill(ISCLOpennessNode oNode, UIdProvider uidProvider)
        {
            AccessOpns retVal = new AccessOpns();

            // The attributes get a new UId from uidProvider, and the child fills draw further UIds
            // from the same provider.
            retVal.Attributes = AttributesOpns.Fill(oNode, uidProvider.GetUId());
            retVal.Language = ProgrammingLanguage.BRIVOBEX;
            switch (oNode.NodeType)
            {
                case BRIVOBEXOpennessNodeType.Label:
                    retVal.Label = LabelOpns.Fill(oNode, uidProvider);
                    retVal.IsLabelDefined = true;
                    break;
                case BRIVOBEXOpennessNodeType.Constant:
                    // The constant part is filled only when attributes exist, because its scope is
                    // read from them.
                    if (retVal.Attributes != null)
                    {
                        retVal.Constant = ConstantOpns.Fill(oNode, ((AttributesOpns)retVal.Attributes).Scope, uidProvider, retVal.Language);
                        retVal.IsConstantDefined = true;
                    }
                    break;
                case BRIVOBEXOpennessNodeType.CallInfo:
                    retVal.CallInfo = CallInfoOpns.Fill(oNode, uidProvider);
                    retVal.IsCallInfoDefined = true;
                    break;
                case BRIVOBEXOpennessNodeType.Instruction:
                    retVal.Instruction = InstructionOpns.Fill(oNode, uidProvider);
                    retVal.IsInstructionDefined = true;
                    break;
                case BRIVOBEXOpennessNodeType.PredefinedVariable:
                    // The node is cast with as, and the predefined variable gets the node's name
                    // and a new UId of its own.
                    var predefinedVar = oNode as ISCLOpennessPredefinedVar;
                    retVal.PredefinedVariable = new PredefinedVariableOpns(new PredefinedVariableAttributesOpns(predefinedVar.Name, uidProvider.GetUId()));
                    retVal.IsPredefinedVariableDefined = true;
                    break;
                // Local and global variables, named-value constants and addresses all become a
                // Symbol part, with the attribute scope passed in.
                case BRIVOBEXOpennessNodeType.LocalVariable:
                case BRIVOBEXOpennessNodeType.GlobalVariable:
                case BRIVOBEXOpennessNodeType.NamedValueConstant:
                case BRIVOBEXOpennessNodeType.Address:
                    retVal.Symbol = SymbolOpns.Fill(oNode, uidProvider, ((AttributesOpns)retVal.Attributes).Scope);
                    retVal.IsSymbolDefined = true;
                    break;
                default:
                    break;
            }

            return retVal;
        }

        #endregion

        #endregion BRIVOBEX
        #region Comparison

        /// <summary>
        /// Determines whether the specified other is equal to this instance with import flag.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// true if the specified other is equal to this instance; otherwise, false.
        /// </returns>
        public override bool Equals(Object other)
        {
            // Plain Equals uses the non-import comparison.
            return Equals(other, false);
        }

        /// <summary>
        /// Determines whether the specified other is equal to this instance without import flag.
        /// </summary>
        /// <param name="obj">The other.</param>
        /// <param name="isImport">isImport flag</param>
        /// <returns>
        /// true if the specified other is equal to this instance; otherwise, false.
        /// </returns>
        public virtual bool Equals(Object obj, bool isImport)
        {
            // Anything that is not an AccessOpns, including null, is unequal.
            AccessOpns tmpAccess = obj as AccessOpns;

            if (tmpAccess == null)
            {
                return false;
            }

            // Attributes must be an AttributesOpns, otherwise the cast throws.
            bool isEqual = ((AttributesOpns)Attributes).Equals(tmpAccess.Attributes, isImport);

            // The result is built with &=, so every check runs and any single mismatch makes it
            // false.
            isEqual &= Language.Equals(tmpAccess.Language);
            isEqual &= AccessCount.Equals(tmpAccess.AccessCount);

            // In import mode the NumBLs attribute is ignored when either side marks it
            // informative; otherwise, as in normal mode, its flag and value must match. Example:
            // an informative attribute on one side and none on the other compare equal on import
            // but not otherwise.
            if (isImport)
            {
                if ((tmpAccess.NumBLsIntegerAttribute != null) && tmpAccess.NumBLsIntegerAttribute.Attributes.IsInformative)
                {
                    // OK
                }
                else if ((NumBLsIntegerAttribute != null) && NumBLsIntegerAttribute.Attributes.IsInformative)
                {
                    //OK
                }
                else
                {
                    isEqual &= IsNumBLsIntegerAttributeDefined.Equals(tmpAccess.IsNumBLsIntegerAttributeDefined);
                    if (((NumBLsIntegerAttribute == null) && (tmpAccess.NumBLsIntegerAttribute != null)))
                    {
                        isEqual = false;
                    }
                    if (NumBLsIntegerAttribute != null)
                    {
                        isEqual &= NumBLsIntegerAttribute.Equals(tmpAccess.NumBLsIntegerAttribute, isImport);
                    }
                }
            }
            else
            {
                isEqual &= IsNumBLsIntegerAttributeDefined.Equals(tmpAccess.IsNumBLsIntegerAttributeDefined);
                if (NumBLsIntegerAttribute == null && tmpAccess.NumBLsIntegerAttribute != null)
                {
                    isEqual = false;
                }
                if (NumBLsIntegerAttribute != null)
                {
                    isEqual &= NumBLsIntegerAttribute.Equals(tmpAccess.NumBLsIntegerAttribute, isImport);
                }
            }
            // Only the Label flag is compared, not its content. Constant, symbol and call info are
            // compared by flag and by value with the same isImport; parts not handled here, such
            // as instruction, address or comments, do not affect equality.
            isEqual &= IsLabelDefined.Equals(tmpAccess.IsLabelDefined);
            // Null on this side with a value on the other side is unequal; the reverse case is
            // left to the part's own Equals.
            if (Constant == null && tmpAccess.Constant != null)
            {
                isEqual = false;
            }
            if (Constant != null)
            {
                isEqual &= Constant.Equals(tmpAccess.Constant, isImport);
            }
            isEqual &= IsConstantDefined.Equals(tmpAccess.IsConstantDefined);
            isEqual &= IsSymbolDefined.Equals(tmpAccess.IsSymbolDefined);
            if (Symbol == null && tmpAccess.Symbol != null)
            {
                isEqual = false;
            }
            if (Symbol != null)
            {
                isEqual &= Symbol.Equals(tmpAccess.Symbol, isImport);
            }
            isEqual &= IsCallInfoDefined.Equals(tmpAccess.IsCallInfoDefined);
            if (CallInfo == null && tmpAccess.CallInfo != null)
            {
                isEqual = false;
            }
            if (CallInfo != null)
            {
                isEqual &= CallInfo.Equals(tmpAccess.CallInfo, isImport);
            }

            return isEqual;
        }

        /// <summary>
        /// Hashcode of Access
        /// </summary>
        /// <returns>Hashcode of Access</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Comparison

        #region ICloneable Members

        /// <summary>
        /// Clone instance
        /// </summary>
        /// <returns>clone Instance</returns>
        public virtual object Clone()
        {
            // Delegates to the copy constructor, so the clone shares the same parts that
            // constructor shares.
            return new AccessOpns(this);
        }

        #endregion ICloneable Members
        #region Private
        #region BRIVOBEX
        private static void ValidateBRIVOBEXScope(OpnsOperandScope scope, string parentUid, string child)
        {
            // isValid ends true when the child tag does not fit the scope, and that case throws.
            // Example: Label scope with a Constant child sets it true and throws; a Label child
            // sets it false and passes.
            bool isValid = false;
            switch (scope)
            {
                case OpnsOperandScope.GlobalConstant:
                case OpnsOperandScope.LocalConstant:
                case OpnsOperandScope.TypedConstant:
                case OpnsOperandScope.AddressConstant:
                case OpnsOperandScope.LiteralConstant:
                case OpnsOperandScope.AlarmConstant:
                case OpnsOperandScope.NamedValueConstant:
                    isValid = (child != "Constant");
                    break;
                case OpnsOperandScope.GlobalVariable:
                case OpnsOperandScope.LocalVariable:
                    isValid = (child != "Symbol");
                    break;
                case OpnsOperandScope.Label:
                    isValid = (child != "Label");
                    break;
                case OpnsOperandScope.Address:
                    // Address scope accepts Address, Indirect and Symbol children. Indirect is
                    // listed, but ImportBRIVOBEX has no case for it and would reject it as an
                    // unsupported tag.
                    isValid = (child != "Address" && child != "Indirect" && child != "Symbol");
                    break;
                case OpnsOperandScope.Call:
                    isValid = (child != "CallInfo" && child != "Instruction");
                    break;
                case OpnsOperandScope.SystemType:
                case OpnsOperandScope.UserType:
                    isValid = (child != "DataType");
                    break;
                case OpnsOperandScope.PredefinedVariable:
                    isValid = (child != "PredefinedVariable");
                    break;
                // Undef and any scope not listed leave isValid false, so every child tag is
                // accepted for them.
                case OpnsOperandScope.Undef:
                    break;
            }
            if (isValid)
            {
                // The message names the scope as text, the child tag and the access's UId.
                throw new UserException("FeedbackOpenness", "Opns_Fbk_WrongScopeConstellation", (MultilingualText)OpnsOperandScopeMapper.GetOpnsOperandString(scope), (MultilingualText)child, (MultilingualText)parentUid);
            }
        }
        #endregion
        #endregion
    }
}
