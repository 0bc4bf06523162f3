/*
 * Drives per-slot fail-safe address operations on the modules behind one head module through an
 * F_AL component: identification blinking, timer start, address assignment, cancellation and
 * status polling. The F_AL factory, the backplane bus master and a slot-keyed map of F_AL module
 * objects are created lazily on first use, and the map is built once from the head module's
 * fail-safe, IDB-capable modules. Each per-module operation looks up the module's slot in that map
 * and returns false or does nothing when the slot is absent. FAL_Exception failures go through one
 * handler that resets the module state and rethrows them as FailsafeNoDilFALException. Status
 * reads repeat a few times until an optional validator accepts the new state, and two small
 * classes carry the online/offline address and base ID comparison data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using ITerminationRequest = Siemens.Welrator.Safety.F_AL.BL.Interfaces.ITerminationRequest;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.F_AL
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Holds the online and offline values of one address comparison; the flags are set by whoever
    /// fills it, and only the geo address equality is computed here.
    /// </summary>
    internal class FailsafeNoDilOnlineOfflineAddressCompareResult : IFailsafeNoDilOnlineOfflineAddressCompareResult
    {
        public bool AddressesAndCrcsAreEqual { get; set; }

        public bool AddressesAreEqual { get; set; }

        public bool CrcAreEqual { get; set; }

        public bool GeoAddressesAreEqual
        {
            get
            {
                // True when at least one offline geo address equals the online one, skipping null
                // entries; a null or empty offline array gives false. Example: offline {null, A}
                // with online A gives true.
                bool result = OfflineGeoAddresses != null && OfflineGeoAddresses.Any(offlineGeoAddress => offlineGeoAddress != null && offlineGeoAddress.Equals(OnlineGeoAddress));
                return result;
            }
        }
        public bool HardwareDetectedDifference { get; set; }

        public Int32 OnlineFDestinationAddress { get; set; }

        public Int32 OfflineFDestinationAddress { get; set; }

        public Int32 OnlineFSourceAddress { get; set; }

        public Int32 OfflineFSourceAddress { get; set; }

        public UInt32 OnlineFParCrc { get; set; }

        public UInt32 OfflineFParCrc { get; set; }

        public ModuleCountResult OnlineModuleCountCompare { get; set; }

        public IGeoAddressItem OnlineGeoAddress { get; set; }

        public IGeoAddressItem[] OfflineGeoAddresses { get; set; }
    }

    /// <summary>
    /// Plain holder for the online and offline fail-safe base IDs, their CRCs and the two equality
    /// flags.
    /// </summary>
    internal class FailsafeNoDilOnlineOfflineFBaseIdCompareResult : IFailsafeNoDilOnlineOfflineFBaseIdCompareResult
    {
        public bool OnlineOfflineFBaseIdAreEqual { get; set; }
        public bool OnlineOfflineFBaseIdCrcAreEqual { get; set; }
        public Int64 OnlineFBaseId { get; set; }
        public Int64 OfflineFBaseId { get; set; }
        public UInt32 OfflineFBaseIdCrc { get; set; }
        public UInt32 OnlineFBaseIdCrc { get; set; }
    }

    internal class FALProxy : NoDilProxyBase, IFALProxy, ITerminationRequest
    {
        #region Member

        /// <summary>
        /// Number of status reads UpdateModuleAssigmentState makes, with 50 ms between them, while
        /// the validator keeps rejecting the state; five tries add about 250 ms of sleeping.
        /// </summary>
        private const int StateUpdateRetrivalTries = 5;
        private Boolean m_IsDisposed;
        /// <summary>
        /// Built by the factory on first access; Dispose checks IsValueCreated, so an unused proxy
        /// never creates it.
        /// </summary>
        private readonly Lazy<IBackplaneBusMaster> m_FalHeadModule;
        /// <summary>
        /// Maps slot number to F_AL module, built once by GetFalModules; the per-module operations
        /// treat a slot missing here as "not executed".
        /// </summary>
        private readonly Lazy<IDictionary<int, IModule>> m_FalModules;
        private readonly Lazy<IFactory> m_FalFactory;

        // Getthe FAL head module instance
        protected virtual IBackplaneBusMaster FAlHeadModule {get {return m_FalHeadModule.Value;}}

        // Get the module instances (this head module is the parent)
        public IDictionary<int, IModule> FAlModules {get {return m_FalModules.Value;}}

        // The FAL factory
        protected IFactory FalFactory {get {return m_FalFactory.Value;}}


        #endregion

        /// <summary>
        /// Only wires up the lazies; nothing talks to the F_AL component until one of the
        /// properties is read.
        /// </summary>
        internal FALProxy(IFailsafeNoDilHeadModuleInternal headModule)
            : base(headModule)
        {
            if (headModule == null)
            {
                throw new ArgumentNullException("headModule");
            }
            // Reads the base class HeadModule, which was set from the same headModule passed to
            // the base constructor.
            if (HeadModule.OnlineService == null)
            {
                throw new ArgumentException("headModule");
            }

            // Passes this proxy, which implements ITerminationRequest, to the factory; the online
            // service is cast with "as", so a service not implementing IDeviceOnlineAccess arrives
            // as null.
            m_FalFactory = new Lazy<IFactory>(() => FactoryProvider.GetFactory<INoDilFALComponentFactory>().GetFALFactory(headModule.OnlineService as IDeviceOnlineAccess, this),true);
            m_FalHeadModule = new Lazy<IBackplaneBusMaster>(() => FalFactory.CreateBackplaneBusMaster(),true);
            // The thread-safe Lazy caches the map, so modules added to the head module after the
            // first access are not picked up by this proxy.
            m_FalModules = new Lazy<IDictionary<int, IModule>>(() => GetFalModules(HeadModule.OnlineService), true);
        }

        //Updates the module status itself without executing any operation on the FAL
        public virtual void UpdateState(ref IFailsafeNoDilModuleInternal module, Predicate<IFailsafeNoDilModuleInternal> moduleValidator = null)
        {
            // A slot without an F_AL module leaves the module unchanged; otherwise the status read
            // can throw FailsafeNoDilFALException.
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            IModule falModule;
            if (!FAlModules.TryGetValue(module.SlotNumber, out falModule))
            {
                return;
            }
            UpdateModuleAssigmentState(module, falModule, moduleValidator);
        }

        /// <summary>
        /// Polls the status until it reads IdentificationOkOutputQualityOk and returns true only if
        /// that state was actually reached; it also records a module count result or a hardware
        /// difference based on the final state.
        /// </summary>
        public bool VerifyModuleIdentificationByFAL(IFailsafeNoDilModuleInternal module, Boolean updateForChangedModuleCount = false)
        {
            IModule falModule;
            if (module == null || !FAlModules.TryGetValue(module.SlotNumber, out falModule))
            {
                return false;  //Action was not executed on FAL -> no success -> false
            }

            Boolean retVal = false;

            Boolean retrievedModuleInformation = UpdateModuleAssigmentState(module, falModule, input => input.AddressAssignmentState == ModuleStatus.IdentificationOkOutputQualityOk);
            if (retrievedModuleInformation)
            {
                // The count is marked as a success whenever a status was read; the branch below
                // may overwrite it.
                module.OnlineOfflineAddressComparison.OnlineModuleCountCompare = ModuleCountResult.Sucess;

                // module was checked so check again the state after reading to set the success state
                retVal = module.AddressAssignmentState.Equals(ModuleStatus.IdentificationOkOutputQualityOk);
            }           

            // Module Count is verfied and no correct result 
            // change sucess state to show new offline module
            if (updateForChangedModuleCount
                && (module.AddressAssignmentState.Equals(ModuleStatus.WrongModule)
                    || module.AddressAssignmentState.Equals(ModuleStatus.ModuleMissing)))
            {
                // Example: with updateForChangedModuleCount true, ModuleMissing gives Missing and
                // WrongModule gives TooMany; with it false, WrongModule only sets
                // HardwareDetectedDifference.
                module.OnlineOfflineAddressComparison.OnlineModuleCountCompare =
                    module.AddressAssignmentState.Equals(ModuleStatus.ModuleMissing)
                    ?
                    ModuleCountResult.Missing
                    :
                    ModuleCountResult.TooMany;
            }
            else
            if (ModuleStatus.WrongModule == module.AddressAssignmentState)
            {
                module.OnlineOfflineAddressComparison.HardwareDetectedDifference = true;
            }
            return retVal;

        }

        /// <summary>
        /// Returns true only when the polled status reached AssignmentOk; any other state left
        /// after the retries gives false.
        /// </summary>
        public bool VerifyAddressAssignmentConfirmationByFAL(IFailsafeNoDilModuleInternal module)
        {
            IModule falModule;
            if (module == null || !FAlModules.TryGetValue(module.SlotNumber, out falModule))
            {
                return false;  //Action was not executed on FAL -> no success -> false
            }

            // is module assigned? Only wait for assigned with adresses or not assigned at all
            return UpdateModuleAssigmentState(module, falModule, input => input.AddressAssignmentState == ModuleStatus.AssignmentOk)
                   && ModuleStatus.AssignmentOk == module.AddressAssignmentState;
        }

        /// <summary>
        /// Fills in the head module serial number if it is still "-", then asks the F_AL module to
        /// blink and returns its result; an F_AL failure resets the state and throws instead of
        /// returning.
        /// </summary>
        public bool IdentifyModuleByFAL(IFailsafeNoDilModuleInternal module)
        {
            IModule falModule;
            if (module == null || !FAlModules.TryGetValue(module.SlotNumber, out falModule))
            {
                return false;  //Action was not executed on FAL -> no success -> false
            }

            // The module flashes until the timer is started or the operation is cancelled.
            UpdateSerialNumberFromOnlineHeadModule(module);
            return CallFalComponent(falModule.Blink, module);
        }

        public bool StartTimerOnFAL(IFailsafeNoDilModuleInternal module)
        {
            IModule falModule;
            if (module == null || !FAlModules.TryGetValue(module.SlotNumber, out falModule))
            {
                return false;  //Action was not executed on FAL -> no success -> false
            }

            return CallFalComponent(falModule.StartTimer, module);
        }

        /// <summary>
        /// Returns the result of the F_AL AssignFAddress call; an F_AL failure surfaces as
        /// FailsafeNoDilFALException after the module state is reset.
        /// </summary>
        public bool ConfirmAddressAssignmentByFAL(IFailsafeNoDilModule module)
        {
            IModule falModule;
            if (module == null || !FAlModules.TryGetValue(module.SlotNumber, out falModule))
            {
                return false;  //Action was not executed on FAL -> no success -> false
            }

            return CallFalComponent(falModule.AssignFAddress, module);
        }

        /// <summary>
        /// Cancel runs first. The status refresh after it is skipped when update is false, and it
        /// is also not reached if the cancel throws, because the error handler rethrows.
        /// </summary>
        public bool CancelAddressAssigmentByFAL(IFailsafeNoDilModuleInternal module, bool update = true)
        {
            IModule falModule;
            if (module == null || !FAlModules.TryGetValue(module.SlotNumber, out falModule))
            {
                return false;  //Action was not executed on FAL -> no success -> false
            }

            bool result = CallFalComponent(falModule.Cancel, module);
            if (update)
            {
                UpdateModuleAssigmentState(module, falModule);
            }
            return result;
        }

        /// <summary>
        /// Cancels only the slots the head module reports as running an F_AL operation. The first
        /// F_AL failure is rethrown and leaves the remaining slots uncancelled, and unlike the
        /// per-module calls this path does not reset any module state.
        /// </summary>
        public virtual void CancelAllOperations()
        {
            foreach (KeyValuePair<int, IModule> modulePair in FAlModules)
            {
                // Check if this slot has a module running a FAL operation
                if (HeadModule.ModuleIsRunningFALOperation(modulePair.Key))
                {
                    // Get the module
                    IModule falModule = modulePair.Value;
                    try
                    {
                        falModule.Cancel(); // cancel the operation
                    }
                    catch (FAL_Exception ex)
                    {
                        throw new FailsafeNoDilFALException(String.Format("Encountered error with F_AL component in {0}", HeadModule.DeviceName), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes a new total count of fail-safe modules to the slot's F_AL module; unknown slots
        /// are ignored.
        /// </summary>
        public void SetNewNumberOfFModules(IFailsafeNoDilModule module, byte numberOfFModules)
        {
            IModule falModule;
            if (module == null || !FAlModules.TryGetValue(module.SlotNumber, out falModule))
            {
                return;
            }
            try
            {
                falModule.NumberOfAllFModules = numberOfFModules;
            }
            catch (FAL_Exception ex)
            {
                throw new FailsafeNoDilFALException(String.Format("Encountered error with F_AL component in {0}", HeadModule.DeviceName), ex);
            }
        }

        /// <summary>
        /// Forwards a termination request to the head module and reports it as accepted in every
        /// case.
        /// </summary>
        public bool RequestTermination()
        {
            HeadModule.InvokeTerminationRequestedByFAL();
            return true;
        }

        /// <summary>
        /// Runs the F_AL online/offline parameter comparison for one module and attaches its geo
        /// addresses. With no F_AL module, or after an F_AL failure (which first sets the module
        /// state to Unknown), it returns an empty result from the factory.
        /// </summary>
        private IFailsafeNoDilOnlineOfflineAddressCompareResult CompareOnlineOfflineAddressState(IFailsafeNoDilModuleInternal module, IModule falModule)
        {
            INoDilAddressComparisonResultFactory addressCompareResultFactory = FactoryProvider.GetFactory<INoDilAddressComparisonResultFactory>();
            if (falModule == null)
            {
                return addressCompareResultFactory.CreateOnlineOfflineAddressCompareResult();
            }

            try
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

                // The default of -1 marks "no custom dataset configured".
                int customDatasetNumber = module.DeviceConfigObject.AttributeAccess.GetAnyAttribute<int>("Failsafe_CustomDatasetNumber", attributeAccessCode, -1);
                attributeAccessCode.Reset();

                UInt32 fParCrc = module.FailsafeSubModule != null
                                  ? module.FailsafeSubModule.AttributeAccess.GetAnyAttribute<uint>("Failsafe_F_Par_CRC", attributeAccessCode, 0u)
                                  : module.DeviceConfigObject.AttributeAccess.GetAnyAttribute<uint>("Failsafe_F_Par_CRC", attributeAccessCode, 0u);

                // IsOkay is tested after the reset and the CRC read, so it reflects the F_Par_CRC
                // lookup. Example: a custom number of 5 gives 5, and a missing attribute leaves
                // -1, which gives 128.
                int datasetToCompare = attributeAccessCode.IsOkay && customDatasetNumber > -1
                                            ? customDatasetNumber
                                            : 128;


                // Convert resolves to System.Convert through the alias; the > -1 guard above keeps
                // negative values from reaching the unsigned conversion.
                IOnlineOfflineComparisonResult onlineOfflineCompareResult = falModule.CompareOnlineOfflineParameters(Convert.ToUInt32(datasetToCompare), fParCrc);
                IFailsafeNoDilOnlineOfflineAddressCompareResult compareResult = addressCompareResultFactory.CreateOnlineOfflineAddressCompareResult(onlineOfflineCompareResult);

                AddGeoAddressItemsToComparisonResult(module, compareResult);

                return compareResult;
            }
            catch (FAL_Exception)
            {
                module.SetAddressAssignmentState(ModuleStatus.Unknown);
            }

            return addressCompareResultFactory.CreateOnlineOfflineAddressCompareResult();
        }

        /// <summary>
        /// Reads the online and offline geo addresses through the parent head module's geo address
        /// proxy; the cast throws InvalidCastException if the parent is not an internal head
        /// module.
        /// </summary>
        private static void AddGeoAddressItemsToComparisonResult(IFailsafeNoDilModuleInternal module, IFailsafeNoDilOnlineOfflineAddressCompareResult compareResult)
        {
            IGeoAddressProxy geoAddressProxy = ((IFailsafeNoDilHeadModuleInternal)module.ParentModule).OnlineService.GeoAddressProxy;

            IGeoAddressItem onlineGeoAddress = geoAddressProxy.GetOnlineGeoAddress(module);

            IGeoAddressItem[] offlineGeoAddresses = geoAddressProxy.GetOfflineGeoAddresses(module);

            compareResult.OnlineGeoAddress = onlineGeoAddress;

            compareResult.OfflineGeoAddresses = offlineGeoAddresses;
        }

        /// <summary>
        /// Follows the same pattern as the address comparison but for the fail-safe base ID, always
        /// reading dataset 130, with the base ID CRC taken from the fail-safe submodule when there
        /// is one.
        /// </summary>
        private IFailsafeNoDilOnlineOfflineFBaseIdCompareResult CompareOnlineOfflineFBaseIdState(IFailsafeNoDilModuleInternal module, IModule falModule)
        {
            if (falModule == null)
            {
                return FactoryProvider.GetFactory<INoDilAddressComparisonResultFactory>().CreateOnlineOfflineFBaseIdCompareResult();
            }

            try
            {
                var attributeAccessCode = new AttributeAccessCode();
                attributeAccessCode.Reset();
                UInt32 fBaseIdCrc = module.FailsafeSubModule != null
                                  ? module.FailsafeSubModule.AttributeAccess.GetAnyAttribute<uint>("Failsafe_F_BaseId_CRC", attributeAccessCode, 0u)
                                  : module.DeviceConfigObject.AttributeAccess.GetAnyAttribute<uint>("Failsafe_F_BaseId_CRC", attributeAccessCode, 0u);
                return
                    FactoryProvider.GetFactory<INoDilAddressComparisonResultFactory>().CreateOnlineOfflineFBaseIdCompareResult(
                           falModule.CompareOnlineOfflineFBaseIdParameters(130u, fBaseIdCrc));
            }
            catch (FAL_Exception)
            {
                module.SetAddressAssignmentState(ModuleStatus.Unknown);
            }

            return FactoryProvider.GetFactory<INoDilAddressComparisonResultFactory>().CreateOnlineOfflineFBaseIdCompareResult();
        }

        /// <summary>
        /// Stores each status read in the module and stops early once the validator accepts it, or
        /// at once when there is no validator. An F_AL error is not retried, because
        /// StepOutOnFAlException resets the state and throws, which leaves the loop.
        /// </summary>
        private bool UpdateModuleAssigmentState(IFailsafeNoDilModuleInternal module, IModule falModule, Predicate<IFailsafeNoDilModuleInternal> moduleValidator = null)
        {
            for (int i = 0; i < StateUpdateRetrivalTries; i++)
            {
                try
                {
                    // invoke FAL 'read status' job and save status
                    IModuleInformation moduleInformation = falModule.LoadModuleInformation();
                    module.SetAddressAssignmentState(moduleInformation.ModuleStatus);
                    if (moduleValidator == null || moduleValidator(module))
                    {
                        return true;
                    }
                }
                catch (FAL_Exception ex)
                {
                    // step out if fatal error occured (even if target state or input state are not ok)
                    StepOutOnFAlException(module, ex);
                }
                
                // Reached only when the validator rejected the state that was read; it also sleeps
                // after the last try.
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Keys are slot numbers, so later lookups by module.SlotNumber find the matching F_AL
        /// object, and the sorted order follows slot order.
        /// </summary>
        protected virtual IDictionary<int, IModule> GetFalModules(IOnlineServiceProxy onlineService)
        {
            // Must be a sortedDictionary
            SortedDictionary<Int32, IModule> modulesRelevantForFAddressAssignment = new SortedDictionary<int, IModule>();
            
            // Get the offset to be used for assignment
            Byte slotOffset = DetermineSlotOffset();

            // Get all failsafe capable modules. Assignment addressees are assigned only for failsafe modules and only for one per slot!
            // Activated modules behind the head module
            List<IFailsafeNoDilModule> fModules = HeadModule.ModulesBehindHeadModule.Where(module => (module.IsFailsafeCapableModule && module.IsIDBCapableModule)).ToList();

            // A 1-based position among the selected modules, in the order ModulesBehindHeadModule
            // yields them.
            Byte index = 1;
            foreach (IFailsafeNoDilModule module in fModules)
            {
                if (module.ModuleType == ModuleFamily.ET200AL)
                {
                    // The new offset stays in effect for every later module in the loop. Example:
                    // such a module in slot 5 sets the offset to 4.
                    slotOffset = (byte)((module.SlotNumber) - 1);
                }
                // SortedDictionary.Add throws ArgumentException if two selected modules report the
                // same slot number.
                AddFailsafeModule(modulesRelevantForFAddressAssignment, module, slotOffset, ref index, fModules);
            }

            return modulesRelevantForFAddressAssignment;
        }

        private void AddFailsafeModule(SortedDictionary<Int32, IModule> modulesRelevantForFAddressAssignment, IFailsafeNoDilModule module, Byte slotOffset, ref Byte index, List<IFailsafeNoDilModule> fModules)
        {
            // Base-ID-capable modules get an F_AL object that also receives their FailsafeBaseId;
            // the others use the overload without it.
            if (module.IsFailsafeBaseIdCapableModule)
            {
                AddBaseIdCapableModule(modulesRelevantForFAddressAssignment, module, slotOffset, ref index, fModules);                
            }
            else
            {
                AddModule(modulesRelevantForFAddressAssignment, module, slotOffset, ref index, fModules);
            }
        }

        private void AddBaseIdCapableModule(SortedDictionary<Int32, IModule> sortedModuleList, IFailsafeNoDilModule module,Byte slotOffset, ref Byte index, List<IFailsafeNoDilModule> fModules)
        {
            // The slot number is cut to its low byte (260 becomes 4), and the index is passed and
            // then incremented, so the next module gets the next position.
            sortedModuleList.Add(module.SlotNumber,FAlHeadModule.CreateModule((byte)(((UInt32)module.SlotNumber) & 0xFF), slotOffset, module.FailsafeSourceAddress, module.FailsafeDestinationAddress, index++, (Byte)fModules.Count, module.FailsafeBaseId));
        }

        private void AddModule(SortedDictionary<Int32, IModule> sortedModuleList, IFailsafeNoDilModule module,Byte slotOffset, ref Byte index, List<IFailsafeNoDilModule> fModules)
        {
            sortedModuleList.Add(module.SlotNumber, FAlHeadModule.CreateModule((byte)(((UInt32)module.SlotNumber) & 0xFF), slotOffset, module.FailsafeSourceAddress, module.FailsafeDestinationAddress, index++, (Byte)fModules.Count));
        }

        /// <summary>
        /// Returns 2 for a CPU or a redundant head module and 1 otherwise; GetFalModules uses this
        /// until a module of the checked family replaces it.
        /// </summary>
        private Byte DetermineSlotOffset()
        {
            // Get controller
            IUtilityController utilityController = FactoryProvider.GetFactory<INoDilControllerFactory>().CreateUtilityController<IUtilityController>(HeadModule.DeviceConfigObject.HwcnBasicsFacade.WorkingContext);

            // Determine slot offset
            // - if it is CPU then the slot offset is 2
            // - else 1
            Boolean isCpu = utilityController.Utilizer.Base.VerifyProperty<IConfigBase>(DeviceItemType.IsCpu, HeadModule.DeviceConfigObject);

            // - if it is redundant then the slot offset is 2
            // - else 1
            Boolean isRedunked = utilityController.Utilizer.Base.IsRedundandHeadmodule(HeadModule.DeviceConfigObject.CoreObject);

            return (Byte)((isCpu || isRedunked) ? 2 : 1);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private static void DEBUG_PrintFALCallInfo(String message)
        {
        }

        /// <summary>
        /// Sets the module state to Unknown and the parent serial number to "-", so the next
        /// IdentifyModuleByFAL reloads the serial. It then always throws FailsafeNoDilFALException
        /// wrapping the F_AL error, so code after a call to it is never reached.
        /// </summary>
        private void StepOutOnFAlException(IFailsafeNoDilModule module, Exception ex)
        {
            // reset address assigment state
            var coreModule = module as IFailsafeNoDilModuleInternal;
            if (coreModule != null)
            {
                coreModule.SetAddressAssignmentState(ModuleStatus.Unknown);
            }

            // reset serial number
            if (module.ParentModule.ModuleSerialNumber != "-")
            {
                var parentHeadModule = module.ParentModule as IFailsafeNoDilHeadModuleInternal;
                if (parentHeadModule != null)
                {
                    parentHeadModule.SetModuleSerialNumber("-");
                }
            }

            // trigger event
            throw new FailsafeNoDilFALException(String.Format("Encountered error with F_AL component in {0} on module {1}", HeadModule.DeviceName, module.DeviceName), ex);
        }

        /// <summary>
        /// Runs one F_AL call and returns its value; on FAL_Exception the handler throws, so
        /// default(T) is never handed back from the failure path.
        /// </summary>
        private T CallFalComponent<T>(Func<T> methodToCall, IFailsafeNoDilModule module)
        {
            T retVal = default(T);
            try
            {
                retVal = methodToCall();
            }
            catch (FAL_Exception e)
            {
                StepOutOnFAlException(module, e);
            }
            return retVal;
        }

        /// <summary>
        /// Asks the backplane bus master for the serial number only while the parent still shows
        /// "-"; a failure takes the same reset-and-throw path.
        /// </summary>
        private void UpdateSerialNumberFromOnlineHeadModule(IFailsafeNoDilModule module)
        {
            try
            {
                // update serial number from head module if unknown
                if (module.ParentModule.ModuleSerialNumber == "-")
                {
                    var parentHeadModule = module.ParentModule as IFailsafeNoDilHeadModuleInternal;
                    if (parentHeadModule != null)
                    {
                        parentHeadModule.SetModuleSerialNumber(FAlHeadModule.LoadBackplaneBusMasterInformation().SerialNumber);
                    }
                }
            }
            catch (FAL_Exception e)
            {
                StepOutOnFAlException(module, e);
            }
        }


        #region IDisposable pattern
        // This code added to correctly implement the disposable pattern.
        protected override void Dispose(bool disposing)
        {
            // Prevents a second disposal of the F_AL objects; base.Dispose still runs on every
            // call.
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    // Checking IsValueCreated avoids building the factory and the bus master only
                    // to dispose them.
                    if(m_FalHeadModule.IsValueCreated)
                    {
                        (m_FalHeadModule.Value as IDisposable)?.Dispose();
                    }

                    if(m_FalModules.IsValueCreated)
                    {
                        // Only map values that implement IDisposable are disposed; the map itself
                        // is kept.
                        foreach (IDisposable moduleDispose in m_FalModules.Value.Values.OfType<IDisposable>())
                        {
                            moduleDispose.Dispose();
                        }
                    }
                }

                // Indicate that resources have already been disposed
                m_IsDisposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
