using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Templates.PossiblePinType;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Option;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.TypeExtensionInformation;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TableDefinition;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Symbols.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Symbols.DOLPrivate.Information;
using Siemens.Welrator.Lang.Tia.Utilities.ChangeLog;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.LadderLogicEquation;
using Siemens.Welrator.PlcLanguages.LadderLogicEquation.IECCalcScriptRuntime;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInternal.PlObject.Helper;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Internal;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using DummyErrorLogger = Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger.DummyErrorLogger;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    using Siemens.Welrator.PlcLanguages.BlockLogic.IdentHier.InterfaceDataView;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using System.Drawing;

    /// <summary>
    /// Provides syntax check purposes
    /// </summary>
    internal abstract class NetCheckBase : IForPossiblePinTypeBase, IEquationSupport, IAutoModeTypeProvider
    {
        #region Members

        private INetCheckErrorLogger m_NetCheckErrorLogger;
        private ICompilerUtility m_CompilerUtility;
        private IParserUtilitiesInternal m_ParserUtilities;

        #endregion Members

        #region Properties

        /// <summary>
        /// Gets the syntax checker.
        /// </summary>
        /// <value>The syntax checker.</value>
        protected abstract ISyntaxCheckInternal SyntaxChecker { get; }

        /// <summary>
        /// Gets the ident manager.
        /// </summary>
        protected abstract IIdentManager IdentManager { get; }

        /// <summary>
        /// The max mux cardinality count.
        /// </summary>
        protected int MAX_MUX_CARDINALITY_COUNT
        {
            get
            {
                return 32;
            }
        }

        /// <summary>
        /// The max extensible pins count
        /// </summary>
        protected int MAX_EXTENSIBLE_PINS_COUNT
        {
            get
            {
                return 100;
            }
        }

        /// <summary>
        /// Dereferencing entry point for IWorkingContext
        /// </summary>
        /// <value>Entry point for a dereferenceable id</value>
        protected abstract IWorkingContext WorkingContext { get; }

        /// <summary>
        /// Gets or sets whether the IEC type check is active in FLG.
        /// </summary>
        protected abstract bool IecTypecheckInFLG { get; set; }

        /// <summary>
        /// Gets the target type.
        /// </summary>
        protected abstract TargetType TargetType { get; }

        /// <summary>
        /// Gets whether the target is a plus target.
        /// </summary>
        protected abstract bool IsPlusTarget { get; }

        /// <summary>
        /// Gets the ident info.
        /// </summary>
        protected abstract IIdentInfo IdentInfo { get; }

        /// <summary>
        /// Gets the block logic extraction interface.
        /// </summary>
        protected abstract IBlockLogicExtractionInterface BlockLogicExtractionInterface { get; }

        /// <summary>
        /// Gets whether the check runs for FLG.
        /// </summary>
        protected abstract bool IsFLG { get; }

        public NetCheckBase(IErrorLogger errorLogger, ICompileUnit compileUnit, bool isLanguageConvert)
        {
            SetErrorLogger(errorLogger, isLanguageConvert);
            CompileUnit = compileUnit;
        }

        /// <summary>
        /// Gets (protected) the NetCheckErrorLogger
        /// </summary>
        /// <value>IntecErrorLogger</value>
        protected INetCheckErrorLogger NetCheckErrorLogger
        {
            [DebuggerStepThrough] get { return m_NetCheckErrorLogger; }
        }

        /// <summary>
        /// Gets or sets (protected) the NetworkCompileUnit to work on.
        /// </summary>
        /// <value>A supposed NetworkCompileUnit</value>
        protected ICompileUnit CompileUnit { get; set; }

        /// <summary>
        /// Gets the feedback context so the errors become fed to the error view.
        /// The context will be injected by the LD/FBD compiler by the corresponding logger.
        /// Plain DOL compiles do not have a feedback context so every text-based language can determine itself where the error feedback should end up
        /// </summary>
        protected virtual IFeedbackContext FeedbackContext
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the compilerUtility object
        /// </summary>
        private ICompilerUtility CompilerUtility
        {
            get
            {
                // Created on first use and reused afterwards, so the derived class must return a
                // working BlockLogicExtractionInterface before any auto mode type is requested.
                return m_CompilerUtility ?? (m_CompilerUtility = BlockLogicExtractionInterface.CreateCompilerUtility());
            }
        }

       /// <summary>
        /// The IParserUtilities needed for Mnemonic Information
        /// </summary>
        protected virtual IParserUtilitiesInternal ParserUtilities
        {
            get
            {
                // Cached after the first call. A null result is not cached, so the resolver is
                // queried again on every access until it yields an instance.
                return m_ParserUtilities ?? (m_ParserUtilities = (IParserUtilitiesInternal) WorkingContext?.DlcResolver?.Get<IParserUtilities>());
            }
        }

        /// <summary>
        /// Gets the parent block.
        /// </summary>
        protected virtual IBlock Parent
        {
            get { return CompileUnit?.Parent; }
        }

        /// <summary>
        /// Gets the current mnemonic (array index order).
        /// </summary>
        /// <value>The current mnemonic (array index order).</value>
        protected Mnemonic CurrentMnemonic
        {
            get
            {
                return ParserUtilities.CurrentMnemonic;
            }
        }

        /// <summary>
        /// Rechecks the masterident of the interface without generating an error messages.
        /// </summary>
        protected IDisposable RecheckMasterIdentWithoutErrorMessage()
        {
            // The current logger is kept so the returned handle can put it back. Callers must
            // dispose the handle, or every later error is swallowed by the dummy logger.
            INetCheckErrorLogger origNetCheckErrorLogger = m_NetCheckErrorLogger;
            // While this replacement is active, every GenerateError call made through
            // NetCheckErrorLogger is discarded.
            m_NetCheckErrorLogger = new DummyErrorLogger();

            // Nesting works only in last-in, first-out order. Each handle restores the logger that
            // was active when it was created.
            return OnDispose.Invoke(() =>
            {
                m_NetCheckErrorLogger = origNetCheckErrorLogger;
            });
        }

        #endregion Properties

        #region Protected Methods

        /// <summary>
        /// Protected method for setting the errorLogger
        /// </summary>
        /// <param name="errorLogger"></param>
        /// <param name="isLanguageConvert"></param>
        protected void SetErrorLogger(IErrorLogger errorLogger, bool isLanguageConvert)
        {
            // A null logger is allowed. Checks still run and return their results, but they report
            // nothing.
            if (errorLogger == null)
            {
                this.m_NetCheckErrorLogger = new DummyErrorLogger();
                return;
            }

            this.m_NetCheckErrorLogger = new NetCheckErrorLogger(errorLogger, isLanguageConvert);
        }

        /// <summary>
        /// Analyzes an error return of a type check
        /// </summary>
        /// <param name="errorInfo">An error reported of a type check</param>
        /// <returns>Ready to log MessageCell</returns>
        protected IMessageCell GenerateSingleMessage(ErrorInfo errorInfo)
        {
            return GenerateSingleMessage(errorInfo, false);
        }

        /// <summary>
        /// Analyzes an error return of a type check
        /// </summary>
        /// <param name="errorInfo">An error reported of a type check</param>
        /// <param name="isEmptyOperand">Is Empty Operand</param>
        /// <returns>Ready to log MessageCell</returns>
        protected IMessageCell GenerateSingleMessage(ErrorInfo errorInfo, bool isEmptyOperand)
        {
            // An ErrorInfo with neither a help id nor a block logic error counts as "no error",
            // and in that case no logger is created at all.
            if (errorInfo.HelpId == null && errorInfo.BlockLogicError == BlockLogicError.None)
            {
                return null;
            }

            // A fresh logger is created for each message so that only this error's cells are
            // collected.
            IErrorLogger errorLogger = BlockLogicExtractionInterface.CreateErrorLogger();

            errorLogger.ServicId = "FeedbackBlocklogic";
            errorLogger.ErrorDisplayStrategy = DisplayStrategy.Default;
            errorLogger.FeedbackContext = FeedbackContext;

            errorLogger.LogError(errorInfo);

            if (isEmptyOperand)
            {
                // For empty operands, the temporary logger becomes the net check logger from this
                // point on. Errors generated afterwards go through it with isLanguageConvert set
                // to false, not to the value the constructor received.
                SetErrorLogger(errorLogger, false);
            }

            // Hint: The last message cell is reported from the error logger because this message cell
            //       has the correct operand UId. The other message cells (different shorttext) are fake
            //       created in the central error logger and have no operand UId.
            return errorLogger.ErrorMessages
                .Select(x => x.Message)
                .LastOrDefault();
        }

        protected bool CheckEnEnoPins(IInstruction instruction, bool useEN, bool useENO)
        {
            // The check fails only on MC7Plus targets, when EN or ENO is used by an instruction
            // whose library element does not support EN/ENO. A null instruction always passes.
            if (instruction != null
                && !instruction.LibraryElementServices.EnEno
                && (useEN | useENO) && TargetType == TargetType.MC7Plus)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Processes the CheckLibElementSpecificSyntax exceptions and setting charrange.
        /// </summary>
        protected LibElementSpecificSyntaxCheckResult ResolveResultOfLibElementSpecificSyntaxCheck(ILibElementSpecificSyntaxCheckData[] paramOfInterest, ILibElementSpecificSyntaxCheckData[] paramToBeChecked)
        {
            // A uid of -1 is passed to the overload below to mean that no specific uid is given.
            return ResolveResultOfLibElementSpecificSyntaxCheck(-1, paramOfInterest, paramToBeChecked);
        }

        /// <summary>
        /// Processes the CheckLibElementSpecificSyntax exceptions and setting charrange.
        /// </summary>
        protected LibElementSpecificSyntaxCheckResult ResolveResultOfLibElementSpecificSyntaxCheck(int uid, ILibElementSpecificSyntaxCheckData[] paramOfInterest, ILibElementSpecificSyntaxCheckData[] paramToBeChecked)
        {
            return SyntaxChecker.ResolveResultOfLibElementSpecificSyntaxCheck(uid, paramOfInterest, paramToBeChecked, NetCheckErrorLogger.ErrorLogger);
        }

        protected bool CheckConstant(IInitInfo initInfo, TypeClass expectedType)
        {
            return SyntaxChecker.CheckConstant(initInfo, expectedType);
        }

        protected bool CheckConstant(int uid, IInitInfo initInfo, TypeClass expectedType, int stringLength, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckConstant(uid, initInfo, expectedType, stringLength, out errorInfo);
        }

        /// <summary>
        /// Check whether the constant condition is fit or not.
        /// </summary>
        /// <param name="uid">The UID of the component which contains the Constant.</param>
        /// <param name="initInfo">The InitInfo which contains the formal value for the constant.</param>
        /// <param name="expectedTypeArray">The expected type of the constant.</param>
        /// <param name="checkTimeOnIECTimer">Check input as Time on IEC Timer</param>
        /// <param name="errorInfo">Out parameter indicates the error.</param>
        /// <returns>Return false if some error occur, then the errorInfo must be pick up and post out. Otherwise return true.</returns>
        protected bool CheckConstant(int uid, IInitInfo initInfo, TypeClass[] expectedTypeArray, bool checkTimeOnIECTimer, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckConstant(uid, initInfo, expectedTypeArray, checkTimeOnIECTimer, out errorInfo);
        }

        /// <summary>
        /// Checks whether the specified operand is a constant expression of type "Time_of_day", "Time", "String" or "Char".
        /// If CheckConstant fails, i.e. the time constant has an invalid value, the BL error code 4503 isn't suppressed
        /// and the operand is a possible input pin of the function block.
        /// </summary>
        /// <param name="operandInfo">The used operand.</param>
        /// <returns>
        /// True if CheckConstant succeed or it fails because operand isn't a time constant as already described.
        /// False if operand is a time constant with an invalid value.
        /// </returns>
        protected bool CheckTimeConstantValueForIECTimer(OperandInfo operandInfo)
        {
            // Any non-constant operand passes unchanged. Only constants have a value that can be
            // validated here.
            var constant = operandInfo.Ident as IConstant;

            if (constant == null)
            {
                // its not a time constant
                return true;
            }

            // Every possible pin type is offered as an acceptable constant type. With an empty
            // PossibleTypes array the expected-type array is empty too.
            ISplSwType[] possibleTypes = operandInfo.PossiblePinTypesResult.PossibleTypes;

            var expectedTypeArray = new TypeClass[possibleTypes.Length];
            for (var i = 0; i < possibleTypes.Length; i++)
            {
                expectedTypeArray[i] = possibleTypes[i].TypeClass;
            }

            IConstant constOperand = (operandInfo.Ident as IConstant);
            var errorInfo = new ErrorInfo();
            // IncompatibleDataType_002 is tolerated, so a constant of some other type still passes
            // this check and is left for the regular type checks. Only an invalid value of a
            // fitting type is reported.
            if (CheckConstant(operandInfo.ActualUId, constOperand.ConstantValue, expectedTypeArray, true,
                 out errorInfo) ||
                 errorInfo.BlockLogicError == BlockLogicError.IncompatibleDataType_002)
            {
                return true;
            }

            NetCheckErrorLogger.GenerateError(errorInfo);
            return false;
        }

        /// <summary>
        /// Checks whether the GateMovebox is valid.
        /// </summary>
        /// <param name="operandInfo">The used operand.</param>
        /// <returns>True if check passed, false if not.</returns>
        protected bool CheckGateMovebox(OperandInfo operandInfo)
        {
            // The string length limit applies only to the move box on non-plus targets. Everything
            // else passes without a length check.
            return operandInfo.PossiblePinTypesResult.GateException != GateCheckExceptionRule.GateMoveBox || operandInfo.PossiblePinTypesResult.IsPlusTarget || CheckStringLength(operandInfo, 4);
        }

        /// <summary>
        /// Checks the length of a string constant.
        /// </summary>
        /// <param name="operandInfo">The used operand.</param>
        /// <param name="maxLength">The maximum allowed length.</param>
        /// <returns>True if check passed, false if not.</returns>
        private bool CheckStringLength(OperandInfo operandInfo, int maxLength)
        {
            // Only String and Char operands are measured. All other types pass.
            if (operandInfo.IdentType != TypeClass.String && operandInfo.IdentType != TypeClass.Char)
            {
                return true;
            }

            var constant = operandInfo.Ident as IConstant;
            if (constant == null)
            {
                return true;
            }

            // The length comes from the constant's value. With maxLength 4, for example, a
            // five-character constant is rejected and the limit 4 appears in the message.
            int length = IdentInfo.GetConstantStringLength(constant.ConstantValue);
            if (length > maxLength)
            {
                NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.StringConstantTooLong, maxLength);
                return false;
            }

            return true;
        }

        protected bool CheckIecCounterTimerBlock(OperandInfo operandInfo)
        {
            switch (operandInfo.IdentType)
            {
                // SFC and FBT operands are accepted without the section test below.
                case TypeClass.BlockSFC:
                case TypeClass.BlockFBT:
                    break;
                default:
                    {
                        // #SI 35081:
                        // Instance-DBs on aggregates (static, temp) are allowed in FLG.
                        IIdent ident = operandInfo.Ident;
                        // Only parameter or static accesses are examined, and only inside FB or
                        // extended FB blocks. Temp accesses and accesses in other block types
                        // pass.
                        if (IdentInfo.IsParaStatAccess(ident))
                        {
                            var blockType = Parent.Blocktype;
                            if (blockType == BlockClass.FunctionBlock || blockType == BlockClass.FunctionBlockExtended)
                            {
                                // Only a top-level Static section is rejected here. An instance on
                                // a static member of an FB is not allowed.
                                if (IdentInfo.TopSection((IInterfaceAccess)ident) == Section.Static)
                                {
                                    // BL error 5173 - DB instance on static(FB) not allowed
                                    NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.OnlyTempAndInstanceAtBlockTypeDataAllowed_003, ident.Display());
                                    return false;
                                }
                            }
                        }
                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Checks type pins type of IecCounter timer block(that is: can it be connected).
        /// </summary>
        /// <param name="operandInfo">The used operand.</param>
        /// <returns>True if check passed also when it skipped, false if not.</returns>
        private bool CheckIecCounterTimerType(OperandInfo operandInfo)
        {
            bool isAllowedType = false;

            // NOTE: Damit bei IEC-TIMER/COUNTER, die im DB instanziiert sind,
            // der DB in syntaxcheck richtig verarbeitet wird,
            // muss dies die ArgumentType aendern.
            TypeClass argType = operandInfo.IdentType;
            // For instance DBs, the comparison uses the DB's own operand type instead of the
            // general ident type, so that an IEC timer or counter instantiated in a DB matches a
            // timer or counter pin.
            if ((operandInfo.Ident is IDBBlockInternal) && ((operandInfo.Ident as IDBBlockInternal).TypeOfDB == DatablockType.InstanceBlock))
            {
                argType = ((IOperand)operandInfo.Ident).Type.TypeClass;
            }

            ISplSwType[] pinTypeArray = operandInfo.PossiblePinTypesResult.PossibleTypes;
            int length = pinTypeArray.Length;
            // The operand is allowed only if some timer or counter pin type equals it exactly.
            // Non-timer and non-counter pin types are never matched, even if they are equal.
            for (int i = 0; i < length; i++)
            {
                TypeClass pinType = pinTypeArray[i].TypeClass;
                if (TypeSystemUtilities.IsTimerOrCounter(pinType))
                {
                    if (pinType == argType)
                    {
                        isAllowedType = true;
                        break;
                    }
                }
            }

            if (!isAllowedType)
            {
                GateCheckExceptionRule exception = operandInfo.PossiblePinTypesResult.GateException;
                // The error code and its arguments depend on the gate exception. A mismatch is
                // always reported, and only the wording differs.
                if (exception == GateCheckExceptionRule.GateReceiveData || exception == GateCheckExceptionRule.GateSendData || exception == GateCheckExceptionRule.GateSend)
                {
                    NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.TypeMismatch_102,
                                  argType, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray), operandInfo.PinName);
                }
                else if (exception == GateCheckExceptionRule.GateMoveBox)
                {
                    // For move boxes, one or two possible types produce the formal/actual mismatch
                    // message naming the first pin type. Three or more types list all of them
                    // instead.
                    if (pinTypeArray.Length == 1 || pinTypeArray.Length == 2)
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.TypesOfActualAndFormalParametersAreMismatch_111,
                                      pinTypeArray[0].Name, argType);
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.IncompatibleDataType_002,
                                      argType, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
                    }
                }
                else if (exception == GateCheckExceptionRule.GateHowError || exception == GateCheckExceptionRule.GateFixError || exception == GateCheckExceptionRule.GateActionTemplateTextProc)
                {
                    // The argument order here is actual then formal, the reverse of the move box
                    // branch above.
                    if (pinTypeArray.Length == 1)
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.TypesOfActualAndFormalParametersAreMismatch_111,
                                      argType, pinTypeArray[0].Name);
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.IncompatibleDataType_002,
                                      argType, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
                    }
                }
                else
                {
                    NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.IncompatibleDataType_002,
                                  argType, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
                }
            }

            return isAllowedType;
        }

        /// <summary>
        /// Gets the name of the type from ident for syntax check.
        /// </summary>
        /// <param name="ident">The ident.</param>
        protected string GetTypeNameFromIdent(IIdent ident)
        {
            return SyntaxChecker.GetTypeNameFromIdent(ident);
        }

        /// <summary>
        /// Checks the type of the alarm.
        /// </summary>
        /// <param name="operandInfo">The operand information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns></returns>
        private bool CheckAlarmType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckAlarmType(operandInfo.ActualUId, operandInfo.Ident, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.BlockType, operandInfo.IdentType, out errorInfo);
        }

        /// <summary>
        /// Checks if a fixed array element is evtalinble to an array ident
        /// E.g.: 'Data' is not a valid element because alarms have to assign to a whole message struct element
        /// </summary>
        /// <param name="operandInfo">Operand to check</param>
        /// <param name="errorInfo">Out Errorinfos</param>
        /// <returns>true if ident type is valid, false if not valid</returns>
        protected bool CheckPartQualifiedAccess(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckPartQualifiedAccess(operandInfo.ActualUId, operandInfo.Ident, operandInfo.PinName, operandInfo.PossiblePinTypesResult.BlockType, out errorInfo);
        }

        /// <summary>
        /// Checks if the used operand is allowed in branches at the construct.
        /// For Example: TONR Output connected to Q67.7 -> not allowed
        /// </summary>
        private bool CheckAccessSectionAndParamTypeIsAllowed(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckAccessSectionAndParamTypeIsAllowed(operandInfo.ActualUId,
                operandInfo.PossiblePinTypesResult.BlockType, operandInfo.CheckTypeException,
                operandInfo.PossiblePinTypesResult.GateException, operandInfo.PossiblePinTypesResult.IsPlusTarget,
                operandInfo.IsCallBox,
                operandInfo.Ident, operandInfo.IdentSection, operandInfo.IdentType,
                CheckIsPinTypeBool(operandInfo.PossiblePinTypesResult.PossibleTypes),
                operandInfo.PinDirection,
                EnumConverter.ToString(operandInfo.Section),
                operandInfo.PinName, operandInfo.PossiblePinTypesResult.DataTypeConditionsList?.ToList(), out errorInfo);
        }

        private bool CheckIsPinTypeBool(ISplSwType[] array)
        {
            // The pin counts as Bool only when exactly one type is possible and that type is Bool.
            // An empty array returns false.
            return array.Length == 1 && array[0].TypeClass == TypeClass.Bool;
        }

        /// <summary>
        /// Checks the type of any data.
        /// </summary>
        /// <returns></returns>
        private bool CheckAnyDataType(OperandInfo operandInfo, out ErrorInfo errorInfo, out CharacterRange[] charRangeForHighlight)
        {
            return SyntaxChecker.CheckAnyDataType(operandInfo.Ident, operandInfo.ActualUId, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.GateException, operandInfo.PossiblePinTypesResult.DataTypeConditionsList,
                operandInfo.PossiblePinTypesResult.PossibleTypes, operandInfo.PinDirection,
                operandInfo.PossiblePinTypesResult.BlockType, out errorInfo, out charRangeForHighlight);
        }

        /// <summary>
        /// Checks the type of the pointer data.
        /// </summary>
        private bool CheckPointerDataType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckPointerDataType(operandInfo.Ident, operandInfo.ActualUId, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.GateException, operandInfo.PossiblePinTypesResult.PossibleTypes,
                operandInfo.PinDirection,
                operandInfo.PossiblePinTypesResult.BlockType, out errorInfo);
        }

        /// <summary>
        /// Checks the type of the fbt data.
        /// </summary>
        /// <param name="errorInfo">The error info.</param>
        private bool CheckFBTDataType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            // An RId of 0 is passed when the pin has no navigation item.
            var rid = operandInfo.PossiblePinTypesResult.PinNavItem != null ? (uint)operandInfo.PossiblePinTypesResult.PinNavItem.TypeData.RId : 0u;

            return SyntaxChecker.CheckFBTDataType(operandInfo.Ident, operandInfo.ActualUId, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.PossibleTypes, operandInfo.PossiblePinTypesResult.PinBlockBL,
                operandInfo.PossiblePinTypesResult.GateException, operandInfo.IdentType,
                operandInfo.PinDirection, rid, out errorInfo);
        }

        /// <summary>
        /// Checks if the Constant is in same section as multiinstance
        /// </summary>
        private bool CheckAccessibilityConstant(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckAccessibilityConstant(operandInfo.Ident, operandInfo.PinDirection,
                operandInfo.ActualUId, operandInfo.PossiblePinTypesResult.DataTypeConditionsList?.ToList(),
                operandInfo.PossiblePinTypesResult.PossibleTypes, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.GateException, operandInfo.CheckTypeException,
                operandInfo.PossiblePinTypesResult.BlockType, operandInfo.IsLineInPin, CompileUnit, out errorInfo);
        }

        /// <summary>
        /// Checks if the Ident is Evtalinble
        /// </summary>
        private bool CheckAccessibility(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckAccessibility(operandInfo.Ident, operandInfo.PinDirection, operandInfo.ActualUId,
                operandInfo.PossiblePinTypesResult.DataTypeConditionsList,
                operandInfo.PossiblePinTypesResult.PossibleTypes,
                operandInfo.IsOperandInstanceDB, operandInfo.PossiblePinTypesResult.GateException,
                operandInfo.CheckTypeException, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.BlockType, operandInfo.PossiblePinTypesResult.PinNavItem, out errorInfo);
        }

        /// <summary>
        /// Check the bitfield operand which uses in SetResetBit construct.
        /// </summary>
        /// <param name="operandInfo">The operand Information used in SetResetBit construct.</param>
        /// <param name="refIdOfInstance">The RefId of the referential Instance to one of the SetReset instance.</param>
        /// <param name="errorInfo">Out parameter. Indicates the error information</param>
        /// <returns>If there is error, return false. Otherwise return true. </returns>
        protected bool CheckSetResetBitField(OperandInfo operandInfo, int refIdOfInstance, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckSetResetBitField(operandInfo.ActualUId, operandInfo.Ident, operandInfo.IdentRange,
                refIdOfInstance, operandInfo.PinDirection, out errorInfo);
        }

        /// <summary>
        /// Checks whether the FBT / FC is used as an actual parameter.
        /// </summary>
        /// <param name="operandInfo">The OperandInfo.</param>
        /// <param name="errorInfo">Out parameter indicates the errorInfo.</param>
        /// <returns>If FBT / FC is used as parameter, return false with the corresponding errorInfo, otherwise return true.</returns>
        protected bool CheckFBFCAsParameter(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckFBFCAsParameter(operandInfo.ActualUId, operandInfo.Ident, out errorInfo);
        }

        /// <summary>
        /// Check whether there has conditions that allow only array of CHAR type.
        /// </summary>
        private bool CheckOnlyArrayOfCharType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckOnlyArrayOfCharType(
                operandInfo.PossiblePinTypesResult.DataTypeConditionsList, operandInfo.Ident,
                operandInfo.ActualUId, operandInfo.PossiblePinTypesResult.PossibleTypes, out errorInfo);
        }

        /// <summary>
        /// Check whether there has conditions that allow only array of CHAR type.
        /// </summary>
        private bool CheckOnlyArrayOfCharType(OperandInfo operandInfo)
        {
            // The CHAR array check runs only when the pin conditions allow Array or AnyComplex.
            // DataTypeConditionsList must not be null here.
            if (operandInfo.PossiblePinTypesResult.DataTypeConditionsList.Contains(DataTypeConditions.Array) || operandInfo.PossiblePinTypesResult.DataTypeConditionsList.Contains(DataTypeConditions.AnyComplex))
            {
                ErrorInfo errorInfo;
                if (!CheckOnlyArrayOfCharType(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Check the type of string type argument.
        /// </summary>
        /// <param name="operandInfo">The used operand.</param>
        /// <param name="pinTypeName">The specified type name of pin.</param>
        /// <param name="errorInfo">Out parameter holds the ErrorInfo generated by this function.</param>
        /// <param name="implicitConversionType">Out parameter to be returned to IInstructionCore interface user.</param>
        /// <returns>True if check passed, false if haven't.</returns>
        private bool CheckStringType(OperandInfo operandInfo, string pinTypeName, out ErrorInfo errorInfo, out ConversionType implicitConversionType)
        {
            return SyntaxChecker.CheckStringType(operandInfo.Ident, operandInfo.ActualUId, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.PinStringLen, pinTypeName,
                operandInfo.PinDirection, operandInfo.PossiblePinTypesResult.IsImplicitConversionErrorPossibleSupported,
                out errorInfo, out implicitConversionType);
        }

        /// <summary>
        /// Check whether the current type supports data remote transfer.
        /// </summary>
        private bool CheckRemoteDateType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckRemoteDateType(operandInfo.Ident, operandInfo.ActualUId, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.GateException, out errorInfo);
        }

        /// <summary>
        /// Checks the type of the UDT data.
        /// </summary>
        private bool CheckUDTDataType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckUDTDataType(operandInfo.ActualUId, operandInfo.Ident, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.PossibleTypes, operandInfo.PossiblePinTypesResult.PinNavItem,
                operandInfo.PossiblePinTypesResult.GateException,
                operandInfo.PinDirection, operandInfo.PossiblePinTypesResult.DataTypeConditionsList,
                out errorInfo);
        }

        /// <summary>
        /// Check the array data type.
        /// </summary>
        /// <param name="operandInfo"></param>
        /// <param name="errorInfo">The errorInfo</param>
        /// <returns>True if check passed, false if not.</returns>
        private bool CheckArrayDataType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckArrayDataType(operandInfo.ActualUId, operandInfo.Ident,
                operandInfo.PossiblePinTypesResult.PossibleTypes, operandInfo.PossiblePinTypesResult.PinNavItem,
                operandInfo.PossiblePinTypesResult.GateException, operandInfo.PossiblePinTypesResult.IsPlusTarget,
                operandInfo.PinDirection,
                operandInfo.PossiblePinTypesResult.DataTypeConditionsList, operandInfo.PinName,
                operandInfo.PossiblePinTypesResult.OriginalPinType, out errorInfo);
        }

        /// <summary>
        /// Check whether the FL pin is ALARM_BASE type..
        /// </summary>
        private bool CheckIsAlarmIdent(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckIsAlarmIdent(operandInfo.ActualUId, operandInfo.Ident, operandInfo.IdentType,
                operandInfo.PossiblePinTypesResult.PossibleTypes, out errorInfo);
        }

        /// <summary>
        /// Checks the string char access.
        /// </summary>
        protected bool CheckStringCharAccess(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckStringCharAccess(operandInfo.ActualUId, operandInfo.Ident, out errorInfo);
        }

        /// <summary>
        /// Check whether the ident is element of array or member of structure.
        /// </summary>
        protected bool CheckIsIdentArrayElementOrStructMember(OperandInfo operandInfo)
        {
            ErrorInfo errorInfo;
            bool result = SyntaxChecker.CheckIsIdentArrayElementOrStructMember(operandInfo.ActualUId, operandInfo.Ident,
                operandInfo.PossiblePinTypesResult.DataTypeConditionsList, operandInfo.PinDirection,
                operandInfo.PossiblePinTypesResult.OriginalPinType.TypeClass, out errorInfo);
            if (!result)
            {
                NetCheckErrorLogger.GenerateError(errorInfo);
            }

            return result;
        }

        /// <summary>
        /// Check whether the ident is the first element of array.
        /// </summary>
        protected bool CheckIsArrayAccessToFirstElementOfArray(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckIsArrayAccessToFirstElementOfArray(operandInfo.Ident, operandInfo.ActualUId, out errorInfo);
        }

        /// <summary>
        /// Checks the multi instance data type.
        /// </summary>
        /// <param name="operandInfo"></param>
        /// <returns></returns>
        private bool CheckMultiInstanceDataType(OperandInfo operandInfo)
        {
            var pinTypeArray = operandInfo.PossiblePinTypesResult.PossibleTypes;
            // The type name of the instance operand must equal the formal SFB type name. Otherwise
            // a TypeMismatch_102 error is reported, naming the pin.
            string typeNameCurrent = GetTypeNameFromIdent(operandInfo.Ident);
            var typeNameFormal = IdentInfo.GetTypeNameFormalSideArray(pinTypeArray, TypeClass.BlockSFB);
            if (!IdentInfo.IsNameEqual(typeNameCurrent, typeNameFormal))
            {
                NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.TypeMismatch_102,
                              typeNameCurrent, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray), operandInfo.PinName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the instance type.
        /// </summary>
        /// <returns></returns>
        private bool CheckInstanceType(OperandInfo operandInfo)
        {
            IIdent ident = operandInfo.Ident;
            // An unresolved address (Unknown type, storage ref 0) is accepted on In, Reference and
            // Out pins. Any other direction is reported as an instance that is not allowed.
            if (operandInfo.IdentType == TypeClass.Unknown && ident is IAddress && ((IAddress)ident).SimaticStorageRefID == 0)
            {
                var pinDir = operandInfo.PinDirection;
                if (pinDir == PinDirection.In || pinDir == PinDirection.Reference || pinDir == PinDirection.Out)
                {
                    return true;
                }

                NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.InstanceNotAllowed_301);
                return false;
            }

            switch (operandInfo.IdentType)
            {
                case TypeClass.ForwardBlockDocumentation:
                    return true;
                case TypeClass.BlockSFB:
                case TypeClass.BlockFB:
                case TypeClass.BlockSFC:
                case TypeClass.BlockFC:
                case TypeClass.BlockFBT:
                    // For a DB block ident, only instance, FBT instance, UDT or white box DBs fit
                    // a block-typed pin. For any other ident, only a multi-instance access fits.
                    if (ident is IDBBlock
                        ? (((IDBBlockInternal)ident).TypeOfDB == DatablockType.InstanceBlock
                        || ((IDBBlockInternal)ident).TypeOfDB == DatablockType.FBTInstanceBlock
                        || ((IDBBlockInternal)ident).TypeOfDB == DatablockType.UDT
                        || ((IDBBlockInternal)ident).TypeOfDB == DatablockType.WhiteBox)
                        : ident is IMultInstAccess)
                    {
                        return true;
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.IncompatibleDataType_002,
                            IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident), IdentInfo.GetTypeNameFromPinTypeArray(operandInfo.PossiblePinTypesResult.PossibleTypes));
                        return false;
                    }
                // Any type other than forward documentation or the listed block types is always
                // rejected.
                default:
                    NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.IncompatibleDataType_002,
                        IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident), IdentInfo.GetTypeNameFromPinTypeArray(operandInfo.PossiblePinTypesResult.PossibleTypes));
                    return false;
            }
        }

        //for WhiteBox (FB) the parameter STAT can be assigned to operand at Coil but can be issue at firmware with complex datatypes 
        //DOLREAL-861: DIAG-Meldung
        //"At symbolic access to STAT or instance access to STAT no complex or UDT datatype allowed EB_GPLC-APP/FB60 (FB)/STAT/LEAF/IEC_TIMER"
        private bool CheckFCBlockOnCoil(OperandInfo operandInfo)
        {
            IIdent ident = operandInfo.Ident;
            //check if FC parameter access at Coil
            if (IdentInfo.IsFCParaAccess(ident as IInterfaceAccess) || IdentInfo.IsFBParaStatAccess(ident as IInterfaceAccess))
            {
                return true;
            }

            //check FB call assigned to Coil, not supported yet
            if (ident is IFCBlock)
            {
                var ifcBlock = (IFCBlock)ident;
                //SIMATIC PDT Found with "Actual assigments"(inputs)
                if (ifcBlock.GetBlockBL() == null)
                {
                    return true;
                }
                else if (ifcBlock.GetMemberDataView() != null && !(ifcBlock.GetMemberDataView() as IMemberBase).IsDisposed)
                {
                    if ((ifcBlock.GetMemberDataView() as IMemberRoot).HasCallParameters())
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId,
                                      BlockLogicError.FewOrMoreUserTypedOutputParamsOfWhiteBoxAssignedToCoil_002,
                                      ident.Display());
                        return false;
                    }
                }
                else
                {
                    NetCheckErrorLogger.GenerateError(operandInfo.ActualUId,
                                      BlockLogicError.NameOfOutputParamDoesntExistInMyAssignedWhiteBox_003,
                                      ident.Display());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the hardware types.
        /// </summary>
        /// <returns>True if check passed, false if not.</returns>
        protected bool CheckHWTypes(int uid, TypeClass identType, ISplSwType formalType, bool isAssignment, out ErrorInfo errorInfo)
        {
            // A single formal type is wrapped in an array so that both overloads share one check.
            return CheckHWTypes(uid, identType, new[] { formalType }, isAssignment, out errorInfo);
        }

        /// <summary>
        /// Checks the hardware types.
        /// </summary>
        /// <returns>True if check passed, false if not.</returns>
        protected bool CheckHWTypes(int uid, TypeClass identType, ISplSwType[] pinType, bool isAssignment, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckHWTypes(uid, identType, pinType, isAssignment, out errorInfo);
        }

        /// <summary>
        /// Check dynamic type.
        /// </summary>
        /// <param name="operandInfo">The operand info.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns>true if type is OK and needs no further investigation (e.g. code misses "CheckHWTypes" call !), false otherwise</returns>
        private bool CheckVariantDataType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckVariantDataType(operandInfo.Ident, operandInfo.ActualUId,
                operandInfo.IdentType, operandInfo.IdentSection,
                operandInfo.PossiblePinTypesResult.PossibleTypes,
                operandInfo.PinName, operandInfo.PossiblePinTypesResult.GateException,
                operandInfo.PossiblePinTypesResult.DataTypeConditionsList?.ToList(), out errorInfo);
        }

        /// <summary>
        /// Check dynamic type.
        /// </summary>
        /// <param name="operandInfo">The operand info.</param>
        /// <param name="charRange">The charRange usually set by CheckType</param>
        /// <returns>true if type is OK and needs no further investigation (e.g. code misses "CheckHWTypes" call !), false otherwise</returns>
        private bool CheckVariantDataType(OperandInfo operandInfo, out CharacterRange[] charRange)
        {
            charRange = null;

            // Only Any/Pointer exceptions or Pointer-typed pins get the variant check. All other
            // operands pass.
            if (operandInfo.CheckTypeException == CheckTypeExceptionRule.AnyOrPointer || operandInfo.PossiblePinTypesResult.OriginalPinType.TypeClass == TypeClass.Pointer)
            {
                ErrorInfo errorInfo;
                bool result = CheckVariantDataType(operandInfo, out errorInfo);
                if (!result)
                {
                    // A highlight range is produced only in FLG. Elsewhere charRange stays null.
                    if (IsFLG)
                        charRange = new CharacterRange[] { SyntaxChecker.CountOfAnyHighlight(operandInfo.Ident.Display(), "Void", null) };

                    NetCheckErrorLogger.GenerateError(errorInfo);
                }
                return result;
            }

            return true;
        }

        /// <summary>
        /// Checks Identtype if it's valid for datatype TypeId in FLG. 
        /// Example: Constant(L#1) is an valid Ident. Constant("Variant") is an invalid Ident.
        /// </summary>
        /// <param name="operandInfo"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool CheckTypeIdType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            return SyntaxChecker.CheckTypeIdType(operandInfo.Ident, operandInfo.ActualUId, operandInfo.IdentType, operandInfo.PinName, operandInfo.PossiblePinTypesResult.DataTypeConditionsList?.ToList(), out errorInfo);
        }


        /// <summary>
        /// Checks the basis type.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="identType">Type of the ident.</param>
        /// <param name="pinTypeArray">The pin type array.</param>
        /// <param name="gateException">The gate exception.</param>
        /// <param name="pinDir">The pin dir.</param>
        /// <param name="listConditions">The list conditions.</param>
        /// <param name="isUserOrTypeQualifierConstant">True when the checked Type ReferenceConstant is made by User via TypeQualifier or user defined variable containing TypeQualifier or simply a PLC-Constant which intrinsically contains this "casted" ReferenceConstant</param>
        /// <param name="originalPinType">Original type of the pin. (Not resolved)</param>
        /// <param name="checkTypeException">The check type exception.</param>
        /// <returns>True if check passed, false if not.</returns>
        protected bool CompareBasisTypes(IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray,
            GateCheckExceptionRule gateException, PinDirection pinDir, IList<DataTypeConditions> listConditions,
            bool isUserOrTypeQualifierConstant, ISplSwType originalPinType, out CheckTypeExceptionRule checkTypeException)
        {
            return SyntaxChecker.CompareBasisTypes(ident, identType, pinTypeArray, gateException, pinDir, listConditions,
                isUserOrTypeQualifierConstant, originalPinType, out checkTypeException);
        }

        /// <summary>
        /// Checks whether the identifier is valid within FLG.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <param name="ident">The ident.</param>
        /// <param name="displayName">The display name used to generate an error message.</param>
        /// <param name="gateException">The GateException to determine if the block is valid within FLG.</param>
        /// <param name="isAccessInstanceDB">If it is access instance db.</param>
        /// <param name="errorInfoList">The error info list.</param>
        /// <returns>Indicating whether the identifier is valid inside FLG.</returns>
        /// <remarks>To be removed if all syntax checker has been changed to use the datatypeconditions argument.</remarks>
        protected bool CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList)
        {
            return SyntaxChecker.CheckIsIdentValidFLG(uid, ident, displayName, gateException, isAccessInstanceDB, out errorInfoList);
        }

        /// <summary>
        /// Checks whether the identifier is valid within FLG.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <param name="ident">The ident.</param>
        /// <param name="displayName">The display name used to generate an error message.</param>
        /// <param name="gateException">The GateException to determine if the block is valid within FLG.</param>
        /// <param name="isAccessInstanceDB">If it is access instance db.</param>
        /// <param name="dataTypeConditionsList">The data type conditions of the formal side pin if is given.</param>
        /// <param name="errorInfoList">The error info list.</param>
        /// <returns>Indicating whether the identifier is valid inside FLG.</returns>
        protected bool CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList)
        {
            return SyntaxChecker.CheckIsIdentValidFLG(uid, ident, displayName, gateException, isAccessInstanceDB, dataTypeConditionsList, out errorInfoList);
        }

        /// <summary>
        /// Gets the pin types, ISyntaxCheck should consider for extra conversion rules.
        /// </summary>
        /// <returns>The possible types.</returns>
        protected ISplSwType[] GetTypesForExtraConvertRules()
        {
            return SyntaxChecker.GetTypesForExtraConvertRules();
        }

        /// <summary>
        /// Checks whether the failsafe access is valid.
        /// </summary>
        /// <param name="operandInfo">The operand info.</param>
        /// <param name="errorInfos">The error infos.</param>
        /// <returns> true if the method runs through without errors, false if an error occurs.</returns>
        protected bool CheckFailSafeAccess(OperandInfo operandInfo, out ErrorInfo[] errorInfos)
        {
            return SyntaxChecker.CheckFailSafeAccess(operandInfo.Ident, operandInfo.ActualUId, Parent, GetIdentClientSyntaxCheckExtensionPinDirection(operandInfo), out errorInfos);
        }

        /// <summary>
        /// Get the direction information of pint.
        /// </summary>
        /// <param name="operandInfo">The operand information.</param>
        /// <returns></returns>
        private IdentClientSyntaxCheckExtensionDataflowDirection GetIdentClientSyntaxCheckExtensionPinDirection(OperandInfo operandInfo)
        {
            // The instance DB case takes precedence over the pin direction.
            if (operandInfo.IsOperandInstanceDB)
            {
                return IdentClientSyntaxCheckExtensionDataflowDirection.InstanceInput;
            }

            switch (operandInfo.PinDirection)
            {
                case PinDirection.In:
                    return IdentClientSyntaxCheckExtensionDataflowDirection.UselessInput;
                case PinDirection.Out:
                    return IdentClientSyntaxCheckExtensionDataflowDirection.UselessOutput;
                case PinDirection.Reference:
                    return IdentClientSyntaxCheckExtensionDataflowDirection.UselessReference;
                default:
                    return IdentClientSyntaxCheckExtensionDataflowDirection.Unknown;
            }
        }

        /// <summary>
        /// Return whether the errorInfo list contain error message or not
        /// </summary>
        /// <param name="errorInfos">ErrorInfo list</param>
        protected bool ContainsError(ErrorInfo[] errorInfos)
        {
            // Only the Error and SevereError classes count. Warnings and infos do not make this
            // true. A null array throws.
            if (errorInfos.Any(a => a.MessageClass == MessageClass.Error || a.MessageClass == MessageClass.SevereError))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks that to be processed operand has no errors concerning offset on reference pin.
        /// </summary>
        /// <param name="operandInfo">The operand info.</param>
        /// <returns> If no errors have been reported, true is returned. Otherwise the offset editing has to be supressed and false is returned.</returns>
        protected bool CheckOffsetOnReferencePin(OperandInfo operandInfo)
        {
            ErrorInfo errorInfo;
            var retValue = SyntaxChecker.CheckOffsetOnReferencePin(operandInfo.ActualUId, operandInfo.Ident, out errorInfo);
            if (!retValue)
            {
                NetCheckErrorLogger.GenerateError(errorInfo);
            }

            return retValue;
        }

        /// <summary>
        /// Checks the parameter type:
        /// - If the operand is a parameter, its parameter must be "true", else the operand must be a temporary variable.
        /// - If the operand isn't a parameter and if the parameter of operand is declared with value in() or input, the current block must be a function.
        /// </summary>
        /// <param name="operandInfo">The operand information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns>True if check passed, false if not.</returns>
        private bool CheckParameterType(OperandInfo operandInfo, out ErrorInfo errorInfo)
        {
            // The uid comes from PossiblePinTypesResult.ActualUid, not from operandInfo.ActualUId
            // as in the other checks.
            return SyntaxChecker.CheckParameterType(operandInfo.Ident, operandInfo.PossiblePinTypesResult.ActualUid, operandInfo.IdentType,
                operandInfo.IdentSection, operandInfo.PinName, out errorInfo);
        }

        /// <summary>
        /// Checks the type of the arrays sub.
        /// </summary>
        /// <param name="identNavItem">The ident nav item.</param>
        /// <param name="pinDir">The pin dir.</param>
        /// <param name="gateException">The gate exception.</param>
        /// <returns>True if check passed, false if not.</returns>
        protected bool CheckArraysSubTypeOnMove(IMemberContainer identNavItem, PinDirection pinDir, GateCheckExceptionRule gateException)
        {
            return SyntaxChecker.CheckArraysSubTypeOnMove(identNavItem, IsPlusTarget, pinDir, gateException);
        }

        /// <summary>
        /// Checks the variable index within array element.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <param name="ident">The ident.</param>
        /// <param name="gateException">The gate exception.</param>
        /// <param name="errorInfoList">The expected error information list.</param>
        /// <param name="highlightArray">The highlight array.</param>
        /// <returns>True if check passed, false if not.</returns>
        protected bool CheckVariableIndex(int uid, IIdent ident, GateCheckExceptionRule gateException, 
            out List<ErrorInfo> errorInfoList, out CharacterRange[] highlightArray)
        {
            return SyntaxChecker.CheckVariableIndex(uid, ident, gateException, out errorInfoList, out highlightArray);
        }

        /// <summary>
        /// Checks that timers and counters are not used in a global access.
        /// </summary>
        /// <param name="operandInfo">The operand info.</param>
        /// <returns>True if check passed, false if not.</returns>
        protected bool CheckTimerAndCounterNotInGlobalAccess(OperandInfo operandInfo)
        {
            if (operandInfo.Ident is IGlobalAccess)
            {
                if (operandInfo.IdentType == TypeClass.Timer || operandInfo.IdentType == TypeClass.Counter)
                {
                    // The error text shows the type name in upper case with the invariant culture,
                    // for example TIMER or COUNTER.
                    NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.TimerOrCounterNotAllowedInGlobalAccess,
                        EnumConverter.ToString(operandInfo.IdentType).ToUpper(CultureInfo.InvariantCulture));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Defines whether the ident which using SymbolicExpression can be moved in CFC.
        /// </summary>
        /// <param name="operandInfo">The operand info.</param>
        /// <returns>All fine, true : String and not simple components such as timer, arrays, structs.</returns>
        /// <remarks>All precheck should be reviewed.</remarks>
        protected bool CheckGateFieldRWMember(OperandInfo operandInfo)
        {
            ErrorInfo errorInfo; //IO-Mapping: on struct-members usage of symbolic access the index-component is a mandatory component is required
            if (operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.GateFieldRWMember && !CheckIsArrayAccessToFirstElementOfArray(operandInfo, out errorInfo))
            {
                NetCheckErrorLogger.GenerateError(errorInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks whether DBs with different RemanenceValues for Optimized Access are used.
        /// </summary>
        /// <param name="operandInfo">The operand information.</param>
        /// <returns>True if check is OK, otherwise false.</returns>
        protected bool CheckDBRemanenceValuesAreAllEqual(OperandInfo operandInfo)
        {
            // This applies only to move boxes whose operand type is not BlockFBT. The cast assumes
            // that the ident is an IOperand.
            if (operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.GateMoveBox && ((IOperand)operandInfo.Ident).Type.TypeClass != TypeClass.BlockFBT)
            {
                // The move-wide remanence flag must hold, and for non-input pins the DB's own
                // optimized remanence settings must also be equal.
                if (!operandInfo.PossiblePinTypesResult.DBRemanenceValuesAreAllEqual
                    || operandInfo.PinDirection != PinDirection.In && !SyntaxChecker.CheckOptimizedDBRemanenceValueSettingsAreEqual(operandInfo.Ident))
                {
                    NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.DifferentDBSettingsOfOptimizedAccess_002);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check whether the reference constant with symbolic access can be moved to the variables.
        /// </summary>
        /// <param name="inIdent">The input ident.</param>
        /// <param name="outIdent">The output ident.</param>
        /// <param name="gateException">The gate exception.</param>
        /// <param name="pinDirection">The pin direction.</param>
        /// <returns>True if the check passed.</returns>
        protected bool CheckARefConstantCanBeMoved(IIdent inIdent, IIdent outIdent,
            GateCheckExceptionRule gateException, PinDirection pinDirection)
        {
            // The restriction applies only to the output side of a move box when both idents
            // exist. Every other case passes.
            if (pinDirection == PinDirection.Out
            && gateException == GateCheckExceptionRule.GateMoveBox
            && inIdent != null
            && outIdent != null)
            {
                var inIdentType = (inIdent as IConstant)?.Type?.TypeClass;
                if (inIdentType == TypeClass.ReferenceConstant)
                {
                    var outIdentType = (outIdent as IOperand)?.Type?.TypeClass;
                    if (outIdentType != null)
                    {
                        TypeClass type = (TypeClass)outIdentType;

                        // A reference constant may go only to a scalar target that is not indexed,
                        // not a pointer, not Bool and not WString.
                        return type.IsScalar() && !type.IsIndexed()
                            && !type.IsPointer() && type != TypeClass.Bool && type != TypeClass.WString;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// CheckGateTimeOnIECTimer
        /// </summary>
        /// <param name="operandInfo">The operand information.</param>
        /// <returns></returns>
        protected bool CheckGateTimeOnIECTimer(OperandInfo operandInfo)
        {
            if (operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.TimeOnIECTimer)
            {
                if (!CheckTimeConstantValueForIECTimer(operandInfo))
                {
                   return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the peripherie.
        /// </summary>
        /// <returns></returns>
        protected bool CheckPeripherie(OperandInfo operandInfo)
        {
            if (operandInfo.IdentModifier == SimpleAccessModifier.Peripherie)
            {
                // For Any/Pointer pins, a peripheral access is rejected only in a simulated PLC
                // scope. Otherwise it passes without the range checks below.
                if (operandInfo.CheckTypeException == CheckTypeExceptionRule.AnyOrPointer || operandInfo.PossiblePinTypesResult.OriginalPinType.TypeClass == TypeClass.Pointer)
                {
                    // Parent and its PLC must be available here, or this throws.
                    if (Parent.PLC.PlcScope == PlcScope.Simulated)
                    {
                        // cannot use :P when simulating a job
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.OperandExpected_108);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            if (operandInfo.IdentRange == OperandRange.ConstInput && operandInfo.IdentModifier == SimpleAccessModifier.Peripherie)
            {
                // A peripheral input may be wired only to In pins. On Out pins the read-cancel
                // error is given, except for GateSendConstant, which gets OperandExpected_108.
                if (operandInfo.PinDirection != PinDirection.In)
                {
                    if (operandInfo.PinDirection == PinDirection.Out && operandInfo.PossiblePinTypesResult.GateException != GateCheckExceptionRule.GateSendConstant)
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.DirectInputValuesLCancelledWhileRead_002);
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.OperandExpected_108);
                    }
                    return false;
                }
            }
            else if (operandInfo.IdentRange == OperandRange.ConstOutput && operandInfo.IdentModifier == SimpleAccessModifier.Peripherie)
            {
                // A peripheral output may be wired only to Out pins. On In pins the write-cancel
                // error is given, and on other directions OperandExpected_108.
                if (operandInfo.PinDirection != PinDirection.Out)
                {
                    if (operandInfo.PinDirection == PinDirection.In)
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.DirectOutputValuesLCancelledWhileWrite_002);
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.OperandExpected_108);
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the accessibility.
        /// </summary>
        /// <param name="operandInfo">The operand information.</param>
        /// <returns></returns>
        protected bool CheckAccessibility(OperandInfo operandInfo)
        {
            ErrorInfo errorInfo;
            if (!CheckAccessibility(operandInfo, out errorInfo))
            {
                NetCheckErrorLogger.GenerateError(errorInfo);
                return false;
            }
            // Called on success too, so that any non-blocking message produced by a passing check
            // still reaches the feedback.
            NetCheckErrorLogger.GenerateError(errorInfo);

            return true;
        }

        /// <summary>
        /// Checks the Exception if needed.
        /// </summary>
        /// <param name="operandInfo">The operand information.</param>
        private bool CheckTypeParameter(OperandInfo operandInfo)
        {
            ErrorInfo errorInfo;
            if (operandInfo.CheckTypeException == CheckTypeExceptionRule.AnyParameterType && !CheckParameterType(operandInfo, out errorInfo))
            {
                NetCheckErrorLogger.GenerateError(errorInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the exception type TypeId if needed.
        /// </summary>
        /// <param name="operandInfo"></param>
        /// <returns></returns>
        private bool CheckTypeTypeId(OperandInfo operandInfo)
        {
            ErrorInfo errorInfo;
            if (operandInfo.CheckTypeException == CheckTypeExceptionRule.TypeId && !CheckTypeIdType(operandInfo, out errorInfo))
            {
                NetCheckErrorLogger.GenerateError(errorInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the type BlockFbFcParameter if needed.
        /// </summary>
        /// <param name="operandInfo">The operand information.</param>
        private bool CheckTypeBlockFbFcParameter(OperandInfo operandInfo)
        {
            ErrorInfo errorInfo;
            if (operandInfo.CheckTypeException == CheckTypeExceptionRule.BlockFcParameter && !CheckFBFCAsParameter(operandInfo, out errorInfo))
            {
                NetCheckErrorLogger.GenerateError(errorInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the type BlockFB/FC or SFB/SFC if needed.
        /// </summary>
        /// <param name="operandInfo">The operand information.</param>
        private bool CheckBlockTypeFbSfb(OperandInfo operandInfo, out ConversionType conversionType)
        {
            conversionType = ConversionType.Unknown;

            // These checks apply only to FB and SFB boxes. Other block types pass with
            // conversionType left as Unknown.
            if (operandInfo.PossiblePinTypesResult.BlockType == TypeClass.BlockFB ||
                operandInfo.PossiblePinTypesResult.BlockType == TypeClass.BlockSFB)
            {
                ErrorInfo errorInfo;

                if (!CheckPartQualifiedAccess(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }

                if (operandInfo.CheckTypeException == CheckTypeExceptionRule.DBorType)
                {
                    if (!CheckStringType(operandInfo, operandInfo.PossiblePinTypesResult.PinTypeName, out errorInfo, out conversionType))
                    {
                        NetCheckErrorLogger.GenerateError(errorInfo);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the operand, based on its check type exception.
        /// </summary>
        /// <param name="operandInfo">The used operand.</param>
        /// <param name="ignoreSectionCheck">Ignores section check.</param>
        /// <param name="charRange">CharRange of highlighting returned by CheckType.</param>
        /// <param name="conversionType">The conversion type.</param>
        /// <returns>True if check passed, false if haven't.</returns>
        protected bool CheckType(OperandInfo operandInfo, bool ignoreSectionCheck, out CharacterRange[] charRange, out ConversionType conversionType)
        {
            if (operandInfo == null)
            {
                // A null operand makes every check below fail, so it is rejected up front.
                throw new ArgumentNullException("operandInfo");
            }

            charRange = null;
            conversionType = ConversionType.Unknown;
            // The checks run in a fixed order, and the first failure returns. Each failing step
            // has already logged its own error, so at most one error from this chain is reported
            // per operand.
            if (!CheckTypeParameter(operandInfo))
            {
                return false;
            }

            if (!CheckTypeTypeId(operandInfo))
            {
                return false;
            }

            // Multiplexer case operands are never allowed on a move box. Elsewhere they must match
            // the formal SFB type.
            if (operandInfo.CheckTypeException == CheckTypeExceptionRule.MuxCase)
            {
                if (operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.GateMoveBox)
                {
                    NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.FBCInCaseOfMultiplexerBlocksIsNotPossible_002);
                    return false;
                }

                if (!CheckMultiInstanceDataType(operandInfo))
                {
                    return false;
                }
            }

            if (!CheckTypeBlockFbFcParameter(operandInfo))
            {
                return false;
            }

            if (!CheckOnlyArrayOfCharType(operandInfo))
            {
                return false;
            }

            if (!CheckBlockTypeFbSfb(operandInfo, out conversionType))
            {
                return false;
            }

            if (!CheckDBRemanenceValuesAreAllEqual(operandInfo))
            {
                return false;
            }

            // The branches below are exclusive. The first matching exception or condition picks
            // the single type-specific check that runs.
            if (operandInfo.CheckTypeException == CheckTypeExceptionRule.TypeOfTypeSafety
                || operandInfo.PossiblePinTypesResult.DataTypeConditionsList.Contains(DataTypeConditions.AnyElementary)
                || operandInfo.PossiblePinTypesResult.OriginalPinType.TypeClass == TypeClass.WildCard)
            {
                ErrorInfo errorInfo;
                if (!CheckAnyDataType(operandInfo, out errorInfo, out charRange))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
            }
            else if (operandInfo.CheckTypeException == CheckTypeExceptionRule.Pointer)
            {
                ErrorInfo errorInfo;
                if (!CheckPointerDataType(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
            }
            else if (operandInfo.CheckTypeException == CheckTypeExceptionRule.RemoteSfun)
            {
                ErrorInfo errorInfo;
                if (!CheckRemoteDateType(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
            }
            else if (operandInfo.CheckTypeException == CheckTypeExceptionRule.UDT)
            {
                ErrorInfo errorInfo;
                if (!CheckUDTDataType(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
            }
            else if (operandInfo.CheckTypeException == CheckTypeExceptionRule.SDT)
            {
                if (!CheckSDTDataType(operandInfo))
                {
                    return false;
                }
            }
            else if (operandInfo.CheckTypeException == CheckTypeExceptionRule.Array)
            {
                ErrorInfo errorInfo;
                if (!CheckArrayDataType(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
            }
            else if (operandInfo.CheckTypeException == CheckTypeExceptionRule.TimerOrCounter)
            {
                if (!CheckIecCounterTimerType(operandInfo))
                {
                    return false;
                }
            }
            else if (operandInfo.CheckTypeException == CheckTypeExceptionRule.InstanceType)
            {
                if (!CheckInstanceType(operandInfo))
                {
                    return false;
                }
            }
            else if (operandInfo.CheckTypeException == CheckTypeExceptionRule.Alarm)
            {
                ErrorInfo errorInfo;
                if (!CheckAlarmType(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }

                if (IsFLG)
                {
                    if (!CheckIsAlarmIdent(operandInfo, out errorInfo))
                    {
                        NetCheckErrorLogger.GenerateError(errorInfo);
                        return false;
                    }
                }
            }
            else if(IsNonPersistentFbtReferenceSupported() && IsValidPinForRefToFbtAssignmentHierarchy(operandInfo))
            {
                //#215415 [IEC-FBT] Assignment of local references to/from external references of the hard coded FBT not allowed
                ErrorInfo errorInfo;
                if (!SyntaxChecker.CheckReferenceToFbtAssignment(operandInfo.ActualUId, operandInfo.Ident, operandInfo.PossiblePinTypesResult.InIdentMove, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }

            }
            else if (IsNonPersistentFbtReferenceSupported() && IsValidPinForRefToFbtCall(operandInfo))
            {
                //213240 [IEC-FBT] Call for non existent members 
                var pinMemberBlockID = (IMember)operandInfo.PossiblePinTypesResult.PinNavItem;
                var ident = operandInfo.Ident;
                
                ErrorInfo errorInfo;
                if (!SyntaxChecker.CheckReferenceToFbtCall(operandInfo.ActualUId, pinMemberBlockID, ident,out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
            }
            else if ((operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.InOutWithFbtRefActIn || operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.GateMoveBox || operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.GateReceiveData)
                && operandInfo.CheckTypeException == CheckTypeExceptionRule.FBTDatatype)
            {
                //102890 [IEC-FBT] Wired inputs for non existent members 
                ErrorInfo errorInfo;
                if (!CheckFBTDataType(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
            }
            else if (operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.BooleanOutput && operandInfo.Ident is IOperand
                && (operandInfo.IdentType == TypeClass.FB || operandInfo.IdentType == TypeClass.FC))
            {
                // Function Block/Function without any outputput connected to coil: Check that blocks don't already have errors for these check types !!
                if (!CheckFCBlockOnCoil(operandInfo))
                    return false;
            }
            else if (operandInfo.Ident is IConstant)
            {
                ErrorInfo errorInfo;
                if (!CheckAccessibilityConstant(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
            }

            // The section check may log a non-blocking message even when it passes, which is why
            // the error is generated in both branches.
            if (!ignoreSectionCheck)
            {
                ErrorInfo errorInfo;
                if (!CheckAccessSectionAndParamTypeIsAllowed(operandInfo, out errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                }
                else
                {
                    // Do not suppress Shared DB used on Input Parameters 
                    NetCheckErrorLogger.GenerateError(errorInfo);
                }
            }

            if (!CheckAccessibility(operandInfo))
            {
                return false;
            }

            if (!CheckVariantDataType(operandInfo, out charRange))
            {
                return false;
            }

            // Remanence mixing is checked last and only for pins with exactly one possible type.
            if (!CheckRemanenceNotMixedForDbUsedAsCallParam(operandInfo.IdentType, operandInfo.Ident, operandInfo.PossiblePinTypesResult.PossibleTypes))
            {
                NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.DifferentDBSettingsOfOptimizedAccess_002);
                return false;
            }

            return true;
        }

        private bool IsValidPinForRefToFbtAssignmentHierarchy(OperandInfo operandInfo)
        {
            // This applies only to move boxes where both sides are reference accesses that resolve
            // to FBT.
            if(operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.GateMoveBox && IdentInfo.IsRefToAccess(operandInfo.Ident) 
                && operandInfo.PossiblePinTypesResult.InIdentMove != null && IdentInfo.IsRefToAccess(operandInfo.PossiblePinTypesResult.InIdentMove))
            {
                var rightType = GetTypeClassFromIdent(operandInfo.Ident, operandInfo.PossiblePinTypesResult.GateException);
                var leftType = GetTypeClassFromIdent(operandInfo.PossiblePinTypesResult.InIdentMove, operandInfo.PossiblePinTypesResult.GateException);

                return rightType == TypeClass.FBT && leftType == TypeClass.FBT;
            }
            return false;
        }

        /// <summary>
        /// Checks whether the operand info can have a reference to FBT.
        /// </summary>
        /// <param name="operandInfo">The operand info.</param>
        /// <returns>TRUE, if the operand info can have a reference to FBT, otherwise FALSE. </returns>
        protected bool IsValidPinForRefToFbtCall(OperandInfo operandInfo)
        {
            if (operandInfo == null)
            {
                throw new ArgumentNullException("operandInfo");
            }

            return operandInfo.PossiblePinTypesResult.GateException == GateCheckExceptionRule.GateSendData && IdentInfo.IsRefToAccess(operandInfo.Ident)
                && GetTypeClassFromIdent(operandInfo.Ident, operandInfo.PossiblePinTypesResult.GateException) == TypeClass.FBT;
        }

        /// <summary>
        /// Gets the type class from ident.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="gateCheckExceptionRule">The gate exception.</param>
        /// <returns></returns>
        private TypeClass GetTypeClassFromIdent(IIdent ident, GateCheckExceptionRule gateCheckExceptionRule)
        {
            return IdentInfo.TypeFromIdentForSyntaxCheck(ident, IsPlusTarget, gateCheckExceptionRule);
        }

        /// <summary>
        /// Validates the output pin of assignment attempt.
        /// </summary>
        private ErrorInfo ValidateOutputPinOfAssignmentAttempt(IIdent ident, IList<DataTypeConditions> dataTypeConditionsList,
            TypeClass identType, int uid, ISplSwType[] pinTypeArray)
        {
            ErrorInfo errorInfo = new ErrorInfo();
            
            if (IsRefToAccess(ident)
                && IsReferenceInValidForAssignmentAttempt(dataTypeConditionsList, identType))
            {
                errorInfo = GetErrorInfo(dataTypeConditionsList, uid, ident, pinTypeArray);
            }
            return errorInfo;
        }

        /// <summary>
        /// Determines whether [is reference in valid for assignment attempt] [the specified data type conditions list].
        /// Also if pintype of one side is FBT reference and and other one is documentation or another FBT declariation then 
        /// error message is shown.
        /// </summary>
        /// <param name="dataTypeConditions">The data type conditions list.</param>
        /// <param name="identType">Type of the ident.</param>
        /// <returns>
        ///   <c>true</c> if [is reference in valid for assignment attempt] [the specified data type conditions list]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsReferenceInValidForAssignmentAttempt(ICollection<DataTypeConditions> dataTypeConditions, TypeClass identType)
        {
            // With condition Type1, any type other than FBT is invalid. With Type2 and without
            // Type1, only FBT is invalid.
            if ((dataTypeConditions.Contains(DataTypeConditions.AssignmentAttemptReferenceOfAnyPointerType1)
                 && identType != TypeClass.FBT))
            {
                return true;
            }

            // When both conditions are present, Type1 decides.
            return (!dataTypeConditions.Contains(DataTypeConditions.AssignmentAttemptReferenceOfAnyPointerType1))
                     && dataTypeConditions.Contains(DataTypeConditions.AssignmentAttemptReferenceOfAnyPointerType2)
                     && identType == TypeClass.FBT;
        }

        /// <summary>
        /// Gets the error information.
        /// </summary>
        private ErrorInfo GetErrorInfo(IList<DataTypeConditions> dataTypeConditionsList,
            int uid, IIdent ident, ISplSwType[] pinTypeArray)
        {
            ErrorInfo errorInfo;

            // The error code follows the same Type1/Type2 split as the test above.
            if (dataTypeConditionsList.Contains(DataTypeConditions.AssignmentAttemptReferenceOfAnyPointerType1))
            {
                errorInfo = new ErrorInfo(uid,
                    BlockLogicError.FbtMemberWithNotMatchingDatatype_3010, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
            }
            else
            {
                errorInfo = new ErrorInfo(uid,
                    BlockLogicError.IncompatibleDataType_002, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident),
                                                                      IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
            }

            return errorInfo;
        }

        /// <summary>
        /// Checks whether the gate exception is assignment attempt .
        /// </summary>
        /// <param name="gateCheckExceptionRule">The gate exception.</param>
        /// <returns></returns>
        protected bool IsAssignmentAttempt(GateCheckExceptionRule gateCheckExceptionRule)
        {
            // Assignment of local references to/from external references of any FBT is not allowed
            //#215415 [IEC-FBT] Assignment of local references to/from external references of the hard coded FBT not allowed (changed MUCF)
            if (!IsNonPersistentFbtReferenceSupported()) // no nonpersisted FBT available (no FBT or FBT ALL ELSE)
                return false;

            // The result is true only when the feature is supported and the gate exception is
            // AssignmentAttempt.
            if (gateCheckExceptionRule == GateCheckExceptionRule.AssignmentAttempt)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks source and destination pin for errors when assigning references to FBT.
        /// </summary>
        /// <param name="pinDirCheck"></param>
        /// <param name="ident"></param>
        /// <param name="dataTypeConditionsList"></param>
        /// <param name="identType"></param>
        /// <param name="uid"></param>
        /// <param name="pinTypeArray"></param>
        /// <returns></returns>
        protected ErrorInfo ValidateAssignmentAttempt(PinDirection pinDirCheck, IIdent ident,
            IList<DataTypeConditions> dataTypeConditionsList, TypeClass identType, int uid, ISplSwType[] pinTypeArray)
        {
            if (pinDirCheck == PinDirection.Out)
            {
                return ValidateOutputPinOfAssignmentAttempt(ident, dataTypeConditionsList, identType, uid, pinTypeArray);
            }

            if (pinDirCheck == PinDirection.In)
            {
                if (IsInvalidInputForAssignmentAttempt(pinTypeArray, identType, ident))
                {
                    return new ErrorInfo(uid, BlockLogicError.AssignmnetsToReferenceOflocalFbInstanceAreNotPossible_3011);
                }
            }

            // An empty ErrorInfo means that no error was found, the same as for pin directions
            // other than In and Out.
            return new ErrorInfo();
        }

      private bool IsInvalidInputForAssignmentAttempt(ISplSwType[] pinTypeArray, TypeClass identType, IIdent ident)
        {
            // Only the first pin type is inspected. An empty pinTypeArray throws.
            if (pinTypeArray[0].TypeClass == TypeClass.BlockFBT)
            {
                if (identType != TypeClass.BlockFBT)
                {
                    return true;
                }

                // A shared DB that does not belong to an FBT cannot be assigned to a BlockFBT
                // input.
                if ((ident is IAufDBBlock) &&
                    !InstanceDBUtil.IsIdentOfDataBlockOfFbt(ident))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified ident is ref to access.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns></returns>
        protected bool IsRefToAccess(IIdent ident)
        {
            return IdentInfo.IsRefToAccess(ident);
        }

        /// <summary>
        /// Is non-persisted FBT reference supported
        /// </summary>
        /// <returns></returns>
        protected bool IsNonPersistentFbtReferenceSupported()
        {
            // Requires Parent and its PLC to be set. Otherwise this throws.
            var feature = Parent.PLC.GetFeatureSet<IInternalFeatureSet>().IsNonPersistentFbtReferenceSupported();
            return feature;
        }

        /// <summary>
        /// Checks the type of the SDT data.
        /// </summary>
        private bool CheckSDTDataType(OperandInfo operandInfo)
        {
            var pinTypeArray = operandInfo.PossiblePinTypesResult.PossibleTypes;
            var gateException = operandInfo.PossiblePinTypesResult.GateException;

            if (gateException == GateCheckExceptionRule.GateMoveBox)
            {
                //don't check valid within FLG because we allow instructions that have the check exception SDT but allows comments etc. within their signals
                if (pinTypeArray.Length > 2)
                {
                    return true;
                }
            }

            string typeNameCurrent = GetTypeNameFromIdent(operandInfo.Ident);
            var typeNameFormal = IdentInfo.GetTypeNameFormalSideArray(pinTypeArray, TypeClass.Struct);
            if (!IdentInfo.IsNameEqual(typeNameCurrent, typeNameFormal))
            {
                if (gateException == GateCheckExceptionRule.GateMoveBox)
                {
                    if (pinTypeArray.Length == 1 || pinTypeArray.Length == 2)
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId,
                                  BlockLogicError.TypesOfActualAndFormalParametersAreMismatch_111,
                                  pinTypeArray[0].Name, typeNameCurrent);
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.TypeMismatch_102,
                                  typeNameCurrent, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray), operandInfo.PinName);
                    }
                }
                else
                {
                    NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.TypeMismatch_102,
                                    typeNameCurrent, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray), operandInfo.PinName);
                }

                return false;
            }
            else
            {
                // When the names match on a move box, the result is inverted. Matching one of the
                // pin type classes is the success case, and valid == true means that no pin type
                // matched.
                if (gateException == GateCheckExceptionRule.GateMoveBox)
                {
                    TypeClass identType = IdentInfo.TypeFromIdent(operandInfo.Ident);
                    // Symbolic and global accesses are resolved to their underlying type before
                    // the comparison.
                    if (identType == TypeClass.SymbolicExpression || identType == TypeClass.GlobalAccess)
                    {
                        identType = IdentInfo.TypeFromIdentForSyntaxCheck(operandInfo.Ident,
                            operandInfo.PossiblePinTypesResult.IsPlusTarget, operandInfo.PossiblePinTypesResult.GateException);
                    }

                    bool valid = true;
                    for (int i = 0; i < pinTypeArray.Length; i++)
                    {
                        if (identType == pinTypeArray[i].TypeClass)
                        {
                            valid = false;
                            break;
                        }
                    }

                    if (valid)
                    {
                        if (pinTypeArray.Length == 1 || pinTypeArray.Length == 2)
                        {
                            NetCheckErrorLogger.GenerateError(operandInfo.ActualUId,
                                      BlockLogicError.TypesOfActualAndFormalParametersAreMismatch_111,
                                      pinTypeArray[0].Name,
                                      IdentInfo.GetTypeNameFromIdentForSyntaxCheck(operandInfo.Ident));
                        }
                        else
                        {
                            NetCheckErrorLogger.GenerateError(operandInfo.ActualUId, BlockLogicError.IncompatibleDataType_002,
                                      IdentInfo.GetTypeNameFromIdentForSyntaxCheck(operandInfo.Ident), IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
                        }

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Generates an error message if any assignment attempt type is found.
        /// </summary>
        /// <param name="assignmentAttemptUid">UID of operand with BlockClass.FBT type found</param>
        /// <param name="partName">The part name.</param>
        /// <param name="operatorType">Type class of found operand</param>
        /// <returns>Returns true in case of not FBT type found...</returns>
        protected bool CheckAssignmentAttemptType(int assignmentAttemptUid, string partName, TypeClass operatorType)
        {
            // FBT operators are rejected only when the feature is missing. All other types always
            // pass.
            if (IsNonPersistentFbtReferenceSupported() || operatorType != TypeClass.BlockFBT)
                return true;    // Able to support assignment attempt

            NetCheckErrorLogger.GenerateError(assignmentAttemptUid, BlockLogicError.FBTTypedTempNotValidForPartQualifiedAccess, operatorType.ToString(), partName);

            return false;   // Not able to support assignment attempt. Error message was generated.
        }

        /// <summary>
        /// Check validity of switch partner.
        /// </summary>
        /// <param name="switchGate">Current switch gate.</param>
        /// <param name="switchUid">Switch uid.</param>
        /// <param name="card">PinCount.</param>
        /// <param name="type">Switch type.</param>
        /// <param name="operationNameToOperation">Operation name to operation translation table.</param>
        /// <param name="logCriticalErrorsOnly">Log only critical errors.</param>
        /// <param name="maxOperandForJL">Max allowed Operands.</param>
        /// <returns>Returns true if the switch partner are against the limitations.</returns>
        protected bool CheckSwitchPart(IFLDSwitchGate switchGate, int switchUid, int card, TypeClass type,
            IDictionary<string, string> operationNameToOperation, bool logCriticalErrorsOnly, int maxOperandForJL)
        {
            var result = true;
            if (switchGate == null)
            {
                return result;
            }

            if (operationNameToOperation == null)
            {
                // A null table is treated as empty, so every non-zero cardinality then fails the
                // count check below.
                operationNameToOperation = new Dictionary<string, string>(0);
            }

            // Unordered types allow only == and <>. Each other relation adds its own error, so one
            // switch can report several.
            if (IdentInfo.IsUnorderedType(type)
                && !logCriticalErrorsOnly)
            {
                foreach (var operation in operationNameToOperation.Values)
                {
                    if (operation != "==" && operation != "<>")
                    {
                        result = false;
                        NetCheckErrorLogger.GenerateError(switchUid, BlockLogicError.IncomparableDatatypeSelectedInCompSwitch_004, type);

                    }
                }
            }

            // The limit and the unordered check are skipped when only critical errors are logged.
            // The count and relation checks below always run.
            if (card > maxOperandForJL
                && !logCriticalErrorsOnly)
            {
                result = false;
                NetCheckErrorLogger.GenerateError(
                    switchUid,
                    BlockLogicError.MaxNrOfInputsExceeded_002,
                    maxOperandForJL
                    );
            }

            // All relations must have been specified
            if (card != operationNameToOperation.Count)
            {
                result = false;
                NetCheckErrorLogger.GenerateError(
                    switchUid,
                    BlockLogicError.MaxNrOfInputsExceeded_002,
                    card
                    );
            }

            // Check all relations
            foreach (var operation in operationNameToOperation.Values)
            {
                // Every relation must be known to the switch gate. Each unknown one adds an error.
                if (switchGate.GetRelation(operation) == Condition.Undefined)
                {
                    result = false;
                    NetCheckErrorLogger.GenerateError(
                        switchUid,
                        BlockLogicError.IncomparableDatatypeSelectedInCompSwitch_004,
                        type
                        );
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the Instance of an ILibElementSpecificSyntaxCheck
        /// </summary>
        protected ILibElementSpecificSyntaxCheck GetAndInitNewLibElementSpecificSyntaxCheckInstance(IInstructionInternal instruction)
        {
            ILibElementSpecificSyntaxCheck check = null;
            string serviceId = instruction?.LibraryElementServices?.GetDlcServiceId();
            // Instructions without a service id get no specific check, and null is returned.
            if (!string.IsNullOrEmpty(serviceId))
            {
                check = (WorkingContext.DlcManager.Load(serviceId, false) as ILibElementSpecificSyntaxCheckFactory)
                    ?.CreateSyntaxCheck(instruction);
                // Init runs only when the loaded service is a factory and actually creates a
                // check.
                check?.Init(IdentManager, FeedbackContext);
            }
            return check;
        }

        /// <summary>
        /// Check if a call uses a database in 'actual' together with optimized and non-optimized remanence.
        /// </summary>
        /// <param name="identType">Ident type of the DB (e.g. Timer, Counter, Bool, ...)</param>
        /// <param name="dbIdent">The ident of the database.</param>
        /// <param name="pinTypeArray">The pin type array.</param>
        /// <returns>
        /// true if only optimized or non-optimized remanence is used, false otherwise
        /// </returns>
        protected bool CheckRemanenceNotMixedForDbUsedAsCallParam(TypeClass identType, IIdent dbIdent, ISplSwType[] pinTypeArray)
        {
            // Only single-type pins are checked. Empty or multi-type pin arrays pass.
            if (pinTypeArray.Length != 1)
                return true;

            return SyntaxChecker.CheckRemanenceNotMixedForDbUsedAsCallParam(identType, dbIdent, pinTypeArray[0].TypeClass);
        }

        #endregion Protected Methods

        bool IForPossiblePinTypeBase.IsPlusTarget
        {
            [DebuggerStepThrough] get { return IsPlusTarget; }
        }

        TargetType IForPossiblePinTypeBase.TargetType
        {
            [DebuggerStepThrough] get { return TargetType; }
        }

        IBlock IForPossiblePinTypeBase.Parent
        {
            [DebuggerStepThrough] get { return Parent; }
        }

        IIdentManager IForPossiblePinTypeBase.IdentManager
        {
            [DebuggerStepThrough] get { return this.IdentManager; }
        }
        IWorkingContext IForPossiblePinTypeBase.WorkingContext
        {
            [DebuggerStepThrough] get { return WorkingContext; }
        }

        bool IForPossiblePinTypeBase.IecTypecheckInFLG
        {
            [DebuggerStepThrough] get { return IecTypecheckInFLG; }
        }

        IIdentInfo IForPossiblePinTypeBase.IdentInfo
        {
            get { return IdentInfo; }
        }

        string IForPossiblePinTypeBase.GetTypeNameFromIdent(IIdent ident, out int ridNumber)
        {
            return SyntaxChecker.GetTypeNameFromIdent(ident, out ridNumber);
        }

        bool IForPossiblePinTypeBase.GetArrayTypeInfoFromIdent(IIdent ident, out IMemberContainer navItem, out bool childExist)
        {
            return SyntaxChecker.GetArrayTypeInfoFromIdent(ident, out navItem, out childExist);
        }

        bool IForPossiblePinTypeBase.CheckArraysSubTypeOnMove(IMemberContainer identNavItem, PinDirection pinDir, GateCheckExceptionRule gateException)
        {
            return CheckArraysSubTypeOnMove(identNavItem, pinDir, gateException);
        }

        ISplSwType[] IForPossiblePinTypeBase.GetMoveTypes(bool isPlusTarget, PinDirection pinDir, GateCheckExceptionRule gateException)
        {
            return SyntaxChecker.GetMoveTypes(isPlusTarget, pinDir, gateException);
        }

        IMemberContainer IForPossiblePinTypeBase.GetInterfaceMember(IIdent ident)
        {
            return SyntaxChecker.GetInterfaceMember(ident);
        }

        /// <summary>
        /// Check Calculator equation
        /// </summary>
        /// <param name="equationContext">Context of Equation, which FBDBlockType or LogicGateType is needed to determine Equation</param>
        /// <param name="expandPins">Allows to check and generate the pin definition for numeric untyped inputs. Leave null to avoid this.</param>
        /// <returns>Boolean value indicates success.</returns>
        public CheckEquationResult CheckEquation(EquationContext equationContext, bool expandPins)
        {
            // A new checker is created per call, so no state is shared between calls.
            var checker = new CheckCalcEquation();

            // GenerateSingleMessage is passed as the message factory, so equation errors are
            // produced without isEmptyOperand and the net logger stays in place.
            return checker.CheckEquation(IdentInfo, equationContext, expandPins, GenerateSingleMessage);
        }

        /// <summary>
        /// Renumbers all input pins that are greater than or equal to the deleted input number.
        /// </summary>
        /// <param name="deletedInputNumber">the deleted input number.</param>
        /// <param name="equation">The original equation.</param>
        /// <param name="newEquation">The new equation.</param>
        /// <returns>true if the equation was changed, otherwise false.</returns>
        public bool RenumberEquationInputs(int deletedInputNumber, string equation, out string newEquation)
        {
            var checker = new CheckCalcEquation();

            return checker.RenumberEquationInputs(deletedInputNumber, equation, out newEquation);
        }

        /// <summary>
        /// Renumbers all input pins that are greater than or equal to the deleted input number.
        /// </summary>
        /// <param name="deletedInputNumbers">the deleted input numbers.</param>
        /// <param name="equation">The original equation.</param>
        /// <param name="newEquation">The new equation.</param>
        /// <returns>true if the equation was changed, otherwise false.</returns>
        public bool RenumberEquationInputs(List<int> deletedInputNumbers, string equation, out string newEquation)
        {
            var checker = new CheckCalcEquation();

            return checker.RenumberEquationInputs(deletedInputNumbers, equation, out newEquation);
        }

        /// <summary>
        /// Determine the pin types of Input Pins within the Equation
        /// </summary>
        /// <param name="equationContext">Context of Equation, which FBDBlockType or LogicGateType is needed to determine Equation</param>
        /// <returns>Returns the Example-Equations Strings List</returns>
        public IEnumerable<string> GetExampleEquations(EquationContext equationContext)
        {
            var checker = new CheckCalcEquation();

            return checker.GetExampleEquations(equationContext);
        }

        /// <summary>
        /// This Method find all possible Operations in the CalScript Language
        /// </summary>
        /// <returns>Returns a List of all possible Operations</returns> 
        public IEnumerable<string> GetPossibleOperations(EquationContext equationContext)
        {
            var checker = new CheckCalcEquation();

            return checker.GetPossibleOperations(equationContext);
        }

        /// <summary>
        /// Gets the auto mode type.
        /// </summary>
        /// <param name="typeAndSections"></param>
        /// <param name="validAutoModeTypes"></param>
        /// <returns></returns>
        TypeClass IAutoModeTypeProvider.GetAutoModeType(IEnumerable<OperandTypeAndSection> typeAndSections, ICollection<TypeClass> validAutoModeTypes)
        {
            // Both collections are required. Null is rejected before any type is derived.
            if (typeAndSections == null)
            {
                throw new ArgumentNullException("typeAndSections");
            }

            if (validAutoModeTypes == null)
            {
                throw new ArgumentNullException("validAutoModeTypes");
            }

            // The auto type is first derived from all operands, then mapped to its math type, and
            // only a result in the caller's valid set is returned. Anything else yields Invalid.
            TypeClass retVal = CompilerUtility.GetAutoModeType(typeAndSections);
            retVal = CompilerUtility.MathTypeFromType(retVal);

            if (!validAutoModeTypes.Contains(retVal))
            {
                return TypeClass.Invalid;
            }

            return retVal;
        }
    }
}
