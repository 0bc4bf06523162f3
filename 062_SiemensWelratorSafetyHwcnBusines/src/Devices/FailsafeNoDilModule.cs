/*
 * Represents a single module behind a head module and runs FAL steps on it. InitModule reads the
 * failsafe attributes of the module's leaf module once and caches them. The FAL methods then go
 * through the parent head's shared online and FAL proxies. ExecuteFal opens the connection when
 * needed and cancels the address assignment if a FAL exception escapes. A counter records
 * successful FAL steps, and the head reads it to tell whether a slot is busy.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System;

using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices
{
    /// <summary>
    /// Failsafe module. This class is used to access F-Device members and to provide the related behaviour.
    /// </summary>
    internal class FailsafeNoDilModule : FailsafeNoDilDevice, IFailsafeNoDilModuleInternal
    {
        #region Private

        /// <summary>
        /// IsFailsafeBaseId1990 compares the read F-BaseId with this value, and
        /// IsAssignmentCapableModule rejects modules that match it.
        /// </summary>
        private const int FailsafeBaseId1990 = 1990;

        /// <summary>
        /// The cast gives null when the parent is not the internal head type. The proxy shortcuts
        /// and the assignment check all rely on this parent.
        /// </summary>
        private IFailsafeNoDilHeadModuleInternal ParentHeadModule => ParentModule as IFailsafeNoDilHeadModuleInternal;

        /// <summary>
        /// These shortcuts read the head's proxies on every access, so a proxy replaced or disposed
        /// on the head is seen here at once.
        /// </summary>
        private IOnlineServiceProxy OnlineService => ParentHeadModule.OnlineService;
        private IFALProxy FAL => ParentHeadModule.FALProxy;

        #endregion

        #region Properties

        public IConfigBase FailsafeSubModule { get; private set; }

        /// <summary>
        /// gets if this failsafe module is not assigned to its head module
        /// </summary>
        public override bool IsNotAssignedSharedDevice
        {
            get
            {
                return Utilizer.Base.IsNotAssignedSharedDevice(DeviceConfigObject) || !Utilizer.Navigation.IsModuleAssignedToControllerTarget(DeviceConfigObject.CoreObject, ParentHeadModule.CurrentSelectedCpu.CoreObject);
              }
        }
        #endregion

        #region .ctor

        internal FailsafeNoDilModule(IConfigBase configObject, IFailsafeNoDilHeadModule headModule)
            : base(configObject)
        {
            ParentModule = headModule;
            // Only this constructor runs InitModule. The head-only constructor leaves every cached
            // attribute at its default, such as a base id of 0 and all capability flags false.
            InitModule();
        }

        public FailsafeNoDilModule(IFailsafeNoDilHeadModule headModule)
        {
            ParentModule = headModule;
        }
        #endregion

        #region private methods

        /// <summary>
        /// execution of a FAL Operation on the module   
        /// If there is an Exception (e.g. Communication error) the address will be canceled.
        /// </summary>
        private bool ExecuteFal(Predicate<IFailsafeNoDilModuleInternal> call)
        {
            ProvideOnlineConnection();
            try
            {
                // The predicate gets this module, so the FAL method groups and lambdas passed by
                // the public methods act on it.
                return call.Invoke(this);
            }
            catch (FailsafeNoDilFALException)
            {
                // Only FailsafeNoDilFALException triggers the cancel before it is rethrown. Other
                // exceptions pass through without a cancel, and in both cases the activity counter
                // is left unchanged.
                FAL.CancelAddressAssigmentByFAL(this, true);
                throw;
            }
        }

        /// <summary>
        /// Check if the Online is available, if not make a connection to the module
        /// </summary>
        private void ProvideOnlineConnection()
        {
            if (!OnlineService.IsConnected)
            {
                // The connection is opened on demand, so the first FAL step on any module of the
                // station connects the shared proxy.
                OnlineService.Connect();
            }
        }

        private bool GetFailsafeBaseIdCapableModule()
        {
            if (Utilizer.Attribute.TryGetAttribute(Utilizer.Base.GetLeafModule(DeviceConfigObject), "Failsafe_ProfisafeAddressType", out uint profisafevariant, 0u))
            {
                // Only an address type of 3 on the leaf module counts as base-id capable. A
                // missing attribute gives false.
                return profisafevariant == 3;
            }
            return false;
        }

        private ushort GetFailsafeDestAddress()
        {
            // A missing attribute gives 0. The uint-to-ushort cast keeps only the low 16 bits.
            return (ushort)(Utilizer.Attribute.TryGetAttribute(Utilizer.Base.GetLeafModule(DeviceConfigObject), "Failsafe_F_Dest_Add", out uint destAddress, 0u) ? destAddress : 0);
        }
        private ushort GetFailsafeSourceAddress()
        {
            return (ushort)(Utilizer.Attribute.TryGetAttribute(Utilizer.Base.GetLeafModule(DeviceConfigObject), "Failsafe_F_Source_Add", out uint sourceAddress, 0u) ? sourceAddress : 0);
        }
        private long GetFailsafeBaseId()
        {
            var value = 0L;
            // The result is -1 when the attribute is missing or the module is not base-id capable;
            // a capable module with a value of 1990 returns 1990.
            if (!Utilizer.Attribute.TryGetAttribute(Utilizer.Base.GetLeafModule(DeviceConfigObject), "Failsafe_F_BaseId", out value, 0L) || !IsFailsafeBaseIdCapableModule)
                return -1;
            return value;
        }

        /// <summary>
        /// Increase counter for active FAL operations
        /// </summary>
        private void UpdateFALActivityState(bool result)
        {
            // Only a successful step raises the counter. A step returning false leaves it
            // unchanged.
            if (result)
                IsRunningFALOperations++;

        }
        private void InitModule()
        {
            FindAndSetSubModule();
            // This must run before GetFailsafeBaseId, which reads the flag. If the order were
            // swapped, every module would get a base id of -1.
            IsFailsafeBaseIdCapableModule = GetFailsafeBaseIdCapableModule();
            IsFailsafeCapableModule = Utilizer.Base.IsFailsafeCapable(DeviceConfigObject, false);
            IsIDBCapableModule = Utilizer.Base.IsIdbCapable(DeviceConfigObject);
            FailsafeBaseId = GetFailsafeBaseId();
            FailsafeSourceAddress = GetFailsafeSourceAddress();
            FailsafeDestinationAddress = GetFailsafeDestAddress();
            ModuleType = GetFamilyType(DeviceConfigObject);
            IsRunningFALOperations = 0; // This counter is used to determine if the Module is busy.
        }

        private void FindAndSetSubModule()
        {
            FailsafeSubModule = null;
            IConfigObject leaf = Utilizer.Base.GetLeafModule(DeviceConfigObject);

            // A leaf that is the device object itself means there is no separate submodule, so
            // FailsafeSubModule stays null.
            if (leaf != null && !ReferenceEquals(leaf, DeviceConfigObject))
            {
                FailsafeSubModule = leaf as IConfigBase;
            }
        }

        #endregion

        #region IFailsafeNoDilModule implementation

        /// <summary>
        /// Module has some kind of FBaseId (e.g. 1990)
        /// </summary>
        public long FailsafeBaseId { get; private set; }

        public ushort FailsafeDestinationAddress { get; private set; }

        public ushort FailsafeSourceAddress { get; private set; }

        /// <summary>
        /// Current head module of the selected module instance.
        /// </summary>

        public IFailsafeNoDilHeadModule ParentModule { get; }

        public bool IsFailsafeCapableModule { get; private set; }

        public bool IsFailsafeBaseIdCapableModule { get; private set; }

        public bool IsIDBCapableModule { get; private set; }

        /// <summary>
        /// Module is capable of FailsafeBaseId 1990
        /// </summary>
        public bool IsFailsafeBaseId1990 => GetFailsafeBaseId() == FailsafeBaseId1990;

        /// <summary>
        /// gets if the module is assignment capable
        /// </summary>
        public bool IsAssignmentCapableModule
        {
            get
            {
                // All five checks must hold. A module that is failsafe and IDB capable but reports
                // base id 1990 is still not assignment capable.
                return IsFailsafeCapableModule && IsIDBCapableModule
                        && !IsNotAssignedSharedDevice
                        && Utilizer.Base.ModuleCanBeUsedViaProfibus(DeviceConfigObject)
                        && !IsFailsafeBaseId1990;
            }
        }

        public ModuleFamily ModuleType { get; private set; }

        /// <summary>
        /// <see cref="IFailsafeNoDilModule.ConfirmAddressAssignment" />
        /// </summary>
        public bool ConfirmAddressAssignment()
        {
            // The FAL method group is passed as the predicate. On success the counter goes up, so
            // ModuleIsRunningFALOperation on the head reports this slot as busy.
            bool result = ExecuteFal(FAL.ConfirmAddressAssignmentByFAL);
            UpdateFALActivityState(result);
            return result;
        }

        /// <summary>
        /// <see cref="IFailsafeNoDilModule.VerifyAddressAssignmentConfirmation" />
        /// </summary>
        public bool VerifyAddressAssignmentConfirmation()
        {
            bool result = ExecuteFal(FAL.VerifyAddressAssignmentConfirmationByFAL);
            if (result)
            {
                // A successful verification of the confirmation ends the sequence and sets the
                // counter to zero. For example, identify, start timer and confirm bring it to 3,
                // and this call puts it back to 0.
                IsRunningFALOperations = 0;
            }
            return result;
        }
        /// <summary>
        /// <see cref="IFailsafeNoDilModule.CancelFAddressAssignment" />
        /// </summary>
        public bool CancelFAddressAssignment()
        {
            ProvideOnlineConnection();
            // This goes straight to the FAL proxy and not through ExecuteFal, so an exception here
            // is not caught and triggers no further cancel.
            bool result = FAL.CancelAddressAssigmentByFAL(this, true);
            if (result)
            {
                IsRunningFALOperations = 0;
            }
            return result;
        }

        /// <summary>
        /// <see cref="IFailsafeNoDilModule.IdentifyDevice" />
        /// </summary>
        public bool IdentifyDevice()
        {
            bool result = ExecuteFal(FAL.IdentifyModuleByFAL);
            UpdateFALActivityState(result);
            return result;
        }

        /// <summary>
        /// <see cref="IFailsafeNoDilModule.VerifyDeviceIdentification" />
        /// </summary>
        public bool VerifyDeviceIdentification(bool updateForChangedModuleCount = false)
        {
            // The lambda adds the extra flag so the call fits the single-argument predicate that
            // ExecuteFal takes.
            bool result = ExecuteFal((module) => FAL.VerifyModuleIdentificationByFAL(module, updateForChangedModuleCount));
            UpdateFALActivityState(result);
            return result;
        }

        public bool StartTimer()
        {
            bool result = ExecuteFal(FAL.StartTimerOnFAL);
            UpdateFALActivityState(result);
            return result;
        }

        /// <summary>
        /// Successful identify, identification check, timer start and confirm raise the counter. A
        /// successful confirmation check or cancel resets it to zero.
        /// </summary>
        public int IsRunningFALOperations { get; private set; }

        public void SetNewNumberOfFModules(byte numberOfFModules)
        {
            // No connection is opened here and the counter is not touched; the call goes straight
            // to the shared FAL proxy.
            FAL.SetNewNumberOfFModules(this, numberOfFModules);
        }

        public void SetOnlineState(FailsafeNoDilOnlineState state)
        {
            // The head's SetConnectionStateForStation calls this for every module behind it.
            OnlineState = state;
        }

        public void SetOnlineOfflineAddressComparison(IFailsafeNoDilOnlineOfflineAddressCompareResult compareResult)
        {
            OnlineOfflineAddressComparison = compareResult;
        }

        public void SetOnlineOfflineFBaseIdComparison(IFailsafeNoDilOnlineOfflineFBaseIdCompareResult compareResult)
        {
            OnlineOfflineFBaseIdComparison = compareResult;
        }

        public void SetAddressAssignmentState(ModuleStatus moduleStatus)
        {
            AddressAssignmentState = moduleStatus;
        }
        #endregion
    }
}
