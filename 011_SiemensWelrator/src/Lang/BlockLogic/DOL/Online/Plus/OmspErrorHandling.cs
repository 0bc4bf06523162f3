/*
 * Turns errors returned by OMS Plus calls into feedback messages for the user. Callers pass each
 * Error of a response to ShowError, which appends it to a per-instance cache. When a call is
 * flagged as the last one, ShowError picks one cached error, maps its source byte and code number
 * to a message logged under the parent message cell, and clears the cache. Nothing is logged until
 * InitFeedbackService has supplied a feedback context; an optional controller target lets messages
 * carry navigators and enables lookup of resolvers registered per error source. ShowErrorReport
 * separately walks the children of a response extension object, formats each log entry buffer to a
 * short text and logs it, and a static switch pops up a message box with the raw details of every
 * error.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Automation.OMSPlus.Managed;

using System.Linq;
using Siemens.Automation.Basics.Goto;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

using CommonServices = Siemens.Automation.CommonServices;
using ObjectFrame = Siemens.Automation.ObjectFrame;
using Basics = Siemens.Automation.Basics;
using UI = Siemens.Automation.UI;
using StandardLocationNavigator = Siemens.Automation.Basics.Goto.StandardLocationNavigator;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// holds the error information from the different responses and shows the feedback to the user
    /// </summary>
    public class OmspErrorHandling
    {
        /// <summary>
        /// feedbackService that should be used to show errors to the user.
        /// if isInitiaized is false no feedback will be dislayed
        /// </summary>
        private CommonServices.IFeedbackContext m_FeedbackContext;

        /// <summary>
        /// Parent under which every message logged by this class is nested; it may be null, because
        /// InitFeedbackService stores it without checking.
        /// </summary>
        private CommonServices.IMessageCell m_ParentMessageCell;

        /// <summary>
        /// Set to true only by InitFeedbackService or the internal setter. While it is false,
        /// ThrowFeedbackServiceMessage returns null, but ShowErrorReport and
        /// ShowExtendedErrorMessage never read it.
        /// </summary>
        private bool m_IsInitialized = false;
        /// <summary>
        /// Loaded on the first ShowErrorReport call and reused after that. The load is retried on
        /// later calls only while the field is still null, so the working context of the first
        /// successful call decides which formatter is used.
        /// </summary>
        private HwConfiguration.Diagnostic.Basics.ISupplyDataFormatterForASLog m_SupplyDataFormatter = null;
        /// <summary>
        /// Fetched lazily in ShowErrorReport the same way as the formatter. It is needed only to
        /// look up block information for log entry buffers longer than 32 bytes.
        /// </summary>
        private HwConfiguration.Basics.Basics.IHwcnBasicsFacade m_facade = null;
        /// <summary>
        /// Stays null unless the three-argument InitFeedbackService receives a non-null target.
        /// Without it, no navigator is attached to any message and no resolver is looked up.
        /// </summary>
        private ObjectFrame.ICoreObject m_ControllerTarget = null;
        /// <summary>
        /// Maps the reason numbers 1 to 22 to fixed English texts. The table is filled once in the
        /// constructor and read only when the debug message box is built.
        /// </summary>
        private Dictionary<uint, string> m_ErrorTexts = null;
        /// <summary>
        /// Holds the errors collected since the last report: ShowError appends to it, and
        /// ThrowError reads it and then clears it.
        /// </summary>
        private List<Error> m_CacheErrors = null;

        /// <summary>
        /// set to true to display the ome error messages
        /// </summary>
        private static bool m_ShowOmspErrors = false;
        /// <summary>
        /// Backed by a static field, so switching it affects every instance at once. When true,
        /// each error given to ShowError opens a message box before any feedback is logged.
        /// </summary>
        public static bool ShowOmspErrors {
            get {return m_ShowOmspErrors;}
            set {m_ShowOmspErrors = value;}
        }

        /// <summary>
        /// The logging paths use this without checking it, so it must be set before
        /// ShowExtendedErrorMessage or ShowErrorReport logs anything.
        /// </summary>
        internal CommonServices.IFeedbackContext FeedbackContext {
            get { return m_FeedbackContext; }
            set { m_FeedbackContext = value; }
        }

        internal CommonServices.IMessageCell ParentMessageCell {
            get { return m_ParentMessageCell; }
            set { m_ParentMessageCell = value; }
        }

        /// <summary>
        /// Gets the controller target.
        /// </summary>
        /// <value>
        /// The controller target.
        /// </value>
        internal ObjectFrame.ICoreObject ControllerTarget {
            // Read-only from outside the class; inside it, only InitFeedbackService assigns the
            // backing field.
            get { return m_ControllerTarget; }
        }

        /// <summary>
        /// check if the lib is correct initialized for feedback output
        /// </summary>
        internal bool IsInitialized {
            // The internal setter can turn this back to false, which stops ShowError from logging
            // without dropping the stored feedback context.
            get { return m_IsInitialized; }
            set { m_IsInitialized = value; }
        }

        /// <summary>
        /// can be used to get access to the current error cache.
        /// </summary>
        internal List<Error> ErrorCache {
            // Returns the live list, not a copy, so anything added or removed through it changes
            // what the next ThrowError picks.
            get { return m_CacheErrors; }
        }

        /// <summary>
        /// Names the 4-bit parameter code taken from an onboard-compiler extension value. Because
        /// of the 4-bit mask that code ranges from 0 to 15, and values above 4 print as their
        /// digits.
        /// </summary>
        private enum ErrorBlocktypes {
            OB=0,
            FC=1,
            FB=2,
            DB=3,
            SDB=4
        }

        /// <summary>
        /// Names the error source byte of an Error. It supplies the source name in the debug text,
        /// and ThrowFeedbackServiceMessage casts its members to byte to route errors.
        /// </summary>
        private enum ErrorSRCType {
            ObjectManagementSystem = 0,     // Signifies an error from the name-up or object management system (OMS)
            OperatingStateControl = 1,      // Signifies an error from the OS executor control (POFF/PON) or HW-Config Diagnostic
            LoadMemoryControl = 3,          // Signifies an error from the load memory management
            WorkingMemoryControl = 4,       // Signifies an error from the working memory management
            TestDebugSystem = 7,            // Signifies an error from online block testing/multiprocessor mode
            AlarmingSystem = 8,             // Signifies an error from the alarming system
            OnboardCompiler = 13,           // Signifies an error from the compiler
            Kernel = 14,                    // Signifies an error from the kernel
            GeneralASObjectModelErrors = 25,
            GeneralHardwareConfigurationErrors = 26,
            Filesystem = 32,                // error in the file system
            Communicationsystem = 33,       // Error in sending requests, e.g. the CPU is master
            CPU_CH_HSYNC = 48,         
            ExecutionLevelSystem = 64,
            T_Blocks = 91,
            IE_Config = 92,
            CPU_SRC_BMC = 93,               // Belt & Motion Control
            CPU_SRC_SMC = 96
        };

        /// <summary>
        /// Fills the reason-text table and starts with an empty error cache. Feedback stays off
        /// until InitFeedbackService is called.
        /// </summary>
        public OmspErrorHandling()
        {
            InitDictionary();
            if (m_CacheErrors == null)
                m_CacheErrors = new List<Error>(); 
        }

        /// <summary>
        /// inits the error handling with the feedback service. if not set no feedback is display
        /// </summary>
        /// <param name="feedbackContext"></param>
        /// <param name="parentMessageCell"> </param>
        /// <returns></returns>
        public bool InitFeedbackService(CommonServices.IFeedbackContext feedbackContext, CommonServices.IMessageCell parentMessageCell)
        {
            // A null context leaves every field untouched and returns false, so IsInitialized
            // keeps whatever value it had before.
            if (feedbackContext == null)
            {
                return false;
            }
            FeedbackContext = feedbackContext;
            ParentMessageCell = parentMessageCell;
            IsInitialized = true;
            return true;
        }

        /// <summary>
        /// inits the error handling with the feedback service. if not set no feedback is display
        /// </summary>
        /// <param name="feedbackContext"></param>
        /// <param name="parentMessageCell"> </param>
        /// <param name="controllerTarget">the target object (controller) for internal and external navigators</param>
        /// <returns></returns>
        public bool InitFeedbackService(CommonServices.IFeedbackContext feedbackContext, CommonServices.IMessageCell parentMessageCell, ObjectFrame.ICoreObject controllerTarget)
        {
            // A null target keeps any target stored earlier. A non-null target is stored even when
            // the feedback context is null and initialization then fails.
            if (controllerTarget != null) {
                m_ControllerTarget = controllerTarget;
            }
            return InitFeedbackService(feedbackContext, parentMessageCell);
        }

        /// <summary>
        /// shows the oms/rpc error related to the last call to the api and
        /// clears the errors in the cache
        /// </summary>
        /// <param name="error"></param>
        /// <param name="responseExtensionObject">the containte object of the response extensions</param>
        /// <param name="lastError">set this to true if this is the last error from the response that should be shows in the feedback service</param>
        public CommonServices.IMessageCell ShowError(Error error, Object responseExtensionObject, bool lastError, string blockName = null)
        {

            // Stays null for every call with lastError false, and for the last call when
            // ThrowError finds nothing to log.
            CommonServices.IMessageCell retVal = null;


            // this is the debug output
            if (ShowOmspErrors)
            {
                // The popup is shown for each error as it arrives, including errors that never
                // reach the feedback service because ThrowError later picks a different cached
                // one; ShowOmspError skips NoError entries.
                ShowOmspError(error, responseExtensionObject);
            }

            // updates the errorCache
            ErrorCache.Add(error);

            // Only the last error of a response triggers feedback; earlier calls just accumulate.
            // A caller that never passes true leaves its errors in the cache, where the next
            // response will include them.
            if (lastError)
            {
                // ThrowError receives only the extension object of this final call, even if
                // earlier cached errors came with extension objects of their own.
                retVal = ThrowError(responseExtensionObject, blockName);
            }
            return retVal;
        }


        /// <summary>
        /// shows the oms/rpc error of a call that has no response extensions, as the last error of its response
        /// </summary>
        public CommonServices.IMessageCell ShowError(Error error)
        {
            // Passing no extension object still reports and clears the cache, because lastError is
            // true.
            return ShowError(error, null, true);
        }

        /// <summary>
        /// shows the oms/rpc error with the object of its response extensions, as the last error of its response
        /// </summary>
        public CommonServices.IMessageCell ShowError(Error error, Object responseExtensionObject)
        {
            return ShowError(error, responseExtensionObject, true);
        }

        /// <summary>
        /// throws the error report as feedback service output
        /// </summary>
        /// <param name="responseExtensionObject"> </param>
        /// <param name="workingContext"> </param>
        /// <param name="offlineTarget"> </param>
        public void ShowErrorReport(Object responseExtensionObject, Basics.IWorkingContext workingContext, ObjectFrame.ICoreObject offlineTarget)
        {
            // Returns without disposing the extension object when any argument is null; disposal
            // happens only on the path that continues below.
            if (responseExtensionObject == null || workingContext == null || offlineTarget == null)
                return;

            if (m_SupplyDataFormatter == null) {
                // Loaded by name through the working context's DLC manager. If the cast fails the
                // field stays null, no short texts are produced, and the extension object is still
                // disposed later.
                m_SupplyDataFormatter = workingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Diagnostic.SupplyDataFormatterForASLog") as HwConfiguration.Diagnostic.Basics.ISupplyDataFormatterForASLog;
            }

            if (m_facade == null) {
                // Without the facade the short text is still logged, but no block navigator is
                // added.
                m_facade = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<HwConfiguration.Basics.Basics.IHwcnBasicsFacade>(workingContext);
            }

            // From here on the extension object is consumed: ThrowErrorReportOnFeedbackService
            // disposes it on every path that finishes, so callers must not use it afterwards.
            ThrowErrorReportOnFeedbackService(responseExtensionObject, offlineTarget);
        }

        public bool ShowExtendedErrorMessage(string messageID, string[] arguments, CommonServices.IMessageCell parentMessage)
        {
            // Unlike the other logging paths, this method refuses a null parent and throws. A null
            // message id returns false without logging anything.
            if (parentMessage == null)
                throw new System.ArgumentNullException("parentMessage");

            if (messageID != null)
            {
                // The message is logged under the same FeedbackBlocklogic argument as the other
                // messages in this class, and the caller's arguments become its parameters.
                CommonServices.MessageCellParameters feedbackInfChildMessageParametere = new CommonServices.MessageCellParameters(null, arguments);
                CommonServices.IMessageCell newMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                                                 messageID,
                                                                                 CommonServices.DisplayStrategy.OnAnyDevice,
                                                                                 feedbackInfChildMessageParametere,
                                                                                 null,
                                                                                 parentMessage);
                // True means the feedback context returned a message cell. FeedbackContext must
                // already be set here, because it is used without a check.
                return newMessageCell != null;
            }
            return false;
        }
        #region private methods
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void InitDictionary()
        {
            // The guard makes repeated calls harmless. The keys are the reason values that
            // ShowOmspError extracts from bits 56 to 62 of an onboard-compiler extension value.
            if (m_ErrorTexts == null)
            {
                m_ErrorTexts = new Dictionary<uint, string>();
                m_ErrorTexts.Add(1, "Insufficient internal memory for executing this block");
                m_ErrorTexts.Add(2, "Incufficient retentive memory");
                m_ErrorTexts.Add(3, "Unknown operation code");
                m_ErrorTexts.Add(4, "Invalid flag for operation code");
                m_ErrorTexts.Add(5, "Invalid addressing mode for operand number");
                m_ErrorTexts.Add(6, "Invalid type for operand number");
                m_ErrorTexts.Add(7, "Invalid area for operand number");
                m_ErrorTexts.Add(8, "Invalid range for operand number");
                m_ErrorTexts.Add(9, "Operand is read-only");
                m_ErrorTexts.Add(10, "Duplicate label");
                m_ErrorTexts.Add(11, "Unresolved label");
                m_ErrorTexts.Add(12, "Illegal instruction placement");
                m_ErrorTexts.Add(13, "Call frame open at block end");
                m_ErrorTexts.Add(14, "Invalid block signature");
                m_ErrorTexts.Add(15, "Invalid callee list");
                m_ErrorTexts.Add(16, "Invalid instruction syntax");
                m_ErrorTexts.Add(17, "Invalid relation specified for compare instruction");
                m_ErrorTexts.Add(18, "Excessive preprocessor nesting");
                m_ErrorTexts.Add(19, "CANNOT instruction encountered");
                m_ErrorTexts.Add(20, "Invalid value for DB attribute");
                m_ErrorTexts.Add(21, "Inconsistent DB definition");
                m_ErrorTexts.Add(22, "Inconsistent RID");
            }
        }

  

        /// <summary>
        /// throws the oms error report as feedback service output
        /// </summary>
        /// <param name="responseExtensionObject"> </param>
        /// <param name="target"> </param>
        private void ThrowErrorReportOnFeedbackService(Object responseExtensionObject, ObjectFrame.ICoreObject target)
        {
            // Starts as an empty array so the variable always holds a buffer. It is overwritten
            // for each matching child and becomes null when that child's attribute is not a byte
            // array.
            byte[] asLogEntryBuffer = new byte[] { };
            if (responseExtensionObject != null)
            {

                // ReportError
                if (m_SupplyDataFormatter != null && responseExtensionObject.ClassObject != null)
                {
                    // ReportError == 520
                    if (520 == ((Siemens.Automation.OMSPlus.Managed.Object)responseExtensionObject.ClassObject).RID.RID)
                    {
                        // Only a response extension whose class RID is 520 is walked; any other
                        // class goes straight to disposal. The iterator moves through the children
                        // with CurrentObject and Next until CurrentObject becomes null.
                        Siemens.Automation.OMSPlus.Managed.Iterator it = new Siemens.Automation.OMSPlus.Managed.Iterator();
                        // If the child iteration cannot start, the method disposes the iterator
                        // and the response object and leaves.
                        if (it.InitForEachChildIterator(responseExtensionObject).Failed)
                        {
                            it.Dispose();
                            responseExtensionObject.Dispose();
                            return;
                        }

                        // A new CultureInfo built from the name of the current culture is handed
                        // to the formatter, so every short text follows the current culture
                        // settings.
                        var currentCulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.ToString());

                        // SuppDataForOSLog == 3750
                        while (it.CurrentObject != null)
                        {

                            // Children without a class object, or whose class RID is not 3750, are
                            // passed over; only matching children have their log entry attribute
                            // read.
                            if (it.CurrentObject.ClassObject != null)
                            {
                                if (((Siemens.Automation.OMSPlus.Managed.Object)it.CurrentObject.ClassObject).RID.RID == 3750)
                                {
                                    // AsLogEntryBuffer == 3751
                                    asLogEntryBuffer = OmsPlusBlockUtilities2.GetAttributeValue(it.CurrentObject, 3751) as byte[];
                                    // Each matching child with a non-empty buffer yields its own
                                    // message, so a response with several entries produces several
                                    // messages under ParentMessageCell.
                                    string shortDescription = string.Empty;
                                    string aslogFullText = string.Empty;
                                    Object responseExtensionObjectOld = new Object();

                                    if (asLogEntryBuffer != null && asLogEntryBuffer.Length > 0)
                                    {
                                        // The formatter returns the short text through its out
                                        // parameter. A null result skips logging for this entry
                                        // only, and the loop carries on with the next child.
                                        m_SupplyDataFormatter.FormatASLogForShortTextFromASLog(asLogEntryBuffer, target, currentCulture, true, out shortDescription);
                                        if (shortDescription != null)
                                        {
                                            // The short text is the single parameter of the
                                            // BL_FeedbackResponseExtension message.
                                            // FeedbackContext is used here without checking
                                            // IsInitialized.
                                            CommonServices.MessageCellParameters parameter = new CommonServices.MessageCellParameters(null, new object[] { shortDescription });

                                            CommonServices.IMessageCell messageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                                                                          "BL_FeedbackResponseExtension",
                                                                                                          CommonServices.DisplayStrategy.OnAnyDevice,
                                                                                                          parameter,
                                                                                                          null,
                                                                                                          ParentMessageCell);


                                            // Try to find additional aslog by the BlockNr/Type-info.
                                            if (asLogEntryBuffer.Length > 32 && m_facade != null)
                                            {
                                                // The collection sends the buffer to the facade and,
                                                // after the call, is read for the BlockType, BlockNr
                                                // and CodeOffset entries. The facade call also
                                                // reports success through retObj.
                                                var idDictionary = new Basics.NameObjectCollection(4);
                                                idDictionary.Add("AsLogEntryBuffer", asLogEntryBuffer);
                                                object retObj;
                                                m_facade.CallMethod("GetBlockInfoFromAsLogEntry", "IECPL", idDictionary, out retObj);
                                                // retObj is unboxed as bool, and the three entries
                                                // are unboxed as int, so the facade has to return
                                                // exactly those types or the casts throw.
                                                if (((bool)retObj))
                                                {
                                                    // Show
                                                    int blockType = (int)idDictionary["BlockType"];
                                                    int blockNumber = (int)idDictionary["BlockNr"];
                                                    int offset = (int)idDictionary["CodeOffset"];
                                                    // The navigator is built only when a
                                                    // ControllerTarget exists; otherwise the message
                                                    // stays logged without one.
                                                    CreateNavigatorForMessage("IECPL.BlockEditorFrame.OpenBlock", ref messageCell, blockType, blockNumber, offset);
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                            // Next is reached for every child, matching or not, so the loop ends
                            // only when the iterator runs out.
                            it.Next();
                        }
                        it.Dispose();
                    }
                }

                // Disposes the extension object after the walk whether or not its class matched
                // 520.
                responseExtensionObject.Dispose();
            }
        }
             
        /// <summary>
        /// shows the oms/rpc error with the message box
        /// </summary>
        /// <param name="error"></param>
        /// <param name="responseExtensionObject">Containter object of the response extensions</param>
        private void ShowOmspError(Error error, Object responseExtensionObject)
        {
            // NoError entries produce no popup; every other code, client or server, shows one.
            if (error.Code == ErrorCode.NoError) {
                return;
            }

            ResponseExtension[] extensions = null;
            ResponseExtension errorExtension = null;
            Value errorValue = new Value();
            ulong varUllong = 0;

            // Only the first response extension is examined. Its additional value is copied into
            // varUllong only when it is a ULINT scalar; otherwise varUllong stays 0 and the
            // compiler breakdown below is skipped.
            if (responseExtensionObject != null)
            {
                ResponseExtensionContainer container = new ResponseExtensionContainer();
                container.SetObject(responseExtensionObject);
                container.GetResponseExtensions(ref extensions);
                if (extensions != null && extensions.Length > 0)
                {
                    errorExtension = extensions[0];
                    errorValue = errorExtension.ErrorAdditionalValue;
                    if (errorValue.VariantType.ScalarVT == ScalarValueType.Ulint)
                        errorValue.GetValue(ref varUllong);
                }
            }

            string stxtErrorSource = error.IsServerError ? "Server" : "Client";
            // Example: a server error with code number 8193 gives a caption that starts with
            // ErrorCode 8193 (Server): followed by the name of error.Code.
            string caption = string.Format("ErrorCode {0:d} ({1:s}): {2:s}", error.CodeNumber, stxtErrorSource, error.Code.ToString());

            // A source byte without a named member still converts, and ToString then yields its
            // digits; for example, source 2 gives "2".
            ErrorSRCType err = (ErrorSRCType)error.ErrorSource;
            string errorSource = err.ToString();

            string errorText = string.Format("Error: \n  GenericCode: {0:s} \n  ResponseExtension: {1:s} \n  ErrorMessage: {2:X2}\n",
                error.GenericCode.ToString(),
                error.IsResponseExtension.ToString(),
                errorSource);

            string message = "";
            // The list of extension names is added only when at least one extension exists;
            // otherwise message starts empty and only the source-specific lines follow.
            if (extensions != null && extensions.Length > 0)
            {
                var sb = new System.Text.StringBuilder();
                if (errorExtension != null)
                {
                    sb.AppendLine("ResponseExtension: ");
                    sb.AppendLine("  ClassName: " + errorExtension.ErrorClassName);
                    sb.AppendLine("  ClassName2: " + errorExtension.ErrorClassName2);
                    sb.AppendLine("  ObjectName: " + errorExtension.ErrorObjectName);
                    sb.AppendLine("  ObjectName2: " + errorExtension.ErrorObjectName2);
                    sb.AppendLine("  ErrorAttributeName: " + errorExtension.ErrorAttributeName);
                    sb.AppendLine("  OmsErrorFileName: " + errorExtension.ErrorFileName);
                }
                message = sb.ToString();
            }

            // Only two sources add detail: OMS errors add their file id and line number, and
            // onboard-compiler errors add a decoded breakdown of the extension value.
            switch (error.ErrorSource)
            {
                case (byte)ErrorSRCType.ObjectManagementSystem:
                    message += string.Format("  OMS-FileID: {0:d}\n  LineNumber: {1:d}",
                        error.OMSErrorFileNumber,
                        error.OMSErrorLineNumber);

                    break;

                case (byte)ErrorSRCType.OnboardCompiler:
                    if (varUllong != 0)
                    {
                        ulong varTmp = varUllong;

                        // The breakdown runs only when bits 32 to 35 equal 2. For example, the
                        // value 0x0A20005200001003 gives 2 in bits 32-35, reason 10 (Duplicate
                        // label) from bits 56-62, 2 (FB) from bits 52-55, 5 from bits 36-43,
                        // offset 16 from bits 8-31 and operand 3 from bits 0-7.
                        ulong extResType = (varTmp >> 32) & 0xF;
                        if (extResType == (ulong)2)
                        {
                            uint reason = (uint)((varTmp >> 56) & 0x7F);
                            uint paraCode = (uint)((varTmp >> 52) & 0xF);
                            uint blockType = (uint)((varTmp >> 36) & 0xFF);
                            uint bOffset = (uint)((varTmp >> 8) & 0xFFFFFF);
                            uint operandNumber = (uint)((varTmp >> 0) & 0xFF);
                            uint paraCode2 = (uint)((varTmp >> 0) & 0xFFFFFFFF);
                            // The 4-bit value from bits 52 to 55 is printed as BlockType, while
                            // the byte from bits 36 to 43 is printed as BlockNumber.
                            var bt = (ErrorBlocktypes)paraCode;
                            // Reasons outside 1 to 22 give null, which concatenates as an empty
                            // Reason entry.
                            var errText = GetErrorText(reason);

                            message += "  Reason: " + errText + "\n  BlockType: " + bt.ToString() +
                                "\n  BlockNumber: " + blockType.ToString() +
                                "\n  Offset: " + bOffset.ToString() +
                                "\n  Operand Number: " + operandNumber.ToString();
                        }
                    }
                    break;
            }

            string header = "OMS Error (Extended)";
            // The caption is passed first, then the combined error and extension text, then the
            // header string as the third argument.
            UI::Controls.MessageBox.Show(caption, errorText + "\n" + message, header);
        }

        /// <summary>
        /// shows the localisized error text for the RID:1 errorText
        /// </summary>
        /// <param name="reason">rid:1 reason of the error message class attribute</param>
        /// <returns></returns>
        private string GetErrorText(uint reason)
        {
            // Returns null for any reason not in the table; when the key is present, TryGetValue
            // hands back the stored text.
            string retVal = null;
            if (m_ErrorTexts.ContainsKey(reason)) {
                m_ErrorTexts.TryGetValue(reason, out retVal);
            }
            return retVal;
        }

        /// <summary>
        /// shows the error that lead to a faliure as feedback service output
        /// </summary>
        /// <param name="error">the error that lead to the error</param>
        /// <param name="responseExtensionObject"> </param>
        /// <param name="blockName">the name of the downloaded blocks</param>
        private CommonServices.IMessageCell ThrowFeedbackServiceMessage(Error error, Object responseExtensionObject, string blockName)
        {
            byte errorSource;
            Siemens.Automation.OMSPlus.Managed.GenericErrorCode genericErrorCode;
            string leafString;

            // Without a feedback context nothing is logged and null goes back to ThrowError, which
            // still clears the cache.
            if (!IsInitialized) {
                return null;
            }

            CommonServices.IMessageCell errorMessageCell = null;

            // Example: block name Main becomes <Main>; a null or empty name becomes an empty
            // string, which the checks further down treat as no block name.
            if (StringExtensions.IsNullOrEmpty(blockName))
                blockName = string.Empty;
            else blockName = "<" + blockName + ">";

            errorSource = error.ErrorSource;
            IOmsErrorMessageResolver messageResolver;
            CommonServices.MessageCellParameters messageCellParameters;
            genericErrorCode = error.GenericCode;

            // The checks run in a fixed order and the first match returns, so a handled memory or
            // file-system error never reaches a registered resolver. For memory sources only the
            // full code number 32769 is handled here; other codes fall through.
            if ((errorSource == (byte)ErrorSRCType.LoadMemoryControl || errorSource == (byte)ErrorSRCType.WorkingMemoryControl))
            {
                switch (error.CodeNumber)
                {
                    case 32769:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_PLCMEMORY_FULL",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               null,
                                                               null,
                                                               ParentMessageCell);
                        // Attaches a navigator for the resources command, but only when a
                        // controller target is set.
                        CreateNavigatorForMessage("IECPL.ResourcesCommand", ref errorMessageCell);
                        return errorMessageCell;
                }
            }

            if (errorSource == (byte)ErrorSRCType.Filesystem || errorSource == (byte)ErrorSRCType.Communicationsystem)
            {
                // Only the low 16 bits are compared here; for example, a code number of 65569
                // (0x10021) masks to 33 and is reported as a full memory card.
                switch (error.CodeNumber & 0xFFFF)
                {
                    case 33:
                        return CreateMessageCellForFullMemoryCard();
                    case 138:
                    case 141:
                        // The message receives two parameters: the raw code number and the same
                        // number cast to ErrorCode.
                        messageCellParameters = new CommonServices.MessageCellParameters(null, new object[] { error.CodeNumber, (ErrorCode)error.CodeNumber } );
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_Disconnected",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        return errorMessageCell;
                    case 137:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                                "BL_CONNECTION_LOSS",
                                                                CommonServices.DisplayStrategy.OnAnyDevice,
                                                                null,
                                                                null,
                                                                ParentMessageCell);
                        return errorMessageCell;
                    case 89:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                                "BL_MEMORYCARD_WRITE_PROTECTED",
                                                                CommonServices.DisplayStrategy.OnAnyDevice,
                                                                null,
                                                                null,
                                                                ParentMessageCell);
                        return errorMessageCell;
                    case 27:
                    case 47:
                    case 90:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                                "BL_GENERAL_MEMCARD_FILESYSTEM_ERROR",
                                                                CommonServices.DisplayStrategy.OnAnyDevice,
                                                                null,
                                                                null,
                                                                ParentMessageCell);
                        return errorMessageCell;
                }
            }
            // Any error with the generic OutOfMemory code that was not matched above is reported
            // as a full memory card.
            if (genericErrorCode == Siemens.Automation.OMSPlus.Managed.GenericErrorCode.OutOfMemory)
            {
                return CreateMessageCellForFullMemoryCard();
            }

            if (errorSource == (byte)ErrorSRCType.CPU_SRC_BMC)
            {
                // For the BMC source, the wrapped block name is the only parameter. Codes other
                // than the five listed fall through to the resolver lookup.
                messageCellParameters = new CommonServices.MessageCellParameters(null, new object[] { blockName });

                switch (error.CodeNumber)
                {
                    case 32771:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_BMC_DIR_OLD_VERSION",
                                                               CommonServices.DisplayStrategy.OnAnyDevice, 
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);

                        return errorMessageCell;

                    case 32772:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_BMC_DIR_MC_POWER",
                                                               CommonServices.DisplayStrategy.OnAnyDevice, 
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);

                        return errorMessageCell;
                    case 32773:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_BMC_DIR_AXIS",
                                                               CommonServices.DisplayStrategy.OnAnyDevice, 
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);

                        return errorMessageCell;

                    case 32774:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_BMC_DIR_COMMAND_TABLE",
                                                               CommonServices.DisplayStrategy.OnAnyDevice, 
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);

                        return errorMessageCell;

                    case 32775:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_BMC_AXIS_NOT_CHANGEABLE",
                                                               CommonServices.DisplayStrategy.OnAnyDevice, 
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);

                        return errorMessageCell;
                }
            }

            // A resolver found for this source decides the message itself, and its result is
            // returned even when null. That means the built-in mappings below are skipped for that
            // source.
            messageResolver = GetOmsErrorMessageResolver(errorSource);
            if (messageResolver != null) {
                return messageResolver.OnErrorOccured(error, responseExtensionObject, ControllerTarget, FeedbackContext, ParentMessageCell);
            }

            // These checks are reached only when no resolver claimed the source.
            if (error.ErrorSource == (byte)ErrorSRCType.ExecutionLevelSystem
                        && (error.CodeNumber == 1796 || error.CodeNumber == 1797))
            {
                errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                       "BL_ERROR_OPSTATE_PREVENTS_DOWNLOAD",
                                                       CommonServices.DisplayStrategy.OnAnyDevice,
                                                       null,
                                                       null,
                                                       ParentMessageCell);

                return errorMessageCell;
            }
            else if (error.ErrorSource == (byte)ErrorSRCType.CPU_CH_HSYNC)
            {
                // HSYNC codes other than 4611 and 4625, like execution-level codes other than 1796
                // and 1797, fall through to the general switch on CodeNumber further down.
                switch (error.CodeNumber)
                {
                    case 4611:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "H_SYNC_Action_not_possible",
                                                               CommonServices.DisplayStrategy.OnAnyDevice, 
                                                               null, 
                                                               null, 
                                                               ParentMessageCell);
                        return errorMessageCell;
                    case 4625:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "H_SYNC_ServiceTransactionAborted",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               null, 
                                                               null, 
                                                               ParentMessageCell);
                        return errorMessageCell;
                }
            }

            if (error.ErrorSource == (byte)ErrorSRCType.OnboardCompiler)
            {
                // Every onboard-compiler code ends in a message here. The listed codes take the
                // wrapped block name as their parameter, and the default reports the complete code
                // in hex.
                messageCellParameters = new CommonServices.MessageCellParameters(null, new object[] { blockName } );

                switch (error.CodeNumber)
                {
                    case 8193:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_PLCMEMORY_FULL1500",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        // Among the compiler codes, only 8193 gets a resources navigator.
                        CreateNavigatorForMessage("IECPL.ResourcesCommand", ref errorMessageCell);
                        break;

                    case 8194:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_PLC_RETAIN_MEMORY_EXCEEDED",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        break;

                    case 8310:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_ERROR_BLOCK_LSTACK_SIZE_EXCEEDED_S71500",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        break;

                    case 8432:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_ERROR_BLOCK_SIZE_EXCEEDED_S71500",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        break;

                    case 8433:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_ERROR_NUMBER_OF_BLOCKS_TEMPORARILY_EXCEEDED_S71500",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        break;

                    case 8200:
                    case 32776:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_ERROR_OPERAND_RANGE",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        break;

                    case 32816:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_ERROR_BINDING_TO_PLC",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        break;
                    case 32817:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_ERROR_BINDING_TO_MC",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        break;
                    case 8304:
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_ERROR_OCO_CACHE_EXCEEDED",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        break;
                    default:
                        // Example: a complete code of 4660 with block name Main gives the
                        // parameter text 0x1234 - "<Main>", where the angle brackets were added
                        // earlier.
                        string inParams = "0x" + System.Convert.ToString(error.CompleteCode, 16);
                        if (StringExtensions.IsNotEmpty(blockName))
                            inParams += " - \"" + blockName + "\"";
                        messageCellParameters = new CommonServices.MessageCellParameters(null, new object[] { inParams } );
                        errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                               "BL_INT_ERROR",
                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                               messageCellParameters,
                                                               null,
                                                               ParentMessageCell);
                        break;
                }
            }
            else switch (error.CodeNumber)
            {
                // This switch handles every source not claimed above, keyed by the full code
                // number, including the unmatched HSYNC and execution-level codes.
                case -4:
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                           "BL_PLCMEMORY_FULL",
                                                           CommonServices.DisplayStrategy.OnAnyDevice,
                                                           null,
                                                           null,
                                                           ParentMessageCell);
                    CreateNavigatorForMessage("IECPL.ResourcesCommand", ref errorMessageCell);
                    break;

                // Code 6 logs nothing, so the method returns null for it.
                case 6:
                    break;

                case -12:
                    // The message key depends on whether a block name was given, and the wrapped,
                    // possibly empty name is passed in both cases.
                    leafString = StringExtensions.IsNotEmpty(blockName) ? "BL_ERROR_OMS_OBJECT_NOT_FOUND_FOR_ELEMENT" : "BL_ERROR_OMS_OBJECT_NOT_FOUND";
                    messageCellParameters = new CommonServices.MessageCellParameters(null, new object[] { blockName } );
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                            leafString,
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            messageCellParameters, 
                                                            null, 
                                                            ParentMessageCell);
                    break;

                case -23:
                case -51:
                case -202:
                case -203:
                case -212:
                    // Unlike every other message in this class, this one is logged with two
                    // numeric strings as its first arguments instead of FeedbackBlocklogic and a
                    // BL_ key.
                    errorMessageCell = FeedbackContext.Log("141",
                                                            "229376",
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            null, 
                                                            null, 
                                                            ParentMessageCell);
                    break;

                case -46:			// block type information too complex
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                            "BL_ERROR_TYPEINFO_COMPLEXITY",
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            null, 
                                                            null, 
                                                            ParentMessageCell);
                    break;

                case -102:
                case -109:
                case -110:
                case -111:	// operating state or operation
                    messageCellParameters = new CommonServices.MessageCellParameters(null, new object[] { error.CodeNumber, (ErrorCode)error.CodeNumber } );
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                            "BL_DEBUG_OMS_ERROR",
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            messageCellParameters, 
                                                            null, 
                                                            ParentMessageCell);
                    break;

                case -124:
                case 32773:
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                            "BL_FALSE_OPSTATE",
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            null, 
                                                            null, 
                                                            ParentMessageCell);
                    break;

                case -133:
                case -231:					// status wrong, integer store not active
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                            "BL_STORE_INACTIVE",
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            null, 
                                                            null, 
                                                            ParentMessageCell);
                    break;


                case -162:			// Downloaded object is locked.
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                            "BL_ERROR_DOWNLOADOBJECT_LOCKED",
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            null, 
                                                            null, 
                                                            ParentMessageCell);
                    break;


                case -351:
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                            "BL_ERROR_CODE_INTEGRITY",
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            null, 
                                                            null, 
                                                            ParentMessageCell);
                    break;

                case -510:
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                            "AccessToPLCNotAllowed",
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            null, 
                                                            null, 
                                                            ParentMessageCell);
                    break;

                default: 
                    // Any other code number, zero included, is reported as the internal error,
                    // with the complete code in hex and the block name appended when there is one.
                    string iParams = "0x" + System.Convert.ToString(error.CompleteCode, 16);
                    if (StringExtensions.IsNotEmpty(blockName))
                        iParams += " - \"" + blockName + "\"";
                    messageCellParameters = new CommonServices.MessageCellParameters(null, new object[] { iParams } );
                    errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                            "BL_INT_ERROR",
                                                            CommonServices.DisplayStrategy.OnAnyDevice, 
                                                            messageCellParameters, 
                                                            null, 
                                                            ParentMessageCell);
                    break;
            }
            return errorMessageCell;
        }

        /// <summary>
        /// Used by the file-system code 33 and by the generic out-of-memory path. It adds a
        /// resources navigator when a controller target exists.
        /// </summary>
        private CommonServices.IMessageCell CreateMessageCellForFullMemoryCard()
        {
            CommonServices.IMessageCell errorMessageCell = FeedbackContext.Log("FeedbackBlocklogic",
                                                                               "BL_MEMORYCARD_FULL",
                                                                               CommonServices.DisplayStrategy.OnAnyDevice,
                                                                               null,
                                                                               null,
                                                                               ParentMessageCell);
            CreateNavigatorForMessage("IECPL.ResourcesCommand", ref errorMessageCell);
            return errorMessageCell;
        }

        /// <summary>
        /// shows the feedback for the relevant error in the cache and clears the cache
        /// </summary>
        private CommonServices.IMessageCell ThrowError(Object responseExtensionObject, string blockName)
        {
            // This default Error is never reported: an empty cache returns null first, and a
            // non-empty cache always overwrites it below.
            Error errorToThrow = new Error();  // the error to show in the feedback service

            if (ErrorCache == null || ErrorCache.Count <= 0)
                return null;


            // With several cached errors, the first one whose CodeNumber is non-zero wins, falling
            // back to the first entry. For example, cached codes 0, -12 and -4 report -12.
            if (ErrorCache.Count == 1) {
                errorToThrow = ErrorCache[0];
            }
            else {
                // for multiErrors the first error with a codenumber inequal to 0 should be loged
                bool errorFound = false;
                foreach (Error currentError in ErrorCache)
                {
                    if (currentError.CodeNumber != 0)
                    {
                        errorToThrow = currentError;
                        errorFound = true;
                        break;
                    }
                }
                if (!errorFound) {
                    errorToThrow = ErrorCache[0];
                }
            }

            // The cache is cleared after the message is produced, even when nothing was logged, so
            // the errors of a response are reported at most once.
            var messageCell = ThrowFeedbackServiceMessage(errorToThrow, responseExtensionObject, blockName);
            // Zwischenspeicher löschen
            ErrorCache.Clear();

            return messageCell;
        }

        /// <summary>
        /// Attaches a StandardLocationNavigator to the cell for one of the two known command ids
        /// and returns true. A missing controller target, a null cell or any other command id
        /// leaves the cell unchanged and returns false.
        /// </summary>
        private bool CreateNavigatorForMessage(string commandId, ref CommonServices.IMessageCell messageCell, int blockType, int blockNumber, int offset)
        {
            if (ControllerTarget != null && messageCell != null)
            {
                // The controller target is passed as the single command object of the navigator.
                var ids = new System.Collections.ArrayList() { ControllerTarget };

                var ist = new StandardLocationNavigatorData();
                ist.CommandObjects = ids;
                ist.CommandId = commandId;

                switch (commandId)
                {
                    case "IECPL.ResourcesCommand":
                        ist.CommandArguments = null;
                        ist.ForwardNavigator = null;
                        ist.LocationText = null;
                        break;
                    case "IECPL.BlockEditorFrame.OpenBlock":
                        // Type, Number and SAC carry the block type, block number and code offset
                        // given by the caller.
                        var ic = new Basics.NameObjectCollection();
                        ic.Add("Type", blockType);
                        ic.Add("Number", blockNumber);
                        ic.Add("SAC", offset);
                        ist.CommandArguments = ic;
                        ist.ForwardNavigator = null;
                        ist.LocationText = null;
                        break;
                    default:
                        return false;
                }

                messageCell.LocationNavigator = StandardLocationNavigator.Create(ist);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overload for commands that need no block data; the resources command ignores the zeros
        /// passed here.
        /// </summary>
        private bool CreateNavigatorForMessage(string commandId, ref CommonServices.IMessageCell messageCell) {
            return CreateNavigatorForMessage(commandId, ref messageCell, 0, 0, 0);
        }


        /// <summary>
        /// gets the OmsErrorMessageResolver registered for the errorSource
        /// </summary>
        /// <param name="errorSource"></param>
        /// <returns></returns>
        private IOmsErrorMessageResolver GetOmsErrorMessageResolver(byte errorSource)
        {
            // Without a controller target no lookup is possible and null is returned, which leaves
            // the built-in mappings in charge.
            if (ControllerTarget != null)
            {
                // The controller target is expected to be an IWorkingContextProvider; its DLC
                // manager is searched for registrations of the resolver interface.
                Basics.IDlcManager dlcManager = (ControllerTarget as Basics.IWorkingContextProvider).WorkingContext.DlcManager;
                var filter = new Basics.DlcLoadFilter();
                filter.InterfaceIds = new string[] { typeof(IOmsErrorMessageResolver).FullName };
                // Example: source 13 gives the interface's full type name followed by
                // _ErrorSrc_13. The results are filtered again afterwards, so the keyword must
                // really appear in an entry's keywords.
                var keyword = typeof(IOmsErrorMessageResolver).FullName + "_ErrorSrc_" + errorSource.ToString();
                filter.Keywords = new string[] { keyword };
                var foundMetaInfos = dlcManager.FindDlcMetaInfos(filter).Where(item => item.KeywordsEnumerable != null && item.KeywordsEnumerable.Contains(keyword)).ToList();
                // Exactly one registration must match; none or several give null, so duplicate
                // registrations turn off custom handling for that source.
                if (foundMetaInfos != null && foundMetaInfos.Count == 1)
                {

                    var messageResolver = dlcManager.Load(foundMetaInfos[0].ServiceId);
                    return (IOmsErrorMessageResolver)messageResolver;
                }
            }
            return null;
        }

        #endregion private methods
    }
}
