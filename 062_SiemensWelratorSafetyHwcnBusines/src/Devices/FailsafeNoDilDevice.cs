using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices.SpecialCases;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices
{
    /// <summary>
    /// Represents a NoDil device e.g. several devices (CPU, CP, module,...) with implementation of its business logic.
    /// </summary>
    internal abstract class FailsafeNoDilDevice : IFailsafeNoDilDevice, IFailsafeNoDilDeviceBase, IDisposable
    {
        /// <summary>
        /// Resolved on first access and cached. If the loaded DLC is not an
        /// IFailsafeUtilityLoaderDlc, the null is not kept, so the next access loads again.
        /// </summary>
        private IFUtilizer m_Utilizer;

        /// <summary>
        /// Provides access to utilties, e.g. direct interaction with on the object model.
        /// </summary>
        public IFUtilizer Utilizer
        {
            get { return m_Utilizer ?? (m_Utilizer = (DeviceConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.Hwcn.FHwcn.Common.FailsafeUtilityLoader.FailsafeUtilityLoaderDlc") as IFailsafeUtilityLoaderDlc)?.Utilizer); }
        }

        /// <summary>
        /// Determines whether this instance is not assigned shared device.
        /// </summary>
        public abstract bool IsNotAssignedSharedDevice { get; }

        /// <summary>
        /// Factory provider to supply correct type of factories.
        /// </summary>
        protected INoDilFactoryProvider FactoryProvider { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeNoDilDevice"/> class.
        /// </summary>
        /// <param name="configObject">Config Object</param>
        /// <exception cref="FailsafeNoDilBlException">If passed objects or parameters are unexpectedly null.</exception>
        protected FailsafeNoDilDevice(IConfigBase configObject)
        {
            if (configObject == null)
            {
                throw new FailsafeNoDilBlException("The passed config object must not be null.");
            }
            // FactoryProvider and DeviceConfigObject must both be set before InitDeviceProperties.
            // It reads positions through Utilizer, which is resolved from DeviceConfigObject, and
            // creates comparison results through FactoryProvider.
            FactoryProvider = configObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Hwcn.BusinessLogic.Dlc.NoDilFactoryProvider") as INoDilFactoryProvider;
            DeviceConfigObject = configObject;
            InitDeviceProperties();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeNoDilDevice" /> class.
        /// </summary>
        protected FailsafeNoDilDevice()
        {
        }

        /// <summary>
        /// Gets the config object.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>

        public IConfigBase DeviceConfigObject { get; private set; }

        /// <summary>
        /// Gets the device MLFB.
        /// </summary>
        public string DeviceMLFB { get; private set; }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public MultiLanguageString DeviceName { get; private set; }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public string DeviceType { get; private set; }

        /// <summary>
        /// Gets the rack number.
        /// </summary>
        /// <value>
        /// The rack number.
        /// </value>
        public int RackNumber { get; private set; }

        /// <summary>
        /// Gets the slot number.
        /// </summary>
        /// <value>
        /// The slot number.
        /// </value>
        public int SlotNumber { get; private set; }

        /// <summary>
        /// Gets the state off the device with respect to the last executed FAA action.
        /// </summary>
        public ModuleStatus AddressAssignmentState { get; internal set; }


        /// <summary>
        /// Gets the result of the Online/Offline comparison.
        /// </summary>
        public IFailsafeNoDilOnlineOfflineAddressCompareResult OnlineOfflineAddressComparison { get; internal set; }

        /// <summary>
        /// Gets the result of the Online/Offline fbase Id comparison.
        /// </summary>
        public IFailsafeNoDilOnlineOfflineFBaseIdCompareResult OnlineOfflineFBaseIdComparison { get; internal set; }

        /// <summary>
        /// Gets the state with respect to reading of objects online.
        /// </summary>
        public FailsafeNoDilOnlineState OnlineState { get; internal set; }

        /// <summary>
        /// Initializes the device properties.
        /// </summary>
        private void InitDeviceProperties()
        {
            SlotNumber = GetSlotNr();
            RackNumber = GetRackNr();
            DeviceMLFB = GetMLFB();
            DeviceName = GetDeviceName();
            DeviceType = GetDeviceType();
            // The online state starts at none and the assignment state at Unknown. Later FAA
            // actions and online reads set them through the internal setters.
            OnlineState = FailsafeNoDilOnlineState.none;
            AddressAssignmentState = ModuleStatus.Unknown;
            
            // A null factory here makes the next line throw, so the provider must have run
            // PostAttach before any device is built.
            INoDilAddressComparisonResultFactory comparisonFactory = FactoryProvider.GetFactory<INoDilAddressComparisonResultFactory>();
            OnlineOfflineAddressComparison = comparisonFactory.CreateOnlineOfflineAddressCompareResult();
            OnlineOfflineFBaseIdComparison = comparisonFactory.CreateOnlineOfflineFBaseIdCompareResult();
        }

        /// <summary>
        /// Gets the slot number.
        /// </summary>
        /// <returns>
        /// Slot number.
        /// </returns>
        private int GetSlotNr()
        {
            // SlotNumber holds the value after GetCorrectedSlotNumber, not the raw position
            // number.
            int slotNumber = Utilizer.Attribute.GetPositionNumber(DeviceConfigObject); ;

            return NoDilDeviceCreationFactory.GetNoDilDeviceFactory()
                .CreateSpecialCaseSolution<IScOpenControllerSlotNumber>(DeviceConfigObject.ConfigObject, Utilizer.Base)
                .GetCorrectedSlotNumber(slotNumber);
        }

        /// <summary>
        /// Gets the rack number.
        /// </summary>
        /// <returns>
        /// Rack number.
        /// </returns>
        private int GetRackNr()
        {
            // The rack is the position number of the container. It is -1 when there is no
            // container or it lacks the attribute, so such modules sort before rack 0.
            IConfigBase container = DeviceConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            if (container != null)
            {
                return container.AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), -1);
            }
            return -1;
        }

        /// <summary>
        /// Gets device's name.
        /// </summary>
        /// <returns>
        /// Device's name.
        /// </returns>
        private MultiLanguageString GetDeviceName()
        {
            // A missing name becomes an empty string, not null.
            return new MultiLanguageString(DeviceConfigObject.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty));
        }

        /// <summary>
        /// Gets device's MLFB.
        /// </summary>
        /// <returns>
        /// Device's MLFB.
        /// </returns>
        private string GetMLFB()
        {
            // A missing attribute gives an empty string; the same holds for the type name.
            return DeviceConfigObject.AttributeAccess.GetAnyAttribute("OrderNumber", new AttributeAccessCode(), String.Empty);
        }

        /// <summary>
        /// Gets device's type.
        /// </summary>
        /// <returns>
        /// Device's type.
        /// </returns>
        private string GetDeviceType()
        {
            return DeviceConfigObject.AttributeAccess.GetAnyAttribute("TypeName", new AttributeAccessCode(), String.Empty);
        }

        /// <summary>
        /// Returns module's family.
        /// </summary>
        /// <param name="configBase">The module.</param>
        /// <returns></returns>
        protected ModuleFamily GetFamilyType(IConfigBase configBase)
        {
            // Enum.GetValues lists values in order of their underlying value, so when several
            // family names occur in the type name, the lowest value wins. The match is a
            // case-sensitive substring test, and no match gives Unrestricted.
            foreach (var family in Enum.GetValues(typeof(ModuleFamily)).Cast<ModuleFamily>())
            {
                if (configBase.ConfigObjectType.Name.Contains(family.ToString()))
                {
                    return family;
                }
            }
            return ModuleFamily.Unrestricted;
        }

        #region IDispose
        //Disposal has not to be implemented, consider it's implementation belongs to the DLC.

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // With no finalizer, disposing is always true. Derived devices release their resources
            // by overriding Dispose(bool).
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

        

    }
}
