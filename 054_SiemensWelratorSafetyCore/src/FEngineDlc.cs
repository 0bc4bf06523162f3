/*
 * Acts as the failsafe engine for controllers. Hardware configuration events for a CPU being
 * added, exchanged, removed or updated, and for peripheries being added, changed, exchanged or
 * removed, arrive through the IFEngine handlers. The handlers filter them by undo mode, classifier
 * domain, failsafe capability and external safety clients, then pass them to lazily created
 * collaborators such as the periphery business logic, the model environment and the wipe service.
 * Callbacks registered through IFailsafeAttributeChangedProvider live in a static dictionary keyed
 * by attribute name and run before the engine's own handling. m_UsedAttributes reports which
 * attributes the engine watches and whether undo calls are wanted (1) or not (0). OnPostAttach
 * must run before any handler, because it registers the services that every Resolve depends on and
 * subscribes the notifications that OnPreDetach removes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices.UI.CompileService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Welrator.Safety.Interface.UserAction;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Telemetry.Dto;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using IDbErrorStatus = Siemens.Welrator.HwConfiguration.FHwcn.Safety.IdbErrorStatus;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Common.FEngineDlc;

namespace Siemens.Welrator.Safety.Core
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Contains the FEngine implementation and all related operations, classes.
    /// </summary>
    public sealed class FEngineDlc : AbstractDlc, IFEngine, IFEngineInfo, IFailsafeAttributeChangedProvider, IProvidePeripheryAddressInfoManager, IFPeripheryUpdate, ICpuHardwareFeedback
    {
        /// <summary>
        /// Starts empty and is not filled anywhere in this class; GetFeatureNames hands out this
        /// same list instance.
        /// </summary>
        private readonly List<string> m_FailsafeFeatures;

        /// <summary>
        /// Message string of the null reference exception for FIODataStructure of moduleInfo
        /// </summary>
        private const string MsgFIODataStructureNull = "FIODataStructure of ModuleInfo for failsafe module was not created";
        /// <summary>
        /// Name of the attribute whose change switches a CPU in or out of failsafe mode; it is also
        /// in the default used attributes, so change events for it are always requested.
        /// </summary>
        private const string FailsafeFunctionality = "Failsafe_SafetyMode";

        // Linking CPU attributes values to communicate CPU attribute specific changes
        private static readonly Dictionary<string, IDictionary<AttributeChangedCallback, bool>> s_AttributeChangedCallbacks =
            new Dictionary<string, IDictionary<AttributeChangedCallback, bool>>();

        /// <summary>
        /// Maps each attribute name the engine wants change events for to 1 when at least one
        /// registered callback asked for undo calls, and to 0 otherwise. The values are boxed ints,
        /// so readers must unbox them as int. Default attributes stay in the map even after their
        /// last callback is unregistered.
        /// </summary>
        private Dictionary<string, object> m_UsedAttributes;
        /// <summary>
        /// Fixed list built in the constructor; names in it are never removed from m_UsedAttributes
        /// by unregistration.
        /// </summary>
        private List<string> m_UsedDefaultAttributes;

        /// <summary>
        /// Cached notification service; it stays null outside the data-access environment, see
        /// NotificationService.
        /// </summary>
        private INotificationService m_NotificationService;
        /// <summary>
        /// Stays InvalidId until OnPostAttach subscribes. It is the key both for reading changed
        /// objects in HandleBlockDataAttributeChanged and for unsubscribing in OnPreDetach.
        /// </summary>
        private NotificationId m_BlockDataAttributeChangedNotificationId = NotificationId.InvalidId;

        /// <summary>
        /// Backing fields for lazily created collaborators; each is created on first access of its
        /// property and then reused for the lifetime of this instance.
        /// </summary>
        private ICpuDefaultSafetyProgram m_CpuDefaultSafetyProgram;
        private IFEnginePeripheryBl m_PeripheryBl;
        private IFEnginePeripheryInformation m_PeripheryInformation;
        private ICpuHardwareFeedback m_CpuHardwareFeedback;
        private ISafetyClientService m_SafetyClientService;
        private IFWipe m_FWipe;
        private IPeripheryAddressInfoManager m_PeripheryAddressInfoManager;
        private IModelEnvironment m_FCpuEnvironment;

        /// <summary>
        /// Translates the mode string of a hardware update event into the update logic to run; a
        /// mode not among these keys is ignored by HandleHwcnUpdateInternal. Keys are compared
        /// case-sensitively with the default comparer, so "Compile" would not match "compile".
        /// </summary>
        private readonly IDictionary<string, HwcnUpdateMode> m_HwcnUpdateModeMap = new Dictionary<string, HwcnUpdateMode>(5)
            {
                {"compile", HwcnUpdateMode.HardwareCompile},
                {"FEngine.Compile", HwcnUpdateMode.SoftwareCompile},
                {"migration", HwcnUpdateMode.Migration},
                {"upload", HwcnUpdateMode.Upload},
                {"copy", HwcnUpdateMode.Copy}
            };

        /// <summary>
        /// Default constructor
        /// </summary>
        private FEngineDlc()
        {
            // Default attributes must be built first, because InitUsedAttributes copies each of
            // them into m_UsedAttributes with value 0.
            InitUsedDefaultAttributes();
            InitUsedAttributes();

            m_FailsafeFeatures = new List<string>();
        }

        /// <summary>
        /// Created on first use with the command processor resolved at that moment, so it must not
        /// be read before RegisterServices has registered ICommandProcessor. The same instance then
        /// serves periphery updates, hardware update contexts and the public feedback members.
        /// </summary>
        private ICpuHardwareFeedback HardwareFeedback => m_CpuHardwareFeedback ?? (m_CpuHardwareFeedback = new CpuHardwareFeedback(Resolve<ICommandProcessor>()));

        /// <summary>
        /// Resolved on every access rather than cached; the collaborators it creates are cached in
        /// their own fields instead.
        /// </summary>
        private IFEngineDlcFactory FEngineDlcFactory => Resolve<IFEngineDlcFactory>();

        /// <summary>
        /// A single environment is created lazily and shared for setting up and initializing every
        /// CPU this engine handles, and for the hardware update contexts.
        /// </summary>
        private IModelEnvironment FCpuModelEnvironment
        {
            get
            {
                if (m_FCpuEnvironment == null)
                { 
                    m_FCpuEnvironment = FEngineDlcFactory.CreateCpuEnvironment();
                }
                return m_FCpuEnvironment;
            }
        }

        /// <summary>
        /// One periphery business logic instance receives all periphery events, updates and the
        /// ModuleInfoChanged subscription. It is created on first access, which OnPostAttach
        /// triggers in the data-access environment.
        /// </summary>
        private IFEnginePeripheryBl PeripheryBl
        {
            get
            {
                if (m_PeripheryBl == null)
                {
                    m_PeripheryBl = FEngineDlcFactory.CreatePeripheryBl();
                }
                return m_PeripheryBl;
            }
        }

        /// <summary>
        /// Holds the unsubscribe step for the exact instance whose ModuleInfoChanged was
        /// subscribed; it stays null outside the data-access environment.
        /// </summary>
        private Action m_UnsubscribeFromPeripheryBl;

        /// <summary>
        /// Created once through the factory and used both when failsafe mode is activated and
        /// during periphery updates.
        /// </summary>
        private ICpuDefaultSafetyProgram CpuDefaultSafetyProgram =>
            m_CpuDefaultSafetyProgram ?? (m_CpuDefaultSafetyProgram = FEngineDlcFactory.CreateCpuDefaultSafetyProgram());

        /// <summary>
        /// Source of the IDB number, IDB name and manual-number mode queries answered through
        /// IFEngineInfo.
        /// </summary>
        private IFEnginePeripheryInformation PeripheryInformation =>
            m_PeripheryInformation ?? (m_PeripheryInformation = FEngineDlcFactory.CreatePeripheryInformation());

        private ICoreUserActionService CoreUserActionService => Resolve<ICoreUserActionService>();

        /// <summary>
        /// Obtained once from the factory rather than resolved each time. Its
        /// ExternalSafetyClientExists and IsFModeNeeded answers decide whether failsafe mode
        /// handling is suppressed for a CPU.
        /// </summary>
        private ISafetyClientService SafetyClientService => m_SafetyClientService ?? (m_SafetyClientService = FEngineDlcFactory.GetSafetyClientService());

        // Used for wipe in all cases, when an fcpu is removed. Even when the object doesn't exist anymore and only the object id is cached. (rollback, open project)
        private IFWipe FWipe => m_FWipe ?? (m_FWipe = Resolve<IFWipeFactory>().CreateFWipe());

        private ISafetySwUnitService SafetySwUnitService => Resolve<ISafetySwUnitService>();

        private ICompileTelemetry CompileTelemetry => Resolve<ICompileTelemetry>();

        /// <summary>
        /// Binds each service interface either to a named implementation or, for the factories, to
        /// a concrete type. Every Resolve in this class depends on these registrations, so
        /// OnPostAttach calls this before anything else.
        /// </summary>
        private void RegisterServices()
        {
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
            Register<IFailsafeLogService>(Dlcs.FailsafeLogService);
            Register<ISettingsService>(Dlcs.SettingsService);
            Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<IRevalidateFTagOnModuleInfoChanges>(Dlcs.RevalidateFTagOnModuleInfoChanges);
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IFailsafeLicenseService>(Dlcs.FailsafeLicenseService);
            Register<IFEngineDlcFactory, FEngineDlcFactory>();
            Register<IHwcnUpdateLogicFactory, HwcnUpdateLogicFactory>();
            Register<IFailsafeData>(Dlcs.Failsafe);
            Register<IFWipeFactory, FWipeFactory>();
            Register<ICoreUserActionService>(Dlcs.CoreUserActionService);
            Register<ISafetyClientService>(Dlcs.SafetyClientService);
            Register<ISafetySwUnitService>(Dlcs.SafetySwUnitService);
            Register<ICompileViewLogic>(Dlcs.CompileViewLogic);
            Register<ICompileTelemetry>("Siemens.Simatic.Safety.Telemetry.Dlc.SafetyTelemetry");
        }

        /// <summary>
        /// First hands the change to every callback registered for the attribute name, passing a
        /// null periphery and setting IsUndo from the event mode. Then, outside undo, it handles
        /// failsafe mode switches. Callbacks run in undo mode whatever callDuringUndo flag they
        /// registered with, so they must read IsUndo themselves. The sender is cast directly, so a
        /// sender that is not an ICoreObject throws InvalidCastException.
        /// </summary>
        void IFEngine.HandleCpuAttributeChanged(object sender, CpuAttributeChangedEventArgs eventData)
        {
            if(eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            var cpu = (ICoreObject)sender;

            IDictionary<AttributeChangedCallback, bool> cbList;
            if (s_AttributeChangedCallbacks.TryGetValue(eventData.AttributeName, out cbList))
            {
                var args = new AttributeChangedArgs
                {
                    AttributeName = eventData.AttributeName, 
                    AttributeNewValue = eventData.AttributeNewValue
                };
                
                args.AttributeOldValue = eventData.AttributeOldValue;
                args.IsUndo = eventData.Mode == "undo";

                // Iterates the live key collection; a callback that registers or unregisters for
                // the same attribute during this loop would make the enumerator throw
                // InvalidOperationException.
                foreach( var cb in cbList.Keys )
                {
                    cb.Invoke(cpu, null, args);
                }
            }

            // Undo events stop here; only the callbacks above see them, and activation is neither
            // enabled nor wiped.
            if (eventData.Mode == "undo")
            {
                return;
            }

            if (NeedToHandleCpuAttributeFailsafeSafetyModeChanged(cpu, eventData))
            {
                HandleCpuAttributeFailsafeSafetyModeChanged(cpu, eventData);
            }
        }

        /// <summary>
        /// True only for an existing CPU that is not being deleted and only for the failsafe mode
        /// attribute.
        /// </summary>
        private bool NeedToHandleCpuAttributeFailsafeSafetyModeChanged(ICoreObject cpu, CpuAttributeChangedEventArgs eventData)
        {
            if (cpu != null && !cpu.IsDeleting && eventData.AttributeName == FailsafeFunctionality)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing unless the hardware reports the CPU as failsafe capable. With an external
        /// safety client, activation needs a set new value and a client that needs F mode;
        /// deactivation needs an on-to-off change and a client that does not. Any other combination
        /// leaves the state as it is. Without such a client, a nonzero new value enables and
        /// anything else wipes. Example: old 1, new 0, client still needs F mode, so neither branch
        /// fires and nothing is wiped.
        /// </summary>
        private void HandleCpuAttributeFailsafeSafetyModeChanged(ICoreObject cpu, CpuAttributeChangedEventArgs eventData)
        {
            if (IsFCapabilityEnabled(cpu))
            {
                bool FailsafeActiveFromEventData = GetFailsafeSafetyModeFromObject(eventData.AttributeNewValue);
                bool WasFailsafeActiveInEventData = GetFailsafeSafetyModeFromObject(eventData.AttributeOldValue);

                if (SafetyClientService.ExternalSafetyClientExists(cpu))
                {
                    if (FailsafeActiveFromEventData && SafetyClientService.IsFModeNeeded(cpu))
                    {
                        EnableFActivation(cpu);

                        return;
                    }

                    if (WasFailsafeActiveInEventData && !FailsafeActiveFromEventData &&
                        !SafetyClientService.IsFModeNeeded(cpu))
                    {
                        DisableFActivation(cpu);

                        return;
                    }
                }
                else
                {
                    if (FailsafeActiveFromEventData)
                    {
                        EnableFActivation(cpu);
                        return;
                    }

                    DisableFActivation(cpu);
                }
            }
        }

        /// <summary>
        /// Accepts only boxed ushort, uint or ulong and treats any nonzero value as active. Null,
        /// int, bool or any other type yields false, so a boxed int 1 counts as inactive.
        /// </summary>
        private bool GetFailsafeSafetyModeFromObject(object data)
        {
            bool FailsafeActiveFromEventData = false;

            if (data != null)
            {
                var dataType = data.GetType();

                if (dataType == typeof(ushort))
                {
                    FailsafeActiveFromEventData = (ushort) data > 0;
                }
                else if (dataType == typeof(uint))
                {
                    FailsafeActiveFromEventData = (uint) data != 0;
                }
                else if (dataType == typeof(ulong))
                {
                    FailsafeActiveFromEventData = (ulong) data != 0;
                }
            }

            return FailsafeActiveFromEventData;
        }

        /// <summary>
        /// Reads the activation flag from the object-frame CPU model rather than from the hardware
        /// attribute; false when the CPU is null or cannot be wrapped.
        /// </summary>
        private bool IsFActivationEnabledInObjectFrame(ICoreObject cpu)
        {
            return cpu != null && FailsafeObjectFactory.TryCreate(cpu, out IUnspecificCpu unspecificCpu) &&
                   unspecificCpu.CpuInformation.IsFailsafeFunctionalityActive;
        }

        /// <summary>
        /// Only the exact value 1 counts as capable; the success code filled by the lookup is not
        /// evaluated, so the decision rests on the returned value alone.
        /// </summary>
        private bool IsFCapabilityEnabled(ICoreObject cpu)
        {
            var success = new SuccessCode();
            var isFailsafeCapable = HwcnInfo.GetCpuInt32Attribute("FailsafeCapable", cpu, ref success);

            return isFailsafeCapable == 1;
        }

        /// <summary>
        /// Initialize the F-CPU - TIA Failsafe profile
        /// </summary>
        /// <param name="cpu">The F-CPU</param>
        private void EnableFActivation(ICoreObject cpu)
        {
            // Marks existing F-blocks dirty before the environment is set up, so their compile
            // state no longer reflects the previous configuration.
            if (FailsafeObjectFactory.TryCreate(cpu, out IUnspecificCpu unspecificCpu))
            {
                ResetCompileStateForFBlocks(unspecificCpu);
            }
            // Returns at once inside when the CPU already has failsafe info, so repeated
            // activation does not rebuild the environment.
            InitializeSafetyEnvironmentForFailsafePlc(cpu, false);
            if (TryCreateFCpu(cpu, out IFCpu fCpu))
            {
                // The periphery update uses PeripheryUpdateType.None and the shared hardware
                // feedback; it and the log entry happen only when the CPU wraps as a valid F-CPU.
                PeripheryBl.Update(fCpu, HardwareFeedback, PeripheryUpdateType.None);
                LogFActivationChanges(cpu, "EnableFActivation");
            }
        }

        /// <summary>
        /// Disables the failsafe mode within the engineering.
        /// </summary>
        /// <param name="cpu">The F-CPU</param>
        private void DisableFActivation(ICoreObject cpu)
        {
            // Wipes the CPU's failsafe data first and then clears the compile view's message list
            // and summary text, so no failsafe feedback from before stays in view.
            FWipe.WipeCpu(cpu);
            LogFActivationChanges(cpu, "DisableFActivation");
            // The compile view may have no feedback context; in that case neither the messages nor
            // the summary are touched.
            var compileViewLogic = Resolve<ICompileViewLogic>();
            if (compileViewLogic.FeedbackContext != null)
            {
                compileViewLogic.FeedbackContext.ActiveMessageList.Clear();
                compileViewLogic.SummaryText = new MultiLanguageString(string.Empty);
            }
        }

        /// <summary>
        /// Idempotent: existing failsafe info means the environment is already set up, and the
        /// method returns unchanged. Otherwise the order is software unit setup (not on upload),
        /// model environment setup, then initialization of the wrapped F-CPU, load type
        /// registration for plus CPUs, default block ranges, and the default safety program only
        /// when the setting asks for it and this is not an upload. If the CPU does not wrap as a
        /// valid F-CPU after setup, only the setup steps have run.
        /// </summary>
        private void InitializeSafetyEnvironmentForFailsafePlc(ICoreObject cpu, bool isUpload)
        {
            var failsafeInfoCore = GetFailsafeInfoCore(cpu);

            if (failsafeInfoCore != null)
            {
                return;
            }

            // Upload skips creating the safety software unit here and, further down, generating
            // the default program.
            if (!isUpload)
            {
                SetupSafetySwUnitEnviroment(cpu);
            }

            FCpuModelEnvironment.Setup(cpu);

            if (TryCreateFCpu(cpu, out IFCpu fCpu))
            {
                FCpuModelEnvironment.Initialize(fCpu);

                if (fCpu.TypeInformation.IsPlus)
                {
                    RegisterAllFalsafeLoadTypes(fCpu);
                }

                SetDefaultBlockRanges(fCpu);

                if (GetFailsafeSettingsDefaultFProgramFlag() && !isUpload)
                {
                    GenerateDefaultSafetyProgram(fCpu);
                }
            }
        }

        /// <summary>
        /// Acts only on CPUs where the software-unit option applies. An existing hosting unit makes
        /// it throw InvalidOperationException, which is not a FailsafeUserException and so passes
        /// the catch in HandleCpuAdded.
        /// </summary>
        private void SetupSafetySwUnitEnviroment(ICoreObject cpu)
        {
            if (SafetySwUnitService.ManageSafetyInSwUnitsOptionIsApplicable(cpu))
            {
                if (SafetySwUnitService.GetSafetyHostingUnits(cpu).Any())
                {
                    throw new InvalidOperationException(
                        "Error while setting up Safety Software Unit enviroment - safety software units already exist!");
                }

                SafetySwUnitService.CreateSafetyHostingUnit(cpu);
            }
        }

        /// <summary>
        /// Runs the load type registration user action immediately through Do; it is called only
        /// for plus CPUs.
        /// </summary>
        private void RegisterAllFalsafeLoadTypes(IFCpu fCpu)
        {
            CoreUserActionService.CreateRegisterSafetyLoadTypeUserAction(fCpu).Do();
        }

        /// <summary>
        /// Skips logging when the CPU object is no longer valid, which keeps the disable path from
        /// logging against a wiped CPU.
        /// </summary>
        private void LogFActivationChanges(ICoreObject cpu, string message)
        {
            if (cpu.IsValid)
            {
                Resolve<IFailsafeLogService>().Get(cpu).Log(message, Category.Info);
            }
        }

        /// <summary>
        /// Defaults to false when the settings service is missing or the key does not exist, so the
        /// default program is generated only when the setting is explicitly true.
        /// </summary>
        private bool GetFailsafeSettingsDefaultFProgramFlag()
        {
            var createDefaultFProgram = false;

            if (SettingsService != null && SettingsService.SettingExists("FailsafeSettings/General/DefaultFProgram"))
            {
                createDefaultFProgram = SettingsService.GetValue<bool>("FailsafeSettings/General/DefaultFProgram");
            }

            return createDefaultFProgram;
        }

        /// <summary>
        /// Creates the runtime group before the default blocks, and does either only when the
        /// default program component reports something to generate.
        /// </summary>
        private void GenerateDefaultSafetyProgram(IFCpu fCpu)
        {
            if (CpuDefaultSafetyProgram.HasDefaultFProgramToGenerate(fCpu))
            {
                CpuDefaultSafetyProgram.CreateDefaultRuntimegroup(fCpu);
                CpuDefaultSafetyProgram.CreateDefaultBlocks(fCpu);
            }
        }

        /// <summary>
        /// Reset the compile state of all F-blocks 
        /// </summary>
        /// <param name="unspecificCpu">F-CPU</param>
        private void ResetCompileStateForFBlocks(IUnspecificCpu unspecificCpu)
        {
            // Every failsafe block in the program block folder is set to Dirty, whatever its
            // current state.
            foreach (var block in unspecificCpu.ProgamBlockFolder.FailsafeBlocks)
            {
                block.CompileState = ChangeState.Dirty;
            }
        }

        /// <summary>
        /// Ignores CPUs without failsafe activation in the object frame, and CPUs whose external
        /// safety client does not need F mode. A FailsafeUserException thrown by the setup is
        /// swallowed; FCpuCreated is then not raised and no telemetry is sent. Other exceptions
        /// reach the caller.
        /// </summary>
        void IFEngine.HandleCpuAdded(object sender, EventArgs eventData)
        {
            var cpu = (ICoreObject) sender;

            if (!IsFActivationEnabledInObjectFrame(cpu) ||
                (SafetyClientService.ExternalSafetyClientExists(cpu) && !SafetyClientService.IsFModeNeeded(cpu)))
            {
                return;
            }

            try
            {
                InitializeSafetyEnvironmentForFailsafePlc(cpu, false);
                // Raised only after the setup has completed, so subscribers find the failsafe
                // environment in place.
                FCpuCreated?.Invoke(sender, new Automation.ObjectFrame.Events.CoreObjectEventArgs(cpu));
                TelemetryLoggingOfFailsafeInSoftwareUnitsEnvironment(cpu, "Added a new CPU");
            }
            catch (FailsafeUserException)
            {
            }
        }

        private IHwcnInfo HwcnInfo => Resolve<IHwcnInfo>();

        private IBlockService BlockService => Resolve<IBlockService>();

        private ISettingsService SettingsService => Resolve<ISettingsService>();

        /// <summary>
        /// Recalculates the default block ranges through a user action that runs immediately.
        /// </summary>
        private void SetDefaultBlockRanges(IFCpu fCpu)
        {
            CoreUserActionService.CreateCalculateDefaultBlockRangesUserAction(fCpu).Do();
        }

        /// <summary>
        /// Works on the new CPU only. Classic CPUs get their default block ranges recalculated and
        /// other CPUs lose their serial numbers. Then settings the new CPU does not support are
        /// switched off and the F-modules are realigned. Modules whose addresses differ from the
        /// diverse address calculation get address-change handling, and modules missing from it are
        /// removed. Nothing happens if the new CPU does not wrap as a valid F-CPU.
        /// </summary>
        void IFEngine.HandleCpuExchanged(object sender, CpuExchangedEventArgs eventData)
        {
            if(eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            if (TryCreateFCpu(eventData.CpuNew, out var fCpu))
            {
                if (fCpu.TypeInformation.IsClassic)
                {
                    CoreUserActionService.CreateCalculateDefaultBlockRangesUserAction(fCpu).Do();
                }
                else
                {
                    ResetSerialNumber(fCpu);
                }
                
                DisableConsistentUploadIfUnsupported(fCpu);
                DisableVariableCommunicationEnabledIfUnsupported(fCpu);

                // Computed once and shared by the address update and the orphan removal, so both
                // steps see the same module set.
                var diverseModuleBitAddresses = fCpu.DetermineDiverseModuleBitAddresses();
                UpdateStartAdressesForAllFModules(diverseModuleBitAddresses, fCpu);
                RemoveOrphandModules(diverseModuleBitAddresses, fCpu);
                TelemetryLoggingOfFailsafeInSoftwareUnitsEnvironment(eventData.CpuNew, "Exchanged a CPU");
            }
        }

        /// <summary>
        /// Sends telemetry only for a valid F-CPU; the firmware version is sent as an empty string
        /// when the type information has none.
        /// </summary>
        private void TelemetryLoggingOfFailsafeInSoftwareUnitsEnvironment(ICoreObject cpu, string message)
        {
            if (TryCreateFCpu(cpu, out var fCpu))
            {
                CompileTelemetry.ManagementOfFailsafeInSoftwareUnitsEnvironment(
                    new FailsafeSoftwareUnitsInformation(
                        fCpu.OrderNumber,
                        fCpu.TargetFamily,
                        SafetySwUnitService.ManageSafetyInSwUnitsOptionIsApplicable(fCpu.ExtractEncapsulatedCoreObject()),
                        fCpu.TypeInformation.HasFirmwareVersion ? fCpu.TypeInformation.FirmwareVersion.ToString() : string.Empty),
                    message);
            }
        }

        /// <summary>
        /// A module counts as moved when either its input or its output start address differs from
        /// its stored base address. Input address handling is always triggered, output address
        /// handling only on plus CPUs. Example: stored 100/200, calculated 100/210, so the module
        /// differs; InputBaseAddress is handled, and OutputBaseAddress too on a plus CPU.
        /// </summary>
        private void UpdateStartAdressesForAllFModules(IDiverseModuleBitAddresses diverseModules, IFCpu fCpu)
        {
            foreach (var diverseModule in diverseModules)
            {
                if (diverseModule.InputStartAddress != diverseModule.NonDiverseFModule.ModuleInformation.InputBaseAddress
                    || diverseModule.OutputStartAddress !=
                    diverseModule.NonDiverseFModule.ModuleInformation.OutputBaseAddress)
                {
                    PeripheryBl.HandlePeripheryAttributeChanged(
                        fCpu.ExtractEncapsulatedCoreObject(),
                        diverseModule.NonDiverseFModule.ExtractEncapsulatedCoreObject(),
                        "InputBaseAddress");
                    if (fCpu.TypeInformation.IsPlus)
                    {
                        PeripheryBl.HandlePeripheryAttributeChanged(
                            fCpu.ExtractEncapsulatedCoreObject(),
                            diverseModule.NonDiverseFModule.ExtractEncapsulatedCoreObject(),
                            "OutputBaseAddress");
                    }
                }
            }
        }

        /// <summary>
        /// Every F-module of the CPU without an entry in the diverse address set is handled as
        /// removed. Except compares the module wrappers with their default equality and yields each
        /// remaining module once.
        /// </summary>
        private void RemoveOrphandModules(IDiverseModuleBitAddresses diverseModuleBitAddresses, IFCpu fCpu)
        {
            foreach (var additionalFmodule in fCpu.FModules.Except(diverseModuleBitAddresses.Select(t => t.NonDiverseFModule)))
            {
                HandlePeripheryRemoved(fCpu.ExtractEncapsulatedCoreObject(), additionalFmodule.ExtractEncapsulatedCoreObject());
            }
        }

        /// <summary>
        /// A null sender is ignored; otherwise the CPU's failsafe data is wiped without checking
        /// failsafe activation first.
        /// </summary>
        void IFEngine.HandleCpuRemoved(object sender, EventArgs eventData)
        {
            var cpu = (ICoreObject) sender;
            if (cpu == null)
            {
                return;
            }

            FWipe.WipeCpu(cpu);
        }

        /// <summary>
        /// Handles only CPUs the classifier puts in the failsafe domain, and raises
        /// ModuleChangedEvent after the periphery logic has run. The periphery is cast with as, so
        /// a non-core object reaches the periphery logic as null.
        /// </summary>
        void IFEngine.HandlePeripheryAdded(object cpuAsCoreObject, PeripheryEventArgs eventData)
        {
            if(eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            var cpu = (ICoreObject) cpuAsCoreObject;

            var periphery = eventData.Periphery as ICoreObject;

            if (Classifier.IsInDomain(cpu) == ClassifierResult.Yes)
            {
                PeripheryBl.HandlePeripheryAdded(cpu, periphery);
                OnModuleChanged();
            }
        }

        /// <summary>
        /// Callbacks registered for the attribute run for both normal and undo changes, but the
        /// periphery logic runs only for changes outside undo. CPUs outside the failsafe domain get
        /// neither.
        /// </summary>
        void IFEngine.HandlePeripheryAttributeChanged(object cpuAsCoreObject, PeripheryAttributeChangedEventArgs eventData)
        {
            if(eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            var cpu = (ICoreObject) cpuAsCoreObject;

            if (Classifier.IsInDomain(cpu) == ClassifierResult.Yes)
            {
                var periphery = (ICoreObject) eventData.Periphery;

                DoAttributeChangedCallbacks(eventData, cpu, periphery);

                if (eventData.Mode != "undo")
                {
                    PeripheryBl.HandlePeripheryAttributeChanged(cpu, periphery, eventData.AttributeName);
                }
            }
        }

        /// <summary>
        /// Has no classifier domain check, unlike add and attribute change. Callbacks receive the
        /// old periphery with the old and new periphery ids, while the periphery logic works on the
        /// new periphery.
        /// </summary>
        void IFEngine.HandlePeripheryExchanged(object cpuAsCoreObject, PeripheryExchangedEventArgs eventData)
        {
            if(eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            var cpu = (ICoreObject) cpuAsCoreObject;

            DoAttributeChangedCallbacks(eventData, cpu);

            var periphery = (ICoreObject) eventData.PeripheryNew;
            PeripheryBl.HandlePeripheryExchange(cpu, periphery);
            OnModuleChanged();
        }

        /// <summary>
        /// Copies name and values from the event and forwards them with the undo flag derived from
        /// the mode string.
        /// </summary>
        private void DoAttributeChangedCallbacks(PeripheryAttributeChangedEventArgs eventData, ICoreObject cpu, ICoreObject periphery)
        {
            var attributeChangedArgs = new AttributeChangedArgs
                {AttributeName = eventData.AttributeName, 
                AttributeNewValue = eventData.AttributeNewValue, 
                AttributeOldValue = eventData.AttributeOldValue};
            var isUndo = eventData.Mode == "undo";
            DoAttributeChangedCallbacks(cpu, periphery, eventData.AttributeName, isUndo, attributeChangedArgs);
        }

        /// <summary>
        /// Publishes an exchange as a pseudo attribute with a fixed name, so callbacks subscribe to
        /// exchanges by registering that name. The values are the periphery ids rather than
        /// attribute values, and IsUndo is always false. The literal in the args and
        /// periphExchanged must stay identical, or subscribers would see a name different from the
        /// one used for lookup.
        /// </summary>
        private void DoAttributeChangedCallbacks(PeripheryExchangedEventArgs eventData, ICoreObject cpu)
        {
            var attributeChangedArgs = new AttributeChangedArgs
            {
                AttributeName = "PeripheryExchanged-1534AB53-BF87-4289-8925-F1C742A9DCB8",
                AttributeNewValue = eventData.PeripheryNew.Id,
                AttributeOldValue = eventData.PeripheryOld.Id
            };
            const string periphExchanged = "PeripheryExchanged-1534AB53-BF87-4289-8925-F1C742A9DCB8";
            const bool isUndo = false;
            DoAttributeChangedCallbacks(cpu, eventData.PeripheryOld, periphExchanged, isUndo, attributeChangedArgs);
        }

        /// <summary>
        /// Looks up callbacks by exact attribute name. IsUndo is written onto the args before any
        /// callback runs, and every callback receives that same args instance.
        /// </summary>
        private void DoAttributeChangedCallbacks(ICoreObject cpu, ICoreObject periphery, string attributeName, bool isUndo, AttributeChangedArgs changedArgs)
        {
            IDictionary<AttributeChangedCallback, bool> cbList;
            if (s_AttributeChangedCallbacks.TryGetValue(attributeName, out cbList))
            {
                changedArgs.IsUndo = isUndo;

                foreach (var cb in cbList.Keys)
                {
                    cb.Invoke(cpu, periphery, changedArgs);
                }
            }
        }

        /// <summary>
        /// Moves are accepted without any failsafe handling.
        /// </summary>
        void IFEngine.HandlePeripheryMoved(object cpuAsCoreObject, PeripheryEventArgs eventData)
        {}

        /// <summary>
        /// The periphery is cast directly, so a non-core object throws InvalidCastException; no
        /// domain check is made before removal.
        /// </summary>
        void IFEngine.HandlePeripheryRemoved(object cpuAsCoreObject, PeripheryEventArgs eventData)
        {
            if (eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            var cpu = (ICoreObject)cpuAsCoreObject;
            var periphery = (ICoreObject)eventData.Periphery;
            HandlePeripheryRemoved(cpu, periphery);
        }

        /// <summary>
        /// Shared by the removal event and by orphan removal after a CPU exchange, so both paths
        /// raise ModuleChangedEvent.
        /// </summary>
        private void HandlePeripheryRemoved(ICoreObject cpu, ICoreObject periphery)
        {
            PeripheryBl.HandlePeripheryRemoved(cpu, periphery);
            OnModuleChanged();
        }

        /// <summary>
        /// For every failsafe periphery, creates a new module info. If a driver DB whose header
        /// encodes the periphery start address exists, it links that DB and copies its number.
        /// Example: a periphery with start address 26 matches a block whose header name is FDRI1A,
        /// because the suffix is parsed as hexadecimal and 0x1A is 26.
        /// </summary>
        private void GenerateModuleInfosAfterMigration(ICoreObject cpu)
        {
            var failsafePeripheries = HwcnInfo.GetAllFPeripheries(cpu);
            if (failsafePeripheries.Count == 0)
            {
                return;
            }

            foreach (var periphery in failsafePeripheries)
            {
                var success = new SuccessCode();
                var baseAddress = HwcnInfo.GetPeripheryInt32Attribute("StartAddress", cpu, periphery, ref success);
                var idb = GetIdbByAddress(cpu, baseAddress);

                var moduleInfo = CreateModuleInfo(cpu, periphery);

                // Without a valid matching DB the module info is kept, but it has no DB link and
                // no DB number.
                if (idb != null && idb.IsValid)
                {
                    moduleInfo.IDBNr = idb.BlockNumber;
                    moduleInfo.CoreObject.AddLink(FModuleInfo.FModuleInfoToCoverInstanceDataBlock, idb.ExtractEncapsulatedCoreObject());
                }
            }
        }

        /// <summary>
        /// Upload mode only initializes the failsafe environment, without software units or the
        /// default program, and is skipped when an external safety client does not need F mode. All
        /// other modes go through the mode map. A FailsafeUserException is swallowed in both paths.
        /// </summary>
        void IFEngine.HandleHwcnUpdate(object cpuObject, CpuUpdateEventArgs eventData)
        {
            if(eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            try
            {
                if (eventData.Mode == "upload")
                {
                    var cpu = (ICoreObject) cpuObject;

                    if (SafetyClientService.ExternalSafetyClientExists(cpu) &&
                        !SafetyClientService.IsFModeNeeded(cpu))
                    {
                        return;
                    }

                    InitializeSafetyEnvironmentForFailsafePlc(cpu, true);
                }
                else
                {
                    HandleHwcnUpdateInternal(cpuObject, eventData);
                }
            }
            catch (FailsafeUserException)
            {
            }
        }

        /// <summary>
        /// Passes the original sender and arguments on to AnyChangeableControllerTargetInitialized
        /// subscribers and does nothing else.
        /// </summary>
        void IFEngine.HandleAnyChangeableControllerTargetInitialized(object sender, Automation.ObjectFrame.Events.CoreObjectEventArgs eventArgs)
        {
            AnyChangeableControllerTargetInitialized?.Invoke(sender, eventArgs);
        }

        /// <inheritdoc />
        public event EventHandler<Automation.ObjectFrame.Events.CoreObjectEventArgs> FCpuCreated;
        /// <inheritdoc />
        public event EventHandler<Automation.ObjectFrame.Events.CoreObjectEventArgs> AnyChangeableControllerTargetInitialized;

        /// <summary>
        /// create software feedback error messages depended on incompatible versions between hw and sw
        /// </summary>
        /// <param name="fCpu">fCpu</param>
        /// <param name="tiaFeedback">ITiaFeedback</param>
        private void CreateSoftwareFeedback(IFCpu fCpu, ITiaFeedback tiaFeedback)
        {
            // Checks every module against the safety system version in the F-program settings, and
            // sends each failed check as its own entry at once, so one module can produce up to
            // three warnings.
            var softwareVersion = fCpu.FProgramSettings.SafetySystemVersion;

            var cpuSection = FeedbackEntryFactory.CreateCpuSection(
                FeedbackType.CompileHardware,
                fCpu);

            foreach (var module in fCpu.FModules)
            {
                // Each F-module must provide the cover driver concept module, because its result
                // is used without a null check.
                var coverModule = module.GetDriverConceptModule<ICoverModule>();

                if (!coverModule.IsSupportedBySafetySystemVersion(softwareVersion))
                {
                    var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(cpuSection,
                        MessageClass.Warning,
                        FeedbackMessage.CpuSaeNotCompatibleWithModuleMessage,
                        fCpu,
                        FeedbackEditorDefinitionFactory.CreateSAEDefinition(fCpu, FailsafeLeaf.SafetySystemVersion),
                        softwareVersion, 
                        module.HwcnName);

                    tiaFeedback.Send(new List<IFeedbackEntry> {feedbackEntry}.ToArray());
                }

                if (!coverModule.IsChannelStructureSupported(softwareVersion))
                {
                    IFeedbackEntry feedback;

                    // Versions listed as unsupported for dynamic drivers reuse
                    // CpuSaeNotCompatibleWithModuleMessage with the version as parameter. Other
                    // versions report a driver incompatibility with only the module name.
                    if (CoverConstants.UnsupportedDynamicXpDriverSafetySystemVersions.Contains(softwareVersion))
                    {
                        feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                            cpuSection,
                            MessageClass.Warning,
                            FeedbackMessage.CpuSaeNotCompatibleWithModuleMessage,
                            module,
                            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(module,
                                Resolve<ISafetyClientService>(), FeedbackMessage.CpuSaeNotCompatibleWithModuleMessage),
                             softwareVersion,
                            module.HwcnName);
                    }
                    else
                    {
                        feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                            cpuSection,
                            MessageClass.Warning,
                            FeedbackMessage.CpuSystemSoftwareNotCompatibleWithDriverMessage,
                            module,
                            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(module,
                                Resolve<ISafetyClientService>(), FeedbackMessage.CpuSystemSoftwareNotCompatibleWithDriverMessage),
                            module.HwcnName);
                    }


                    tiaFeedback.Send(new List<IFeedbackEntry> { feedback }.ToArray());
                }

                // Flags modules whose hardware object the hardware configuration does not report
                // as valid.
                if (!IsValidFModule(module))
                {
                    var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                        cpuSection,
                        MessageClass.Warning,
                        FeedbackMessage.FBlockWithHWObjectNotFoundMessage,
                        module,
                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(module,
                            Resolve<ISafetyClientService>(), FeedbackMessage.FBlockWithHWObjectNotFoundMessage),
                        module.HwcnName);

                    tiaFeedback.Send(new List<IFeedbackEntry> { feedback }.ToArray());
                }
            }
        }

        private bool IsValidFModule(IFModule fModule)
        {
            return HwcnInfo.IsValidModule(fModule.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// Checks run in order: an unknown mode returns, a non-core object returns, and migration
        /// regenerates module infos without needing an F-CPU wrapper. Every other mode needs a
        /// valid F-CPU. A hardware compile on a plus CPU clears the serial numbers first. The
        /// mode-specific logic then runs with the shared model environment, a new default block
        /// range object, the hardware feedback and the periphery logic.
        /// </summary>
        private void HandleHwcnUpdateInternal(object cpuObject, CpuUpdateEventArgs eventData)
        {
            if (!m_HwcnUpdateModeMap.TryGetValue(eventData.Mode, out HwcnUpdateMode hwcnUpdateMode))
            {
                // In this case the mode is not relevant to the failsafe engine.
                return;
            }

            var coreObject = cpuObject as ICoreObject;
            if (coreObject == null)
            {
                return;
            }

            if (hwcnUpdateMode == HwcnUpdateMode.Migration)
            {
                GenerateModuleInfosAfterMigration(coreObject);
                return;
            }

            if (!TryCreateFCpu(cpuObject, out IFCpu fCpu))
            {
                return;
            }

            if (hwcnUpdateMode == HwcnUpdateMode.HardwareCompile && fCpu.TypeInformation.IsPlus)
            {
                ResetSerialNumber(fCpu);
            }

            var hwcnUpdateLogicContext = HwcnUpdateLogicContextDto.Create(FCpuModelEnvironment,
                Resolve<IFEngineDlcFactory>().CreateDefaultBlockRanges(), HardwareFeedback, PeripheryBl);

            Resolve<IHwcnUpdateLogicFactory>().CreateLogicFor(hwcnUpdateMode, hwcnUpdateLogicContext).HandleUpdate(fCpu);
        }

        /// <summary>
        /// Replaces the serial numbers with a list holding one empty entry, not with an empty list.
        /// </summary>
        private void ResetSerialNumber(IFCpu fCpu)
        {
            fCpu.FProgramSettings.SerialNumbers = new List<string> { string.Empty };
        }

        /// <summary>
        /// Succeeds only for a core object that the factory can wrap and whose wrapper reports
        /// IsValid; fCpu is null on every failure path.
        /// </summary>
        private bool TryCreateFCpu(object cpuObject, out IFCpu fCpu)
        {
            var coreObject = cpuObject as ICoreObject;

            if (coreObject != null && FailsafeObjectFactory.TryCreate(coreObject, out fCpu) && fCpu.IsValid)
            {
                return true;
            }

            fCpu = null;
            return false;
        }

        /// <summary>
        /// A block is a driver DB when its header name starts with the ordinal, case-sensitive
        /// prefix FDRI, or failing that its header family does. Example: name FDRI1A matches,
        /// fdri1A does not, and name X with family FDRI matches through the family.
        /// </summary>
        private bool IsDriverIdb(IBlock block)
        {
            var isDriverIdb = false;
            // priority to the header name, because family is user writable.
            var headerName = block.Header.HeaderName;
            if (headerName.Length >= "FDRI".Length &&
                headerName.Substring(0, "FDRI".Length).Equals("FDRI"))
            {
                isDriverIdb = true;
            }
            if (!isDriverIdb)
            {
                var headerFamily = block.Header.Family;
                if (headerFamily.Length >= "FDRI".Length &&
                    headerFamily.Substring(0, "FDRI".Length).Equals("FDRI"))
                {
                    isDriverIdb = true;
                }
            }

            return isDriverIdb;
        }

        /// <summary>
        /// Returns whether the block is a driver DB by the same prefix rule, and separately yields
        /// the address parsed as hexadecimal from the text after FDRI. The address stays -1 when
        /// that suffix is empty, not hexadecimal or too large for int. A matching header name wins
        /// even when its suffix is unusable; the family is then not tried. Example: family FDRI100
        /// yields 256.
        /// </summary>
        private bool GetDriverIdbAddress(IOfflineBlockBase block, out int address)
        {
            var isDriverIdb = false;
            // priority to the header name, because family is user writable.
            var addressStr = string.Empty;
            address = -1;
            var headerName = block.HeaderName.ToString();
            if (headerName.Length >= "FDRI".Length &&
                headerName.Substring(0, "FDRI".Length).Equals("FDRI"))
            {
                isDriverIdb = true;
                addressStr = headerName.Substring("FDRI".Length);
            }
            if (!isDriverIdb)
            {
                var headerFamily = block.HeaderFamily;
                if (headerFamily.Length >= "FDRI".Length &&
                    headerFamily.Substring(0, "FDRI".Length).Equals("FDRI"))
                {
                    isDriverIdb = true;
                    addressStr = headerFamily.Substring("FDRI".Length);
                }
            }

            if (isDriverIdb && !string.IsNullOrEmpty(addressStr))
            {
                try
                {
                    address = int.Parse(addressStr, NumberStyles.HexNumber);
                }
                catch (FormatException)
                {
                    address = -1;
                }
                catch (OverflowException)
                {
                    address = -1;
                }
            }

            return isDriverIdb;
        }

        /// <summary>
        /// Reports no version; the feature members below likewise answer negatively for every name.
        /// </summary>
        string IFEngineInfo.GetVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the live dictionary, so callers see later registrations and unregistrations.
        /// </summary>
        IDictionary<string, object> IFEngineInfo.GetUsedAttributeNames()
        {
            return m_UsedAttributes;
        }

        /// <summary>
        /// No feature name is reported as supported.
        /// </summary>
        bool IFEngineInfo.IsFeatureSupported(string featureName)
        {
            return false;
        }

        /// <summary>
        /// Sets success to 0 and returns a default value for every feature name, like the Int32,
        /// string and object variants below.
        /// </summary>
        bool IFEngineInfo.GetBooleanFeature(string featureName, ICoreObject cpu, ref SuccessCode success)
        {
            success = 0;
            return false;
        }

        int IFEngineInfo.GetInt32Feature(string featureName, ICoreObject cpu, ref SuccessCode success)
        {
            success = 0;
            return 0;
        }

        string IFEngineInfo.GetStringFeature(string featureName, ICoreObject cpu, ref SuccessCode success)
        {
            success = 0;
            return string.Empty;
        }

        object IFEngineInfo.GetFeature(string featureName, ICoreObject cpu, ref SuccessCode success)
        {
            success = 0;
            return null;
        }

        /// <summary>
        /// Returns null for every feature name, matching the absence of supported features.
        /// </summary>
        Type IFEngineInfo.GetFeatureType(string featureName)
        {
            return null;
        }

        IList<string> IFEngineInfo.GetFeatureNames()
        {
            return m_FailsafeFeatures;
        }

        /// <summary>
        /// The CPU argument is not used; the number comes from the periphery alone.
        /// </summary>
        int IFEngineInfo.GetIdbNumber(ICoreObject cpu, ICoreObject periphery)
        {
            return PeripheryInformation.GetIdbNumber(periphery);
        }

        /// <summary>
        /// Returns ErrorDocumentNotFound when the periphery has no module info or no DB. The number
        /// must lie in the CPU's failsafe number area, or in 0 to 64000 when the PLC does not wrap
        /// as a valid F-CPU. A number different from the current one is applied only when the block
        /// service returns it as the next free one. Example: current 300, requested 305 and in
        /// range, service returns 306, so ErrorNumberOccupied and nothing changes.
        /// </summary>
        IDbErrorStatus IFEngineInfo.SetIdbNumber(ICoreObject plc, ICoreObject periphery, int idbNumber)
        {
            IDbErrorStatus ret;
            // Getting the ModuleInfo
            var modInfo = GetModuleInfo(plc, periphery);
            if (modInfo == null)
            {
                return IDbErrorStatus.ErrorDocumentNotFound;
            }

            if (!modInfo.HasIdb)
            {
                return IDbErrorStatus.ErrorDocumentNotFound;
            }

            var idbFrom = 0;
            var idbTo = 64000;

            if (TryCreateFCpu(plc, out var fCpu))
            {
                FailsafeData.GetFailsafeNumberArea(fCpu, out idbFrom, out idbTo, out var f_RcvMin, out var f_RcvMax, out var f_SndMin, out var f_SndMax);
            }
            if (idbNumber >= idbFrom && idbNumber <= idbTo)

            {
                // the range is valid, any persistence update test should be done on caller side.
                ret = IDbErrorStatus.Ok;
            }
            else
            {
                return IDbErrorStatus.ErrorInvalidRange;
            }

            if (modInfo.Idb.BlockNumber != idbNumber)
            {
                // Asks for the next free DB number from the requested one upward; getting exactly
                // the requested number back means it is free, and -1 maps to ErrorInvalidRange.
                var newIdbNumber = BlockService.GetNextFreeBlockNumber(plc, BlockClass.DataBlock, idbNumber);
                if (newIdbNumber != idbNumber)
                {
                    ret = newIdbNumber == -1 ? IDbErrorStatus.ErrorInvalidRange : IDbErrorStatus.ErrorNumberOccupied;
                    return ret;
                }

                // set the new idb
                modInfo.Idb.BlockNumber = idbNumber;
                modInfo.IDBNr = idbNumber;
            }

            return ret;
        }

        /// <summary>
        /// Defaults to 0 to 32000 unless the PLC wraps as a valid F-CPU, in which case the failsafe
        /// number area replaces both bounds.
        /// </summary>
        void IFEngineInfo.GetIdbNumberRange(ICoreObject plc, out int idbFrom, out int idbTo)
        {
            idbFrom = 0;
            idbTo = 32000;

            if (TryCreateFCpu(plc, out var fCpu))
            {
                FailsafeData.GetFailsafeNumberArea(fCpu, out idbFrom, out idbTo, out var f_RcvMin, out var f_RcvMax, out var f_SndMin, out var f_SndMax);
            }
        }

        /// <summary>
        /// The PLC argument is not used; the answer depends on the periphery alone.
        /// </summary>
        bool IFEngineInfo.IsManualIdbNumberMode(ICoreObject plc, ICoreObject periphery)
        {
            return PeripheryInformation.IsManualIdbNumberMode(periphery);
        }

        string IFEngineInfo.GetIdbName(ICoreObject plc, ICoreObject periphery)
        {
            return PeripheryInformation.GetIdbName(periphery);
        }
        /// <summary>
        /// AutomaticNumber equal to manual means the stored mode is the opposite of the requested
        /// one, so only then is it flipped. A missing module info is ignored without error.
        /// </summary>
        void IFEngineInfo.SetManualIdbNumberMode(ICoreObject plc, ICoreObject periphery, bool manual)
        {
            // Getting the ModuleInfo
            var modInfo = GetModuleInfo(plc, periphery);

            // process the new number/mode
            if (modInfo != null && modInfo.AutomaticNumber == manual)
            {
                // Yes as we have a new mode
                modInfo.AutomaticNumber = !manual;
            }
        }

        /// <summary>
        /// Get the footer of Failsafe
        /// </summary>
        /// <param name="plc">plc</param>
        /// <param name="footer">footer</param>
        /// <returns>Success of get Failsafe footer</returns>
        bool IFEngineInfo.GetFailsafeFooter(ICoreObject plc, out string footer)
        {
            // Gives the same fixed text and true for every PLC.
            footer = "Failsafe Footer";
            return true;
        }

        /// <summary>
        /// Created once from the object factory and the shared periphery logic, then reused.
        /// </summary>
        IPeripheryAddressInfoManager IProvidePeripheryAddressInfoManager.PeripheryAddressInfoManager
        {
            get
            {
                if (m_PeripheryAddressInfoManager == null)
                {
                    m_PeripheryAddressInfoManager = new PeripheryAddressInfoManager(FailsafeObjectFactory, PeripheryBl);
                }
                return m_PeripheryAddressInfoManager;
            }
        }

        /// <inheritdoc/>
        public event ModuleChangedEventHandler ModuleChangedEvent;

        #region implementation IFailsafeAttributeChangedProvider
        /// <summary>
        /// Marks the attribute as used: 1 when this registration wants undo calls, raising an
        /// existing 0 to 1 but never lowering it. The callback is then added to the static
        /// per-attribute dictionary unless the same delegate is already there; a duplicate keeps
        /// its first undo flag. Example: register A for Name with false, then B with true, so the
        /// used value becomes 1 and the dictionary holds A:false and B:true.
        /// </summary>
        void IFailsafeAttributeChangedProvider.RegisterAttributeChangedCallback(AttributeChangedCallback cb, string attributeName, bool callDuringUndo)
        {
            if (!m_UsedAttributes.ContainsKey(attributeName))
            {
                m_UsedAttributes.Add(attributeName, callDuringUndo ? 1 : 0);
            }
            else if (callDuringUndo)
            {
                m_UsedAttributes.TryGetValue(attributeName, out var value);
                if ((int)value == 0)
                {
                    m_UsedAttributes[attributeName] = 1;
                }
            }

            // The callback dictionary is static while m_UsedAttributes belongs to this instance,
            // so callbacks registered here are dispatched by every instance of this class.
            if (s_AttributeChangedCallbacks.TryGetValue(attributeName, out var cbList))
            {
                if (!cbList.ContainsKey(cb))
                {
                    cbList.Add(cb, callDuringUndo);
                }
            }
            else
            {
                cbList = new Dictionary<AttributeChangedCallback, bool> {{ cb, callDuringUndo }};
                s_AttributeChangedCallbacks.Add(attributeName, cbList);
            }
        }

        /// <summary>
        /// A null list throws. Each name goes through the single-name overload, so the same rules
        /// apply per name, and names registered before an exception stay registered.
        /// </summary>
        void IFailsafeAttributeChangedProvider.RegisterAttributeChangedCallback(AttributeChangedCallback cb, IEnumerable<string> attributeNames, bool callDuringUndo)
        {
            if (attributeNames == null)
            {
                throw new ArgumentNullException(nameof(attributeNames));
            }

            foreach (var attributeName in attributeNames)
            {
                ((IFailsafeAttributeChangedProvider) this).RegisterAttributeChangedCallback(cb, attributeName, callDuringUndo);
            }
        }

        /// <summary>
        /// Removing the last callback drops the attribute's callback entry and, unless it is a
        /// default attribute, its used-attribute entry. Removing one of several callbacks resets
        /// the used value to 0 when none of the rest wants undo. Example: A:false and B:true,
        /// remove B, so A remains and the value drops to 0. A name with no callbacks still loses
        /// its non-default used entry.
        /// </summary>
        void IFailsafeAttributeChangedProvider.UnRegisterAttributeChangedCallback(AttributeChangedCallback cb, string attributeName)
        {
            if (s_AttributeChangedCallbacks.TryGetValue(attributeName, out var cbList))
            {
                cbList.Remove(cb);

                // Callback lists emptied this way are removed entirely, so a later registration
                // for the name starts a new list.
                if (cbList.Count == 0)
                {
                    // Remove entry in attribute list, when there is no reference, that the attribute is used by a failsafe block
                    if (!m_UsedDefaultAttributes.Contains(attributeName))
                    {
                        m_UsedAttributes.Remove(attributeName);
                    }
                
                    s_AttributeChangedCallbacks.Remove(attributeName);
                }
                else if (!cbList.Values.Contains(true))
                {
                    m_UsedAttributes[attributeName] = 0;
                }
            }
            else
            {
                // Remove entry in attribute list, when there is no reference, that the attribute is used by a failsafe block
                if (!m_UsedDefaultAttributes.Contains(attributeName))
                {
                    m_UsedAttributes.Remove(attributeName);
                }
            }
        }

        /// <summary>
        /// Scans all attributes for the delegate and unregisters one attribute per pass, because
        /// the static dictionary cannot change while it is being enumerated. The loop ends after a
        /// pass that finds no attribute still holding the delegate.
        /// </summary>
        void IFailsafeAttributeChangedProvider.UnRegisterAttributeChangedCallback(AttributeChangedCallback cb)
        {
            string cbKey;

            do
            {
                cbKey = string.Empty;
                foreach (var entry in s_AttributeChangedCallbacks)
                {
                    if (entry.Value.ContainsKey(cb))
                    {
                        cbKey = entry.Key;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(cbKey))
                {
                    ((IFailsafeAttributeChangedProvider) this).UnRegisterAttributeChangedCallback(cb, cbKey);
                }
            } while (!string.IsNullOrEmpty(cbKey));
        }
        #endregion

        /// <summary>
        /// Registers services first, because every resolved property depends on them. In the
        /// data-access environment, module info changes from the periphery logic are forwarded to
        /// F-tag revalidation. Block data attribute changes are subscribed whenever a notification
        /// service is available.
        /// </summary>
        protected override void OnPostAttach()
        {
            RegisterServices();

            if (WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.DataAccess)
            {
                PeripheryBl.ModuleInfoChanged += OnPeripheryBlModuleInfoChanged;

                // Local copy captured by the unsubscribe lambda, so the handler is removed from
                // the same instance it was added to.
                var peripheryBlWhereEventsAreRegistered = PeripheryBl;
                m_UnsubscribeFromPeripheryBl = () => peripheryBlWhereEventsAreRegistered.ModuleInfoChanged -= OnPeripheryBlModuleInfoChanged;
            }

            if (NotificationService != null)
            {
                m_BlockDataAttributeChangedNotificationId = NotificationService.SubscribeNotification(
                    NotificationType.ModelUpdate,
                    ModelChangeTypes.Attributes,
                    DataBlockData.TypeId,
                    HandleBlockDataAttributeChanged);
            }
        }

        /// <summary>
        /// Forwards each module info change with its change state to F-tag revalidation.
        /// </summary>
        private void OnPeripheryBlModuleInfoChanged(object sender, ModuleInfoChangedEventArgs e)
        {
            FTagUpdate.OnModuleInfoUpdate(e.FModule, e.ModuleChangeState);
        }

        /// <summary>
        /// Reads the objects changed under this subscription's id and checks each one; a null
        /// change set or a null result ends the handling.
        /// </summary>
        private void HandleBlockDataAttributeChanged(
            Automation.ObjectFrame.Notification.NotificationType type,
            ModelChangeTypes changeTypes,
            IModelChanges changes)
        {
            var changedObjectIds = changes?.GetChangedObjects(m_BlockDataAttributeChangedNotificationId);
            if (changedObjectIds == null)
            {
                return;
            }

            foreach (var objectId in changedObjectIds)
            {
                UpdateIdbNumberIfNecessary(objectId, changes);
            }
        }

        /// <summary>
        /// Acts only on existing objects whose attribute changes include Number in the
        /// IGeneralBlockSourceData set, which marks block data that received a number. Only a
        /// driver DB that is linked from a module info is then renumbered.
        /// </summary>
        private void UpdateIdbNumberIfNecessary(ObjectId objectId, IModelChanges changes)
        {
            var coreObject = CoreContext.LookupInstance(objectId);
            // Changes are looked up by id in the same change set that reported the object.
            var objectChanges = changes.GetObjectChanges(objectId);

            if (coreObject == null || objectChanges == null || !objectChanges.IsAttributesChanged)
            {
                return;
            }

            var changedAttributes = objectChanges.GetChangedAttributes();
            var isNewUploadedBlockData = changedAttributes.Any(attributeChange =>
                attributeChange.AttributeSetInfo.Name == "IGeneralBlockSourceData"
                && attributeChange.AttributeName == "Number");
            if (!isNewUploadedBlockData)
            {
                return;
            }

            // The business logic block must be an IBlock whose header name or family starts with
            // FDRI, and a module info must link to the DB.
            var block = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(coreObject) as IBlock;
            if (block == null ||
                !IsDriverIdb(block) ||
                !TryGetModuleInfo(coreObject, out var moduleInfo))
            {
                return;
            }

            UpdateIdbNumber(moduleInfo, coreObject);
        }

        /// <summary>
        /// Takes the first module info linked to the DB; a type reference object counts as not
        /// found.
        /// </summary>
        private bool TryGetModuleInfo(ICoreObject dbCore, out ICoreObject moduleInfo)
        {
            moduleInfo = GetLinkedCoreObject(dbCore,
                FModuleInfo.InRelations.CoverInstanceDataBlockToFModuleInfo.Id);
            return moduleInfo != null && !moduleInfo.IsTRef;
        }

        /// <summary>
        /// Copies the DB's block number into the module info. It then passes that number as the
        /// last argument of the Failsafe_IDB_Number hardware attribute call for the periphery
        /// linked to the module info. Nothing happens when the DB cannot be wrapped or the module
        /// info attribute set is missing.
        /// </summary>
        private void UpdateIdbNumber(ICoreObject moduleInfo, ICoreObject dbCore)
        {
            var peripheryCoreObject = GetLinkedCoreObject(moduleInfo,
                FModuleInfo.FModuleInfoToDeviceItemData.Id);
            var fModuleInfo = moduleInfo.GetAttributeSet<IFModuleInfo>();

            if(FailsafeObjectFactory.TryCreate(dbCore, out ICommonBlockBase commonBlockBase) &&
               fModuleInfo != null)
            {
                fModuleInfo.IDBNr = commonBlockBase.BlockNumber;
                
                var success = SuccessCode.Failed;
                HwcnInfo.GetPeripheryUInt32Attribute(
                    "Failsafe_IDB_Number",
                    dbCore.GetTarget(),
                    peripheryCoreObject,
                    ref success,
                    (uint)commonBlockBase.BlockNumber);
            }
        }

        /// <summary>
        /// Undoes OnPostAttach: unsubscribes the block data notification and, in the data-access
        /// environment, detaches the module info handler and clears the action, so a second detach
        /// does nothing.
        /// </summary>
        protected override void OnPreDetach()
        {
            NotificationService?.UnsubscribeNotification(m_BlockDataAttributeChangedNotificationId);

            if (WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.DataAccess)
            {
                m_UnsubscribeFromPeripheryBl?.Invoke();
                m_UnsubscribeFromPeripheryBl = null;
            }
        }

        #region private methods

        /// <summary>
        /// Attributes the engine always wants change events for; each is copied into
        /// m_UsedAttributes with value 0.
        /// </summary>
        private void InitUsedDefaultAttributes()
        {
            m_UsedDefaultAttributes = new List<string>
            {
                "Failsafe_ChannelMaskIn",
                "Failsafe_ChannelMaskOut",
                "Failsafe_Channel_Passivation",
                "Failsafe_ChannelPassivationSupported",
                "Failsafe_F_Par_Version",
                "StartAddress",
                "Failsafe_F_Par_CRC",
                "Failsafe_F_WD_Time",
                "OperatorAcknowledgeRequestSupported",
                "Name",
                "Failsafe_CountPSInputBytesBoolMax",
                "Failsafe_CountPSOutputBytesBool",
                "Failsafe_CountPSInputBytesComposite",
                "Failsafe_CountPSOutputBytesComposite",
                "Failsafe_CountPSInputBytes_U8_U8",
                "Failsafe_CountPSOutputBytes_U8_U8",
                "Failsafe_CountPSInputChannelsBoolMax",
                "Failsafe_CountPSOutputChannelsBool",
                "Failsafe_CountPSInputChannels_D_Int",
                "Failsafe_CountPSOutputChannels_D_Int",
                "Failsafe_CountPSInputChannelsInt",
                "Failsafe_CountPSOutputChannelsInt",
                "Failsafe_CountPSInputChannelsReal",
                "Failsafe_CountPSOutputChannelsReal",
                "Failsafe_F_IO_StructureDescVersion",
                "Failsafe_F_IO_StructureDescCRC",
                "Failsafe_InAddressRange",
                "Failsafe_OutAddressRange",
                "ExecutionIntervalOB3x",
                "TimeScaleOB3x",
                "FailsafeCapable",
                FailsafeFunctionality,
            };
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so the default list must contain each name
        /// only once.
        /// </summary>
        private void InitUsedAttributes()
        {
            m_UsedAttributes = new Dictionary<string, object>();

            foreach (var attr in m_UsedDefaultAttributes)
            {
                m_UsedAttributes.Add(attr, 0);
            }
        }

        /// <summary>
        /// Resolved once from the persistence service provider and only in the data-access
        /// environment. Elsewhere it stays null, which disables the block data subscription.
        /// </summary>
        private INotificationService NotificationService
        {
            get
            {
                if (m_NotificationService == null && CanUseNotifications)
                {
                    m_NotificationService =
                        (INotificationService) ((IServiceProvider) CoreContext.Persistence).GetService(typeof(INotificationService));
                }

                return m_NotificationService;
            }
        }

        private bool CanUseNotifications => ServiceContainer.WorkingContext.WorkingContextEnvironment ==
                                            WorkingContextEnvironment.DataAccess;

        private IRevalidateFTagOnModuleInfoChanges FTagUpdate => Resolve<IRevalidateFTagOnModuleInfoChanges>();

        private ICoreContext CoreContext => Resolve<ICoreContext>();

        private IFailsafeData FailsafeData => Resolve<IFailsafeData>();

        private IClassifier Classifier => Resolve<IClassifier>();

        private IFailsafeLicenseService FailsafeLicenseService => Resolve<IFailsafeLicenseService>();

        /// <summary>
        /// Returns the first block of the CPU that is a driver DB whose parsed header address
        /// equals the base address, or null when there is none.
        /// </summary>
        private IOfflineBlockBase GetIdbByAddress(ICoreObject cpu, int baseAddress)
        {
            var unspecificCpu = FailsafeObjectFactory.Create<IUnspecificCpu>(cpu);
            var failsafeBlocks = unspecificCpu.GetAllBlocks();
            foreach (var failsafeBlock in failsafeBlocks)
            {
                if (GetDriverIdbAddress(failsafeBlock, out int address))
                {
                    if (address == baseAddress)
                    {
                        return failsafeBlock;
                    }
                }
            }

            return null;
        }

        private IFModuleInfo CreateModuleInfo(ICoreObject cpu, ICoreObject periphery)
        {
           if(cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }
            if(periphery == null)
            {
                throw new ArgumentNullException(nameof(periphery));
            }

            IFModuleInfo moduleInfo = null;

            // Throws when either argument is null or no module info can be created, for example
            // when the CPU has no failsafe info yet. Otherwise it fills the module info from
            // hardware attributes, sets automatic numbering, links it to the periphery and
            // notifies F-tag revalidation.
            moduleInfo = AddModuleInfo(cpu);

            if (moduleInfo == null)
            {
                throw new InvalidOperationException();
            }

            FillModuleInfoWithHwcnAttributes(cpu, periphery, ref moduleInfo);

            moduleInfo.AutomaticNumber = true;

            moduleInfo.CoreObject.AddLink(FModuleInfo.FModuleInfoToDeviceItemData, periphery);

            // Trigger compilation state handling
            var fModule = FailsafeObjectFactory.Create<IFModule>(periphery);
            // Revalidation is notified with AddedBecauseCpuRelated, after the link to the
            // periphery is in place.
            FTagUpdate.OnModuleInfoUpdate(fModule, ModuleChangeState.AddedBecauseCpuRelated);

            return moduleInfo;
        }

        /// <summary>
        /// Add F-moduleinfo
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <returns></returns>
        private IFModuleInfo AddModuleInfo(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            IFModuleInfo moduleInfo = null;
            // Yields null when the CPU has no failsafe info or the instance cannot be created;
            // CreateModuleInfo turns that into an exception.
            var failsafeInfoCore = controllerTarget.GetFailsafeInfoCore(Resolve<IFailsafeObjectFactory>());

            if (failsafeInfoCore != null)
            {
                var fModuleInfoCore = FModuleInfo.CreateInstance(controllerTarget.Context, failsafeInfoCore);

                if (fModuleInfoCore != null)
                {
                    moduleInfo = fModuleInfoCore.GetAttributeSet<IFModuleInfo>();
                }
            }

            return moduleInfo;
        }

        /// <summary>
        /// Sets all ModuleInfo attributes which will be generated with the values
        /// from the Hwcn data.
        /// </summary>
        /// <param name="cpu">CpuObject</param>
        /// <param name="periphery">PeripheryObject</param>
        /// <param name="moduleInfo">ModuleInfoObject</param>
        private void FillModuleInfoWithHwcnAttributes(ICoreObject cpu, ICoreObject periphery, ref IFModuleInfo moduleInfo)
        {
            // The I/O data structure attribute set must exist before any value is written; without
            // it the method throws and nothing is filled.
            var ioStructure = moduleInfo.CoreObject.GetAttributeSet<IFIODataStructure>();
            if (ioStructure == null)
            {
                throw new InvalidOperationException(FEngineDlc.MsgFIODataStructureNull);
            }

            // One success code is passed to every read, and the values are assigned as returned
            // without it being evaluated.
            var success = new SuccessCode();

            moduleInfo.ChannelMaskIn = (int)HwcnInfo.GetPeripheryUInt32Attribute("Failsafe_ChannelMaskIn", cpu, periphery, ref success);
            moduleInfo.ChannelMaskOut = (int)HwcnInfo.GetPeripheryUInt32Attribute("Failsafe_ChannelMaskOut", cpu, periphery, ref success);
            moduleInfo.ChannelPassivation = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_Channel_Passivation", cpu, periphery, ref success);
            moduleInfo.ChannelPassivationSupported = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_ChannelPassivationSupported", cpu, periphery, ref success);
            moduleInfo.FParVersionMode = (int)HwcnInfo.GetPeripheryUInt32Attribute("Failsafe_F_Par_Version", cpu, periphery, ref success);
            moduleInfo.LogicalAdr = HwcnInfo.GetPeripheryInt32Attribute("StartAddress", cpu, periphery, ref success);
            moduleInfo.ModuleCRC = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_F_Par_CRC", cpu, periphery, ref success);
            // ModuleId holds the periphery id as text; the fallback in GetModuleInfo finds module
            // infos by comparing this string.
            moduleInfo.ModuleId = periphery.Id.ToString();
            moduleInfo.ModuleType = 0;
            moduleInfo.MonitoringTime = (int)HwcnInfo.GetPeripheryUInt32Attribute("Failsafe_F_WD_Time", cpu, periphery, ref success);
            moduleInfo.UsesOperatorAck = HwcnInfo.GetPeripheryBooleanAttribute("OperatorAcknowledgeRequestSupported", cpu, periphery, ref success);

            ioStructure.CountByteBoolIn1v1 = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSInputBytesBoolMax", cpu, periphery, ref success);
            ioStructure.CountByteBoolOut = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSOutputBytesBool", cpu, periphery, ref success);
            ioStructure.CountByteCompositeIn = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSInputBytesComposite", cpu, periphery, ref success);
            ioStructure.CountByteCompositeOut = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSOutputBytesComposite", cpu, periphery, ref success);
            ioStructure.CountByteU8U8In = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSInputBytes_U8_U8", cpu, periphery, ref success);
            ioStructure.CountByteU8U8Out = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSOutputBytes_U8_U8", cpu, periphery, ref success);
            ioStructure.CountChannelBoolIn1v1 = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSInputChannelsBoolMax", cpu, periphery, ref success);
            ioStructure.CountChannelBoolOut = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSOutputChannelsBool", cpu, periphery, ref success);
            ioStructure.CountChannelDIntIn = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSInputChannels_D_Int", cpu, periphery, ref success);
            ioStructure.CountChannelDIntOut = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSOutputChannels_D_Int", cpu, periphery, ref success);
            ioStructure.CountChannelIntIn = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSInputChannelsInt", cpu, periphery, ref success);
            ioStructure.CountChannelIntOut = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSOutputChannelsInt", cpu, periphery, ref success);
            ioStructure.CountChannelRealIn = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSInputChannelsReal", cpu, periphery, ref success);
            ioStructure.CountChannelRealOut = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_CountPSOutputChannelsReal", cpu, periphery, ref success);
            ioStructure.DataStructureVersion = (int) HwcnInfo.GetPeripheryUInt32Attribute("Failsafe_F_IO_StructureDescVersion", cpu, periphery, ref success);
            ioStructure.FIOStructureDescCRC = HwcnInfo.GetPeripheryUInt32Attribute("Failsafe_F_IO_StructureDescCRC", cpu, periphery, ref success);
            ioStructure.LengthByteInWithFailsafe = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_InAddressRange", cpu, periphery, ref success);
            ioStructure.LengthByteOutWithFailsafe = HwcnInfo.GetPeripheryInt32Attribute("Failsafe_OutAddressRange", cpu, periphery, ref success);

            // Plus CPUs also store input and output base addresses, read as Int32 and converted to
            // UInt32; Convert.ToUInt32 throws OverflowException for a negative value.
            if (IecplUtilities.IsPlusPLC(cpu))
            {
                var plusModuleInformation = moduleInfo.CoreObject.GetAttributeSet<IFModuleInfo>();
                plusModuleInformation.InputBaseAddress = Convert.ToUInt32(HwcnInfo.GetPeripheryInt32Attribute("InputBaseAddress", cpu, periphery, ref success));
                plusModuleInformation.OutputBaseAddress = Convert.ToUInt32(HwcnInfo.GetPeripheryInt32Attribute("OutputBaseAddress", cpu, periphery, ref success));
            }

        }

        /// <summary>
        /// Call back method when we need a modle info
        /// </summary>
        /// <param name="cpu">CPU</param>
        /// <param name="periphery">ICoreObject</param>
        /// <returns></returns>
        private IFModule GetModuleInfo(ICoreObject cpu, ICoreObject periphery)
        {
            if(cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }
            if(periphery == null)
            {
                throw new ArgumentNullException(nameof(periphery));
            }

            // Wrapping the periphery directly comes first. Otherwise the CPU's module infos are
            // scanned for one whose ModuleId equals the periphery id text, and null means neither
            // way found one.
            if(FailsafeObjectFactory.TryCreate(periphery, out IFModule fModule))
            {
                return fModule;
            }

            //Fallback, due to TIA361 reselect didn't delete the FModuleInfo 
            foreach (var genericFModule in FailsafeData.GetModuleInfos(cpu))
            {
                if (genericFModule.ModuleInformation.ModuleId.Equals(periphery.Id.ToString()))
                {
                    return genericFModule;
                }
            }

            return null;
        }

        /// <summary>
        /// Takes the first object linked through the relation, or null when there is none; the
        /// collection of linked objects is disposed before the method returns.
        /// </summary>
        private static ICoreObject GetLinkedCoreObject(ICoreObject srcObj, int relId)
        {
            ICoreObject coreObject = null;
            using (var coreObjects = srcObj.TryGetLinkedObjects((RelationId)relId, 0))
            {
                if (coreObjects != null && coreObjects.Count > 0)
                {
                    coreObject = coreObjects[0];
                }
            }
            return coreObject;
        }

        /// <summary>
        /// Returns the failsafe info object of the CPU model; its presence is what
        /// InitializeSafetyEnvironmentForFailsafePlc treats as an environment that is already set
        /// up.
        /// </summary>
        private ICoreObject GetFailsafeInfoCore(ICoreObject cpu)
        {
            FailsafeObjectFactory.TryCreate(cpu, out IFCpu fCpu);

            return fCpu?.CpuModel.FailsafeInfoCore;
        }
        #endregion

        /// <summary>
        /// Turns off variable communication when the F-program settings do not support global
        /// read/write; a supported feature keeps the current value.
        /// </summary>
        private void DisableVariableCommunicationEnabledIfUnsupported(IFCpu fCpu)
        {
            if (!fCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.GlobalReadWrite))
            {
                fCpu.FProgramSettings.VariableCommunicationEnabled = false;
            }
        }

        /// <summary>
        /// Turns off consistent upload when the F-CPU does not support it; otherwise the setting is
        /// left as it is.
        /// </summary>
        private void DisableConsistentUploadIfUnsupported(IFCpu fCpu)
        {
            if (!fCpu.IsConsistentUploadSupported)
            {
                fCpu.FProgramSettings.ConsistentUploadEnabled = false;
            }
        }

        /// <summary>
        /// Raised with new, empty arguments, so subscribers learn only that some module changed.
        /// </summary>
        private void OnModuleChanged()
        {
            ModuleChangedEvent?.Invoke(this, new ModuleChangedEventArgs());
        }

        /// <summary>
        /// Updates the default safety program first, then the periphery, with a mandatory update
        /// for a full compile and a non-mandatory one otherwise. When the periphery update reports
        /// failure, version compatibility and module validity feedback is sent and false is
        /// returned.
        /// </summary>
        bool IFPeripheryUpdate.UpdatePeriphery(IFCpu fCpu, ITiaFeedback tiaFeedback, bool isFullCompile)
        {
            CpuDefaultSafetyProgram.Update(fCpu);
            if (!PeripheryBl.Update(fCpu, HardwareFeedback, isFullCompile
                ? PeripheryUpdateType.Mandatory
                : PeripheryUpdateType.NoneMandatory))
            {
                CreateSoftwareFeedback(fCpu, tiaFeedback);

                return false;
            }

            return true;
        }

        /// <summary>
        /// The hardware feedback members forward to the lazily created CpuHardwareFeedback, the
        /// same instance that periphery updates write into.
        /// </summary>
        public IHardwareFeedbackEntry CreateEntry(ObjectId objectId, string serviceId, string messageId)
        {
            return HardwareFeedback.CreateEntry(objectId, serviceId, messageId);
        }

        public IHardwareFeedbackEntry CreateNavigationEntry(ObjectId objectId, string serviceId, string messageId, object failsafeLeaf, object locationObject, string locationText)
        {
            return HardwareFeedback.CreateNavigationEntry(objectId, serviceId, messageId, failsafeLeaf, locationObject, locationText);
        }

        public void AddEntry(IHardwareFeedbackEntry entry)
        {
            HardwareFeedback.AddEntry(entry);
        }

        public void AddEntry(ObjectId objectId, string serviceId, string messageId, params string[] messageParameterMapping)
        {
            HardwareFeedback.AddEntry(objectId, serviceId, messageId, messageParameterMapping);
        }

        /// <summary>
        /// Clears the shared hardware feedback, including entries collected during periphery and
        /// hardware updates.
        /// </summary>
        public void Clear()
        {
            HardwareFeedback.Clear();
        }

        public IModuleHardwareFeedback GetModuleHardwareFeedback(ObjectId objectId)
        {
            return HardwareFeedback.GetModuleHardwareFeedback(objectId);
        }

        public bool HasHardwareFeedbackEntries(ObjectId objectId)
        {
            return HardwareFeedback.HasHardwareFeedbackEntries(objectId);
        }
    }
}
