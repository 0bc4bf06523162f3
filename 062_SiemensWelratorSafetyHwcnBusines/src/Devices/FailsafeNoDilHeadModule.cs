/*
 * Represents a head module together with the modules plugged behind it, for failsafe address work.
 * The constructor collects the sub-modules through the device-creation factory and picks the CPU
 * that the station is measured against. It also creates the online and FAL proxies that every
 * module behind the head uses. Callers read filtered module lists, switch the target CPU, and push
 * connection state down to the modules. Events let the FAL layer ask for termination or report an
 * invalid serial number. Dispose cancels and releases the proxies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices
{
    internal class FailsafeNoDilHeadModule : FailsafeNoDilDevice, IFailsafeNoDilHeadModuleInternal
    {
        #region Private

        /// <summary>
        /// The list is sorted by rack and slot and is filled once in the constructor.
        /// ModulesBehindHeadModule fills it again only if it is empty.
        /// </summary>
        private List<IFailsafeNoDilModule> m_PluggedModules;
        /// <summary>
        /// Disposed flag.
        /// Needed to prevent multiple disposes of the nonManagedResource
        /// </summary>
        private bool m_IsDisposed;

        #endregion

        #region Properties

        /// <summary>
        /// Current selected head integrated CPU
        /// If there is no HeadIntegratedCPU this property points to the 
        /// selected PN/DP Master
        /// </summary>
        public IConfigBase CurrentSelectedCpu { get; private set; }

        /// <summary>
        /// gets if this failsafe module is not assigned to any F-CPU
        /// </summary>
        public override bool IsNotAssignedSharedDevice
        {
            get
            {
                // The head counts as unassigned when the utility navigation does not link its core
                // object to the current CPU's core object.
                return !Utilizer.Navigation.IsModuleAssignedToControllerTarget(DeviceConfigObject.CoreObject, CurrentSelectedCpu.CoreObject);
            }
        }

        #endregion

        #region .ctor

        internal FailsafeNoDilHeadModule(IConfigBase head, IConfigBase caller, int synchronizeJobId)
            : base(head)
        {
            m_PluggedModules = new List<IFailsafeNoDilModule>();
            // Filling the list before CurrentSelectedCpu is set works because
            // GetModulesBehindHeadModule does not read that CPU.
            m_PluggedModules.AddRange(GetModulesBehindHeadModule());
            // When the head is itself a CPU, it is the selected CPU; otherwise the controller of
            // the calling device is used. SetOnlineConnectionCpu can change this later.
            CurrentSelectedCpu = Utilizer.Base.IsCpu(DeviceConfigObject) ? DeviceConfigObject : Utilizer.Navigation.GetControllerOfDevice(caller);
            // The dash stays the serial number until SetModuleSerialNumber stores a value read
            // online.
            ModuleSerialNumber = "-";
            INoDilProxyFactory proxyFactory = FactoryProvider.GetFactory<INoDilProxyFactory>();
            // Both proxies are created once per head module. Each FailsafeNoDilModule reaches them
            // through its parent, so all modules of a station share one connection and one FAL
            // proxy.
            OnlineService = proxyFactory.CreateOnlineProxy(this, synchronizeJobId, Utilizer.Address);
            FALProxy = proxyFactory.CreateFALProxy(this);
            CallerType = GetFamilyType(caller);
        }


        #endregion

        #region Private Methods

        private IEnumerable<IConfigBase> GetAllModulesOfHeadModule()
        {
            System.Collections.Generic.IEnumerable<Automation.ObjectFrame.ICoreObject> modules = DeviceConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(DeviceConfigObject.CoreObject, "LinkNavigator", "GetModulesExt");
            // A null result from the link navigator is treated as an empty sequence. Because this
            // is an iterator, nothing is queried until the caller enumerates it.
            foreach (Automation.ObjectFrame.ICoreObject module in modules ?? Array.Empty<Automation.ObjectFrame.ICoreObject>())
            {
                // Objects that are not modules, and modules at the parking place, are skipped.
                if (Utilizer.Base.IsModule(module) && !Utilizer.Base.IsAtParkingPlace(module))
                    yield return DeviceConfigObject.HwcnBasicsFacade.GetConfigObject(module);
            }
        }

        private IList<IFailsafeNoDilModule> GetModulesBehindHeadModule()
        {
            var moduleList = new List<IFailsafeNoDilModule>();
            INoDilDeviceCreationFactory modFactory = FactoryProvider.GetFactory<INoDilDeviceCreationFactory>();
            IFailsafeNoDilModule mod;
            // Without a device-creation factory the list stays empty. The ModulesBehindHeadModule
            // getter then retries on each read.
            if (modFactory == null)
                return moduleList;
            foreach (IConfigBase module in GetAllModulesOfHeadModule())
            {
                mod = modFactory.CreateNoDilModule(module, this);
                moduleList.Add(mod);
            }
            // The sort uses the SortByRackAndSlot comparer and copies the result into a new list,
            // which the constructor then appends to m_PluggedModules.
            return moduleList.OrderBy(t => t, new SortByRackAndSlot()).ToList();
        }

        /// <summary>
        /// Used to set the online connect state to all modules behind the head module
        /// </summary>
        /// <param name="state">Use from proxy: ONLINE/ OFFLINE</param>
        private void SetConnectionStateForStation(FailsafeNoDilOnlineState state)
        {
            // The head's state is set first. Then each module that implements the internal
            // interface gets the same state; any other module is skipped.
            OnlineState = state;
            foreach (IFailsafeNoDilModule module in ModulesBehindHeadModule)
            {
                var moduleInternal = module as IFailsafeNoDilModuleInternal;
                moduleInternal?.SetOnlineState(state);
            }
        }

        #endregion

        #region IFailsafeNoDilHeadModule Members
        /// <inheritdoc />
        public event EventHandler FALTerminationRequest;

        public event EventHandler SerialNumberInvalidMessage;

        /// <summary>
        /// <see cref="IFailsafeNoDilHeadModule.ModulesBehindHeadModule" />
        /// </summary>
        public IList<IFailsafeNoDilModule> ModulesBehindHeadModule
        {
            get
            {
                // An empty list triggers a rebuild, so a head whose modules failed to load can
                // pick them up on a later read.
                if (m_PluggedModules.Count == 0)
                    m_PluggedModules.AddRange(GetModulesBehindHeadModule());
                return m_PluggedModules;
            }
        }

        /// <summary>
        /// <see cref="IFailsafeNoDilHeadModule.ModulesOfCallerTypeBehindHeadModule" />
        /// </summary>
        public IList<IFailsafeNoDilModule> ModulesOfCallerTypeBehindHeadModule => ModulesBehindHeadModule.Where(t => t.ModuleType == CallerType).ToList();

        /// <summary>
        /// <see cref="IFailsafeNoDilHeadModule.FailsafeModulesOfCallerTypeBehindHeadModule" />
        /// </summary>
        public IList<IFailsafeNoDilModule> FailsafeModulesOfCallerTypeBehindHeadModule
        {
            get
            {
                // This keeps only caller-family modules that are both failsafe capable and IDB
                // capable. The assignable list then further drops modules that report
                // IsNotAssignedSharedDevice. Each read builds a new list.
                return ModulesOfCallerTypeBehindHeadModule.Where(t => t.IsFailsafeCapableModule && t.IsIDBCapableModule).ToList();
            }
        }

        /// <summary>
        /// <see cref="IFailsafeNoDilHeadModule.AssignableFailsafeModulesOfCallerTypeBehindHeadModule" />
        /// </summary>
        public IList<IFailsafeNoDilModule> AssignableFailsafeModulesOfCallerTypeBehindHeadModule => FailsafeModulesOfCallerTypeBehindHeadModule.Where(t => !t.IsNotAssignedSharedDevice).ToList();

        /// <summary>
        /// Current online module serial number
        /// </summary>
        public string ModuleSerialNumber { get; internal set; }

        /// <inheritdoc />
        public ModuleFamily CallerType { get; set; }

        /// <summary>
        /// <see cref="IFailsafeNoDilHeadModule.CancelFALOperations" />
        /// </summary>
        public void CancelFALOperations()
        {
            // The call goes to the shared FAL proxy, so it cancels operations for all modules
            // behind this head, not just one.
            FALProxy.CancelAllOperations();
        }
        /// <summary>
        /// This Method is used from outside the plugin to set the connection type and target infos   
        /// </summary>
        /// <param name="connectionType">Use never from outside the plugin!!!</param>
        /// <param name="info">info is only valid for direct connection!</param>
        public void SetOnlineConnectionInfo(string connectionType, Automation.DomainServices.TargetConnectionInfo info)
        {
            OnlineService.OnlineConnectionType = connectionType;
            // Only the target info on the online proxy is changed; an open connection is left as
            // it is.
            OnlineService.NoDilTargetInfo.TargetInfo = info;
        }

        /// <summary>
        /// <see cref="IFailsafeNoDilHeadModule.SetOnlineConnectionCpu" />
        /// </summary>
        public void SetOnlineConnectionCpu(IConfigBase newCpu)
        {
            // The selected CPU changes only when the online proxy accepts the new parent target;
            // otherwise the previous CPU stays.
            CurrentSelectedCpu = OnlineService.ChangeParentTarget(newCpu) ? newCpu : CurrentSelectedCpu;
        }

        /// <summary>
        /// <see cref="IFailsafeNoDilHeadModule.SetModuleSerialNumber" />
        /// </summary>
        public void SetModuleSerialNumber(string moduleSerialNumber)
        {
            ModuleSerialNumber = moduleSerialNumber;
        }

        /// <summary>
        /// Proxy used for online communication
        /// </summary>
        public IOnlineServiceProxy OnlineService { get; set; }

        public IFALProxy FALProxy { get; private set; }

        public bool MultiModuleSelectionAllowed()
        {
            // Only an ET200AL caller family turns off multiple selection.
            return CallerType != ModuleFamily.ET200AL;
        }

        /// <summary>
        /// <see cref="IFailsafeNoDilHeadModuleInternal.InvokeTerminationRequestedByFAL" />
        /// </summary>
        public void InvokeTerminationRequestedByFAL()
        {
            // Both invoke methods raise their event with the head as sender and do nothing when no
            // handler is attached.
            FALTerminationRequest?.Invoke(this, EventArgs.Empty);
        }

        public void InvokeSerialNumberInvalidMessage()
        {
            SerialNumberInvalidMessage?.Invoke(this, EventArgs.Empty);
        }


        #endregion

        public void UpdateOnlineConnectionState(bool isConnected)
        {
            if (isConnected)
            {
                // The flag maps to connected or disconnected and is then passed down to every
                // module behind the head.
                SetConnectionStateForStation(FailsafeNoDilOnlineState.connected);
            }
            else
            {
                SetConnectionStateForStation(FailsafeNoDilOnlineState.disconnected);
            }
        }

        public bool ModuleIsRunningFALOperation(int positionNumber)
        {
            foreach (IFailsafeNoDilModule module in ModulesBehindHeadModule)
            {
                var sourceModule = module as IFailsafeNoDilModuleInternal;
                if (module.SlotNumber != positionNumber) continue;
                // Only the module in the given slot is checked, and only a counter above zero
                // means busy. For example, a counter of 2 returns true, while 0 goes on to the
                // next module. A module not implementing the internal interface gives a null
                // comparison, which is false.
                if (sourceModule?.IsRunningFALOperations > 0)
                    return true;
            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    if (FALProxy != null)
                    {
                        // Operations are cancelled before the proxy is disposed, so nothing is
                        // left running on a disposed proxy.
                        FALProxy.CancelAllOperations();
                        FALProxy.Dispose();
                        FALProxy = null;
                    }

                    if (OnlineService != null)
                    {
                        OnlineService.Dispose();
                        OnlineService = null;
                    }
                }
                // The module list is dropped even on the finalizer path. The flag makes a second
                // call skip this block.
                m_PluggedModules = null;
                m_IsDisposed = true;
            }

            // The base dispose is outside the guard and runs on every call.
            base.Dispose(disposing);
        }
    }
}
