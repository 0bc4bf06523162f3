using System;
using System.Collections.Generic;

using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CorbaAL.AttributeLibrary.HwcnBasics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Model.CommonDataItemArea.CommonDataItem;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB;
using Siemens.Welrator.HwConfiguration.PNFunctions.Utilities;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface
{
    /// <summary>
    /// Base helper class for all tailor SDB helper classes (central and distributed field devices)
    /// </summary>
    abstract class TailorSdbLogicBase : TailorLogicBase
    {
        #region Members
        /// <summary>
        /// Number of different properties of a tailored device
        /// </summary>
        private const int s_NumberOfDeviceTailorProperties = 7;

        /// <summary>
        /// Cache key for boolean value indicating all rt-c3 devices are optional devices
        /// </summary>
        private const string s_CacheKeyAllRtc3DevicesOptional = "AllRTC3DevicesOptional";

        /// <summary>
        /// The interface submodule
        /// </summary>
        public IConfigObject InterfaceSubmodule { get; private set; }

        /// <summary>
        /// The device tailor properties.
        /// </summary>
        protected BlockDataWrapper<DeviceTailorPropertiesEnum, bool> DeviceTailorProperties { get; private set; }

        #endregion

        /// <summary>
        /// Requires a non-null interface submodule; every later lookup of ports, sync domain and
        /// MRP data starts from it, so a null would only fail later and far from the cause.
        /// </summary>
        protected TailorSdbLogicBase(IConfigObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            InterfaceSubmodule = interfaceSubmodule;

            // Holds one flag per device tailor property; GetDeviceTailorProperties packs exactly
            // this many bits, so the size and the bit loop must change together.
            DeviceTailorProperties = new BlockDataWrapper<DeviceTailorPropertiesEnum, bool>(s_NumberOfDeviceTailorProperties);
        }
        #region Public methods

        /// <summary>
        /// Gets the PN interface type.
        /// </summary>
        public abstract AttributeValues.PnInterfaceType PnInterfaceType { get; }

        /// <summary>
        /// True if the data set header is in Motorola format.
        /// </summary>
        public abstract bool IsDSHeaderMotorolaFormat { get; }

        /// <summary>
        /// Get the parameter dataset struct containing the PD master tailor data.
        /// </summary>
        /// <returns>The paramter dataset struct containing the PD master tailor data.</returns>
        internal ParameterDatasetStruct GetPDMasterTailorDataDatasetStruct()
        {
            // Stays null when no tailoring applies, so callers must accept a missing data set
            // rather than an empty one.
            ParameterDatasetStruct result = null;
            PdMasterTailorDataStruct pdMasterTailorDataStruct = GetPDMasterTailorData();

            if (pdMasterTailorDataStruct != null)
            {
                result = new ParameterDatasetStruct(IsDSHeaderMotorolaFormat);
                // The data set number and identifier come from the struct's split index, so the
                // header and the block body always describe the same record.
                result.ParaDSNumber = pdMasterTailorDataStruct.IndexLow;
                result.ParaDSIdentifier = pdMasterTailorDataStruct.IndexHigh;
                result.AddParaBlock(pdMasterTailorDataStruct.ToByteArray);
            }

            return result;
        }

        /// <summary>
        /// Gets the PD master tailor data.
        /// Note that the Value 'PDMasterTailorInfo' (Value 1 in section DMA_Interface) is calculated as follows:
        ///
        /// Application friendly name (APF): NameOfStation 
        /// APF "PDInterfaceMrpDataAdjust": 1 if the PROFINET interface of the IO controller is fixed configured for the MRP role manager and no devices are tailored, otherwise 0.
        /// APF "PDInterfaceMrpDataCheck": 1 if all PROFINET devices are optional and the project is MRP relevant, otherwise 0.
        /// APF "PDSyncData": Is only set if all devices of the synchronous domain are optional devices and the IO controller is an RT device.
        /// APF "PDIRData": Is set if the IO controller is IRT top router and all participants of the sync domain are optional devices.
        /// </summary>
        /// <value>The PD master tailor data.</value>
        internal virtual PdMasterTailorDataStruct GetPDMasterTailorData()
        {
            PdMasterTailorDataStruct result = null;

            // A missing attribute reads as false, which makes docking ports drop out of the port
            // list.
            var isPnIoTailoringExtDefined = IoControllerInterface.AttributeAccess.GetAnyAttribute<bool>("PnIoTailoringExt", new AttributeAccessCode(), false);

            // The block is built only when address tailoring or machine tailoring is active;
            // otherwise null is returned and no data set is produced.
            if (AddressTailoringEnabled || MachineTailorable)
            {
                // Port infos are collected before the header so that their count can be written
                // into NumberOfPortTailorInfos.
                IList<BlockDataWrapper<PortMasterTailorDataEnum, ushort>> offPortTailorInfos = GetOfPortTailorInfos(isPnIoTailoringExtDefined);

                result = new PdMasterTailorDataStruct();
                result.SetBlockElement(PdMasterTailorDataStructEnum.DeviceGroup, 0);
                result.SetBlockElement(PdMasterTailorDataStructEnum.DeviceTailorProperties, this.GetDeviceTailorProperties());
                // The count is narrowed to ushort, so more than 65535 port entries would wrap; a
                // null list is written as zero.
                result.SetBlockElement(PdMasterTailorDataStructEnum.NumberOfPortTailorInfos, (offPortTailorInfos == null ? (ushort)0 : (ushort)offPortTailorInfos.Count));

                if (offPortTailorInfos != null)
                {
                    foreach (BlockDataWrapper<PortMasterTailorDataEnum, ushort> portMasterTailorData in offPortTailorInfos)
                    {
                        result.AddPortMasterTailorData(portMasterTailorData);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Initializes the tailor properties.
        /// Flags depending on the following business logic relevant attributes:
        /// - PdInterfaceMrpDataAdjust,
        /// - PdInterfaceMrpDataCheck,
        /// - PMDeviceId.
        /// </summary>
        public virtual void InitTailorProperties()
        {
            // Read once so that every address-dependent flag below is based on the same value.
            var addressTailoringEnabled = AddressTailoringEnabled;

            DeviceTailorProperties.SetBlockElement(DeviceTailorPropertiesEnum.NameOfStation, addressTailoringEnabled);
            // MRP adjust and check flags are set only when address tailoring is on as well; the
            // attribute alone is not enough.
            DeviceTailorProperties.SetBlockElement(DeviceTailorPropertiesEnum.PDInterfaceMrpDataAdjust, SdbUtility.HasPDInterfaceMrpDataAdjust(InterfaceSubmodule) && addressTailoringEnabled);
            DeviceTailorProperties.SetBlockElement(DeviceTailorPropertiesEnum.PDInterfaceMrpDataCheck, SdbUtility.HasPDInterfaceMrpDataCheck(InterfaceSubmodule) && addressTailoringEnabled);
            // PDSyncData does not depend on address tailoring alone; it also covers the
            // machine-tailorable case where all RT class 3 devices are optional.
            DeviceTailorProperties.SetBlockElement(DeviceTailorPropertiesEnum.PDSyncData, GetPDSyncDataValue());
        }

        /// <summary>
        /// Determines if the IO controller or device is IRT top station (communicating in a switch).
        /// </summary>
        public abstract bool HasPDIRData();

        #endregion

        #region Protected methods
        /// <summary>
        /// Gets the PortTailorInfos of all ports of the interface
        /// </summary>
        /// <param name="isPnIoTailoringExtDefined">Is the instance variabe tailoring defined for the IO controller</param>
        /// <returns>The created <see cref="BlockDataWrapper" /> or null</returns>
        protected IList<BlockDataWrapper<PortMasterTailorDataEnum, ushort>> GetOfPortTailorInfos(bool isPnIoTailoringExtDefined)
        {
            // Ports are visited in sorted order, so the port infos in the data set follow a fixed
            // order and not the collection order.
            IConfigObjectCollection ports = NavigationUtilities.GetPortModules(this.InterfaceSubmodule);
            List<BlockDataWrapper<PortMasterTailorDataEnum, ushort>> result = new List<BlockDataWrapper<PortMasterTailorDataEnum, ushort>>();

            // Instantiate the PortTailorSdbLogic class for each port
            foreach (IConfigBase configObject in NavigationUtilities.SortPortObjects(ports))
            {
                bool dockingPort = false;
                // ToBlockDataWrapper reports through dockingPort whether the port is
                // multi-connectable and has that enabled.
                PortTailorSdbLogic portTailorLogic = new PortTailorSdbLogic(configObject, this);

                List<BlockDataWrapper<PortMasterTailorDataEnum, ushort>> portTailorInfos = portTailorLogic.ToBlockDataWrapper(ref dockingPort, isPnIoTailoringExtDefined);
                // Docking ports count only with instance tailoring. A null list means the port has
                // nothing to tailor and is skipped.
                if (!dockingPort || isPnIoTailoringExtDefined)
                {
                    if (portTailorInfos != null)
                    {
                        result.AddRange(portTailorInfos);
                    }
                }
            }

            // Never null; an interface without tailorable ports yields an empty list and a port
            // count of zero.
            return result;
        }

        /// <summary>
        /// Gets the device tailor properties.
        /// </summary>
        /// <returns>The device tailor properties.</returns>
        protected UInt16 GetDeviceTailorProperties()
        {
            // Every flag is recomputed first, so the packed value never reflects stale state from
            // an earlier call.
            Int32 tailorProperties = 0;

            this.InitTailorProperties();

            for (byte i = 0; i < s_NumberOfDeviceTailorProperties; i++)
            {
                // Bit i holds the flag with enum value i. For example, if only values 0 and 3 are
                // true, the result is 0x0009, subject to SetBit's bit order.
                SdbUtility.SetBit(ref tailorProperties, s_NumberOfDeviceTailorProperties, i, this.DeviceTailorProperties.GetBlockElement((DeviceTailorPropertiesEnum)i));
            }

            return (UInt16)tailorProperties;
        }

        /// <summary>
        /// Determines if PD synchronization data has to be tailored
        /// </summary>
        /// <returns>A boolean value indicatin if PD synchronization data has to be tailored</returns>
        protected bool HasPDSyncData()
        {
            // Sync data can only apply when the interface runs synchronised RT and actually
            // belongs to a sync domain.
            return (SdbUtility.IsRTSync(InterfaceSubmodule, PnInterfaceType) && (NavigationUtilities.GetSyncDomainOfInterface(InterfaceSubmodule) != null));
        }

        /// <summary>
        /// Determines if PD IR frame data has to be tailored.
        /// </summary>
        protected bool CalculateTailorPDIRData()
        {
            // IR frame data is tailored only when this station is IRT top and at least one other
            // sync participant is an optional device.
            if (HasPDIRData() && HasSyncDomainOptionalDevice())
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Gets the PD synchronization data value
        /// </summary>
        /// <returns>The pd synchronization data value</returns>
        private bool GetPDSyncDataValue()
        {
            // Without sync data no further check is needed; this also keeps
            // AreAllRTC3DevicesOptional from running when there is no sync domain.
            if (!HasPDSyncData())
            {
                return false;
            }

            //if drag&drop has been performed, IO Controller could be unknown
            if (AddressTailoringEnabled)
            {
                return true;
            }

            // This checks the controller interface with the controller type, which for distributed
            // devices may differ from InterfaceSubmodule.
            bool isIoController = SdbUtility.IsRTSync(IoControllerInterface.ConfigObject, AttributeValues.PnInterfaceType.PnInterfaceType_IoController);

            // Only machine tailoring on a synchronised controller with every other RT class 3
            // participant optional turns this flag on.
            return (MachineTailorable && isIoController && AreAllRTC3DevicesOptional());
        }

        /// Optional devices do not need to be configured by user. Due to this there is no need for pd addesses and 
        /// pd sync data calculation from 2900 (do not tailor) SDB block. Since the 2900 (factored) SDB block is used, 
        /// the SDB tailored data here is not required.
        private bool AreAllRTC3DevicesOptional()
        {
            // Callers reach this only after HasPDSyncData has confirmed that a sync domain exists,
            // so syncDomain is not null here.
            IConfigObject syncDomain = NavigationUtilities.GetSyncDomainOfInterface(InterfaceSubmodule);
            AcfSyncDomain syncDomainAcf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as AcfSyncDomain;

            if (syncDomainAcf == null)
            {
                return false;
            }

            bool result;
            // The result is cached per configuration and per sync domain id, so interfaces in the
            // same domain share one scan of its participants.
            CacheAccessCode cacheAccess = IoControllerInterface.ConfigObject.HwcnBasicsFacade.CacheService.LoadData(ObjectId.Null, CacheScope.PerConfig,
                                                                            s_CacheKeyAllRtc3DevicesOptional + syncDomain.ConfigObject.CoreObject.Id.ToString(), out result);

            // On a hit the stored value is returned as it is; a change to the participants is only
            // seen once the per-configuration cache is gone.
            if (cacheAccess == CacheAccessCode.Hit)
            {
                return result;
            }

            foreach (IConfigObject interfaceModule in syncDomainAcf.SynchronizedParticipants)
            {
                // The controller interface is left out because it is never an optional device
                // itself; any other non-optional participant ends the scan.
                if (!MachineTailorUtility.IsOptionalDeviceEnabled(interfaceModule) && interfaceModule != IoControllerInterface)
                {
                    IoControllerInterface.ConfigObject.HwcnBasicsFacade.CacheService.SaveData(ObjectId.Null, CacheScope.PerConfig,
                        s_CacheKeyAllRtc3DevicesOptional + syncDomain.ConfigObject.CoreObject.Id.ToString(), false);
                    return false;
                }
            }

            IoControllerInterface.ConfigObject.HwcnBasicsFacade.CacheService.SaveData(ObjectId.Null, CacheScope.PerConfig,
                s_CacheKeyAllRtc3DevicesOptional + syncDomain.ConfigObject.CoreObject.Id.ToString(), true);
            return true;
        }

        /// <summary>
        /// Determines whether the sync domain of the given interface has optional devices (except the given interface).
        /// </summary>
        protected bool HasSyncDomainOptionalDevice()
        {
            var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(InterfaceSubmodule);
            var syncDomainAcf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as AcfSyncDomain;

            if (syncDomainAcf == null)
            {
                return false;
            }

            foreach (IConfigObject interfaceModule in syncDomainAcf.SynchronizedParticipants)
            {
                if (MachineTailorUtility.IsOptionalDeviceEnabled(interfaceModule) &&
                    !(interfaceModule.Equals(InterfaceSubmodule)))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

    }
}
