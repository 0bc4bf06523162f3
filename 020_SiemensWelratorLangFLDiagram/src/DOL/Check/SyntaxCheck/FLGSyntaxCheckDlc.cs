/*
 * Answers syntax-check requests for a function-diagram editor by forwarding nearly every call to
 * one of two helpers that are created on first use and reused afterwards. Equation, operand,
 * connection, name, pin-type and cardinality queries go to an IFlgNetCheck built by
 * FlgNetCheck.Create with this object as its argument. The IFLGSyntaxCheckForFlgNetCheck members
 * hand that helper target settings, parsers and the block check. Block, comment, constant,
 * identifier, type and parser queries go to an IBlockSyntaxCheckInternal obtained through the
 * working context's resolver. Only the block check is released on dispose, and setting
 * IdentManager can attach a missing working context before the block check is first used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Block.Compiler.Internal.CompilerDriver;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.DebugInfo.DataInstanceDB;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.Config;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.SymbolTable.ProjectLibrary;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Checker;
using Siemens.Welrator.Lang.Model.TextLad;
using Siemens.Welrator.Lang.Platform.ExceptionService;
using Siemens.Welrator.Lang.Symbols.DOLExternal.Enums;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Platform.ExceptionService;
using Siemens.Welrator.Lang.Types.Platform.Helper;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using MnemonicEnum = Siemens.Automation.DomainModel.Mnemonic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    /// <summary>
    /// Holds no checking logic of its own apart from lazy creation, attaching and disposal. Each
    /// interface member is implemented explicitly or as a public method and passes its arguments
    /// unchanged to the net check or the block check, so results, out values and exceptions come
    /// from those helpers. The only exceptions are the wrapping of identifications and operands
    /// into Flg adapters, the mnemonic lookup, and the IdentManager setter.
    /// </summary>
    internal sealed class FLGSyntaxCheckDlc : DlcBase, IFLGSyntaxCheck, IBlockSyntaxCheck, ISyntaxCheck, IDisposable, IEquationSupport, IAutoModeTypeProvider, IFLGSyntaxCheckForFlgNetCheck, ISyntaxCheckParserSupplier, ISyntaxCheckInternal
    {
        /// <summary>
        /// Cached net-check helper, filled by GetNewFlgNetCheck on the first equation, operand or
        /// auto-mode call. It is never reset, replaced or disposed in this class, so one instance
        /// serves the whole lifetime of this object.
        /// </summary>
        private IFlgNetCheck m_FlgNetCheck;
        
        #region Parser context
        /// <summary>
        /// Backing field for the block check. It stays null until the BlockSyntaxCheck getter runs
        /// and is set back to null by Dispose. Dispose reads this field rather than the property so
        /// that it does not create an instance only to release it.
        /// </summary>
        private IBlockSyntaxCheckInternal m_BlockSyntaxCheck = null;
        /// <summary>
        /// Every delegating member reads this property, so the first call of any of them is what
        /// creates and attaches the block check. Members that never touch the block check, such as
        /// the equation methods, do not trigger creation unless the net check reads it back through
        /// IFLGSyntaxCheckForFlgNetCheck.
        /// </summary>
        private IBlockSyntaxCheckInternal BlockSyntaxCheck
        {
            get
            {
                // Creation is guarded only by this null check, so after Dispose has cleared the
                // field, a later access builds a new instance again.
                if (m_BlockSyntaxCheck == null)
                {
                    // WorkingContext must already be set when this line runs, because its
                    // DlcResolver is dereferenced without a null check. The new block check is
                    // attached to the same working context when it is a DLC; otherwise the as-cast
                    // yields null and the Attach call is skipped.
                    m_BlockSyntaxCheck = WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateBlockSyntaxCheck();
                    (m_BlockSyntaxCheck as IDlc)?.Attach(WorkingContext);
                }
                return m_BlockSyntaxCheck;
            }
        }
        #endregion

        #region IDlc overrides
        /// <summary>
        /// Returns a fresh, unconfigured instance attached to the given working context. Neither
        /// cached helper is carried over, so the clone builds its own net check and block check on
        /// first use. Settings such as the ident manager or feedback context must therefore be set
        /// again on the clone.
        /// </summary>
        protected override IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            // The new object starts with both cache fields null and disposedValue false.
            var clonedDlc = new FLGSyntaxCheckDlc();
            ((IDlc)clonedDlc).Attach(workingContext);
            return clonedDlc;
        }
        #endregion

        /// <summary>
        /// Returns the cached net check and creates it only on the first call; every later call
        /// gets the same instance.
        /// </summary>
        private IFlgNetCheck GetNewFlgNetCheck()
        {
            // The null-coalescing assignment stores the result of FlgNetCheck.Create in the field,
            // so the factory runs once per instance of this class.
            return m_FlgNetCheck ?? (m_FlgNetCheck = FlgNetCheck.Create(this));
        }
     
        #region IAutoMethodProvider

     
        /// <summary>
        /// Get the correct polymorph type for dynamic operands
        /// </summary>
        /// <param name="typeAndSections">List of operand types and sections</param>
        /// <param name="validAutoModeTypes">List of valid polymorph types</param>
        TypeClass IAutoModeTypeProvider.GetAutoModeType(IEnumerable<OperandTypeAndSection> typeAndSections, ICollection<TypeClass> validAutoModeTypes)
        {
            // Delegates entirely to the net check, which receives the operand types with their
            // sections plus the allowed polymorphic types and picks one of them.
            return GetNewFlgNetCheck().GetAutoModeType(typeAndSections, validAutoModeTypes);
        }
        #endregion

        #region IEquationSupport

        /// <summary>
        /// The equation context and the expandPins flag pass through untouched, and the net check's
        /// result object is returned as it is.
        /// </summary>
        CheckEquationResult IEquationSupport.CheckEquation(EquationContext equationContext, bool expandPins)
        {
            return GetNewFlgNetCheck().CheckEquation(equationContext, expandPins);
        }

        /// <summary>
        /// Single-input overload; the net check decides the return value and fills newEquation.
        /// </summary>
        bool IEquationSupport.RenumberEquationInputs(int deletedInputNumber, string equation, out string newEquation)
        {
            return GetNewFlgNetCheck().RenumberEquationInputs(deletedInputNumber, equation, out newEquation);
        }

        /// <summary>
        /// List overload for several deleted inputs at once; it also goes to the same net-check
        /// instance.
        /// </summary>
        bool IEquationSupport.RenumberEquationInputs(List<int> deletedInputNumbers, string equation, out string newEquation)
        {
            return GetNewFlgNetCheck().RenumberEquationInputs(deletedInputNumbers, equation, out newEquation);
        }

        /// <summary>
        /// Returns the net check's sequence directly, so any deferred enumeration happens when the
        /// caller iterates.
        /// </summary>
        IEnumerable<string> IEquationSupport.GetPossibleOperations(EquationContext equationContext)
        {
            return GetNewFlgNetCheck().GetPossibleOperations(equationContext);
        }

        /// <summary>
        /// Example equations also come straight from the net check for the given context.
        /// </summary>
        IEnumerable<string> IEquationSupport.GetExampleEquations(EquationContext equationContext)
        {
            return GetNewFlgNetCheck().GetExampleEquations(equationContext);
        }

        #endregion

        #region IFLGSyntaxCheck interface implementation.
        /// <summary>
        /// The caller's identification and operand are wrapped in new FlgIdentification and
        /// FlgCheckOperand objects on every call before reaching the net check. The boolean result
        /// and messageCell come from the net check.
        /// </summary>
        bool IFLGSyntaxCheck.TryCheckOperand(IIdentification supportIdentification, ICheckOperand checkOperand, out IMessageCell messageCell)
        {
            return GetNewFlgNetCheck().TryCheckOperand(new FlgIdentification(supportIdentification), new FlgCheckOperand(checkOperand), out messageCell);
        }

        bool IFLGSyntaxCheck.TryCheckConnection(IIdentification supportIdentification, ICheckConnection checkCon, out IMessageCell messageCell)
        {
            // Only the identification is wrapped here; the connection object is passed to the net
            // check as received.
            return GetNewFlgNetCheck().TryCheckConnection(new FlgIdentification(supportIdentification), checkCon, out messageCell);
        }

        /// <summary>
        /// Looks up names for a reference id in the net check; symbolicName, absoluteName and
        /// operandFound are filled there and returned through these out parameters.
        /// </summary>
        bool IFLGSyntaxCheck.TryGetNames(IIdentification supportIdentification, int refId, out string symbolicName, out string absoluteName, out bool operandFound)
        {
            return GetNewFlgNetCheck().TryGetNames(new FlgIdentification(supportIdentification), refId, out symbolicName, out absoluteName, out operandFound);
        }

        /// <summary>
        /// The pin is wrapped as a FlgCheckOperand like an ordinary operand, and the type tuples
        /// come from the net check.
        /// </summary>
        bool IFLGSyntaxCheck.TryGetPinTypes(IIdentification supportIdentification, ICheckOperand checkPin, out DataTypeConversionTypeTuple[] pinTypes)
        {
            return GetNewFlgNetCheck().TryGetPinTypes(new FlgIdentification(supportIdentification), new FlgCheckOperand(checkPin), out pinTypes);
        }

        /// <summary>
        /// Converts the Try pattern into a plain return value. The boolean from TryGetPossibleTypes
        /// is discarded, so callers receive only whatever array the net check assigned to the out
        /// parameter.
        /// </summary>
        string[] IFLGSyntaxCheck.GetPossibleTypes(string name, int refId, string otherTypeName, string otherType, string[] allTypes)
        {
            string[] possibleTypes;
            GetNewFlgNetCheck().TryGetPossibleTypes(name, refId, otherTypeName, otherType, allTypes, out possibleTypes);
            return possibleTypes;
        }

        /// <summary>
        /// Gate overload without the other-type arguments; it follows the same pattern of
        /// discarding the Try result and returning the out array.
        /// </summary>
        string[] IFLGSyntaxCheck.GetPossibleTypes(string gate, int refId, string[] allTypes)
        {
            string[] possibleTypes;
            GetNewFlgNetCheck().TryGetPossibleTypes(gate, refId, allTypes, out possibleTypes);
            return possibleTypes;
        }

        /// <summary>
        /// Same wrapping as TryCheckOperand, but routed to the net check's empty-operand variant.
        /// </summary>
        bool IFLGSyntaxCheck.TryCheckEmptyOperand(IIdentification supportIdentification, ICheckOperand checkOperand, out IMessageCell messageCell)
        {
            return GetNewFlgNetCheck().TryCheckEmptyOperand(new FlgIdentification(supportIdentification), new FlgCheckOperand(checkOperand), out messageCell);
        }

        /// <summary>
        /// The answer is the out value set by TryCanChangeCardinality; the method's own boolean
        /// return value is ignored here.
        /// </summary>
        bool IFLGSyntaxCheck.CanChangeCardinality(IFLGElement owner, string name, int currentValue, int newValue)
        {
            bool result;
            GetNewFlgNetCheck().TryCanChangeCardinality(owner, name, currentValue, newValue, out result);
            return result;
        }

        #endregion IFLGSyntaxCheck interface implementation

        #region IFLGSyntaxCheckForFlgNetCheck

        /// <summary>
        /// Gives the net check the block check typed as ISyntaxCheckInternal, which is how the net
        /// check reaches the block-level checks. Reading it creates the block check if needed.
        /// </summary>
        ISyntaxCheckInternal IFLGSyntaxCheckForFlgNetCheck.SyntaxCheck
        {
            get { return BlockSyntaxCheck; }
        }

        /// <summary>
        /// Reads IECPLObject from the block check; the value belongs to the block check and is not
        /// stored in this class.
        /// </summary>
        IIECPLObject IFLGSyntaxCheckForFlgNetCheck.IECPLObject
        {
            get
            {
                return BlockSyntaxCheck.IECPLObject;
            }
        }

        /// <summary>
        /// Exposes this object's working context so the net check resolves services in the same
        /// context as this class.
        /// </summary>
        IWorkingContext IFLGSyntaxCheckForFlgNetCheck.WorkingContext
        {
            get { return WorkingContext; }
        }

        /// <summary>
        /// Forwards the target type list from the block check without copying it here.
        /// </summary>
        IList<string> IFLGSyntaxCheckForFlgNetCheck.TypesOnTarget
        {
            get { return BlockSyntaxCheck.TypesOnTarget; }
        }

        /// <summary>
        /// The maximum operand count for JL is supplied by the block check; the same value is also
        /// exposed through ISyntaxCheckInternal.MaxOperandForJL.
        /// </summary>
        int IFLGSyntaxCheckForFlgNetCheck.MaxOperandForJL
        {
            get { return BlockSyntaxCheck.MaxOperandForJL; }
        }

        /// <summary>
        /// The LReal support flag is also forwarded from the block check, so the net check and
        /// ISyntaxCheckInternal callers see the same value.
        /// </summary>
        bool IFLGSyntaxCheckForFlgNetCheck.FullLRealSupport
        {
            get { return BlockSyntaxCheck.FullLRealSupport; }
        }

        /// <summary>
        /// Highlight computation runs in the block check; the net check passes the input text,
        /// search text and existing highlight list through this member.
        /// </summary>
        CharacterRange IFLGSyntaxCheckForFlgNetCheck.VariableIndexHighlight(string inputText, string findText, List<CharacterRange> highlightList)
        {
            return BlockSyntaxCheck.VariableIndexHighlight(inputText, findText, highlightList);
        }

        /// <summary>
        /// The support test for a type name on the CPU runs in the block check.
        /// </summary>
        bool IFLGSyntaxCheckForFlgNetCheck.IsTypeOnCPUSupported(string type)
        {
            return BlockSyntaxCheck.IsTypeOnCPUSupported(type);
        }

        /// <summary>
        /// This overload takes a BlockLogicError; the ISyntaxCheck overloads further down take a
        /// string help id or an int feedback number.
        /// </summary>
        bool IFLGSyntaxCheckForFlgNetCheck.FindHelpId(List<ErrorInfo> errorInfoList, BlockLogicError feedbackNumber)
        {
            return BlockSyntaxCheck.FindHelpId(errorInfoList, feedbackNumber);
        }

        /// <summary>
        /// Variant-compare type lists are computed by the block check from the conditions and the
        /// pin types.
        /// </summary>
        ISplSwType[] IFLGSyntaxCheckForFlgNetCheck.GetTypesForVariantCompare(IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray)
        {
            return BlockSyntaxCheck.GetTypesForVariantCompare(dataTypeConditionsList, pinTypeArray);
        }

        /// <summary>
        /// Calls GetParser on the block check directly, whereas the ISyntaxCheckParserSupplier
        /// overload with the same arguments first casts the block check to that interface.
        /// </summary>
        IParserInternal IFLGSyntaxCheckForFlgNetCheck.GetParser(ICompileUnit compileUnit, MnemonicEnum mnemonic, IUIdProvider uidProvider)
        {
            return BlockSyntaxCheck.GetParser(compileUnit, mnemonic, uidProvider);
        }

        /// <summary>
        /// The only member here that neither helper answers: the mnemonic comes from the working
        /// context, so the net check follows the context's current mnemonic setting.
        /// </summary>
        MnemonicEnum IFLGSyntaxCheckForFlgNetCheck.GetCurrentMnemonic()
        {
            return WorkingContext.GetCurrentMnemonic();
        }
        #endregion
       
        #region BlockLogic.IBlockSyntaxCheckInternal

        /// <summary>
        /// Returns the same block-check property as
        /// ISyntaxCheckInternal.IsCodedFailsafeBlockOrLibWriterMode, but exposed as a method on
        /// IFLGSyntaxCheck.
        /// </summary>
        bool IFLGSyntaxCheck.IsCodedFailsafeBlockOrLibWriterMode()
        {
            return BlockSyntaxCheck.IsCodedFailsafeBlockOrLibWriterMode;
        }
        #endregion

        #region IBlockSyntaxCheck.Members

        /// <summary>
        /// Interface info for a reference id is produced by the block check.
        /// </summary>
        IBlockInterfaceInfo IBlockSyntaxCheck.GetBlockInterfaceInfo(int refId)
        {
            return (BlockSyntaxCheck).GetBlockInterfaceInfo(refId);
        }

        /// <summary>
        /// Maps a type reference id to a block interface reference id inside the block check, using
        /// the uId and identification given by the caller.
        /// </summary>
        int IBlockSyntaxCheck.GetBlockInterfaceRefIdFromTypeRefId(int refId, int uId, IIdentification identification)
        {
            return (BlockSyntaxCheck).GetBlockInterfaceRefIdFromTypeRefId(refId, uId, identification);
        }

        /// <summary>
        /// The test for inserting a core object as a call is answered by the block check.
        /// </summary>
        bool IBlockSyntaxCheck.CanInsertAsCall(ICoreObject coreObject, IIdentification identification)
        {
            return (BlockSyntaxCheck).CanInsertAsCall(coreObject, identification);
        }

        /// <summary>
        /// Insert is forwarded with all of its out parameters, so messageCell, instanceName and
        /// local are whatever the block check sets.
        /// </summary>
        int IBlockSyntaxCheck.InsertCall(ICoreObject coreObject, int uId, IIdentification identification,
                                   out IMessageCell messageCell, out string instanceName, out bool local)
        {
            return (BlockSyntaxCheck).InsertCall(coreObject, uId, identification, out messageCell,
                                                 out instanceName, out local);
        }
        #endregion

        #region BlockLogic.ISyntaxCheck.Members

        IIdentManagerExternal ISyntaxCheck.IdentManager
        {
            // Reading IdentManager also goes through the property, so it creates the block check
            // if none exists yet.
            get { return (BlockSyntaxCheck).IdentManager; }
            // The setter may attach this object to a working context before the block check is
            // touched. That order matters, because the BlockSyntaxCheck getter dereferences
            // WorkingContext.
            set
            {
                // Attaches only when this object has no context yet and the value is an
                // IIdentManager with a non-null WorkingContext. If a context is already set, the
                // manager's context is not used, and other IIdentManagerExternal values are passed
                // on without any attach.
                if (WorkingContext == null && value is IIdentManager
                    && ((value as IIdentManager)?.WorkingContext != null))
                {
                    ((IDlc)this).Attach((value as IIdentManager).WorkingContext);
                }
                (BlockSyntaxCheck).IdentManager = value;
            }
        }

        /// <summary>
        /// The feedback context is stored only in the block check; this class keeps no copy, so a
        /// block check recreated after Dispose would not have it.
        /// </summary>
        IFeedbackContext ISyntaxCheck.FeedbackContext
        {
            get { return (BlockSyntaxCheck).FeedbackContext; }
            set { (BlockSyntaxCheck).FeedbackContext = value; }
        }

        /// <summary>
        /// Like FeedbackContext, this flag lives in the block check and is lost if that instance is
        /// replaced.
        /// </summary>
        bool ISyntaxCheck.IecTypecheckInFLG
        {
            get { return (BlockSyntaxCheck).IecTypecheckInFLG; }
            set { (BlockSyntaxCheck).IecTypecheckInFLG = value; }
        }

        /// <summary>
        /// Overload that deletes by an array of location pairs; the other overload takes a single
        /// refId and uId.
        /// </summary>
        void ISyntaxCheck.DeleteUId(LocationPair[] locationPairArray, IIdentification identification)
        {
            (BlockSyntaxCheck).DeleteUId(locationPairArray, identification);
        }
        void ISyntaxCheck.DeleteUId(int refId, int uId, IIdentification identification)
        {
            (BlockSyntaxCheck).DeleteUId(refId, uId, identification);
        }

        /// <summary>
        /// The comment functions here all work through the block check; NewComment returns the id
        /// that Comment, ChangeComment, DeleteComment and CommentHasTranslations then take as
        /// dictId.
        /// </summary>
        int ISyntaxCheck.NewComment(string comment, IIdentification identification)
        {
            return (BlockSyntaxCheck).NewComment(comment, identification);
        }

        string ISyntaxCheck.Comment(int dictId, IIdentification identification)
        {
            return (BlockSyntaxCheck).Comment(dictId, identification);
        }

        /// <summary>
        /// messageCell and the boolean result both come from the block check.
        /// </summary>
        bool ISyntaxCheck.ChangeComment(int dictId, string changedComment, IIdentification identification, out IMessageCell messageCell)
        {
            return (BlockSyntaxCheck).ChangeComment(dictId, changedComment, identification, out messageCell);
        }

        bool ISyntaxCheck.DeleteComment(int dictId, IIdentification identification)
        {
            return (BlockSyntaxCheck).DeleteComment(dictId, identification);
        }

        bool ISyntaxCheck.CommentHasTranslations(int dictId, IIdentification identification)
        {
            return (BlockSyntaxCheck).CommentHasTranslations(dictId, identification);
        }

        /// <summary>
        /// Ident lookup by reference id is also done by the block check.
        /// </summary>
        IIdent ISyntaxCheck.GetIdent(int refId)
        {
           return (BlockSyntaxCheck).GetIdent(refId);
        }

        /// <summary>
        /// Core-object operand insertion follows the same two-step pattern as calls: first
        /// CanInsertAsOperand, then InsertOperand returning an int and a message cell.
        /// </summary>
        bool ISyntaxCheck.CanInsertAsOperand(ICoreObject coreObject, IIdentification identification)
        {
            return (BlockSyntaxCheck).CanInsertAsOperand(coreObject, identification);
        }

        int ISyntaxCheck.InsertOperand(ICoreObject coreObject, int uId, IIdentification identification, out IMessageCell messageCell)
        {
            return (BlockSyntaxCheck).InsertOperand(coreObject, uId, identification, out messageCell);
        }

        /// <summary>
        /// Short overload without an expected type; the following overload adds the expected type
        /// and the flag for ignoring a type qualifier.
        /// </summary>
        bool ISyntaxCheck.InitValue(string valueString, out IInitInfo initValue)
        {
            return (BlockSyntaxCheck).InitValue(valueString, out initValue);
        }

        bool ISyntaxCheck.InitValue(string valueString, TypeClass expectedType, out IInitInfo initValue, bool isgnoreTypeQualifier)
        {
            return (BlockSyntaxCheck).InitValue(valueString, expectedType, out initValue, isgnoreTypeQualifier);
        }

        /// <summary>
        /// Five CheckConstant overloads follow, differing by string length, uid with ErrorInfo
        /// output, or an array of expected types with a timer flag. All of them go to the block
        /// check with the matching signature.
        /// </summary>
        bool ISyntaxCheck.CheckConstant(IInitInfo initInfo, TypeClass expectedType)
        {
            return (BlockSyntaxCheck).CheckConstant(initInfo, expectedType);
        }

        bool ISyntaxCheck.CheckConstant(IInitInfo initInfo, TypeClass expectedType, int stringLength)
        {
            return (BlockSyntaxCheck).CheckConstant(initInfo, expectedType, stringLength);
        }

        bool ISyntaxCheck.CheckConstant(int uid, IInitInfo initInfo, TypeClass expectedType, int stringLength, out ErrorInfo errorInfo)
        {
            return (BlockSyntaxCheck).CheckConstant(uid, initInfo, expectedType, stringLength, out errorInfo);
        }

        bool ISyntaxCheck.CheckConstant(int uid, IInitInfo initInfo, TypeClass expectedType, out ErrorInfo errorInfo)
        {
            return (BlockSyntaxCheck).CheckConstant(uid, initInfo, expectedType, out errorInfo);
        }

        bool ISyntaxCheck.CheckConstant(int uid, IInitInfo initInfo, TypeClass[] expectedTypeArray, bool checkTimeOnIECTimer,  out ErrorInfo errorInfo)
        {
            return ( BlockSyntaxCheck).CheckConstant(uid, initInfo, expectedTypeArray, checkTimeOnIECTimer, out errorInfo);
        }

        /// <summary>
        /// The identifier validity checks come in plain, instruction, FLG, STL and BRIVOBEX
        /// variants. The Compile variants add a target ProgrammingLanguage, and each variant is
        /// forwarded to the block-check method of the same name.
        /// </summary>
        bool ISyntaxCheck.CheckIsIdentValid(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return (BlockSyntaxCheck).CheckIsIdentValid(uid, ident, out errorInfo);
        }

        bool ISyntaxCheck.CheckIsInstructionIdentValid(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return ( BlockSyntaxCheck).CheckIsInstructionIdentValid(uid, ident, out errorInfo);
        }

        bool ISyntaxCheck.CheckIsInstructionIdentValid(int uid, IIdent ident, out List<ErrorInfo> errorInfoList)
        {
            return (BlockSyntaxCheck).CheckIsInstructionIdentValid(uid, ident, out errorInfoList);
        }

        bool ISyntaxCheck.CheckIsInstructionIdentValidCompile(int uid, IIdent ident, ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList)
        {
            return (BlockSyntaxCheck).CheckIsInstructionIdentValidCompile(uid, ident, convertToLanguage, out errorInfoList);
        }

        /// <summary>
        /// FLG variant with display name, gate exception rule and instance-DB flag; the overload at
        /// CheckIsIdentValidFLG with a conditions list adds data type conditions.
        /// </summary>
        bool ISyntaxCheck.CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList)
        {
            return (BlockSyntaxCheck).CheckIsIdentValidFLG(uid, ident, displayName, gateException, isAccessInstanceDB, out errorInfoList);
        }

        bool ISyntaxCheck.CheckIsIdentValidFLGCompile(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, ProgrammingLanguage convertToLanguage, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList)
        {
            return (BlockSyntaxCheck).CheckIsIdentValidFLGCompile(uid, ident, displayName, gateException, convertToLanguage, isAccessInstanceDB, out errorInfoList);
        }

        bool ISyntaxCheck.CheckIsIdentValid(int uid, IIdent ident, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
        {
            return (BlockSyntaxCheck).CheckIsIdentValid(uid, ident, dataTypeConditionsList, out errorInfo);
        }

        bool ISyntaxCheck.CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList)
        {
            return (BlockSyntaxCheck).CheckIsIdentValidFLG(uid, ident, displayName, gateException, isAccessInstanceDB, dataTypeConditionsList, out errorInfoList);
        }

        bool ISyntaxCheck.CheckIsIdentValidFLGCompile(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, ProgrammingLanguage convertToLanguage, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList)
        {
            return (BlockSyntaxCheck).CheckIsIdentValidFLGCompile(uid, ident, displayName, gateException, convertToLanguage, isAccessInstanceDB, dataTypeConditionsList, out errorInfoList);
        }

        /// <summary>
        /// The STL variant also returns a TokenProperty for the operand through its second out
        /// parameter.
        /// </summary>
        bool ISyntaxCheck.CheckIsIdentValidSTL(int uid, IIdent ident, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, bool compileCheck, bool isCallParam, out List<ErrorInfo> errorInfoList, out TokenProperty operandProperty)
        {
            return (BlockSyntaxCheck).CheckIsIdentValidSTL(uid, ident, isAccessInstanceDB, dataTypeConditionsList, compileCheck, isCallParam, out errorInfoList, out operandProperty);
        }

        bool ISyntaxCheck.CheckIsIdentValidBRIVOBEX(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return (BlockSyntaxCheck).CheckIsIdentValidBRIVOBEX(uid, ident, out errorInfo);
        }

        /// <summary>
        /// Variable-index checking returns both an error list and the character ranges to
        /// highlight.
        /// </summary>
        bool ISyntaxCheck.CheckVariableIndex(int uid, IIdent ident, GateCheckExceptionRule gateException, out List<ErrorInfo> errorInfoList, out CharacterRange[] highlightArray)
        {
            return (BlockSyntaxCheck).CheckVariableIndex(uid, ident, gateException, out errorInfoList, out highlightArray);
        }

        bool ISyntaxCheck.CheckVariableIndexCompile(int uid, IIdent ident, GateCheckExceptionRule gateException, ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList)
        {
            return (BlockSyntaxCheck).CheckVariableIndexCompile(uid, ident, gateException, convertToLanguage, out errorInfoList);
        }

        /// <summary>
        /// String help-id overload; the next one takes an int feedback number, and both search the
        /// given error list inside the block check.
        /// </summary>
        bool ISyntaxCheck.FindHelpId(List<ErrorInfo> errorInfoList, string helpId)
        {
            return (BlockSyntaxCheck).FindHelpId(errorInfoList, helpId);
        }

        bool ISyntaxCheck.FindHelpId(List<ErrorInfo> errorInfoList, int feedbackNumber)
        {
            return (BlockSyntaxCheck).FindHelpId(errorInfoList, feedbackNumber);
        }

        /// <summary>
        /// The type-list getters for variant, move, any and parameter pins all return arrays
        /// computed by the block check.
        /// </summary>
        ISplSwType[] ISyntaxCheck.GetTypesForVariant(IList<DataTypeConditions> dataTypeConditionsList)
        {
            return (BlockSyntaxCheck).GetTypesForVariant(dataTypeConditionsList);
        }

        ISplSwType[] ISyntaxCheck.GetTypesForMove(GateCheckExceptionRule gateException, PinDirection pinDir)
        {
            return (BlockSyntaxCheck).GetTypesForMove(gateException, pinDir);
        }

        ISplSwType[] ISyntaxCheck.GetTypesForAny(TypeClass expectedType)
        {
            return (BlockSyntaxCheck).GetTypesForAny(expectedType);
        }

        ISplSwType[] ISyntaxCheck.GetTypesForParameter()
        {
            return (BlockSyntaxCheck).GetTypesForParameter();
        }

        /// <summary>
        /// Builds an IIdent from the operand text with an optional cross-reference location, using
        /// the block check.
        /// </summary>
        IIdent ISyntaxCheck.Operand(string operandString, CrossRefLocation? xRefLocation)
        {
            return (BlockSyntaxCheck).Operand(operandString, xRefLocation);
        }

        IErrorInfo ISyntaxCheck.CheckIdent(IIdent ident)
        {
            return (BlockSyntaxCheck).CheckIdent(ident);
        }
        #endregion

        #region BlockLogic.ISyntaxCheckParserSupplier.Members

        /// <summary>
        /// The explicit cast throws InvalidCastException if the block check does not implement
        /// ISyntaxCheckParserSupplier; the same cast is used by all four parser members here.
        /// </summary>
        IParserInternal ISyntaxCheckParserSupplier.GetParser(ICompileUnit compileUnit, MnemonicEnum mnemonic)
        {
            return ((ISyntaxCheckParserSupplier)BlockSyntaxCheck).GetParser(compileUnit, mnemonic);
        }

        /// <summary>
        /// Overload with a UID provider; its result matches the
        /// IFLGSyntaxCheckForFlgNetCheck.GetParser path except for the interface through which the
        /// call is made.
        /// </summary>
        IParserInternal ISyntaxCheckParserSupplier.GetParser(ICompileUnit compileUnit, MnemonicEnum mnemonic, IUIdProvider uidProvider)
        {
            return ((ISyntaxCheckParserSupplier)BlockSyntaxCheck).GetParser(compileUnit, mnemonic, uidProvider);
        }

        /// <summary>
        /// Initial-value parsers come from the block check through the same supplier cast.
        /// </summary>
        IParserInternal ISyntaxCheckParserSupplier.GetInitValueParser(ICompileUnit compileUnit)
        {
            return ((ISyntaxCheckParserSupplier)BlockSyntaxCheck).GetInitValueParser(compileUnit);
        }

        IParserInternal ISyntaxCheckParserSupplier.GetInitValueParser(ICompileUnit compileUnit, IUIdProvider uidProvider)
        {
            return ((ISyntaxCheckParserSupplier)BlockSyntaxCheck).GetInitValueParser(compileUnit, uidProvider);
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Set once Dispose(bool) has run, so repeated Dispose calls release the block check at
        /// most once.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Only the disposing path releases anything; a call with false would just set the flag.
        /// The cached net check is not released here.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Testing the field instead of the property avoids creating and attaching a
                    // block check just to dispose it.
                    if (m_BlockSyntaxCheck != null)
                    {
                        m_BlockSyntaxCheck.Dispose();
                        // Clearing the field ends this object's reference to the released
                        // instance. Because the getter does not consult disposedValue, a later
                        // member call would create and attach a new block check.
                        m_BlockSyntaxCheck = null;
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Explicit IDisposable implementation, so callers must dispose through the interface.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object, since disposal has already
            // happened.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region ISyntaxCheckInternal Members

        /// <summary>
        /// The ISyntaxCheckInternal members repeat values and checks of the block check one to one,
        /// so this class can be passed where that interface is expected.
        /// </summary>
        bool ISyntaxCheckInternal.IsCodedFailsafeBlockOrLibWriterMode
        {
            get
            {
                return BlockSyntaxCheck.IsCodedFailsafeBlockOrLibWriterMode;
            }
        }

        bool ISyntaxCheckInternal.IsParentFailsafe
        {
            get
            {
                return BlockSyntaxCheck.IsParentFailsafe;
            }
        }

        /// <summary>
        /// Returns a List&lt;string&gt;, while IFLGSyntaxCheckForFlgNetCheck.TypesOnTarget returns
        /// the same block-check property typed as IList&lt;string&gt;.
        /// </summary>
        List<string> ISyntaxCheckInternal.TypesOnTarget
        {
            get
            {
                return BlockSyntaxCheck.TypesOnTarget;
            }
        }

        bool ISyntaxCheckInternal.FullLRealSupport
        {
            get { return BlockSyntaxCheck.FullLRealSupport; }
        }

        int ISyntaxCheckInternal.MaxOperandForJL
        {
            get { return BlockSyntaxCheck.MaxOperandForJL; }
        }

        /// <summary>
        /// MUX has its own maximum operand count next to the JL limit above; both come from the
        /// block check.
        /// </summary>
        int ISyntaxCheckInternal.MaxOperandForMUX
        {
            get { return BlockSyntaxCheck.MaxOperandForMUX; }
        }

        bool ISyntaxCheckInternal.IsUsedPlcLanguageLevel6
        {
            get { return BlockSyntaxCheck.IsUsedPlcLanguageLevel6; }
        }

        /// <summary>
        /// All fifteen arguments, including the pin section and formal names and the out errorInfo,
        /// are passed in their original order.
        /// </summary>
        bool ISyntaxCheckInternal.CheckAccessSectionAndParamTypeIsAllowed(int uid, TypeClass blockType, CheckTypeExceptionRule checkTypeException, GateCheckExceptionRule gateException, bool isPlusTarget, bool isCallBox, IIdent ident, Section identSection, TypeClass identType, bool isPinBoolType,
                                                                           PinDirection pinDirection, string pinSectionName, string pinFormalName, IList<DataTypeConditions> dataTypeConditions, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckAccessSectionAndParamTypeIsAllowed(uid, blockType, checkTypeException, gateException, isPlusTarget, isCallBox, ident, identSection, identType, isPinBoolType,
                                                                            pinDirection, pinSectionName, pinFormalName, dataTypeConditions, out errorInfo);
        }

        /// <summary>
        /// Returns the IIdent produced by the block check for an alarm parameter, given the user
        /// ident, the instance DB reference id and the expected type.
        /// </summary>
        IIdent ISyntaxCheckInternal.CheckAlarmIdent(IIdent userIdent, int refIdOfInstanceDB, CrossRefLocation xRefLocation, string paramName, TypeClass expectedType)
        {
            return BlockSyntaxCheck.CheckAlarmIdent(userIdent, refIdOfInstanceDB, xRefLocation, paramName, expectedType);
        }

        /// <summary>
        /// Two overloads take either a single formal type or an array of pin types; the block check
        /// decides how the array is matched.
        /// </summary>
        bool ISyntaxCheckInternal.CheckHWTypes(int uid, TypeClass identType, ISplSwType formalType, bool isAssignment, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckHWTypes(uid, identType, formalType, isAssignment, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckHWTypes(int uid, TypeClass identType, ISplSwType[] pinType, bool isAssignment, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckHWTypes(uid, identType, pinType, isAssignment, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckStringCharAccess(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckStringCharAccess(uid, ident, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckOnlyArrayOfCharType(IList<DataTypeConditions> dataTypeConditions, IIdent ident, int uid, ISplSwType[] pinTypeArray, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckOnlyArrayOfCharType(dataTypeConditions, ident, uid, pinTypeArray, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckIsImplicitConvertAllowed(IIdent ident, TypeClass expectedType, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckIsImplicitConvertAllowed(ident, expectedType, out errorInfo);
        }

        string ISyntaxCheckInternal.GetTypeNameFromIdent(IIdent ident)
        {
            return BlockSyntaxCheck.GetTypeNameFromIdent(ident);
        }

        /// <summary>
        /// Same lookup as the previous overload, but also returns the rid number through the out
        /// parameter.
        /// </summary>
        string ISyntaxCheckInternal.GetTypeNameFromIdent(IIdent ident, out int ridNumber)
        {
            return BlockSyntaxCheck.GetTypeNameFromIdent(ident, out ridNumber);
        }

        bool ISyntaxCheckInternal.CheckVariantDataType(IIdent ident, int uid, TypeClass identType, Section identSection, ISplSwType[] pinTypeArray, string pinName, GateCheckExceptionRule gateException, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckVariantDataType(ident, uid, identType, identSection, pinTypeArray, pinName, gateException, dataTypeConditionsList, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckParameterType(IIdent ident, int uid, TypeClass identType, Section identSection, string pinName, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckParameterType(ident, uid, identType, identSection, pinName, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckTypeIdType(IIdent ident, int uid, TypeClass identType, string pinName, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckTypeIdType(ident, uid, identType, pinName, dataTypeConditionsList, out errorInfo);
        }

        /// <summary>
        /// Short overload; the longer one adds pin direction, conditions, the constant flag and the
        /// original pin type, and returns a CheckTypeExceptionRule.
        /// </summary>
        bool ISyntaxCheckInternal.CompareBasisTypes(IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray,  GateCheckExceptionRule gateException)
        {
            return BlockSyntaxCheck.CompareBasisTypes(ident, identType, pinTypeArray, gateException);
        }

        bool ISyntaxCheckInternal.CompareBasisTypes(IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray, GateCheckExceptionRule gateException, PinDirection pinDir, IList<DataTypeConditions> listConditions, bool isUserOrTypeQualifierConstant, ISplSwType originalPinType, out CheckTypeExceptionRule checkTypeException)
        {
            return BlockSyntaxCheck.CompareBasisTypes(ident, identType, pinTypeArray, gateException, pinDir, listConditions, isUserOrTypeQualifierConstant, originalPinType, out checkTypeException);
        }

        bool ISyntaxCheckInternal.CheckAnyDataType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException, IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray, PinDirection pinDir, TypeClass parentBlockType, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckAnyDataType(ident, uid, pinName, gateException, dataTypeConditionsList, pinTypeArray, pinDir, parentBlockType, out errorInfo);
        }

        /// <summary>
        /// Same check as the previous overload, plus character ranges for highlighting the
        /// offending part of the text.
        /// </summary>
        bool ISyntaxCheckInternal.CheckAnyDataType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException, IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray, PinDirection pinDir, TypeClass parentBlockType, out ErrorInfo errorInfo, out CharacterRange[] charRangeForHighlight)
        {
            return BlockSyntaxCheck.CheckAnyDataType(ident, uid, pinName, gateException, dataTypeConditionsList, pinTypeArray, pinDir, parentBlockType, out errorInfo, out charRangeForHighlight);
        }

        bool ISyntaxCheckInternal.CheckPointerDataType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException, ISplSwType[] pinTypeArray, PinDirection pinDir, TypeClass parentBlockType, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckPointerDataType(ident, uid, pinName, gateException, pinTypeArray, pinDir, parentBlockType, out errorInfo);
        }

        IMemberContainer ISyntaxCheckInternal.GetInterfaceMember(IIdent ident)
        {
            return BlockSyntaxCheck.GetInterfaceMember(ident);
        }

        bool ISyntaxCheckInternal.GetArrayTypeInfoFromIdent(IIdent ident, out IMemberContainer navItem, out bool childExist)
        {
            return BlockSyntaxCheck.GetArrayTypeInfoFromIdent(ident, out navItem, out childExist);
        }

        bool ISyntaxCheckInternal.CheckIsIdentArrayElementOrStructMember(int uid, IIdent ident, IList<DataTypeConditions> dataTypeConditionsList, PinDirection formalSideDirection, TypeClass expectedType, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckIsIdentArrayElementOrStructMember(uid, ident, dataTypeConditionsList, formalSideDirection, expectedType, out errorInfo);
        }

        /// <summary>
        /// Four CheckAccessibility overloads follow: by cross-reference access kind with one pin
        /// type, or by pin direction with an array of pin types, each optionally with the block
        /// type and a formal-side member.
        /// </summary>
        bool ISyntaxCheckInternal.CheckAccessibility(IIdent ident, CrossRefAccessKind xrefAccessKind, int uid, IList<DataTypeConditions> dataTypeConditionsList, ISplSwType pinType, GateCheckExceptionRule gateException, string pinName, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckAccessibility(ident, xrefAccessKind, uid, dataTypeConditionsList, pinType, gateException, pinName, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckAccessibility(IIdent ident, PinDirection pinDir, int uid, IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray, bool isOperandInstanceDB, GateCheckExceptionRule gateException, CheckTypeExceptionRule checkTypeException, string pinName, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckAccessibility(ident, pinDir, uid, dataTypeConditionsList, pinTypeArray, isOperandInstanceDB, gateException, checkTypeException, pinName, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckAccessibility(IIdent ident, CrossRefAccessKind xrefAccessKind, int uid, IList<DataTypeConditions> dataTypeConditionsList, ISplSwType pinType, GateCheckExceptionRule gateException, string pinName, TypeClass blockType, IMemberContainer formalSideMember, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckAccessibility(ident, xrefAccessKind, uid, dataTypeConditionsList,
                pinType, gateException, pinName, blockType, formalSideMember, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckAccessibility(IIdent ident, PinDirection pinDir, int uid, IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray, bool isOperandInstanceDB, GateCheckExceptionRule gateException, CheckTypeExceptionRule checkTypeException, string pinName, TypeClass blockType, IMemberContainer formalSideMember, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckAccessibility(ident, pinDir, uid, dataTypeConditionsList, pinTypeArray,
                        isOperandInstanceDB, gateException, checkTypeException, pinName, blockType, formalSideMember, out errorInfo);
        }

        /// <summary>
        /// Constant-operand accessibility has a cross-reference-kind form and a pin-direction form;
        /// the second also takes the EN or line-in flag and the compile unit.
        /// </summary>
        bool ISyntaxCheckInternal.CheckAccessibilityConstant(IIdent ident, CrossRefAccessKind xrefAccessKind, int uid, IList<DataTypeConditions> dataTypeConditionsList, ISplSwType pinType, string pinName, GateCheckExceptionRule gateException, TypeClass blockType, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckAccessibilityConstant(ident, xrefAccessKind, uid, dataTypeConditionsList, pinType, pinName, gateException, blockType, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckAccessibilityConstant(IIdent ident, PinDirection pinDir, int uid, IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray, string pinName, GateCheckExceptionRule gateException, CheckTypeExceptionRule checkTypeException, TypeClass blockType, bool isLineInPinOrEN, ICompileUnit compileUnit, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckAccessibilityConstant(ident, pinDir, uid, dataTypeConditionsList, pinTypeArray,
                                                               pinName, gateException, checkTypeException, blockType, isLineInPinOrEN, compileUnit, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckPartQualifiedAccess(int uid, IIdent ident, string formalName, TypeClass calleeBlockType, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckPartQualifiedAccess(uid, ident, formalName, calleeBlockType, out errorInfo);
        }

        ISplSwType[] ISyntaxCheckInternal.GetTypesForExtraConvertRules()
        {
            return BlockSyntaxCheck.GetTypesForExtraConvertRules();
        }

        bool ISyntaxCheckInternal.CompareNavigatorItem(int uid, IIdent ident, IMemberContainer pinNavItem, GateCheckExceptionRule gateException, PinDirection pinDir, IList<DataTypeConditions> dataTypeConditionsList, string formalSideName, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CompareNavigatorItem(uid, ident, pinNavItem, gateException, pinDir, dataTypeConditionsList, formalSideName, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckRemoteDateType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckRemoteDateType(ident, uid, pinName, gateException, out errorInfo);
        }

        /// <summary>
        /// Three CheckStringType overloads differ in whether the implicit-conversion flag is passed
        /// and whether the conversion type is returned.
        /// </summary>
        bool ISyntaxCheckInternal.CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName, PinDirection pinDir, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckStringType(ident, uid, pinName, pinStringLen, pinTypeName, pinDir, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName, PinDirection pinDir, bool isImplicitConversionErrorPossibleSupported, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckStringType(ident, uid, pinName, pinStringLen, pinTypeName, pinDir, isImplicitConversionErrorPossibleSupported, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName, PinDirection pinDir, bool isImplicitConversionErrorPossibleSupported, out ErrorInfo errorInfo, out ConversionType implicitConversionType)
        {
            return BlockSyntaxCheck.CheckStringType(ident, uid, pinName, pinStringLen, pinTypeName, pinDir, isImplicitConversionErrorPossibleSupported, out errorInfo, out implicitConversionType);
        }

        /// <summary>
        /// Returns an array of ErrorInfo rather than a single one, as filled by the block check.
        /// </summary>
        bool ISyntaxCheckInternal.CheckFailSafeAccess(IIdent ident, int uid, IBlock parentBlock, IdentClientSyntaxCheckExtensionDataflowDirection pinDirection, out ErrorInfo[] errorInfos)
        {
            return BlockSyntaxCheck.CheckFailSafeAccess(ident, uid, parentBlock, pinDirection, out errorInfos);
        }

        /// <summary>
        /// The instance-on-call check also reports, through ignoreSectionCheck, whether the caller
        /// may skip the section check.
        /// </summary>
        bool ISyntaxCheckInternal.CheckInstanceOnCall(int uid, bool isCallLRef, IIdent instanceIdent, bool isPlusTarget, TypeClass pinType, int pinRidNumber, Guid pinVersionGuid, string pinName, TypeClass identType, int identRidNumber, Guid identVersionGuid, string identName, out bool ignoreSectionCheck, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckInstanceOnCall(uid, isCallLRef, instanceIdent, isPlusTarget, pinType, pinRidNumber, pinVersionGuid, pinName, identType, identRidNumber, identVersionGuid, identName, out ignoreSectionCheck, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckFBFCAsParameter(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckFBFCAsParameter(uid, ident, out errorInfo);
        }

        /// <summary>
        /// The second GetMoveTypes overload also takes the operand type.
        /// </summary>
        ISplSwType[] ISyntaxCheckInternal.GetMoveTypes(bool isPlusTarget, PinDirection pinDir, GateCheckExceptionRule gateException)
        {
            return BlockSyntaxCheck.GetMoveTypes(isPlusTarget, pinDir, gateException);
        }

        ISplSwType[] ISyntaxCheckInternal.GetMoveTypes(bool isPlusTarget, PinDirection pinDir, TypeClass opType, GateCheckExceptionRule gateException)
        {
            return BlockSyntaxCheck.GetMoveTypes(isPlusTarget, pinDir, opType, gateException);
        }

        /// <summary>
        /// Array checks compare pin types, navigator item, direction, conditions and the original
        /// pin type, all inside the block check.
        /// </summary>
        bool ISyntaxCheckInternal.CheckArrayDataType(int uid, IIdent ident, ISplSwType[] pinType, IMemberContainer pinNavItem, GateCheckExceptionRule gateException, bool isPlusTarget, PinDirection pinDir, IList<DataTypeConditions> dataTypeConditionsList, string formalName, ISplSwType originalPinType, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckArrayDataType(uid, ident, pinType, pinNavItem, gateException, isPlusTarget, pinDir, dataTypeConditionsList, formalName, originalPinType, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckArraysSubTypeOnMove(IMemberContainer identNavItem, bool isPlusTarget, PinDirection pinDir, GateCheckExceptionRule gateException)
        {
            return BlockSyntaxCheck.CheckArraysSubTypeOnMove(identNavItem, isPlusTarget, pinDir, gateException);
        }

        bool ISyntaxCheckInternal.CheckArrayDimensionsOnMove(IMemberContainer identNavItem, GateCheckExceptionRule gateException)
        {
            return BlockSyntaxCheck.CheckArrayDimensionsOnMove(identNavItem, gateException);
        }

        bool ISyntaxCheckInternal.CheckIsArrayAccessToFirstElementOfArray(IIdent ident, int uid, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckIsArrayAccessToFirstElementOfArray(ident, uid, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckFBTDataType(IIdent ident, int uid, string pinName, ISplSwType[] pinType, IIECPLObject pinBlock, GateCheckExceptionRule gateException, TypeClass identType, PinDirection pinDir, uint pinRid, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckFBTDataType(ident, uid, pinName, pinType, pinBlock, gateException, identType, pinDir, pinRid, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckNullMultiFb(int uid, uint pinRid, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckNullMultiFb(uid, pinRid, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckOffsetOnReferencePin(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckOffsetOnReferencePin(uid, ident, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckSetResetBitField(int uid, IIdent ident, OperandRange identRange, int refIdOfInstance, PinDirection pinDirection, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckSetResetBitField(uid, ident, identRange, refIdOfInstance, pinDirection, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckAlarmType(int uid, IIdent ident, string pinName, TypeClass blockType, TypeClass identType, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckAlarmType(uid, ident, pinName, blockType, identType, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckIsAlarmIdent(int uid, IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckIsAlarmIdent(uid, ident, identType, pinTypeArray, out errorInfo);
        }

        bool ISyntaxCheckInternal.CheckUDTDataType(int uid, IIdent ident, string formalPinName, ISplSwType[] formalPinTypes, IMemberContainer pinNavItem, GateCheckExceptionRule gateException, PinDirection formalPinDirection, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckUDTDataType(uid, ident, formalPinName, formalPinTypes, pinNavItem, gateException, formalPinDirection, dataTypeConditionsList, out errorInfo);
        }

        /// <summary>
        /// Counts any highlight for the text; the result range and the list changes come from the
        /// block check.
        /// </summary>
        CharacterRange ISyntaxCheckInternal.CountOfAnyHighlight(string inputText, string findText, List<CharacterRange> highlightList)
        {
            return BlockSyntaxCheck.CountOfAnyHighlight(inputText, findText, highlightList);
        }

        /// <summary>
        /// The library-element check result is produced by the block check, which also receives the
        /// error logger.
        /// </summary>
        LibElementSpecificSyntaxCheckResult ISyntaxCheckInternal.ResolveResultOfLibElementSpecificSyntaxCheck(int uid, ILibElementSpecificSyntaxCheckData[] paramOfInterest, ILibElementSpecificSyntaxCheckData[] paramToBeChecked, IErrorLogger errorLogger)
        {
            return BlockSyntaxCheck.ResolveResultOfLibElementSpecificSyntaxCheck(uid, paramOfInterest, paramToBeChecked, errorLogger);
        }

        /// <summary>
        /// The error list is passed by ref, so the block check may replace or add to the caller's
        /// list.
        /// </summary>
        bool ISyntaxCheckInternal.CheckUnitIdentStates(int uid, IIdent ident, ref IList<ErrorInfo> errorInfoList)
        {
            return BlockSyntaxCheck.CheckUnitIdentStates(uid, ident, ref errorInfoList);
        }

        ErrorInfo ISyntaxCheckInternal.GetErrorInfoFromUnitIdentState(int uid, IIdent ident, IdentStates state)
        {
            return BlockSyntaxCheck.GetErrorInfoFromUnitIdentState(uid, ident, state);
        }

        /// <summary>
        /// Public methods rather than explicit interface members, so they can also be called on the
        /// class type itself; they behave like the other forwarders.
        /// </summary>
        public bool CheckRemanenceNotMixedForDbUsedAsCallParam(TypeClass identType, IIdent dbIdent, TypeClass formalType)
        {
            return BlockSyntaxCheck.CheckRemanenceNotMixedForDbUsedAsCallParam(identType, dbIdent, formalType);
        }

        public bool CheckOptimizedDBRemanenceValueSettingsAreEqual(IIdent ident)
        {
            return BlockSyntaxCheck.CheckOptimizedDBRemanenceValueSettingsAreEqual(ident);
        }
        #endregion

        #region IFBTPointerPinAssignment
        /// <summary>
        /// Public forwarder for checking a reference-to-FBT assignment between a formal and an
        /// actual ident.
        /// </summary>
        public bool CheckReferenceToFbtAssignment(int uid, IIdent formalIdent, IIdent actualIdent, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckReferenceToFbtAssignment(uid, formalIdent, actualIdent, out errorInfo);
        }
        #endregion

        #region IFBTPointerPinUsageCheck
        /// <summary>
        /// Public forwarder for checking a reference-to-FBT call, taking the formal member instead
        /// of a formal ident.
        /// </summary>
        public bool CheckReferenceToFbtCall(int uid, IMember formalMember, IIdent actualIdent, out ErrorInfo errorInfo)
        {
            return BlockSyntaxCheck.CheckReferenceToFbtCall(uid, formalMember, actualIdent, out errorInfo);
        }
        #endregion

    }
}
