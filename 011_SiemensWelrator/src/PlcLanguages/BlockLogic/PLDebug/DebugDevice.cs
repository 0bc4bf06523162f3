/*
 * Represents one controller for online debugging: it opens and tracks a connection to the
 * controller, wraps it in a TIS device (classic or plus, chosen by the connection type), and acts
 * as the factory for debug jobs, addresses, values and system-list reads bound to that device.
 * Connecting is asynchronous: StartInternalConnect, then OnConnectToOnline, then
 * OnTisCapabilitiesReceived, moving ConnectionState from Connecting to Connected or None. Online
 * and offline notifications and connection callbacks also drive the state, and each change passes
 * through ConnectionStateChangeHandler on the Synchronizer thread. Reaching None tears down the
 * TIS device, the measurements manager and the connection. Dispose is reference-counted through
 * AppendClient.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.Lang.Debug.DOL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PlusCodeGenerator;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using EnableOutput = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.EnableOutput;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Condition;
using TisCapabilities = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TisCapabilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
   /// <summary>
   /// Instances are shared by clients through a counter: AppendClient raises it, and Dispose lowers
   /// it and releases everything only when it reaches zero. A device whose counter is zero also
   /// throws away any connection that completes.
   /// </summary>
   public class DebugDevice : IDebugDevice, IDisposable, IOnlineNotification, IServiceProvider, IDebugDeviceOnlinePermission
   {
      /// <summary>
      /// Source of the controller target, the MDD attributes, the version information and the
      /// feature set that drive most of the device's decisions.
      /// </summary>
      internal VELVOTROInfo PlcInfo { get; }

      /// <summary>
      /// Static, so one setting covers every device. It is read only in the constructor, so
      /// changing it later does not affect devices already built for lifelist nodes.
      /// </summary>
      internal static bool AllowStatusForLivelist
      {
         get { return m_AllowStatusForLivelist; }
         set { m_AllowStatusForLivelist = value; }
      }

      internal DebugService DebugService { get; }

      private IConnectionService ConnectionService { get; }

      /// <summary>
      /// Created lazily by TryGetMeasurementsManager and released whenever the state drops to None
      /// or the device is disposed, so each connection gets its own manager.
      /// </summary>
      private IOnlineMeasurementsManager m_traceMeasurementsManager;

      internal IPlusCodegenerator PlusCodegenerator { get; }

      /// <summary>
      /// Recomputed on every access: it finds the online counterpart of ControllerTarget and loads
      /// the service from that object's working context, so it throws if no online target exists.
      /// </summary>
      internal IOnlineBlockService OnlineBlockService
      {
         get
         {
            ICoreObject welraTorObject = SplOnlineService.FindOnlineTarget(ControllerTarget);
            IOnlineBlockService onlineBlockService = (IOnlineBlockService)welraTorObject.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService");
            return onlineBlockService;
         }
      }

      private ISplOnlineService SplOnlineService { get; }

      private ILegitimationService LegitimationService { get; }

      internal ICoreObject ControllerTarget
      {
         get { return PlcInfo.ControllerTarget; }
      }

      private static bool m_AllowStatusForLivelist;

      /// <summary>
      /// Lazily creates the list. Dispose sets the backing field back to null, so a later access
      /// after disposal yields a new, empty list.
      /// </summary>
      internal List<DebugJob> JobList
      {
         get
         {
            if (m_JobList == null)
            {
               m_JobList = new List<DebugJob>();
            }
            return m_JobList;
         }
      }

      private List<DebugJob> m_JobList;

      internal ITisDevice TisDevice
      {
         get { return m_TisDevice; }
      }

      private ITisDevice m_TisDevice;

      /// <summary>
      /// Returns null when the debug service has no failsafe facade. Otherwise the facade receives
      /// the online counterpart of the target while the target is Online or in Transition, and the
      /// offline counterpart in every other state.
      /// </summary>
      internal IDebugFailsafeService FailsafeService
      {
         get
         {
            if (DebugService.FailsafeDebugFacade == null)
            {
               return null;
            }

            // Starts from ControllerTarget itself and swaps it only when it is not already of the
            // wanted online or offline kind.
            ICoreObject target = ControllerTarget;
            TargetOnlineState state = SplOnlineService.GetOnlineState(ControllerTarget);
            if (state == TargetOnlineState.Online || state == TargetOnlineState.Transition)
            {
               if (!SplOnlineService.IsOnlineTarget(ControllerTarget))
               {
                  target = SplOnlineService.FindOnlineTarget(ControllerTarget);
               }
            }
            else
            {
               if (!SplOnlineService.IsOfflineTarget(ControllerTarget))
               {
                  target = SplOnlineService.FindOfflineTarget(ControllerTarget);
               }
            }

            // TryGetOrCreate may hand back an existing failsafe service for the same target, so
            // repeated property reads need not create new objects.
            return DebugService.FailsafeDebugFacade.TryGetOrCreate(target);
         }
      }

      internal IMDDService MddService
      {
         get
         {
            return PlcInfo.MDD;
         }
      }

      /// <summary>
      /// The cookie comes from registering ControllerTarget with the ident depository in the
      /// constructor. It is disposed and set to null in Dispose, after which this property would
      /// fail.
      /// </summary>
      internal IIdentDepository IdentDepository
      {
         get { return (IIdentDepository)m_IdentDepositoryCookie.IdentManager; }
      }

      private IIdentManagerCookie m_IdentDepositoryCookie;

      internal IConnection Connection
      {
         get { return m_Connection; }
      }

      /// <summary>
      /// Every callback that can arrive on another thread is marshalled through this object before
      /// it touches device state.
      /// </summary>
      internal IDebugSynchronizeInvoke Synchronizer { get; }

      /// <summary>
      /// Job types for which the user answered YesToAll to the permission prompt. GoneOnline
      /// replaces the list, so such an answer lasts for one online session only.
      /// </summary>
      private IList<JobType> m_IgnoreMessageForOnlineSession = new List<JobType>();

      /// <summary>
      /// All three arguments are required. Services are loaded by name from the controller's
      /// working context, and the ident depository registration made here is released in Dispose.
      /// </summary>
      public DebugDevice(DebugService debugService, VELVOTROInfo plcInfo, IDebugSynchronizeInvoke synchronizer)
      {
         if (debugService == null)
         {
            throw new ArgumentNullException("debugService");
         }

         if (plcInfo == null)
         {
            throw new ArgumentNullException("plcInfo");
         }

         if (synchronizer == null)
         {
            throw new ArgumentNullException("synchronizer");
         }

         DebugService = debugService;
         PlcInfo = plcInfo;
         Synchronizer = synchronizer;

         // ControllerTarget reads PlcInfo, so this line depends on PlcInfo having been assigned
         // just above.
         IWorkingContext workingContext = ControllerTarget.GetWorkingContext();
         m_IdentDepositoryCookie = ((IIdentDepository)workingContext.DlcManager.Load("PlcLanguages.IdentManager.IdentDepository")).Register(ControllerTarget);
         ConnectionService = (IConnectionService)workingContext.DlcManager.Load("Siemens.Automation.DomainServices.ConnectionService");
         PlusCodegenerator = (IPlusCodegenerator)workingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.PlusCodeGenerator.PlusCodeGenerator");
         // The online service is taken from a service provider and stays null when the loaded
         // object is not an IServiceProvider. In that case the device never connects and never
         // registers for online notifications.
         SplOnlineService = workingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") is IServiceProvider serviceProvider
            ? (ISplOnlineService)serviceProvider.GetService(typeof(ISplOnlineService))
            : null;
         LegitimationService = (ILegitimationService)workingContext.DlcManager.Load("Siemens.Automation.DomainServices.LegitimationService");
         m_traceMeasurementsManager = null;

         // A lifelist node connects at once only when the static flag allows it. An offline or
         // online project target connects at once only if it is already Online, and otherwise
         // waits for GoneOnline.
         if (SplOnlineService != null)
         {
            if (SplOnlineService.IsLifelistNode(ControllerTarget))
            {
               if (m_AllowStatusForLivelist)
               {
                  StartInternalConnect(ControllerTarget);
               }
            }
            else if (SplOnlineService.IsOfflineTarget(ControllerTarget) || SplOnlineService.IsOnlineTarget(ControllerTarget))
            {
               TargetOnlineState state = SplOnlineService.GetOnlineState(ControllerTarget);
               if (state == TargetOnlineState.Online)
               {
                  ICoreObject target = SplOnlineService.FindOnlineTarget(ControllerTarget);
                  StartInternalConnect(target);
               }
            }

            // Registration makes the online service call GoneOnline and GoingOffline on this
            // device. Dispose undoes it.
            SplOnlineService.RegisterForOnline(this, -1);
         }
      }

      /// <summary>
      /// Raised from ConnectionStateChangeHandler, after any teardown for None has finished and on
      /// the Synchronizer thread, so subscribers see a consistent device.
      /// </summary>
      public event DeviceResultHandler ConnectionStateChanged;

      public ConnectionState ConnectionState
      {
         get { return m_ConnectionState; }
      }

      /// <summary>
      /// Moves None to Connecting to Connected, and through Disconnecting back to None. Several
      /// methods ignore or abort work when the value does not match what they expect.
      /// </summary>
      private ConnectionState m_ConnectionState;

      /// <summary>
      /// A connected classic device reports its own sizes. Every other case (plus devices, or any
      /// device not yet connected) builds the values from the MDD TIS attributes, with extra fields
      /// only when those attributes are the plus variant.
      /// </summary>
      public TisCapabilities TisCapabilities
      {
         get
         {
            if (m_ConnectionState == ConnectionState.Connected && m_TisDevice is ITisClassicDevice classicDevice)
            {
               Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TisCapabilities tisCaps = classicDevice.GetTisCapabilities();
               TisCapabilities caps = new TisCapabilities
               {
                  iForceSize = tisCaps.ForceSize,
                  iPathSize = tisCaps.PathSize,
                  iPduSize = tisCaps.PduSize
               };
               // S7-1500R/H: check if WatchPointAtJump is required
               if (PlcInfo.VersionInfo.PlcLibraryFamily == PlcFamily.S7_1500R_H)
               {
                  caps.WatchPointAtJumpReqired = tisCaps.WatchPointAtJumpReqired;
               }
               return caps;
            }
            else
            {
               // Fields not set below keep their defaults. iPduSize is always taken from the
               // generic attributes, even when the plus-specific cast fails.
               TisCapabilities caps = new TisCapabilities();

               if (MddService.TisAttributes is IMDDPlusServiceTis tisAttributes)
               {
                  caps.iForceSize = tisAttributes.MaxForceAddresses;
                  caps.iPathSize = tisAttributes.MaxStackSize;
                  caps.LittleEndian = tisAttributes.LittleEndian;
                  caps.TrickyTriggerLevel = (TrickyTriggerLevel)tisAttributes.TrickTriggerLevel;
               }

               caps.iPduSize = MddService.TisAttributes.MaxRequestSize;
               return caps;
            }
         }
      }

      /// <summary>
      /// Notify jobs depend only on the device kind, and Trend is always allowed here. Other types
      /// ask a connected classic device directly; otherwise CanJobTis decides from the MDD job-list
      /// bit mask, which also covers the time before a connection exists.
      /// </summary>
      public bool CanJob(JobType jobType)
      {
         if (jobType == JobType.NotifyInput || jobType == JobType.NotifyOutput)
         {
            return !IsPlusDevice;
         }
         else if (jobType == JobType.Trend)
         {
            return true;
         }
         else if ((m_ConnectionState == ConnectionState.Connected) && (m_TisDevice is ITisClassicDevice ))
         {
            // The cast relies on JobType and TisJobType sharing numeric values.
            return ((ITisClassicDevice)m_TisDevice).CanJob((TisJobType)jobType);
         }
         else
         {
            return CanJobTis(jobType);
         }
      }

      /// <summary>
      /// A plus device is any controller that PlcInfo does not mark as classic. This flag chooses
      /// the TIS server, the connection protocol and several job rules.
      /// </summary>
      public bool IsPlusDevice => !PlcInfo.IsClassicPLC;

      /// <summary>
      /// Starts from the restrictive answer, limited with zero time. That answer is kept when there
      /// is no TIS device and is restored when the device reports anything but Success, so callers
      /// never see partial values.
      /// </summary>
      public void GetLimitation(out bool bLimitation, out int iTime)
      {
         bLimitation = true;
         iTime = 0;

         if (m_TisDevice != null)
         {
            TisResult result = m_TisDevice.GetLimitation(out bLimitation, out iTime);
            if (result != TisResult.Success)
            {
               bLimitation = true;
               iTime = 0;
               return;
            }
         }
      }

      /// <summary>
      /// Only classic devices expose LEDs and the key switch; plus devices and a missing device
      /// report Off.
      /// </summary>
      public LedState GetLed(Led iLed)
      {
         if (m_TisDevice is ITisClassicDevice classicDevice)
         {
            return classicDevice.GetLed(iLed);
         }

         return LedState.Off;
      }

      public KeyState GetKey()
      {
         if (m_TisDevice is ITisClassicDevice classicDevice)
         {
            return classicDevice.GetKey();
         }

         return KeyState.Off;
      }

      /// <summary>
      /// The TIS condition is cast straight to the interface's Condition enum. Without a device the
      /// result is Unknown.
      /// </summary>
      public Condition GetCondition()
      {
         if (m_TisDevice != null)
         {
            return (Condition)m_TisDevice.GetCondition();
         }
         return Condition.Unknown;
      }

      /// <summary>
      /// A classic device switches outputs synchronously. A plus device installs a continue job
      /// whose handler later reports the outcome through callback. Here the callback is only used
      /// when the immediate result is not Success.
      /// </summary>
      public void Run(EnableOutput enableOutput, DeviceResultHandler callback = null)
      {
         // The initial value is replaced on both branches below, so it never reaches the error
         // check.
         TisResult result = TisResult.RunJob;

         if (m_TisDevice is ITisClassicDevice classicDevice)
         {
            result = classicDevice.Run((TisServer.EnableOutput)enableOutput);
         }
         else
         {
            ITisContinueJob job = CreateContinueJob(callback);
            job.EnableOutputs = (TisServer.EnableOutput)enableOutput;
            result = job.Install();
         }

         // The failure is logged under SwitchEnableOutputs with error code 0, and the callback is
         // posted asynchronously with the device as sender and the logged message.
         if (result != TisResult.Success && callback != null)
         {
            IDebugFeedbackService feedbackService = new DebugFeedbackService(DebugService.FeedbackContext);

            IMessageCell errorMessage = feedbackService.LogTisResult(result, 0, TisJobType.SwitchEnableOutputs);

            Synchronizer.InvokeAsync(callback, new object[2] { this, new DeviceResultArgs() { ErrorMessage = errorMessage } });
         }
      }

      /// <summary>
      /// The TIS handler may be called several times. Each call is marshalled through
      /// Synchronizer.Invoke, and intermediate results (Pending, Progress, Suspended, State) are
      /// ignored. A final result disposes the job and invokes callback once.
      /// </summary>
      private ITisContinueJob CreateContinueJob(DeviceResultHandler callback)
      {
         IDebugFeedbackService feedbackService = new DebugFeedbackService(DebugService.FeedbackContext);
         ITisContinueJob continueJob = (ITisContinueJob)m_TisDevice.CreateJob(TisJobType.SwitchEnableOutputsWithCallback, new TisResultHandler((job, args) =>
         {
            void FireAndForget()
            {
               IMessageCell errorMessage = null;
               switch (args.Result)
               {
                  case TisResult.Pending:
                  case TisResult.Progress:
                  case TisResult.Suspended:
                  case TisResult.State:
                     return;

                  // On Success errorMessage stays null, which tells the callback that the switch
                  // worked.
                  case TisResult.Success:
                     break;

                  // Any other result is final: it is logged with the plus job's OMS error code,
                  // and the job is still disposed below.
                  default:
                     errorMessage = feedbackService.LogTisResult(args.Result, ((ITisPlusJob)job).OmsErrorCode, TisJobType.SwitchEnableOutputsWithCallback);
                     break;
               }
               ((ITisPlusJob)job).Dispose();

               callback?.Invoke(this, new DeviceResultArgs() { ErrorMessage = errorMessage });
            }

            Synchronizer.Invoke(new System.Threading.ThreadStart(FireAndForget), null);
         }));
         return continueJob;
      }

      /// <summary>
      /// Creates a job of the requested type, calls Init and stores it in m_JobList; unknown types
      /// return null. Force-family, SwitchEnableOutputs and Mark jobs are singletons per type: an
      /// existing job is handed back, and for Force-family and Mark jobs its ClientCount is raised
      /// first.
      /// </summary>
      public IDebugJob CreateJob(JobType iType)
      {
         DebugJob job = null;

         if (m_JobList == null)
         {
            m_JobList = new List<DebugJob>();
         }

         switch (iType)
         {
            case JobType.BreakPoint:
               job = new DebugBreakJob();
               break;

            case JobType.Force:
            case JobType.SingleForce:
            case JobType.NoForce:
               // Plus devices support only Force from this family. SingleForce and NoForce return
               // null before any job is looked up or created.
               if (IsPlusDevice && iType != JobType.Force)
               {
                  return null;
               }
               foreach (DebugJob iJob in m_JobList)
               {
                  if (iJob.JobType == iType)
                  {
                     ((DebugSingleJob)iJob).ClientCount++;
                     return iJob;
                  }
               }
               job = new DebugSingleJob();
               break;

            case JobType.Modify:
            case JobType.PokeData:
            case JobType.SingleModify:
               job = new DebugModifyJob();
               break;

            case JobType.Monitor:
               job = new DebugMonitorJob();
               break;

            case JobType.OutputDisable:
            case JobType.OutputEnable:
            case JobType.ReadEvalStack:
               job = new DebugStackJob();
               break;

            case JobType.ReadDiagState:
            case JobType.ReadDiagStack:
            case JobType.ReadOutEventList:
               job = new DebugStateJob();
               break;

            // A second request returns the existing job without any client counting, unlike the
            // force and mark cases.
            case JobType.SwitchEnableOutputs:
               foreach (DebugJob iJob in m_JobList)
               {
                  if (iJob.JobType == iType)
                  {
                     return iJob;
                  }
               }
               job = new DebugJob();
               break;

            case JobType.Mark:
               foreach (DebugJob iJob in m_JobList)
               {
                  if (iJob.JobType == iType)
                  {
                     ((DebugMarkJob)iJob).ClientCount++;
                     return iJob;
                  }
               }
               job = new DebugMarkJob();
               break;

            // Trend jobs, like StartOutput jobs below, can only be created while Connected;
            // otherwise the result is null and nothing is added to the list.
            case JobType.Trend:
               if (m_ConnectionState != ConnectionState.Connected)
               {
                  return null;
               }
               job = new DebugTrendJob();
               break;

            case JobType.ReadInputList:
               job = new DebugListJob();
               break;

            case JobType.NotifyInput:
            case JobType.NotifyOutput:
               job = new DebugControlAndMonitorJob();
               break;

            case JobType.StartTrace:
               job = new DebugTraceJob();
               break;

            case JobType.StartDiagnostics:
               // The diagnostics job receives the current connection only when it is an
               // IOMSConnection; for any other connection it gets null.
               job = new DebugTODiagnosticsJob(ConnectionService, ControllerTarget, m_Connection as IOMSConnection, LegitimationService, DebugService);
               break;

            case JobType.StartOutput:
               if (m_ConnectionState != ConnectionState.Connected)
               {
                  return null;
               }
               job = new DebugWatchJob();
               break;

            case JobType.LongTermTrace:
               job = new DebugLongTermTraceJob();
               // The long-term trace job is initialised and listed under StartTrace, so it counts
               // as a StartTrace job in CountRelatedJobs and in type lookups.
               iType = JobType.StartTrace;
               break;

            default:
               return null;
         }

         // Init binds the job to this device and its type before it becomes visible in the list.
         job.Init(this, iType);
         m_JobList.Add(job);

         return job;
      }

      /// <summary>
      /// Only a classic device creates a TIS system-list object, with the DebugSzl's async handler
      /// as callback. Otherwise the DebugSzl is initialised with a null TIS object.
      /// </summary>
      public IDebugSzl CreateSzl(SzlName iName, int iSzl, int iIndex)
      {
         DebugSzl szl = null;

         szl = new DebugSzl();

         ITisSzl tisSzl = null;

         if (m_TisDevice is ITisClassicDevice classicDevice)
         {
            TisResultHandler callback = new TisResultHandler(szl.OnSzlResultAsync);
            tisSzl = classicDevice.CreateSzl(iName, iSzl, iIndex, callback);
         }

         szl.Init(tisSzl, this);
         return szl;
      }

      /// <summary>
      /// A null operand gives an uninitialised address bound to this device instead of an error.
      /// </summary>
      public IDebugDataAddress CreateDataAddress(IOperand operand)
      {
         DebugDataAddress address = new DebugDataAddress(this);
         if (operand != null)
         {
            address.Init(operand);
         }
         return address;
      }

      /// <summary>
      /// The member must belong to the same controller target, checked by reference. If Init cannot
      /// resolve the member, the result is null.
      /// </summary>
      public IDebugDataAddress CreateDataAddress(IMember member)
      {
         if (member == null)
         {
            throw new ArgumentNullException("member");
         }

         if (member.MemberView.BlockBL.ControllerTarget != this.ControllerTarget)
         {
            throw new ArgumentException("The controller target of the member is not the same one as the controller target the DebugDevice.", "member");
         }

         DebugDataAddress address = new DebugDataAddress(this);
         if (! address.Init(member))
         {
            return null; // overloaded function has no member info -> Error in future
         }         
         return address;
      }

      public IDebugDataAddress CreateDataAddress(INativeIdent nativeIdent, IOperand operand)
      {
         DebugDataAddress address = new DebugDataAddress(this);
         address.Init(nativeIdent, operand);
         return address;
      }

      /// <summary>
      /// Translates the public operand width into the internal Width enum. For example,
      /// OperandWidth.Word becomes Width.Word, while AnyPointer and any unlisted width become
      /// Undefined.
      /// </summary>
      public IDebugDataAddress CreateDataAddress(byte[] operandCoding, OperandWidth operandWidth, uint count)
      {
         Width width = Width.Undefined;
         switch (operandWidth)
         {
            case OperandWidth.Bit:
               width = Width.Bit;
               break;

            case OperandWidth.Byte:
               width = Width.Byte;
               break;
            case OperandWidth.Word:
               width = Width.Word;
               break;

            case OperandWidth.DWord:
               width = Width.DWord;
               break;

            case OperandWidth.LWord:
               width = Width.LWord;
               break;
            // A Block operand is addressed as a UDInt-wide value.
            case OperandWidth.Block:
               width = Width.UDInt;
               break;
            case OperandWidth.AnyPointer:
            case OperandWidth.Undefined:
            default:
               width = Width.Undefined;
               break;
         }

         DebugDataAddress address = new DebugDataAddress(this);
         address.Init(operandCoding, width, count);
         return address;
      }

      /// <summary>
      /// Accepts only FC, FB, OB, SFC and SFB blocks with non-negative numbers and instruction
      /// offsets. For example, an FB with blockNumber -1, or a DB of any number, returns null
      /// without creating an address.
      /// </summary>
      public IDebugCodeAddress CreateCodeAddress(BlockClass blockType, int blockNumber, long instruction, int instructionLength, DebugTimeSignature signature)
      {
         if (blockType != BlockClass.FC && blockType != BlockClass.FB
            && blockType != BlockClass.Ob && blockType != BlockClass.Sfc && blockType != BlockClass.Sfb)
         {
            return null;
         }
         if (blockNumber < 0 || instruction < 0)
         {
            return null;
         }

         DebugCodeAddress address = new DebugCodeAddress(this);
         address.Init(blockType, blockNumber, instruction, instructionLength, signature);
         return address;
      }

      /// <summary>
      /// Maps the TIS break data back to the DebugBreakJob whose TisJob is the job that stopped. It
      /// returns null when there is no break data, no job, or no matching break job in m_JobList.
      /// </summary>
      public IDebugBreakData GetBreakData()
      {
         ITisBreakData tisBreakData = m_TisDevice.GetBreakData();
         if (tisBreakData == null)
         {
            return null;
         }

         ITisBreakJob tisBreakJob = tisBreakData.GetJob();
         if (tisBreakJob == null)
         {
            return null;
         }

         DebugBreakJob breakJob = null;
         // The loop does not stop at the first hit, so if several break jobs wrapped the same TIS
         // job, the last one in list order is used.
         foreach (DebugJob job in m_JobList)
         {
            if (job.JobType == JobType.BreakPoint && job.TisJob == tisBreakJob)
            {
               breakJob = job as DebugBreakJob;
            }
         }
         if (breakJob == null)
         {
            return null;
         }

         DebugBreakData breakData = new DebugBreakData();
         breakData.Init(tisBreakData, this, breakJob);
         return breakData;
      }

      /// <summary>
      /// The trigger is bound to this device and created without an owning job, as the null
      /// argument shows.
      /// </summary>
      public IDebugTrigger CreateTrigger()
      {
         DebugTrigger trigger = new DebugTrigger();
         trigger.Init(this, null);
         return trigger;
      }

      /// <summary>
      /// JobState is treated as bit flags: a job counts when its type is listed and it has any of
      /// the bits in state. For example, with two state flags passed, a job in either state counts.
      /// </summary>
      public int CountRelatedJobs(JobType[] types, JobState state)
      {
         int count = 0;
         List<JobType> typeList = new List<JobType>(types);
         foreach (DebugJob job in JobList)
         {
            if (typeList.Contains(job.JobType) && (job.JobState & state) != 0)
            {
               count++;
            }
         }
         return count;
      }

      /// <summary>
      /// The TIS value comes from the plus server or the classic server, chosen by device kind, so
      /// values must be used with jobs of the same device.
      /// </summary>
      public IDebugValue CreateDebugValue()
      {
         ITisValue tisValue = null;
         DebugValue value = new DebugValue();
         if (IsPlusDevice)
         {
            tisValue = DebugService.TisPlusServer.CreateTisValue();
         }
         else
         {
            tisValue = DebugService.TisServer.CreateTisValue();
         }
         value.Init(tisValue, null, this);
         return value;
      }

      public IDebugValue CreateDebugValue(IConstant constant)
      {
         DebugValue value = (DebugValue)CreateDebugValue();
         value.InputValue = constant;
         return value;
      }

      /// <summary>
      /// A null buffer yields null, though a value object has already been created. Otherwise the
      /// TIS value is sized to the buffer, filled with it and flagged as set and as a code address.
      /// </summary>
      public IDebugValue CreateDebugValue(byte[] buffer)
      {
      DebugValue value = (DebugValue)CreateDebugValue();
         if (buffer == null)
         {
            return null;
         }
         value.TisValue.Init(TisBufferType.rData, buffer.Length);
         value.TisValue.Set(buffer);
         value.TisValue.SetFlags(TisValueFlags.Set | TisValueFlags.Codeaddress);
         return value;
      }

      /// <summary>
      /// Lowers the client count. Only the call that brings it to zero or below performs the
      /// teardown in Dispose(bool).
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            // With two AppendClient calls, the first Dispose brings the count from 2 to 1 and
            // returns; the second brings it to 0 and releases everything.
            if (--m_NumberOfClients > 0)
            {
               return;
            }

            // Unregisters first so that no GoneOnline or GoingOffline can start a new connection
            // during teardown.
            SplOnlineService?.UnregisterForOnline(this);

            if (m_JobList != null)
            {
               // Iterates over a copy because disposing a job may remove it from m_JobList through
               // RemoveJob.
               List<DebugJob> jobs = new List<DebugJob>(m_JobList);
               foreach (IDebugJob iJob in jobs)
               {
                  iJob.Dispose();
               }
               m_JobList.Clear();
               m_JobList = null;
            }

            m_TisDevice?.Dispose();
            m_TisDevice = null;

            m_traceMeasurementsManager?.Dispose();
            m_traceMeasurementsManager = null;

            // Callbacks are removed and the connection is disposed only while it is not Closed.
            // The reference is cleared in every case.
            if (m_Connection != null)
            {
               if (m_Connection.State != OamConnectionState.Closed)
               {
                  if (m_Connection is IOMSConnection)
                  {
                     ((IOMSConnection)m_Connection).StateChanges.UnregisterCallback(OnConnectionStateChange);
                  }
                  else if (m_Connection is ISPS7Connection)
                  {
                     ((ISPS7Connection)m_Connection).StateChanges.UnregisterCallback(OnConnectionStateChange);
                  }
                  if (ConnectionService != null)
                  {
                     ConnectionService.DisposeConnection(m_Connection);
                  }
               }
               m_Connection = null;
            }

            m_IdentDepositoryCookie?.Dispose();
            m_IdentDepositoryCookie = null;

            // Removes this device from the debug service's registry as the last step, after all
            // resources are released.
            DebugService.RemoveDevice(this);
         }
      }

      /// <summary>
      /// Reacts only to this device's own ControllerTarget. A state other than Online is treated as
      /// a lost connection; a device already Connected or Connecting logs an error and stays as it
      /// is; otherwise a new session starts.
      /// </summary>
      void IOnlineNotification.GoneOnline(ICoreObject target)
      {
         if (target != ControllerTarget)
         {
            return;
         }

         DeviceResultArgs args = new DeviceResultArgs();
         TargetOnlineState state = SplOnlineService.GetOnlineState(target);
         DebugService.Tracer.Log(TraceLevel.Debug, "GoneOnline called with target state: {0}", state);

         // Setting None before calling the handler makes it tear down the TIS device and the
         // connection before subscribers learn of the loss.
         if (state != TargetOnlineState.Online)
         {
            m_ConnectionState = ConnectionState.None;
            IMessageCell messageCell = DebugService.FeedbackContext.Log("PlcLanguages.BlockLogic.DebugService", "BL_DEBUG_CONN_LOSS", DisplayStrategy.Status);

            args.ConnectionState = m_ConnectionState;
            args.ErrorMessage = messageCell;

            ConnectionStateChangeHandler(this, args);

            return;
         }

         if (m_ConnectionState == ConnectionState.Connected || m_ConnectionState == ConnectionState.Connecting)
         {
            DebugService.Tracer.Log(TraceLevel.Error, "GoneOnline called in wrong device state: {0}", m_ConnectionState);
            return;
         }

         {
            // The connection is made to the online counterpart of the project target when
            // ControllerTarget itself is not the online object.
            ICoreObject controllerOnline = ControllerTarget;
            if (!SplOnlineService.IsOnlineTarget(ControllerTarget))
            {
               controllerOnline = SplOnlineService.FindOnlineTarget(ControllerTarget);
            }

            // Starting a new session clears the YesToAll answers, so permission prompts appear
            // again.
            m_IgnoreMessageForOnlineSession = new List<JobType>();
            StartInternalConnect(controllerOnline);
         }
      }

      /// <summary>
      /// Ignores collections without this target and devices already None or Disconnecting.
      /// Otherwise subscribers see Disconnecting and then None, and the None step triggers the full
      /// teardown.
      /// </summary>
      void IOnlineNotification.GoingOffline(ICoreObjectCollection targetList)
      {
         if (targetList == null)
         {
            throw new ArgumentNullException("targetList");
         }

         if (targetList.Contains(ControllerTarget))
         {
            if (m_ConnectionState == ConnectionState.Disconnecting || m_ConnectionState == ConnectionState.None)
            {
               DebugService.Tracer.Log(TraceLevel.Debug, "GoingOffline ignored because device is already offline");
               return;
            }

            DebugService.Tracer.Log(TraceLevel.Debug, "GoingOffline called");
            m_ConnectionState = ConnectionState.Disconnecting;
            ConnectionStateChangeHandler(this, new DeviceResultArgs() {ConnectionState = m_ConnectionState});

            m_ConnectionState = ConnectionState.None;
            ConnectionStateChangeHandler(this, new DeviceResultArgs() {ConnectionState = m_ConnectionState});
         }
      }

    /// <summary>
    /// No work is needed before going online; the connection starts in GoneOnline.
    /// </summary>
    void IOnlineNotification.GoingOnline(ICoreObjectCollection targetList)
      {
      }

      /// <summary>
      /// The device never blocks going offline and asks to be updated with fast priority.
      /// </summary>
      bool IOnlineNotification.CanGoOffline(ICoreObject target)
      {
         return true;
      }

      OnlineUpdatePriority IOnlineNotification.GetUpdatePriority(ICoreObject target)
      {
         return OnlineUpdatePriority.Fast;
      }

      /// <summary>
      /// Only IDebugFeatureSet is served, taken from PlcInfo; every other request yields null.
      /// </summary>
      object IServiceProvider.GetService(System.Type serviceType)
      {
         if (serviceType == typeof(IDebugFeatureSet))
         {
            return DebugFeatureSet;
         }
         return null;
      }

      /// <summary>
      /// A null result means the job may run; a non-null message cell means it was refused. A
      /// limited device always refuses after showing the enable-test-mode prompt.
      /// </summary>
      IMessageCell IDebugDeviceOnlinePermission.GetPermissionForOnlineSession(JobType jobType)
      {
         IMessageCell permissionFeedbackCell = null;

         // The limitation is read from the TIS device. Without one, GetLimitation reports limited,
         // so this path refuses.
         GetLimitation(out bool limitation, out int timeMinutes);

         if (limitation)
         {
            permissionFeedbackCell = DebugService.FeedbackService.CreateMessageCell("FeedbackBlocklogic", "BL_ENABLETESTMODE", new MultiLanguageString("BL_ENABLETESTMODE_TITLE", typeof(FeedbackBlocklogic)));
            DebugService.FeedbackContext.FlushDelayed(permissionFeedbackCell, DisplayStrategy.MessageBox);
            return DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_TR_COND", DisplayStrategy.Status);
         }

         // A YesToAll answer earlier in the session skips the prompt for this job type.
         if (m_IgnoreMessageForOnlineSession.Contains(jobType))
         {
            return null;
         }

         // Only breakpoints ask for confirmation, with different text for plus and classic
         // devices; other job types fall through to null.
         if (jobType == JobType.BreakPoint)
         {
            bool plusDevice = m_TisDevice != null && m_TisDevice is ITisPlusDevice;
            var message = plusDevice ? "BL_DEBUG_PERMISSION_BREAKPOINT_PLUS" : "BL_DEBUG_PERMISSION_BREAKPOINT";
            permissionFeedbackCell = DebugService.FeedbackService.CreateMessageCell("FeedbackBlocklogic", message, new MultiLanguageString("BL_DEBUG_PERMISSION_BREAKPOINT_TITLE", typeof(FeedbackBlocklogic)));
         }

         if (permissionFeedbackCell != null)
         {
            DebugService.FeedbackContext.FlushDelayed(permissionFeedbackCell, DisplayStrategy.MessageBox);

            // Only YesToAll lets the job go ahead, and it is remembered for the session. Any other
            // answer produces the rejection status message.
            if (permissionFeedbackCell.ConfirmationResult == ConfirmationResult.YesToAll)
            {
               m_IgnoreMessageForOnlineSession.Add(jobType);
               return null;
            }
            // Copies the display flags from the prompt to the rejection cell so that consumers can
            // tell it was already shown in a message box.
            IMessageCell rejectedCell = DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_PERMISSION_REJECTED", DisplayStrategy.Status);
            rejectedCell.AlreadyDisplayedInMessageBox = permissionFeedbackCell.AlreadyDisplayedInMessageBox;
            rejectedCell.AlreadyDisplayed = permissionFeedbackCell.AlreadyDisplayed;
            return rejectedCell;
         }
         return null;
      }

      /// <summary>
      /// Must be called once per client that will later call Dispose. It must also be called before
      /// a connection finishes, because OnConnectToOnline discards connections while the count is
      /// zero.
      /// </summary>
      internal void AppendClient()
      {
         m_NumberOfClients++;
      }
      private int m_NumberOfClients;

      /// <summary>
      /// Legitimates with the given protection level and always allows the user to be asked for a
      /// password.
      /// </summary>
      public IMessageCell LegitimateConnection(NeededProtectionLevel protectionLevel)
      {
         return Legitimate(protectionLevel, true);
      }

      public IMessageCell LegitimateConnection(JobType jobType, bool requestPasswordFromUser = true)
      {
         return Legitimate(GetNeededProtectionLevel(jobType), requestPasswordFromUser);
      }

      /// <summary>
      /// Read-type jobs need StackLevel2 on plus devices and Configure on classic ones. StartOutput
      /// and StartCoverage always need StackLevel2, and writing or stopping jobs need Write. For
      /// example, Trend on a plus device maps to StackLevel2; an unlisted type maps to Configure.
      /// </summary>
      internal NeededProtectionLevel GetNeededProtectionLevel(JobType jobType)
      {
         switch (jobType)
         {
            case JobType.Monitor:
            case JobType.OutputDisable:
            case JobType.OutputEnable:
            case JobType.ReadEvalStack:
            case JobType.Trend:
               if (IsPlusDevice)
               {
                  return NeededProtectionLevel.StackLevel2;
               }
               else
               {
                  return NeededProtectionLevel.Configure;
               }
            case JobType.StartOutput:
            case JobType.StartCoverage:
               return NeededProtectionLevel.StackLevel2;

            case JobType.SwitchEnableOutputs:
            case JobType.Modify:
            case JobType.PokeData:
            case JobType.BreakPoint:
            case JobType.SingleModify:
            case JobType.StartTrace:
               return NeededProtectionLevel.Write;

            default:
               return NeededProtectionLevel.Configure;
         }
      }

      /// <summary>
      /// Set after a successful Configure legitimation on an ISPS7Connection so that later checks
      /// skip the service. It is cleared when the state drops to None.
      /// </summary>
      private bool m_DiagAccessLegitimated = false;

      /// <summary>
      /// Returns null on success and a logged message cell on failure. A missing or None
      /// connection, a NotConnectedException or an InvalidOperationException all become the
      /// connection-loss message.
      /// </summary>
      private IMessageCell Legitimate(NeededProtectionLevel protectionLevel, bool requestPasswordFromUser)
      {
         if (m_Connection == null || m_ConnectionState == ConnectionState.None)
         {
            return DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_CONN_LOSS", DisplayStrategy.Error);
         }

         // Repeated Configure requests on an ISPS7Connection return early once the first one has
         // succeeded, so the user is not asked again.
         if (m_Connection is ISPS7Connection && protectionLevel == NeededProtectionLevel.Configure && m_DiagAccessLegitimated)
         {
            return null;
         }

         try
         {
            if (!LegitimationService.Legitimate(m_Connection, protectionLevel, requestPasswordFromUser: requestPasswordFromUser))
            {
               return DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_CANNOT_LEGITIMATE", DisplayStrategy.Error);
            }
         }
         catch (Exception exc) when (exc is NotConnectedException || exc is InvalidOperationException)
         {
            return DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_CONN_LOSS", DisplayStrategy.Error);
         }

         // Check if state in DebugDevice is already on Closed
         if (m_Connection == null || m_ConnectionState == ConnectionState.None)
         {
            return DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_CONN_LOSS", DisplayStrategy.Error);
         }

         //Remember Legitimation for diagnostic access, because it does not support password field login.
         if (protectionLevel == NeededProtectionLevel.Configure && m_Connection is ISPS7Connection)
         {
            m_DiagAccessLegitimated = true;
         }

         return null;
      }

      /// <summary>
      /// Each call creates a new temporary ident manager for ControllerTarget through the debug
      /// service's factory.
      /// </summary>
      internal IIdentManagerExternal CreateTempIdentManager()
      {
         return DebugService.TempIdentManagerFactory.CreateInstance(this.ControllerTarget);
      }

      /// <summary>
      /// Set in OnConnectToOnline, and cleared by teardown, by a ShutdownRequested callback or by
      /// Dispose. A null value together with state None is what Legitimate treats as connection
      /// loss.
      /// </summary>
      IConnection m_Connection;

      private DebugSzl m_SzlCapabilities;

      /// <summary>
      /// Called by jobs to leave the list. It returns false once the list has been dropped by
      /// Dispose or when the job is not listed.
      /// </summary>
      internal bool RemoveJob(DebugJob debugJob)
      {
         return m_JobList != null && m_JobList.Remove(debugJob);
      }

      internal IDebugFeatureSet DebugFeatureSet => PlcInfo.GetFeatureSet<IDebugFeatureSet>();

      /// <summary>
      /// Every state change passes through here. Calls from other threads are re-sent synchronously
      /// through the Synchronizer, so the teardown and the event below run on its thread.
      /// </summary>
      private void ConnectionStateChangeHandler(object sender, DeviceResultArgs args)
      {
         if (Synchronizer.InvokeRequired)
         {
            Synchronizer.Invoke(new DeviceResultHandler(ConnectionStateChangeHandler), new[] { sender, args });
            return;
         }

         // The caller sets the field before calling, so a None state here means the connection is
         // gone. Jobs keep their DebugJob objects but lose their TIS jobs, and the device,
         // measurements manager and connection are released.
         if (m_ConnectionState == ConnectionState.None)
         {
            m_DiagAccessLegitimated = false;
            if (m_JobList != null)
            {
               foreach (DebugJob job in m_JobList)
               {
                  job.TisJob = null;
               }
            }
            m_TisDevice?.Dispose();
            m_TisDevice = null;
            m_traceMeasurementsManager?.Dispose();
            m_traceMeasurementsManager = null;

            // Unlike Dispose, this path checks StateChanges for null before unregistering the
            // callback.
            if (m_Connection != null)
            {
               if (m_Connection.State != OamConnectionState.Closed)
               {
                  if (m_Connection is IOMSConnection iOmsConnection && null != iOmsConnection.StateChanges)
                  {
                     iOmsConnection.StateChanges.UnregisterCallback(OnConnectionStateChange);
                  }
                  else if (m_Connection is ISPS7Connection iSps7Connection && null != iSps7Connection.StateChanges)
                  {
                     iSps7Connection.StateChanges.UnregisterCallback(OnConnectionStateChange);
                  }
                  if (ConnectionService != null)
                  {
                     ConnectionService.DisposeConnection(m_Connection);
                  }
               }
               m_Connection = null;
            }
         }

         // Raised for every state, after any teardown, so handlers that query the device during
         // None see it already disconnected.
         ConnectionStateChanged?.Invoke(sender, args);
      }

      /// <summary>
      /// Reports Connecting at once and then starts an asynchronous connect that finishes in
      /// OnConnectToOnline. Plus devices use the "OMS" protocol, in write mode only when the PLC
      /// scope is BlockLogic; classic devices use "SPS7" in read mode.
      /// </summary>
      private void StartInternalConnect(ICoreObject target)
      {
         if (target == null)
         {
            throw new ArgumentNullException("target");
         }

         m_ConnectionState = ConnectionState.Connecting;
         ConnectionStateChangeHandler(this, new DeviceResultArgs() { ConnectionState = m_ConnectionState });

         if (IsPlusDevice)
         {
            if (PlcInfo.PlcScope == BlockLogic.PlcScope.BlockLogic)
            {
               ConnectionService.BeginTryConnectToOnline(target, "OMS", OnlineConnectionModes.Write, null, OnConnectToOnline, this);
            }
            else
            {
               ConnectionService.BeginTryConnectToOnline(target, "OMS", OnlineConnectionModes.Read, null, OnConnectToOnline, this);
            }
         }
         else
         {
            ConnectionService.BeginTryConnectToOnline(target, "SPS7", OnlineConnectionModes.Read, null, OnConnectToOnline, this);
         }
      }

      /// <summary>
      /// Runs when the asynchronous connect finishes: it marshals to the Synchronizer, stores the
      /// connection, hooks state callbacks, creates the matching TIS device and asks it for
      /// capabilities asynchronously.
      /// </summary>
      private void OnConnectToOnline(IAsyncResult ar)
      {
         if (Synchronizer.InvokeRequired)
         {
            Synchronizer.Invoke(new AsyncCallback(OnConnectToOnline), new object[] { ar });
            return;
         }

         IConnection connection = ConnectionService.EndTryConnectToOnline(ar);

         // A connection that arrives after every client has left, or after the state was reset to
         // None (for example by GoingOffline), is disposed instead of adopted.
         if (m_NumberOfClients == 0 || m_ConnectionState == ConnectionState.None)
         {
            if (connection != null)
            {
               if (connection.State != OamConnectionState.Closed)
               {
                  ConnectionService.DisposeConnection(connection);
               }
            }
            return;
         }

         m_Connection = connection;

         // If the asynchronous connect gave nothing for a plus device, one synchronous read-mode
         // connect to the online target is tried before giving up.
         if (IsPlusDevice && m_Connection == null)
         {
            ICoreObject controllerOnline = ControllerTarget;
            if (!SplOnlineService.IsOnlineTarget(ControllerTarget))
            {
               controllerOnline = SplOnlineService.FindOnlineTarget(ControllerTarget);
            }

            m_Connection = ConnectionService.TryConnect(controllerOnline, "OMS", OnlineConnectionModes.Read);
         }

         // The connection type, not IsPlusDevice, chooses the TIS server that creates the device.
         // A connection of neither type leaves m_TisDevice null and ends in the failure path
         // below.
         if (m_Connection is ISPS7Connection iSps7Connection)
         {
            iSps7Connection.StateChanges.RegisterCallback(OnConnectionStateChange, OamClientInfoFlags.None, this);
            m_TisDevice = DebugService.TisServer.CreateDevice(m_Connection);
         }

         if (m_Connection is IOMSConnection iOmsConnection)
         {
            iOmsConnection.StateChanges.RegisterCallback(OnConnectionStateChange, OamClientInfoFlags.None, this);
            m_TisDevice = DebugService.TisPlusServer.CreateDevice(m_Connection);
         }

         // Success here only means the capability request was sent; the state stays Connecting
         // until OnTisCapabilitiesReceived runs.
         if ((m_TisDevice != null) &&
             (TisResult.Success == m_TisDevice.ReadCapabilities(OnTisCapabilitiesReceived)))
         {
               return;
         }

         // Setting None makes ConnectionStateChangeHandler release any TIS device or connection
         // set up above.
         m_ConnectionState = ConnectionState.None;
         IMessageCell messageCell = DebugService.FeedbackContext.Log("PlcLanguages.BlockLogic.DebugService", "BL_DEBUG_CONN_LOSS", DisplayStrategy.Status);
         DeviceResultArgs args = new DeviceResultArgs() { ConnectionState = m_ConnectionState, ErrorMessage = messageCell };

         ConnectionStateChangeHandler(this, args);
      }

      /// <summary>
      /// Returns null for classic devices and for plus devices without a measurement service.
      /// Otherwise the service is wrapped so that its calls pass through the Synchronizer, and is
      /// combined with feedback, a download connection provider and the legitimation service.
      /// </summary>
      private IOnlineMeasurementsManager CreateMeasurementsManager()
      {
         ITisPlusDevice plusDevice = m_TisDevice as ITisPlusDevice;

         if (plusDevice == null)
         {
            return null;
         }

         IMeasurementService tisMeasurementService = plusDevice.MeasurementService;

         if (tisMeasurementService == null)
         {
            return null;
         }

         MeasurementFeedbackService feedbackService =
             new MeasurementFeedbackService(new DebugFeedbackService(this.DebugService.FeedbackContext), this.DebugService.FeedbackContext);

         MeasurementServiceThreadingDecorator debugSynchronizeService =
             new MeasurementServiceThreadingDecorator(tisMeasurementService, Synchronizer, this.DebugService.Tracer);

         DownloadConnectionProvider downloadConnectionProvider =
             new DownloadConnectionProvider(ConnectionService, ControllerTarget, Synchronizer);

         return new OnlineMeasurementsManager(debugSynchronizeService, feedbackService, downloadConnectionProvider, LegitimationService, DebugService.Tracer);
      }

      /// <summary>
      /// Finishes the connect: it marshals to the Synchronizer and drops the result if the device
      /// was released or the state is no longer Connecting. It then loads plus capabilities or
      /// checks the classic result, and moves to Connected.
      /// </summary>
      private void OnTisCapabilitiesReceived(object o, TisResultArgs args)
      {
         if (Synchronizer.InvokeRequired)
         {
            Synchronizer.Invoke(new TisResultHandler(OnTisCapabilitiesReceived), new object[] { o, args });
            return;
         }

         if (m_TisDevice == null)
         {
            return;
         }

         if (m_ConnectionState != ConnectionState.Connecting)
         {
            return; // Abort me if user has disconnected.
         }

         DeviceResultArgs deviceResult = new DeviceResultArgs();

         // On plus devices the capability values come from the MDD attributes of the device
         // description, copied one by one into the TIS capabilities; the result in args is not
         // checked on this path.
         if (this.IsPlusDevice)
         {
            ITisPlusDevice plusDevice = (ITisPlusDevice)m_TisDevice;
            if (plusDevice == null)
            {
               return;
            }
            ITisPlusCapabilities caps = plusDevice.TisCapabilities;
            IMDDService mdsService = MddService;
            if (mdsService == null)
            {
               return;
            }
            IMDDPlusServiceTis mmdPlusService = mdsService.TisAttributes as IMDDPlusServiceTis;
            if (caps == null || mmdPlusService == null)
            {
               return;
            }

            // The fix flag is set only for a big-endian description together with a connection
            // whose board IsPlcSim recognises; little-endian devices never need it.
            bool plcSimFixNeeded = !mmdPlusService.LittleEndian && IsPlcSim();
            plusDevice.UpdatePlcSimFixNeeded(plcSimFixNeeded);
            caps.SetAttribute(PlusCapsAttribute.OutputEnable, mmdPlusService.EnableOutputJob);
            caps.SetAttribute(PlusCapsAttribute.LittleEndian, mmdPlusService.LittleEndian);
            caps.SetAttribute(PlusCapsAttribute.PerfWidth, mmdPlusService.PerformanceCounterWidth);
            caps.SetAttribute(PlusCapsAttribute.ReqSeqNo, mmdPlusService.RequestSequenceNumber);
            caps.SetAttribute(PlusCapsAttribute.TrickyLevel, mmdPlusService.TrickTriggerLevel);
            caps.SetAttribute(PlusCapsAttribute.TimestampInCodeTrigger, mmdPlusService.TimestampInCodeAddressTrigger);
            caps.SetAttribute(PlusCapsAttribute.MaxJobs, mmdPlusService.JobList);
            caps.SetAttribute(PlusCapsAttribute.MaxReqSize, mmdPlusService.MaxRequestSize);
            caps.SetAttribute(PlusCapsAttribute.MaxResSize, mmdPlusService.MaxResultSize);
            caps.SetAttribute(PlusCapsAttribute.MaxEventSize, mmdPlusService.MaxTriggerSize);
            caps.SetAttribute(PlusCapsAttribute.MaxAllJobs, mmdPlusService.MaxTotalJobs);
            caps.SetAttribute(PlusCapsAttribute.MaxForceJobs, mmdPlusService.MaxForceJobs);
            caps.SetAttribute(PlusCapsAttribute.MaxWatchJobs, mmdPlusService.MaxWatchJobs);
            caps.SetAttribute(PlusCapsAttribute.MaxBreakJobs, mmdPlusService.MaxBreakJobs);
            caps.SetAttribute(PlusCapsAttribute.MaxWatchJobsPerBlock, mmdPlusService.MaxWatchJobsPerBlock);
            caps.SetAttribute(PlusCapsAttribute.NumMonValues, mmdPlusService.MaxMonitorAddresses);
            caps.SetAttribute(PlusCapsAttribute.NumModValues, mmdPlusService.MaxModifyAddresses);
            caps.SetAttribute(PlusCapsAttribute.NumForceValues, mmdPlusService.MaxForceAddresses);
            caps.SetAttribute(PlusCapsAttribute.NumWatchValues, mmdPlusService.MaxWatchPointsPerJob);
            caps.SetAttribute(PlusCapsAttribute.MaxWatchValues, mmdPlusService.MaxWatchPointAddresses);
            caps.SetAttribute(PlusCapsAttribute.MaxBreakValues, mmdPlusService.MaxBreakPointAddresses);
            caps.SetAttribute(PlusCapsAttribute.MaxStackSize, mmdPlusService.MaxStackSize);
            caps.SetAttribute(PlusCapsAttribute.MaxDisturbJobs, mmdPlusService.MaxNonDisturbingJobsPerSession);
            caps.SetAttribute(PlusCapsAttribute.SignatureInRequest, mmdPlusService.SignaturesInRequest);
            caps.SetAttribute(PlusCapsAttribute.TraceFeatures, mmdPlusService.TraceFeatures);
            caps.SetAttribute(PlusCapsAttribute.MaxTraceMeasurements, mmdPlusService.MaxTraceMeasurements);
         }
         else
         {
            // A failed classic capability read ends in None, which tears the connection down and
            // reports the loss as an error.
            if (args.Result != TisResult.Success)
            {
               m_ConnectionState = ConnectionState.None;
               deviceResult.ConnectionState = m_ConnectionState;
               deviceResult.ErrorMessage = DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_CONN_LOSS", DisplayStrategy.Error);

               ConnectionStateChangeHandler(this, deviceResult);
               return;
            }

            // A successful classic device also starts a capabilities system-list read, whose
            // object is kept in m_SzlCapabilities.
            m_SzlCapabilities = CreateSzl(SzlName.Capabilities, 0, 0) as DebugSzl;
         }
         // A fresh args object is built so that nothing from the classic failure branch reaches
         // subscribers of the Connected notification.
         m_ConnectionState = ConnectionState.Connected;
         deviceResult = new DeviceResultArgs();
         deviceResult.ConnectionState = m_ConnectionState;
         deviceResult.ErrorMessage = null;
         ConnectionStateChangeHandler(this, deviceResult);
      }

      /// <summary>
      /// Any missing link in the node, configuration and board chain yields null, which does not
      /// equal the literal, so the result is false.
      /// </summary>
      private bool IsPlcSim()
      {
         var connectionConfigurationBoardName = m_Connection?.Node?.Configuration?.Board?.Name;

         // Note that connection configuration board name is "PLCSIM" even for S7-1200 where it is determined that the connected target is PlcSim DI.
         // Other boards for PLCSIM are not allowed to be configured.
         return connectionConfigurationBoardName == "PLCSIM";
      }

      /// <summary>
      /// Called by the connection for state messages. Failure messages move the device to None with
      /// full teardown, write-access results leave everything as it is, and ShutdownRequested only
      /// drops the reference.
      /// </summary>
      private void OnConnectionStateChange(OamCallbackMessage message, int Flags, int referenceCount, byte[] buffer, System.DateTime timeStamp, System.TimeSpan elapsedTime, object oamSource, object ClientSource)
      {
         switch (message)
         {
            case OamCallbackMessage.Shutdown:
            case OamCallbackMessage.CommunicationFailed:
            case OamCallbackMessage.DeviceFailed:
            case OamCallbackMessage.ModuleFailure:
               m_ConnectionState = ConnectionState.None;
               DeviceResultArgs args = new DeviceResultArgs() { ConnectionState = m_ConnectionState };
               ConnectionStateChangeHandler(this, args);
               break;
            case OamCallbackMessage.WriteAccessFailed: //Connection is OK, but write access could not be legitimated --> Read Access is there
            case OamCallbackMessage.WriteAccessSucceeded:
               break;
            // Because only the reference is cleared, a later None teardown finds m_Connection null
            // and skips unregistering and disposing it.
            case OamCallbackMessage.ShutdownRequested:
               if (m_Connection != null)
               {
                  m_Connection = null;
               }
               break;
         }
      }

      /// <summary>
      /// Decides from the JobList bit mask in the MDD TIS attributes. Plus devices use fixed bit
      /// values per job type; classic devices mostly test the bit at the job type's numeric
      /// position.
      /// </summary>
      private bool CanJobTis(JobType jobType)
      {
         long jobs = MddService.TisAttributes.JobList;

         if (IsPlusDevice)
         {
            switch (jobType)
            {
               case JobType.Monitor:
               case JobType.Trend:
                  // For example, a mask of 0x0A has bits 2 and 8 set, so Monitor, Trend, Modify
                  // and SingleModify are allowed, while PokeData (bit 16) is not.
                  return ((jobs & 2) != 0);
               case JobType.Modify:
               case JobType.SingleModify:
                  return ((jobs & 8) != 0);
               case JobType.PokeData:
                  return ((jobs & 16) != 0);
               case JobType.OutputDisable:
               case JobType.OutputEnable:
                  return ((jobs & 32) != 0);
               case JobType.StartOutput:
                  return ((jobs & 64) != 0);
               case JobType.BreakPoint:
                  return ((jobs & 256) != 0);
               case JobType.StartTrace:
                  return ((jobs & 4096) != 0);
               case JobType.PeekData:
                  return ((jobs & 65536) != 0);
               case JobType.SwitchEnableOutputs:
                  // When the description has no enable-output job the switch is always allowed;
                  // otherwise bit 32768 must be set in the mask.
                  return !((IMDDPlusServiceTis)MddService.TisAttributes).EnableOutputJob || ((jobs & 32768) != 0);
               case JobType.Force:
               case JobType.Mark:
                  return true;
               default:
                  return false;
            }
         }

         switch (jobType)
         {
            case JobType.Status:
            case JobType.Monitor:
            case JobType.OutputDisable:
            case JobType.OutputEnable:
            case JobType.ReadEvalStack:
            case JobType.ReadBlockStack:
            case JobType.SwitchEnableOutputs:
            case JobType.Modify:
            case JobType.BreakPoint:
            case JobType.PeekData:
            case JobType.ReadDiagState:
            case JobType.ReadDiagStack:
            case JobType.ReadOutEventList:
            case JobType.ReadInputList:
            case JobType.ReadOutputList:
            case JobType.ReadCycleTime:
            case JobType.ReadAlarmList:
               // The bit position is the numeric value of jobType. For example, a value of 3 tests
               // bit 8 of the mask.
               return ((jobs & (long)(1 << (int)jobType)) != 0);

            case JobType.PokeData:
               return ((jobs & 0x00040000L) != 0); // lsa gives this an extra flag

            case JobType.Force:
            case JobType.SingleForce:
            case JobType.NoForce:
            case JobType.Mark:
               return true;

            case JobType.ModifyPeripheral:
               // Allowed only when bit 0x40000 is set and bit 0x200 is clear. For example, a mask
               // of 0x40200 denies it.
               return ((jobs & 0x00040000L) != 0) && ((jobs & 0x00000200L) == 0);

            // Either of two bits suffices. For example, a mask with only 0x80000 set allows
            // StartOutput.
            case JobType.StartOutput:
               return ((jobs & 2) != 0) || ((jobs & 0x00080000L) != 0);

            case JobType.Trend:
               return ((jobs & 4) != 0);

            default:
               return false;
         }
      }

      /// <summary>
      /// Creates the manager on first use and retries on every call while it is still null. It
      /// returns false for classic devices and for plus devices without a measurement service.
      /// </summary>
      public bool TryGetMeasurementsManager(out IDebugTraceMeasurementsManager measurementsManager)
      {
         if (m_traceMeasurementsManager == null)
            m_traceMeasurementsManager = CreateMeasurementsManager();

         measurementsManager = m_traceMeasurementsManager;

         return measurementsManager != null;
      }

      /// <summary>
      /// Resolves the online counterpart of ControllerTarget and asks the online block service for
      /// the block matching the given offline block.
      /// </summary>
      public ICoreObject GetBlockObject(ICoreObject offlineBlockObject)
      {
         ICoreObject welraTorObject = SplOnlineService.FindOnlineTarget(ControllerTarget);
         return OnlineBlockService.GetBlockObject(welraTorObject, offlineBlockObject);
      }

   }
}
