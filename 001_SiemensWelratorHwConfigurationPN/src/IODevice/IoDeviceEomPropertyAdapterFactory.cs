/*
 * Builds named property adapters through which an IO device's update time, watchdog, device
 * number, sync role and RT class are read and written. The constructor captures the device, its
 * parent interface and three flags (assigned to a controller, IRT supported, shared access with
 * parametrization allowed) once. GetAllPropertyAdapterNames uses these flags to decide which names
 * exist, and GetPropertyAdapter maps each name to a Create method that binds a getter and usually
 * a setter. Handlers reach data through BL services loaded per call, through the decentral
 * cycle-times wrapper, or through attribute access on the device. Times are exposed in
 * nanoseconds, while the wrappers work in milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    internal class IoDeviceEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        /// <summary>
        /// Scales between the wrappers' milliseconds and the adapters' nanoseconds. For example, 2
        /// ms becomes 2,000,000 and 2,000,000 becomes 2 ms.
        /// </summary>
        public const int s_MillisecondsToNanoSecondsFactor = 1000000;
        /// <summary>
        /// Priority values passed to CreatePropertyAdapter or CreateEnumPropertyAdapter for the
        /// matching adapter. Update time and its adaption share 3200.
        /// </summary>
        private const int PriorityPnUpdateTimeAutoCalculation = 3100;
        private const int PriorityPnUpdateTime = 3200;
        private const int PriorityPnUpdateTimeAdaption = 3200;
        private const int PriorityPnWatchdogFactor = 3100;
        private const int PriorityPnDeviceNumber = 3000;
        private const int PriorityRTClass = 999;
        private const int PrioritySyncrole = 3000; // Sync role
        /// <summary>
        /// Adapter names. The same strings serve as case labels in both switch statements and as
        /// entries in the name lists.
        /// </summary>
        public const string s_UpdateTime = "PnUpdateTime";
        public const string s_UpdateTimeAutoCalculation = "PnUpdateTimeAutoCalculation";
        public const string s_AdaptUpdateTime = "PnUpdateTimeAdaption";
        public const string s_SyncRole = "SyncRole";
        public const string s_RtClass = "RtClass";
        public const string s_WatchdogFactor = "PnWatchdogFactor";
        public const string s_WatchdogTime = "PnWatchdogTime";
        public const string s_PnDeviceNumber = "PnDeviceNumber";

        private IConfigBase m_CurrentObject;
        private IConfigBase m_ParentInterface;
        private bool m_AssignedToIoController;
        private bool m_IrtSupported;
        private bool m_PdevAssigned;
        /// <summary>
        /// Maps the RT class byte read from the interface BL to the value the adapter exposes (0 to
        /// 1, 3 to 2). SetHandlerRtClass searches it in reverse.
        /// </summary>
        private readonly IDictionary<byte, byte> m_RtClassMapping;

        /// <summary>
        /// The flags and the mapping are computed only here. GetAllPropertyAdapterNames relies on
        /// these cached values instead of re-reading the model.
        /// </summary>
        public IoDeviceEomPropertyAdapterFactory(IConfigBase currentObject)
        {
            // fetch current object in the constructor and don't fetch it every time in the getter and setter methods
            m_CurrentObject = currentObject;
            // The parent must be set before the next lines, because GetInterfaceBLPropertyValue
            // opens its BL service on m_ParentInterface.
            m_ParentInterface = ((IConfigObject)m_CurrentObject).GetParent();
            if (((IConfigObject)m_CurrentObject).GetIOControllerFromIODevice() != null)
            {
                m_AssignedToIoController = true;
            }
            // IRT counts as supported unless the interface BL reports IsIrtNotSupported as true.
            m_IrtSupported = !GetInterfaceBLPropertyValue<bool>("IsIrtNotSupported");
            bool isParametrizationDisallowed = SharedDeviceUtility.IsParametrizationDisallowed(m_ParentInterface.CoreObject, m_ParentInterface.HwcnBasicsFacade);
            // m_PdevAssigned becomes true only when shared access is not SingleAccess and
            // parametrization is not disallowed. With single access it stays false.
            if ((SharedDeviceUtility.GetSharedAccess(m_ParentInterface.CoreObject) != AttributeValues.SharedIoAssignment.SingleAccess)
                && (!isParametrizationDisallowed))
            {
                m_PdevAssigned = true;
            }
            m_RtClassMapping = new Dictionary<byte, byte>();
            m_RtClassMapping.Add(0, 1);
            m_RtClassMapping.Add(3, 2);
        }

        /// <summary>
        /// Returns an empty list when the device has no IO controller. Otherwise the names come in
        /// this order: device number, auto calculation, update time, adaption when the mode is not
        /// Automatic, watchdog factor and time, then sync role and RT class when both IRT and PDEV
        /// flags are set.
        /// </summary>
        public override IList<string> GetAllPropertyAdapterNames()
        {
            var liste = new List<string>();
            if (m_AssignedToIoController)
            {
                liste.Add(s_PnDeviceNumber);
                liste.Add(s_UpdateTimeAutoCalculation);
                liste.Add(s_UpdateTime);
                // The mode is read fresh through the wrapper each time, unlike the cached flags.
                // The using block disposes the wrapper, and UpdateIoCycleVariables runs before
                // UpdateTimeMode is read, the same order the handlers below follow.
                using (IPnIOIFDecentralBLWrapper ioInterfaceDecentralBlWrapper = PnIOIFDecentralBLWrapperFactory.Create(m_ParentInterface))
                {
                    IPnIOIFDecentralCycleTimesBLWrapper ifDecentralCycleTimesBlWrapper = PnIOIFDecentralBLWrapperFactory.GetDefaultCycleTimesBlWrapper(ioInterfaceDecentralBlWrapper);
                    ifDecentralCycleTimesBlWrapper.UpdateIoCycleVariables();
                    if (ifDecentralCycleTimesBlWrapper.UpdateTimeMode != AttributeValues.PnUpdateTimeMode.Automatic)
                    {
                        liste.Add(s_AdaptUpdateTime);
                    }
                }
                liste.Add(s_WatchdogFactor);
                liste.Add(s_WatchdogTime);
                if (m_IrtSupported && m_PdevAssigned)
                {
                    liste.Add(s_SyncRole);
                    liste.Add(s_RtClass);
                }
            }

            return liste;
        }

        /// <summary>
        /// Returns a fixed list whatever the device state. It leaves out watchdog time and device
        /// number, although GetPropertyAdapterForPriority also handles those two names.
        /// </summary>
        public override IList<string> GetAllPropertyAdapterNamesForPriority()
        {
            return new List<string> { s_UpdateTimeAutoCalculation, s_UpdateTime, s_AdaptUpdateTime, s_WatchdogFactor, s_SyncRole, s_RtClass };
        }

        /// <summary>
        /// An unknown name matches no case and returns null.
        /// </summary>
        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            IPropertyAdapter adapter = null;

            switch (name)
            {
                case s_UpdateTime:
                    adapter = CreateUpdateTimePropertyAdapter(name);
                    break;

                case s_UpdateTimeAutoCalculation:
                    adapter = CreateUpdateTimeAutoCalculationPropertyAdapter(name);
                    break;

                // When the mode is Automatic, the adaption adapter stays null, matching its
                // absence from GetAllPropertyAdapterNames.
                case s_AdaptUpdateTime:
                {
                    using (IPnIOIFDecentralBLWrapper ioInterfaceDecentralBlWrapper = PnIOIFDecentralBLWrapperFactory.Create(m_ParentInterface))
                    {
                        IPnIOIFDecentralCycleTimesBLWrapper ifDecentralCycleTimesBlWrapper = PnIOIFDecentralBLWrapperFactory.GetDefaultCycleTimesBlWrapper(ioInterfaceDecentralBlWrapper);
                        ifDecentralCycleTimesBlWrapper.UpdateIoCycleVariables();
                        if (ifDecentralCycleTimesBlWrapper.UpdateTimeMode != AttributeValues.PnUpdateTimeMode.Automatic)
                        {
                            adapter = CreateAdaptUpdateTimePropertyAdapter(name);
                        }
                    }
                    break;
                }
                case s_WatchdogFactor:
                    adapter = CreateWatchdogFactorPropertyAdapter(name);
                    break;

                case s_WatchdogTime:
                    adapter = CreateWatchdogTimePropertyAdapter(name);
                    break;

                case s_SyncRole:
                    adapter = CreateSyncRolePropertyAdapter(name);
                    break;

                case s_RtClass:
                    adapter = CreateRtClassPropertyAdapter(name);
                    break;

                case s_PnDeviceNumber:
                    adapter = CreatePnDeviceNumberPropertyAdapter(name, PriorityPnDeviceNumber);
                    break;
            }
            return adapter;
        }

        /// <summary>
        /// Uses the same mapping as GetPropertyAdapter, except that the adaption adapter is created
        /// without checking the update-time mode.
        /// </summary>
        public IPropertyAdapter GetPropertyAdapterForPriority(string name)
        {
            IPropertyAdapter adapter = null;

            switch (name)
            {
                case s_UpdateTime:
                    adapter = CreateUpdateTimePropertyAdapter(name);
                    break;

                case s_UpdateTimeAutoCalculation:
                    adapter = CreateUpdateTimeAutoCalculationPropertyAdapter(name);
                    break;

                case s_AdaptUpdateTime:
                    adapter = CreateAdaptUpdateTimePropertyAdapter(name);
                    break;

                case s_WatchdogFactor:
                    adapter = CreateWatchdogFactorPropertyAdapter(name);
                    break;

                case s_WatchdogTime:
                    adapter = CreateWatchdogTimePropertyAdapter(name);
                    break;

                case s_SyncRole:
                    adapter = CreateSyncRolePropertyAdapter(name);
                    break;

                case s_RtClass:
                    adapter = CreateRtClassPropertyAdapter(name);
                    break;

                case s_PnDeviceNumber:
                    adapter = CreatePnDeviceNumberPropertyAdapter(name, PriorityPnDeviceNumber);
                    break;
            }
            return adapter;
        }

        /// <summary>
        /// Each call loads the BL service factory through the DLC manager, opens the
        /// ITypedModelObjectIOConnector service on the device, reads one property and disposes the
        /// service on leaving the using block.
        /// </summary>
        private T GetIoConnectorBLPropertyValue<T>(string propertyName)
        {
            T ret;
            using (var service = (m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory).GetBLService<IBaseBehavior>(m_CurrentObject, "ITypedModelObjectIOConnector"))
            {
                ret = service.GetBLProperty<T>(propertyName).PropertyValue;
            }
            return ret;
        }

        /// <summary>
        /// Uses the same pattern, but opens the PnIrtIFDecentralBL service on the parent interface.
        /// It serves IsIrtNotSupported, SyncRolesList and the RT class.
        /// </summary>
        private T GetInterfaceBLPropertyValue<T>(string propertyname)
        {
            T ret;
            using (var service = (m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory).GetBLService<IBaseBehavior>(m_ParentInterface, "PnIrtIFDecentralBL"))
            {
                ret = service.GetBLProperty<T>(propertyname).PropertyValue;
            }
            return ret;
        }

        /// <summary>
        /// Writes through a freshly opened PnIrtIFDecentralBL service on the parent interface. The
        /// service is disposed right after the assignment.
        /// </summary>
        private void SetInterfaceBLPropertyValue<T>(string propertyName, T value)
        {
            using (var service = (m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory).GetBLService<IBaseBehavior>(m_ParentInterface, "PnIrtIFDecentralBL"))
            {
                service.GetBLProperty<T>(propertyName).PropertyValue = value;
            }
        }

        private IPropertyAdapter CreateUpdateTimeAutoCalculationPropertyAdapter(string requestedAdapterName)
        {
            return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(bool), GetHandlerUpdateTimeAutoCalculation, SetHandlerUpdateTimeAutoCalculation, false, PriorityPnUpdateTimeAutoCalculation, false, null, null, true);
        }

        /// <summary>
        /// Reads true when PnUpdateTimeMode on the IO connector equals Automatic, and false for
        /// every other mode.
        /// </summary>
        private object GetHandlerUpdateTimeAutoCalculation(PropertyAdapterBase adapter)
        {
            return (GetIoConnectorBLPropertyValue<byte>("PnUpdateTimeMode") == (byte)AttributeValues.PnUpdateTimeMode.Automatic);
        }

        /// <summary>
        /// Any value that Convert.ToBoolean reads as true selects Automatic, and any other value
        /// selects Adjustable. So turning auto calculation off never leads straight to
        /// FactorDependent or ClockCompensated.
        /// </summary>
        private void SetHandlerUpdateTimeAutoCalculation(PropertyAdapterBase propertyAdapter, object value)
        {
            using (IPnIOIFDecentralBLWrapper ioInterfaceDecentralBlWrapper = PnIOIFDecentralBLWrapperFactory.Create(m_ParentInterface))
            {
                IPnIOIFDecentralCycleTimesBLWrapper ifDecentralCycleTimesBlWrapper = PnIOIFDecentralBLWrapperFactory.GetDefaultCycleTimesBlWrapper(ioInterfaceDecentralBlWrapper);
                if (Convert.ToBoolean(value))
                {
                    ifDecentralCycleTimesBlWrapper.UpdateTimeMode = AttributeValues.PnUpdateTimeMode.Automatic;
                }
                else
                {
                    ifDecentralCycleTimesBlWrapper.UpdateTimeMode = AttributeValues.PnUpdateTimeMode.Adjustable;
                }
            }
        }

        private IPropertyAdapter CreateUpdateTimePropertyAdapter(string requestedAdapterName)
        {
            // IsAutomaticUpdateTime is evaluated once, when the adapter is built. Its result goes
            // in the same argument position that the RT class adapter fills with
            // IsRtClassPropertyReadOnly().
            return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(long), GetHandlerUpdateTime, SetHandlerUpdateTime, IsAutomaticUpdateTime(), PriorityPnUpdateTime, false, null, null, true);
        }

        private bool IsAutomaticUpdateTime()
        {
            if (GetIoConnectorBLPropertyValue<byte>("PnUpdateTimeMode") == (byte)AttributeValues.PnUpdateTimeMode.Automatic)
            {
                return true;
            }
            return false;
        }

        private object GetHandlerUpdateTime(PropertyAdapterBase adapter)
        {
            return GetUpdateTime();
        }

        /// <summary>
        /// Returns nanoseconds. Adjustable and FactorDependent use the interface wrapper's
        /// UpdateTime, and Automatic uses the time Utility computes for the device. Any other mode,
        /// such as ClockCompensated, leaves 0. Example: 1.5 ms becomes 1,500,000.
        /// </summary>
        private long GetUpdateTime()
        {
            long updateTime = 0;
            using (IPnIOIFDecentralBLWrapper ioInterfaceDecentralBlWrapper = PnIOIFDecentralBLWrapperFactory.Create(m_ParentInterface))
            {
                IPnIOIFDecentralCycleTimesBLWrapper ifDecentralCycleTimesBlWrapper = PnIOIFDecentralBLWrapperFactory.GetDefaultCycleTimesBlWrapper(ioInterfaceDecentralBlWrapper);
                ifDecentralCycleTimesBlWrapper.UpdateIoCycleVariables();
                if (ifDecentralCycleTimesBlWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.Adjustable ||
                    ifDecentralCycleTimesBlWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.FactorDependent)
                {
                    updateTime = (long)(ioInterfaceDecentralBlWrapper.UpdateTime * s_MillisecondsToNanoSecondsFactor);
                }
                else if (ifDecentralCycleTimesBlWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.Automatic)
                {
                    float udatetime = Utility.GetUpdateTimeOfIODevice(m_CurrentObject, false);
                    updateTime = (long)(udatetime * s_MillisecondsToNanoSecondsFactor);
                }
            }
            return updateTime;
        }

        /// <summary>
        /// Takes only a value equal to one of the supported update times in nanoseconds. For
        /// example, 4,000,000 becomes 4.0 ms and is stored as the adjustable update time. Any other
        /// value throws a ConfigOpennessUserException that carries the rejected value. The (long)
        /// unboxing needs a boxed long.
        /// </summary>
        private void SetHandlerUpdateTime(PropertyAdapterBase propertyAdapter, object value)
        {
            using (IPnIOIFDecentralBLWrapper ioInterfaceDecentralBlWrapper = PnIOIFDecentralBLWrapperFactory.Create(m_ParentInterface))
            {
                IPnIOIFDecentralCycleTimesBLWrapper ifDecentralCycleTimesBlWrapper = PnIOIFDecentralBLWrapperFactory.GetDefaultCycleTimesBlWrapper(ioInterfaceDecentralBlWrapper);
                ifDecentralCycleTimesBlWrapper.UpdateIoCycleVariables();
                if (CheckUpdateTime((long)value))
                {
                    float updateTime = Convert.ToSingle(value) / s_MillisecondsToNanoSecondsFactor;
                    ifDecentralCycleTimesBlWrapper.SetAdjustableUpdateTime(updateTime);
                }
                else
                {
                    throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidUpdateTime", Convert.ToString(value));
                }
            }
        }

        private IPropertyAdapter CreateAdaptUpdateTimePropertyAdapter(string requestedAdapterName)
        {
            return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(bool), GetHandlerAdaptUpdateTime, SetHandlerAdaptUpdateTime, false, PriorityPnUpdateTimeAdaption, false, null, null, true);
        }

        /// <summary>
        /// Reads true when the mode is FactorDependent or ClockCompensated, and false for any other
        /// mode.
        /// </summary>
        private object GetHandlerAdaptUpdateTime(PropertyAdapterBase adapter)
        {
            using (IPnIOIFDecentralBLWrapper ioInterfaceDecentralBlWrapper = PnIOIFDecentralBLWrapperFactory.Create(m_ParentInterface))
            {
                IPnIOIFDecentralCycleTimesBLWrapper ifDecentralCycleTimesBlWrapper = PnIOIFDecentralBLWrapperFactory.GetDefaultCycleTimesBlWrapper(ioInterfaceDecentralBlWrapper);
                ifDecentralCycleTimesBlWrapper.UpdateIoCycleVariables();
                return ifDecentralCycleTimesBlWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.FactorDependent ||
                    ifDecentralCycleTimesBlWrapper.UpdateTimeMode == AttributeValues.PnUpdateTimeMode.ClockCompensated;
            }
        }

        /// <summary>
        /// Passes the converted bool to SetFactorDepUpdateTime without checking the current mode
        /// first.
        /// </summary>
        private void SetHandlerAdaptUpdateTime(PropertyAdapterBase propertyAdapter, object value)
        {
            using (IPnIOIFDecentralBLWrapper ioInterfaceDecentralBlWrapper = PnIOIFDecentralBLWrapperFactory.Create(m_ParentInterface))
            {
                IPnIOIFDecentralCycleTimesBLWrapper ifDecentralCycleTimesBlWrapper = PnIOIFDecentralBLWrapperFactory.GetDefaultCycleTimesBlWrapper(ioInterfaceDecentralBlWrapper);
                ifDecentralCycleTimesBlWrapper.UpdateIoCycleVariables();
                ifDecentralCycleTimesBlWrapper.SetFactorDepUpdateTime(Convert.ToBoolean(value));
            }
        }

        private IPropertyAdapter CreateWatchdogFactorPropertyAdapter(string requestedAdapterName)
        {
            return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(int), GetHandlerWatchdogFactor, SetHandlerWatchdogFactor, false, PriorityPnWatchdogFactor, false, null, null, true);
        }

        /// <summary>
        /// The attribute is read as a long, with 0 as the passed fallback argument, and exposed as
        /// int. The setter converts back to long before storing.
        /// </summary>
        private object GetHandlerWatchdogFactor(PropertyAdapterBase adapter)
        {
            return Convert.ToInt32(((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", new AttributeAccessCode(), 0));
        }

        private void SetHandlerWatchdogFactor(PropertyAdapterBase propertyAdapter, object value)
        {
            ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute("PnIoWatchdogFactor", Convert.ToInt64(value));
        }

        private IPropertyAdapter CreateWatchdogTimePropertyAdapter(string requestedAdapterName)
        {
            // Passes no setter, so this adapter only derives its value and never writes one.
            return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(long), GetHandlerWatchdogTime, null, true, false);
        }

        /// <summary>
        /// Watchdog time is the update time in nanoseconds times the factor. For example, 2,000,000
        /// ns with factor 3 gives 6,000,000. When GetUpdateTime yields 0, the result is 0 as well.
        /// </summary>
        private object GetHandlerWatchdogTime(PropertyAdapterBase adapter)
        {
            var watchDogFactor =
                (uint)((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", new AttributeAccessCode(), 0);

            return GetUpdateTime() * watchDogFactor;
        }

        private IPropertyAdapter CreateSyncRolePropertyAdapter(string requestedAdapterName)
        {
            return CreateEnumPropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(int), "Siemens.Engineering.HW.SyncRole", GetHandlerSyncRole, SetHandlerSyncRole, false, PrioritySyncrole, false, null);
        }

        /// <summary>
        /// The sync role byte comes from the IO connector BL and is widened to int for the enum
        /// adapter.
        /// </summary>
        private object GetHandlerSyncRole(PropertyAdapterBase adapter)
        {
            return Convert.ToInt32(GetIoConnectorBLPropertyValue<byte>("PnIrtSyncRole"));
        }

        /// <summary>
        /// Checks the value against the interface's SyncRolesList in list order. An exact match is
        /// stored unchanged. If PdevIsntBestmatch is requested and a Conditional entry comes before
        /// any exact match, the value is swapped for Conditional and stored. With no match,
        /// OPN_InvalidSyncRole is thrown. The getter reads PnIrtSyncRole from the IO connector,
        /// while this setter writes SyncRole on the interface BL.
        /// </summary>
        private void SetHandlerSyncRole(PropertyAdapterBase propertyAdapter, object value)
        {
            bool isValid = false;
            // Unboxing with (int) needs the incoming object to be a boxed int before it is
            // narrowed to byte.
            byte newValue = (byte)(int)value;
            foreach (NamedValue item in GetInterfaceBLPropertyValue<List<NamedValue>>("SyncRolesList"))
            {
                byte comparedValue = (byte)item.Value;
                if (newValue == comparedValue)
                {
                    isValid = true;
                    break;
                }
                if (newValue == (int)AttributeValues.PnIrtSyncRole.PdevIsntBestmatch && comparedValue == (int)AttributeValues.PnIrtSyncRole.Conditional)
                {
                    // as part of new functionality a PDEV of type BMTB can also be a sync domain
                    // in this case the setter for sync role updates the new value to match the current one to avoid error
                    newValue = comparedValue;
                    isValid = true;
                    break;
                }
            }
            if (!isValid)
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidSyncRole", Convert.ToString(value));
            }
            SetInterfaceBLPropertyValue<byte>(s_SyncRole, newValue);
        }

        private IPropertyAdapter CreateRtClassPropertyAdapter(string requestedAdapterName)
        {
            return CreateEnumPropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(int), "Siemens.Engineering.HW.RtClass", GetHandlerRtClass, SetHandlerRtClass, IsRtClassPropertyReadOnly(), PriorityRTClass, false, null);
        }

        /// <summary>
        /// Reports read-only when the device's parent is null or the device has no IO system. It
        /// also does so when the parent is an I-device whose PnPdevParametrizationDecentral
        /// attribute reads 0. Every other case is editable.
        /// </summary>
        private bool IsRtClassPropertyReadOnly()
        {
            IConfigBase parent = (IConfigBase)((IConfigObject)((IConfigObject)m_CurrentObject).ConfigObject).GetParent();
            if (parent == null) { return true; }

            if (PnNavigationUtility.GetIOSystemOfIODevice((IConfigObject)m_CurrentObject) == null) { return true; }

            if (((IConfigObject)parent).IsIDevice() &&
                ((IConfigObject)parent).AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0) == 0)
            {
                return true;
            }
            return false;
        }

        private object GetHandlerRtClass(PropertyAdapterBase adapter)
        {
            return GetRtClass();
        }

        /// <summary>
        /// Translates through m_RtClassMapping. For example, a BL value of 3 gives 2, 0 gives 1,
        /// and any unmapped byte gives 0.
        /// </summary>
        private int GetRtClass()
        {
            byte rtClass = GetInterfaceBLPropertyValue<byte>(s_RtClass);
            byte internalValue = 0;
            byte adaptedValue;
            if (m_RtClassMapping.TryGetValue(rtClass, out adaptedValue))
            {
                internalValue = adaptedValue;
            }
            return internalValue;
        }

        /// <summary>
        /// Looks up the mapping in reverse: 2 writes 3 and 1 writes 0. Any other value, 0 included,
        /// throws OPN_InvalidRtClass and writes nothing.
        /// </summary>
        private void SetHandlerRtClass(PropertyAdapterBase propertyAdapter, object value)
        {
            int givenValue = Convert.ToInt32(value);
            bool isValueValid = false;
            byte validValue = 0;
            foreach (var mapping in m_RtClassMapping.Keys)
            {
                if (m_RtClassMapping[mapping] == givenValue)
                {
                    isValueValid = true;
                    validValue = mapping;
                    break;
                }
            }
            if (isValueValid)
            {
                SetInterfaceBLPropertyValue<byte>(s_RtClass, validValue);
            }
            else
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidRtClass", Convert.ToString(value));
            }
        }

        private IPropertyAdapter CreatePnDeviceNumberPropertyAdapter(string requestedAdapterName, int priority)
        {
            return CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(int), GetHandlerPnDeviceNumber, SetHandlerPnDeviceNumber, false, priority, false, null, null, true);
        }

        /// <summary>
        /// Returns the first entry of PnStationNumbersArray, which is read through the IO connector
        /// BL.
        /// </summary>
        private object GetHandlerPnDeviceNumber(PropertyAdapterBase adapter)
        {
            int[] stationNumbers = GetIoConnectorBLPropertyValue<int[]>("PnStationNumbersArray");
            return stationNumbers[0];
        }

        /// <summary>
        /// Writes the PnStationNumber attribute directly on the device instead of going through the
        /// BL service the getter uses. The (int) cast needs a boxed int.
        /// </summary>
        private void SetHandlerPnDeviceNumber(PropertyAdapterBase propertyAdapter, object value)
        {
            ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute("PnStationNumber", (int)value);
        }

        /// <summary>
        /// Converts each supported update time from milliseconds to nanoseconds with the same
        /// truncating cast GetUpdateTime uses, then compares exactly. For example, a supported 0.25
        /// ms becomes 250,000, so 250,000 passes and 250,001 does not.
        /// </summary>
        private bool CheckUpdateTime(long updateTime)
        {
            var supportedIoCycleTimesInNanoseconds = from item in CheckConsistencyUtility.GetSupportedUpdateTimes(m_CurrentObject)
                                                     select (long)(item * s_MillisecondsToNanoSecondsFactor);
            foreach (var item in supportedIoCycleTimesInNanoseconds)
            {
                if (updateTime == item)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
