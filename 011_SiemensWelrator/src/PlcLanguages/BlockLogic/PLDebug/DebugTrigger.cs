using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Debug.DOL.BreakpointService;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug;
using Siemens.Welrator.PlcLanguages.DebugShared;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PlusCodeGenerator;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using CallPathQuality = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.CallPathQuality;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    public class DebugTrigger : IDebugTrigger
    {
        private DebugDevice m_DebugDevice;
        private DebugJob m_Job;

        private TriggerAccess m_Access;
        private TriggerMode m_TriggerMode;
        private TriggerEvent m_TriggerEvent;
        private uint m_OBContext;
        private uint m_OBEventRID;
        private int m_WaitTime;
        private IDebugCodeAddress m_CodeAddress;
        private IDebugDataAddress m_DataAddress;
        private int m_BlockDB;
        private int m_InstanceDB;
        private CallPathQuality m_CallPathQuality;
        private List<CallPathEntry> m_CallPath;
        private MC7PlusCodeCondition m_MC7PlusCodeCondition;
        private ulong m_TimeInterval;
        private DateTime m_StartTime;
        private Func<bool, IIdentManagerExternal, IDebugTriggerInstructionFactory> m_CreateInstructionFactory;


        public TriggerMode TriggerMode
        {
            get { return m_TriggerMode; }
        }

        public int WaitTime
        {
            get { return m_WaitTime; }
        }

        public DateTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }

        public ulong TimeInterval
        {
            get { return m_TimeInterval; }
            set { m_TimeInterval = value; }
        }

        /// <summary>
        /// Tests can inject a factory; when unset, a default factory using the device's statement
        /// factory is built per call.
        /// </summary>
        internal Func<bool, IIdentManagerExternal, IDebugTriggerInstructionFactory> CreateInstructionFactory
        {
            get
            {
                return m_CreateInstructionFactory ?? ((isBBoolSupported, identManagerExternal) => new DebugTriggerInstructionFactory(isBBoolSupported, PlusStatementFactory, (IIdentManager)identManagerExternal));              
            }
            set
            {
                m_CreateInstructionFactory = value;
            }
        }

        /// <summary>
        /// The statement factory is loaded from the controller target on every access;
        /// m_DebugDevice must be set via Init first.
        /// </summary>
        private IPlusStatementFactory PlusStatementFactory
        {
            get { return m_DebugDevice.ControllerTarget.LoadDlc<IPlusStatementFactory>("Siemens.Welrator.PlcLanguages.BlockLogic.PlusStatementFactory"); }
        }

        /// <summary>
        /// Defaults give a disabled, read-only trigger with no event, addresses, DB context or call
        /// path.
        /// </summary>
        public DebugTrigger()
        {
            m_DebugDevice       = null;
            m_Job               = null;

            m_Access            = TriggerAccess.ReadOnly;
            m_TriggerMode       = TriggerMode.DisabledTimeout;
            m_TriggerEvent      = TriggerEvent.None;
            m_OBContext         = 0;
            m_OBEventRID        = 0;
            m_WaitTime          = 0;
            m_CodeAddress       = null;
            m_DataAddress       = null;
            m_BlockDB           = 0;
            m_InstanceDB        = 0;
            m_CallPathQuality   = default(CallPathQuality);
            m_CallPath          = null;
            m_MC7PlusCodeCondition = null;
        }

        /// <summary>
        /// parameter that allows to lock a breakpoint
        /// </summary>
        public TriggerAccess Access
        {
            get { return m_Access; }
            set
            {
                m_Access = value;
            }
        }

        /// <summary>
        /// address parameter for 'code change' breakpoints -
        /// this address defines a data or instanze block containing variables that might be referenced by code actions of this breakpoint
        /// 
        /// with the (optional) additional call path property, the database address where a callee resides can be specified
        /// </summary>
        public int BlockDB
        {
            get { return m_BlockDB; }
            set 
            {
                m_BlockDB = value;
                // Changing the DB context invalidates any compiled condition, since the generated
                // code depends on it.
                m_MC7PlusCodeCondition = null;
            }
        }

        /// <summary>
        /// address parameter for 'code change' breakpoints -
        /// this address defines a function block instance (instance data block number)
        /// containing variables that might be referenced by code actions of this breakpoint
        /// 
        /// with the (optional) additional call path property, the database address where a callee resides can be specified
        /// </summary>
        public int InstanceDB
        {
            get { return m_InstanceDB; }
            set
            {
                m_InstanceDB = value;
                m_MC7PlusCodeCondition = null;
            }
        }

        public IDebugCodeAddress CodeAddress
        {
            get { return m_CodeAddress; }
            set
            {
                m_CodeAddress = value;
            }
        }

        public IDebugDataAddress DataAddress
        {
            get { return m_DataAddress; }
            set
            {
                m_DataAddress = value;
            }
        }

        /// <summary>
        /// get/set the type of breakpoint
        /// </summary>
        public TriggerEvent Event
        {
            get { return m_TriggerEvent; }
            set
            {
                m_TriggerEvent = value;
            }
        }

        /// <summary>
        /// organisation block context -
        /// assignment of this trigger to an intrpt* function block instance (instance db number)
        /// can only be used if OBEventRID is not set
        /// </summary>
        public uint OBContext
        {
            get { return m_OBContext; }
            set
            {
                m_OBContext = value;
            }
        }

        /// <summary>
        /// organisation block priority ID (RID) -
        /// assignment of this trigger to an intrpt* function block instance handling
        /// all interrupts occuring with the defined priority
        /// can only be used if OBContext is not set
        /// </summary>
        public uint OBEventRID
        {
            get { return m_OBEventRID; }
            set
            {
                m_OBEventRID = value;
            }
        }

        /// <summary>
        /// set/change the behaviour of the breakpoint when triggered by one or more threads
        /// </summary>
        public void SetMode(TriggerMode mode, int waitTime)
        {
            m_TriggerMode = mode;
            m_WaitTime = waitTime;
        }

        /// <summary>
        /// get the configured behaviour of the breakpoint when triggered by one or more threads
        /// </summary>
        public TriggerMode GetMode(out int waitTime)
        {
            waitTime = m_WaitTime;

            return m_TriggerMode;
        }

        /// <summary>
        /// address parameter:
        /// an optional "call path" to a call to the block which is used as the code address of the breakpoint
        /// 
        /// note:
        /// can only be used when CodeAddress is also specified,
        /// usually it is used to specify the call hierarchy to enter the block specified in CodeAddress
        /// 
        /// 
        /// if CodeAddress is specified, none or an arbitrary number of call path entries can be specified:
        /// a) (CodeAddress only): the breakpoint will be triggered upon entry to the execution of this block
        /// b) (CodeAddress + call path): the breakpoint will be triggered only if this block has been entered
        ///                          following this exact call path
        /// </summary>
        public CallPathEntry[] CallPath
        {
            get
            {
                return (m_CallPath != null) ? m_CallPath.ToArray() : null;
            }
            set
            {
                m_CallPath = (value != null) ? new List<CallPathEntry>(value) : null;
                // The list is copied both ways, so callers cannot change the stored path by
                // editing the array; setting it drops the compiled condition.
                m_MC7PlusCodeCondition = null;
            }
        }

        /// <summary>
        /// address parameter:
        /// quality of the call path
        /// </summary>
        public CallPathQuality PathQuality
        {
            get { return m_CallPathQuality; }
            set
            {
                m_CallPathQuality = value;
            }
        }

        /// <summary>
        /// Set a breakpoint condition that uses the feature "signal change detection"
        /// </summary>
        /// <param name="conditionType">
        /// determines the type of signal change:
        /// 
        /// None
        ///  - no condition
        /// 
        /// Rising
        ///  - signal rising (false => true)
        ///  - comparisonValues: null or empty
        /// 
        /// Falling
        ///  - signal is falling (true => false)
        ///  - comparisonValues: null or empty
        /// 
        /// RisingWaitFor
        ///  - signal is rising (false => true)
        ///  - comparisonValues: list of count 1
        ///
        /// FallingWaitFor
        ///  - signal is falling (true => false)
        ///  - comparisonValues: list of count 1
        ///
        /// InRange
        ///  - variable is in range between lower limit and upper limit
        ///  - comparisonValues: list of count 2
        ///      comparisonValues[0] = Lower limit of signal change detection
        ///      comparisonValues[1] = Upper limit of signal change detection
        ///
        /// OutOfRange
        ///  - variable is out of a defined range (lower limit and upper limit)
        ///  - comparisonValues: list of count 2
        ///      comparisonValues[0] = Lower limit of signal change detection
        ///      comparisonValues[1] = Upper limit of signal change detection
        ///
        /// Equals
        ///  - variable is equals to a defined value
        ///  - comparisonValues: list of count 1, comparisonValues[0]: value for comparison
        ///
        /// NotEquals
        ///  - variable is not equals to a defined value
        ///  - comparisonValues: list of count 1, comparisonValues[0]: value for comparison
        ///
        /// IsPatternMatch
        ///  - variable matches a defined pattern
        ///  - comparisonValues: list of count 2
        ///
        /// IsNotPatternMatch
        ///  - variable does not match a defined pattern
        ///  - comparisonValues: list of count 2
        ///
        /// ValueChanged
        ///  - variable has changed
        ///  - comparisonValues: null or empty
        ///
        /// Never
        ///  - never triggers
        ///  - comparisonValues: null or empty, identTag must be null
        /// </param>
        /// <param name="identTag">IIdent of the variable to monitor</param>
        /// <param name="comparisonValues">values for comparison</param>
        /// <returns>true = successful</returns>
        public bool SetSimpleComparisonCondition(TriggerConditionType conditionType, IIdent identTag, List<IIdent> comparisonValues)
        {
            // Code is compiled in a temporary ident manager that is unregistered when the using
            // block ends, so nothing from this condition remains in the caller's idents.
            IIdentManagerExternal tempIdentManager = m_DebugDevice.CreateTempIdentManager();
            using (IIdentManagerCookie tempIdentManagerCookie = tempIdentManager.Register(IdentManagerRegisterMode.SharedWithHiddenFunctionCalls))
            {
                if (!((IIdentManager)tempIdentManagerCookie.IdentManager).DoPreCompileProcedures())
                {
                    return false;
                }
                if (identTag != null && !((IIdentInternal)identTag).IsValidForMake())
                {
                    return false;
                }

                uint triggerGlobalBytes = 0;
                // The old condition is replaced before validation, so a false return leaves a
                // condition without a code buffer.
                m_MC7PlusCodeCondition = new MC7PlusCodeCondition();
                IList<IBaseStatement> statementCodeList = null;

                IDebugTriggerInstructionFactory factory = CreateInstructionFactory(IsBBoolSupported(), (IIdentManagerExternal)tempIdentManagerCookie.IdentManager);

                switch (conditionType)
                {
                    case TriggerConditionType.None:
                        {
                            // None clears the condition and then returns false at the
                            // null-statement check, because no code was produced.
                            m_MC7PlusCodeCondition = null;
                            break;
                        }

                    case TriggerConditionType.Rising:
                        {
                            // check for null or count != 0
                            // waiting value representing a boolean list of count 0
                            if (comparisonValues != null && comparisonValues.Count != 0) return false;

                            statementCodeList = factory.CreateMC7CodeForEdgeDetection(identTag, true, out triggerGlobalBytes);
                            break;
                        }
                    case TriggerConditionType.Falling:
                        {
                            // check for null or count != 0
                            // waiting value representing a boolean list of count 0
                            if (comparisonValues != null && comparisonValues.Count != 0) return false;

                            statementCodeList = factory.CreateMC7CodeForEdgeDetection(identTag, false, out triggerGlobalBytes);
                            break;
                        }
                    case TriggerConditionType.RisingWaitFor:
                        {
                            // check for null or count != 1
                            // waiting value representing a boolean list of count 1 with value = true
                            if (comparisonValues == null || comparisonValues.Count != 1) return false;

                            statementCodeList = factory.CreateMC7CodeForRisingOrFallingSignal(identTag, comparisonValues[0], true, out triggerGlobalBytes);
                            break;
                        }
                    case TriggerConditionType.FallingWaitFor:
                        {
                            // check for null or count != 1
                            // waiting value representing a boolean list of count 1 with value = false
                            if (comparisonValues == null || comparisonValues.Count != 1) return false;

                            statementCodeList = factory.CreateMC7CodeForRisingOrFallingSignal(identTag, comparisonValues[0], false, out triggerGlobalBytes);
                            break;
                        }
                    case TriggerConditionType.InRange:
                        {
                            // check for null or count != 2
                            // waiting value representing a list of comparison values with count 2;
                            // value: [0] Lower limit of signal change detection
                            //        [1] Upper limit of signal change detection
                            if (comparisonValues == null || comparisonValues.Count != 2) return false;

                            statementCodeList = factory.CreateMC7CodeTagInRange(identTag, comparisonValues[0], comparisonValues[1], true);
                            break;
                        }
                    case TriggerConditionType.OutOfRange:
                        {
                            // check for null or count != 2
                            // waiting value representing a list of comparison values with count 2;
                            // value: [0] Lower limit of signal change detection
                            //        [1] Upper limit of signal change detection
                            if (comparisonValues == null || comparisonValues.Count != 2) return false;

                            statementCodeList = factory.CreateMC7CodeTagInRange(identTag, comparisonValues[0], comparisonValues[1], false);
                            break;
                        }
                    case TriggerConditionType.NotEquals:
                        {
                            // check for null or count != 1
                            // waiting value representing a list of comparison values with count 1;
                            // value: [0] value for comparison
                            if (comparisonValues == null || comparisonValues.Count != 1) return false;

                            statementCodeList = factory.CreateMC7CodeTagEqualsValue(identTag, comparisonValues[0], false);
                            break;
                        }
                    case TriggerConditionType.Equals:
                        {
                            // check for null or count != 1
                            // waiting value representing a list of comparison values with count 1;
                            // value: [0] value for comparison
                            if (comparisonValues == null || comparisonValues.Count != 1) return false;

                            statementCodeList = factory.CreateMC7CodeTagEqualsValue(identTag, comparisonValues[0], true);
                            break;
                        }
                    case TriggerConditionType.IsNotPatternMatch:
                        {
                            // check for null or count != 2
                            // waiting value representing a list of comparison values with count 2
                            if (comparisonValues == null || comparisonValues.Count != 2) return false;

                            statementCodeList = factory.CreateMC7CodeTagMatchesPattern(identTag, comparisonValues[0], comparisonValues[1], false);
                            break;
                        }
                    case TriggerConditionType.IsPatternMatch:
                        {
                            // check for null or count != 2
                            // waiting value representing a list of comparison values with count 2
                            if (comparisonValues == null || comparisonValues.Count != 2) return false;

                            statementCodeList = factory.CreateMC7CodeTagMatchesPattern(identTag, comparisonValues[0], comparisonValues[1], true);
                            break;
                        }
                    case TriggerConditionType.ValueChanged:
                        {
                            // check for null or count != 0
                            // waiting value representing a boolean list of count 0
                            if (comparisonValues != null && comparisonValues.Count != 0) return false;

                            statementCodeList = factory.CreateMC7CodeOnValueChanged(identTag, out triggerGlobalBytes);
                            break;
                        }
                    case TriggerConditionType.Never:
                        {
                            // check for null or count != 0
                            // waiting value representing a boolean list of count 0
                            if (comparisonValues != null && comparisonValues.Count != 0) return false;

                            // 'identTag' shall be null;
                            if (identTag != null) return false;

                            statementCodeList = factory.CreateMC7CodeNever();
                            break;
                        }

                    default:
                        {
                            return false;
                        }
                }

                // A factory returning null means the tag or values could not be turned into code;
                // the call fails.
                if (statementCodeList == null)
                {
                    return false;
                }

                IBlockCompilerOnlineSupport onlineSupport = m_DebugDevice.DebugService.OnlineSupport;
                IPlusCodegenerator codeGenerator = m_DebugDevice.PlusCodegenerator;

                if (!onlineSupport.GenerateCode(m_DebugDevice.PlcInfo, (IIdentManager)tempIdentManagerCookie.IdentManager, codeGenerator, statementCodeList, out byte[] mc7plusCode, out LocalNativeRessources frameSlots))
                {
                    return false;
                }
                m_MC7PlusCodeCondition.MC7plusBuffer = mc7plusCode;
                m_MC7PlusCodeCondition.TriggerGlobalBytes = triggerGlobalBytes;
                m_MC7PlusCodeCondition.TriggerFrameSlots = frameSlots;

                IGlobalAccess globalAccess = identTag as IGlobalAccess;
                if (globalAccess != null)
                {
                    // The DB's structure signature is attached only when the device supports
                    // signature verification, so a changed DB layout can be detected.
                    if (((Enum)m_DebugDevice.TisCapabilities.TrickyTriggerLevel).HasFlag(TrickyTriggerLevel.SignatureVerification))
                    {
                        if (identTag.IdentManager.Get(globalAccess.DBRefID) is ITypeOperand baseVariable)
                        {
                            ITisPlusCodeAddress address = m_DebugDevice.DebugService.TisPlusServer.CreateCodeAddress() as ITisPlusCodeAddress;
                            address.Block = TisServer.Block.DataBlock;
                            address.Number = globalAccess.DBNumber;
                            address.Signature = SignatureFacade.Instance.GetStructureSignature((IBusinessLogicObject)baseVariable.GetBlockBL());
                            m_MC7PlusCodeCondition.Signatures = new ITisPlusCodeAddress[] { address };
                        }
                    }
                }
            }

            // An empty or missing buffer counts as failure even if code generation reported
            // success.
            if (m_MC7PlusCodeCondition.MC7plusBuffer == null || m_MC7PlusCodeCondition.MC7plusBuffer.Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Must run before any method that uses the device; the constructor leaves it null.
        /// </summary>
        internal void Init(DebugDevice debugDevice, DebugJob debugJob)
        {
            m_DebugDevice = debugDevice;
            m_Job = debugJob;
        }

        /// <summary>
        /// Pushes this trigger to the device in a fixed order and stops at the first non-OK result,
        /// so earlier steps may already be applied.
        /// </summary>
        internal TisResult SetTisTrigger(ITisTrigger tisTrigger)
        {
            TisResult result = TisResult.TisOk;

            // Each property is written only when it differs from the device value, so an unchanged
            // trigger costs no device calls, except the time interval, which is always written.
            if (tisTrigger.Mode != m_TriggerMode ||
                tisTrigger.WaitTime != m_WaitTime)
            {
                result = tisTrigger.SetMode(m_TriggerMode, m_WaitTime);
                if (result != TisResult.TisOk)
                    return result;
            }

            if (tisTrigger.Event != m_TriggerEvent)
            {
                result = tisTrigger.SetEvent(m_TriggerEvent);
                if (result != TisResult.TisOk)
                    return result;
            }

            ITisPlusTrigger tisPlusTrigger = tisTrigger as ITisPlusTrigger;
            if (tisPlusTrigger != null)
            {
                if (tisPlusTrigger.OBContext != m_OBContext)
                {
                    result = tisPlusTrigger.SetOBContext(m_OBContext);
                    if (result != TisResult.TisOk)
                        return result;
                }
                if (tisPlusTrigger.OBEventRID != m_OBEventRID)
                {
                    result = tisPlusTrigger.SetOBEventRID(m_OBEventRID);
                    if (result != TisResult.TisOk)
                        return result;
                }

                // The time interval has no device getter to compare against, so it is written
                // every time.
                result = tisPlusTrigger.SetTimeInterval(m_TimeInterval);
                if (result != TisResult.TisOk)
                {
                    return result;
                }
            }

            // the code address must be set before setting the call path !!
            if (m_CodeAddress != null)
            {
                result = tisTrigger.SetCodeAddress(((DebugCodeAddress)m_CodeAddress).TisCodeAddress);
                if (result != TisResult.TisOk)
                    return result;
            }
            else
            {
                // A missing code address is passed as null so the device clears any address left
                // from an earlier setting.
                result = tisTrigger.SetCodeAddress(null);
                if (result != TisResult.TisOk)
                    return result;
            }

            if (m_DataAddress != null)
            {
                result = tisTrigger.SetDataAddress(((DebugDataAddress)m_DataAddress).TisDataAddress);
                if (result != TisResult.TisOk)
                    return result;
            }
            else
            {
                // A missing data address is sent as null for the same reason: stale device state
                // would otherwise remain.
                result = tisTrigger.SetDataAddress(null);
                if (result != TisResult.TisOk)
                    return result;
            }

            if (tisTrigger is ITisClassicTrigger tisClassicTrigger)
            {
                // Negative BlockDB or InstanceDB values are never sent; the device value is left
                // as it is.
                if (m_BlockDB >= 0 &&
                    tisClassicTrigger.BlockDB != m_BlockDB)
                {
                    result = tisClassicTrigger.SetBlockDB(m_BlockDB);
                    if (result != TisResult.TisOk)
                        return result;
                }

                if (m_InstanceDB >= 0 &&
                    tisClassicTrigger.InstanceDB != m_InstanceDB)
                {
                    result = tisClassicTrigger.SetInstanceDB(m_InstanceDB);
                    if (result != TisResult.TisOk)
                        return result;
                }

                if (m_CallPath != null)
                {
                    // check if PLC supports this long call path
                    if (m_CallPath.Count > m_DebugDevice.TisCapabilities.iPathSize)
                    {
                        return TisResult.TisErrorInvalidCallPath;
                    }

                    result = tisClassicTrigger.CreateCallPath((TisServer.CallPathQuality)m_CallPathQuality);
                    if (result != TisResult.TisOk)
                        return result;

                    // set the entries in the call path
                    foreach (CallPathEntry callPathEntry in m_CallPath)
                    {
                        DebugCodeAddress codeAddress = ConvertCallPathEntryToCodeAddress(callPathEntry, m_CallPathQuality);
                        if (codeAddress == null)
                        {
                            return TisResult.TisErrorInvalidCallPath;
                        }
                        result = tisClassicTrigger.AppendCallPathEntry(codeAddress.TisCodeAddress);
                        if (result != TisResult.TisOk)
                            return result;
                    }
                }
                else
                {
                    result = tisClassicTrigger.CreateCallPath((TisServer.CallPathQuality)m_CallPathQuality);
                    if (result != TisResult.TisOk)
                        return result;
                }
            }
            else if (m_BlockDB > 0 || m_InstanceDB > 0 || (m_CallPath != null && m_CallPath.Count > 0))
            {
                if (!((Enum)m_DebugDevice.TisCapabilities.TrickyTriggerLevel).HasFlag(TrickyTriggerLevel.ComplexConditions))
                {
                    return TisResult.TisErrorInvalidCallPath;
                }

                tisPlusTrigger = tisTrigger as ITisPlusTrigger;
                if (tisPlusTrigger != null)
                {
                    if (CreateMC7PlusBinary(out byte[] codeBinary,
                                            out LocalNativeRessources frame,
                                            out uint blockPointerCopies,
                                            out ITisPlusCodeAddress[] signatures) == false)
                    {
                        return TisResult.TisErrorInvalidCallPath;
                    }

                    // An empty binary sends no condition and still returns success.
                    if (codeBinary != null && codeBinary.Length > 0)
                    {
                        m_MC7PlusCodeCondition = new MC7PlusCodeCondition();
                        m_MC7PlusCodeCondition.MC7plusBuffer = codeBinary;
                        m_MC7PlusCodeCondition.TriggerFrameSlots = frame;
                        m_MC7PlusCodeCondition.BlockPointerCopies = blockPointerCopies;

                        if (((Enum)m_DebugDevice.TisCapabilities.TrickyTriggerLevel).HasFlag(TrickyTriggerLevel.SignatureVerification))
                        {
                            m_MC7PlusCodeCondition.Signatures = signatures;
                        }

                        result = tisPlusTrigger.SetMC7PlusCodeCondition(m_MC7PlusCodeCondition);
                        if (result != TisResult.TisOk)
                        {
                            return result;
                        }
                    }
                }
            }

            // if the MC7PlusCodeCondition was empty before, it should be set now anyway
            else if (m_MC7PlusCodeCondition != null && !m_MC7PlusCodeCondition.IsEmpty())
            {
                result = tisPlusTrigger.SetMC7PlusCodeCondition(m_MC7PlusCodeCondition);
                if (result != TisResult.TisOk)
                {
                    return result;
                }
            }

            return TisResult.TisOk;
        }

        /// <summary>
        /// Rebuilds state from a trigger read back from the device; Access always becomes ReadOnly
        /// whatever was stored, and the method always returns true.
        /// </summary>
        internal bool Recreate(ITisTrigger tisTrigger)
        {
            m_Access = TriggerAccess.ReadOnly;
            m_WaitTime = tisTrigger.WaitTime;
            m_TriggerMode = tisTrigger.Mode;
            m_TriggerEvent = tisTrigger.Event;

            // These events carry no address, so both addresses are cleared.
            if (m_TriggerEvent == TriggerEvent.None ||
                m_TriggerEvent == TriggerEvent.SignalRisingEdge ||
                m_TriggerEvent == TriggerEvent.SignalFallingEdge ||
                m_TriggerEvent == TriggerEvent.BlockStackDepth)
            {
                m_CodeAddress = null;
                m_DataAddress = null;
            }
            else if (m_TriggerEvent == TriggerEvent.WriteAccessData ||
                     m_TriggerEvent == TriggerEvent.ReadAccessData ||
                     m_TriggerEvent == TriggerEvent.ReadValueOnChangeData ||
                     m_TriggerEvent == TriggerEvent.WriteValueOnChangeData ||
                     m_TriggerEvent == TriggerEvent.SignalValueWhileRising ||
                     m_TriggerEvent == TriggerEvent.SignalValueWhileFalling)
            {
                // Data-access and signal-value events keep only a data address; every other event
                // keeps only a code address.
                DebugDataAddress codeAddress = new DebugDataAddress(m_DebugDevice);
                codeAddress.Recreate(tisTrigger.DataAddress);
                m_CodeAddress = null;
                m_DataAddress = codeAddress;
            }
            else
            {
                DebugCodeAddress codeAddress = new DebugCodeAddress(m_DebugDevice);
                codeAddress.Recreate(tisTrigger.CodeAddress);
                m_CodeAddress = codeAddress;
                m_DataAddress = null;
            }

            ITisClassicTrigger tisClassicTrigger = tisTrigger as ITisClassicTrigger;
            if (tisClassicTrigger != null)
            {
                m_BlockDB = tisClassicTrigger.BlockDB;
                m_InstanceDB = tisClassicTrigger.InstanceDB;

                // FirstCallPathEntry returns the quality and starts the iteration;
                // NextCallPathEntry then yields entries until null.
                m_CallPathQuality = (CallPathQuality)tisClassicTrigger.FirstCallPathEntry();

                ITisCodeAddress nextCallPath = tisClassicTrigger.NextCallPathEntry();
                // With no entries the call path stays as it was before, which is null for a fresh
                // trigger, not an empty list.
                if (nextCallPath != null)
                {
                    m_CallPath = new List<CallPathEntry>();
                }

                while (nextCallPath != null)
                {
                    DebugCodeAddress codeAddress = new DebugCodeAddress(m_DebugDevice);
                    codeAddress.Recreate(nextCallPath);
                    CallPathEntry callPathEntry = ConvertCodeAddressToCallPathEntry(codeAddress);
                    m_CallPath.Add(callPathEntry);

                    nextCallPath = tisClassicTrigger.NextCallPathEntry();
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether the device's data types include BBool, compared in upper case.
        /// </summary>
        public bool IsBBoolSupported()
        {
            return m_DebugDevice.MddService.EditAttributes.AllDataTypes.Contains(OperandTypeUtilites.AsString(TypeClass.BBool, false, true).ToUpperInvariant());
        }

        #region private services
        /// <summary>
        /// Compiles DB context and call path checks into one MC7plus binary; returns false on any
        /// lookup or compile failure, with outputs at their reset values.
        /// </summary>
        private bool CreateMC7PlusBinary(out byte[] codeBinary, out LocalNativeRessources frame, out uint blockPointerCopies, out ITisPlusCodeAddress[] signatures)
        {
            codeBinary = null;
            frame = new LocalNativeRessources();
            blockPointerCopies = 0;
            signatures = null;

            List<ITisPlusCodeAddress> callpathSignatures = new List<ITisPlusCodeAddress>();

            IIdentManagerExternal tempIdentManager = m_DebugDevice.CreateTempIdentManager();
            using (IIdentManagerCookie tempIdentManagerCookie = tempIdentManager.Register(IdentManagerRegisterMode.SharedWithHiddenFunctionCalls))
            {
                IIdentManager identManagerInternal = (IIdentManager)tempIdentManagerCookie.IdentManager;

                // Pre-compile steps run only if no compilation is already in progress, so they are
                // not repeated inside a running compile.
                bool isCurrentlyCompiling = identManagerInternal.InsideCompileProcedures;
                if (!isCurrentlyCompiling)
                {
                    if (!identManagerInternal.DoPreCompileProcedures())
                    {
                        return false;
                    }
                }

                List<IIdent> tags = new List<IIdent>();
                IDebugTriggerInstructionFactory factory = CreateInstructionFactory(IsBBoolSupported(), (IIdentManagerExternal)tempIdentManagerCookie.IdentManager);

                List<IBaseStatement> mc7plus = new List<IBaseStatement>();
                if (m_BlockDB != 0)
                {
                    // A block DB occupies slot 0 of the generated code, so one block-pointer copy
                    // is needed.
                    blockPointerCopies = 1;
                    factory.CreateDbEntryMC7p(tags, mc7plus, 0, m_BlockDB);
                }
                if (m_InstanceDB != 0)
                {
                    IBlockService blockService = m_DebugDevice.ControllerTarget.GetCommonService<IBlockService>();
                    ICoreObject[] blocks = blockService.FindBlockByAddress(m_DebugDevice.ControllerTarget, BlockClass.DataBlock, m_InstanceDB);
                    // The instance DB number must map to exactly one block; none or several fail.
                    if (blocks == null || blocks.Length != 1)
                    {
                        return false;
                    }
                    ICoreObject instanceDBCoreObject = blocks[0];
                    ICoreObject instanceDBBlockObject = m_DebugDevice.GetBlockObject(instanceDBCoreObject);
                    if (instanceDBBlockObject == null)
                    {
                        return false;
                    }

                    IServiceProvider serviceProvider = instanceDBCoreObject as IServiceProvider;
                    if (serviceProvider == null)
                    {
                        return false;
                    }

                    IOfflineOnlineStatus statusService = serviceProvider.GetService<IOfflineOnlineStatus>();
                    // Blocks whose status cannot be monitored fail, since a signature from them
                    // would not match the device.
                    if (!statusService.StatusDetails.IsStatusPossible)
                    {
                        return false;
                    }

                    IIECPLObject idb = IecplUtilities.GetIECPLObject(instanceDBCoreObject);
                    if (idb == null)
                    {
                        return false;
                    }

                    ITisPlusCodeAddress address = m_DebugDevice.DebugService.TisPlusServer.CreateCodeAddress() as ITisPlusCodeAddress;
                    address.Block = TisServer.Block.DataBlock;
                    address.Number = m_InstanceDB;
                    address.Signature = SignatureFacade.Instance.GetStructureSignature((IBusinessLogicObject)idb);
                    callpathSignatures.Add(address);
               
                    // An instance block takes slot 4 and five block-pointer copies, overriding the
                    // single copy set for BlockDB; with both set the count is 5, not 6.
                    blockPointerCopies = 5;
                    factory.CreateDbEntryMC7p(tags, mc7plus, 4, m_InstanceDB);
                }
                if (m_CallPath != null && m_CallPath.Count > 0)
                {
                    // operate on last entry as Functions need some special treatment
                    CallPathEntry lastEntry = m_CallPath[m_CallPath.Count - 1];
                    ICodeBlock lastCodeBlock = BreakpointService.GetCodeBlock(lastEntry.CodeBlock);
                    if (lastCodeBlock == null)
                    {
                        return false;
                    }

                    if (lastCodeBlock.Blocktype == BlockClass.Function)
                    {
                        // Function calls are checked by stack depth: call path length plus two, so
                        // a path of 3 entries checks depth 5.
                        factory.CheckStackDepthMC7p(tags, mc7plus, m_CallPath.Count + 2);
                    }

                    // create mc7plus for each call path entry
                    for (int i = 0; i < m_CallPath.Count; ++i)
                    {
                        CallPathEntry entry = m_CallPath[i];

                        DebugCodeAddress codeAddress = ConvertCallPathEntryToCodeAddress(entry, m_CallPathQuality);
                        if (codeAddress == null)
                        {
                            return false;
                        }
                        // Call path entries take slots from 2 upward: the first entry uses slot 2,
                        // the third uses slot 4.
                        factory.CreateCallPathEntryMC7p(tags, mc7plus, 2 + i, codeAddress, m_CallPathQuality);

                        // Only FastChange entries carry a time-based signature with instruction 0,
                        // so the device can reject code changed since the path was recorded.
                        if (m_CallPathQuality == CallPathQuality.FastChange)
                        {
                            // The address is cast without a null check, so FastChange call paths
                            // assume a TisPlus code address here.
                            ITisPlusCodeAddress address = codeAddress.TisCodeAddress as ITisPlusCodeAddress;
                            address.Instruction = 0;
                            address.Signature = (ulong)new DebugTimeSignature(MemoryLayoutSignatureServiceUtil.Instance.GetSignatureFromTimeStamp(entry.CodeModificationTime));
                            callpathSignatures.Add(address);
                        }
                    }
                }

                // create mc7 code
                if (!m_DebugDevice.PlusCodegenerator.CreateBinary(mc7plus, out codeBinary, out frame))
                {
                    return false;
                }

                if (callpathSignatures.Count > 0 )
                {
                    signatures = callpathSignatures.ToArray();
                }

                return true;
            }
        }

        /// <summary>
        /// If several blocks match the address, the last one with debug information wins; without
        /// it NetId, UId and CodeBlock stay at defaults.
        /// </summary>
        private CallPathEntry ConvertCodeAddressToCallPathEntry(DebugCodeAddress codeAddress)
        {
            CallPathEntry callPathEntry = new CallPathEntry();

            IBlockService blockService = m_DebugDevice.ControllerTarget.GetCommonService<IBlockService>();
            ICoreObject[] blocks = blockService.FindBlockByAddress(m_DebugDevice.ControllerTarget, codeAddress.BlockType, codeAddress.BlockNumber);
            foreach (ICoreObject coreObject in blocks)
            {
                ICodeBlock codeBlock = BreakpointService.GetCodeBlock(coreObject);
                IDebugBlockSupplier debugSupplier = codeBlock?.DebugBlockInformation?.GetDebugBlockSupplier();
                if (debugSupplier != null)
                {
                    // here we find the correct network of this code block and get unitId + unitStatementOffset (NetId + UId)
                    // which was stored as sac to the code block
                    if (debugSupplier.GetCallFromSac(codeAddress.Instruction, out int netId, out int unitStatementOffset))
                    {
                        callPathEntry.NetId = netId;
                        callPathEntry.UId = unitStatementOffset;
                    }
                    callPathEntry.CodeModificationTime = ((IIECPLObject)codeBlock).TimeStamps.CodeModified;
                    callPathEntry.CodeBlock = coreObject;
                }
            }

            return callPathEntry;
        }

        /// <summary>
        /// Returns null if the block is gone or, for FastChange, changed since the entry was
        /// recorded, is not monitorable or lacks debug info; other qualities use statement address
        /// 0 and length 0.
        /// </summary>
        private DebugCodeAddress ConvertCallPathEntryToCodeAddress(CallPathEntry entry, CallPathQuality quality)
        {
            ICodeBlock codeBlock = BreakpointService.GetCodeBlock(entry.CodeBlock);

            if (codeBlock == null)
            {
                return null;
            }

            long statementAddress = 0;
            int statementLength = 0;
            if (quality == CallPathQuality.FastChange)
            {
                ICoreObject blockObject = m_DebugDevice.GetBlockObject(codeBlock.CoreObject);
                if (blockObject == null)
                {
                    return null;
                }
                IServiceProvider serviceProvider = codeBlock.CoreObject as IServiceProvider;
                if (serviceProvider == null)
                {
                    return null;
                }
                IOfflineOnlineStatus statusService = serviceProvider.GetService<IOfflineOnlineStatus>();
                if (!statusService.StatusDetails.IsStatusPossible)
                {
                    return null;
                }

                // A changed modification time means network and statement offsets may no longer
                // match the stored entry.
                if (entry.CodeModificationTime != ((IIECPLObject)codeBlock).TimeStamps.CodeModified)
                {
                    return null;
                }

                if (codeBlock.DebugBlockInformation == null)
                {
                    return null;
                }

                if (m_DebugDevice.IsPlusDevice)
                {
                    statementAddress = GetStatementSacForPlus(entry, codeBlock);
                }
                else
                {
                    statementAddress = GetStatementSacForClassic(entry, codeBlock, out statementLength);
                }

                // -1 is the not-found marker from both lookup methods.
                if (statementAddress == -1)
                {
                    return null;
                }
            }

            DebugCodeAddress debugCodeAddress = m_DebugDevice.CreateCodeAddress(
                codeBlock.Blocktype,
                codeBlock.Number,
                statementAddress,
                statementLength,
                new DebugTimeSignature(MemoryLayoutSignatureServiceUtil.Instance.GetSignatureFromTimeStamp(entry.CodeModificationTime)))
                as DebugCodeAddress;

            return debugCodeAddress;
        }

        private static long GetStatementSacForPlus(CallPathEntry entry, ICodeBlock codeBlock)
        {
            IDebugBlockSupplier debugBlockSupplier = codeBlock.DebugBlockInformation.GetDebugBlockSupplier();
            if (debugBlockSupplier == null)
            {
                return -1;
            }

            return debugBlockSupplier.GetSACForCallPathTrigger(entry.NetId, entry.UId);
        }

        /// <summary>
        /// Finds the compile unit whose RefID equals NetId, then maps UId to an address; returns -1
        /// with length 0 if unit or debug supplier is missing.
        /// </summary>
        private static long GetStatementSacForClassic(CallPathEntry entry, ICodeBlock codeBlock, out int length)
        {
            ICompileUnit compileUnit = null;
            foreach (ICompileUnit unit in codeBlock.CompileUnits)
            {
                if (unit.RefID == entry.NetId)
                {
                    compileUnit = unit;
                    break;
                }
            }
            if (compileUnit == null || compileUnit.DebugUnitInformation == null)
            {
                length = 0;
                return -1;
            }
            IDebugUnitSupplier debugUnitSupplier = compileUnit.DebugUnitInformation.GetDebugUnitSupplier();
            if (debugUnitSupplier == null)
            {
                length = 0;
                return -1;
            }

            // searching for the UnitStatementOffset will be done within this method
            // as this offset is managed inside the classic debug info object
            long statementAddress = debugUnitSupplier.GetSACForCallPathTrigger(entry.UId);
            // Without block debug info the length is 0 but the address is still returned.
            if (codeBlock.DebugBlockInformation != null)
            {
                length = codeBlock.DebugBlockInformation.GetStatementLength(statementAddress);
            }
            else
            {
                length = 0;
            }

            return statementAddress;
        }
        #endregion
    }
}
