using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers.NetFrameLengthConsistencyChecker
{
    #region FrameLengthMaxValuesOnIFInterface
    /// <summary>
    /// Accessor to PN io frame length maximum values and configuration flags on interface submodule.
    /// </summary>
    internal interface IFrameLengthMaxValuesOnIF
    {
        /// <summary>
        /// Maximum value of input net data length allowed by the runtime version (without I/O check support).
        /// </summary>
        int PnIoMaxDeviceInputNettoDataLength { get; }

        /// <summary>
        /// Maximum value of output net data length allowed by the runtime version (without I/O check support).
        /// </summary>
        int PnIoMaxDeviceOutputNettoDataLength { get; }

        /// <summary>
        /// Maximum value of net data length allowed by the runtime version (without I/O check support).
        /// </summary>
        int PnIoMaxDeviceNettoDataLength { get; }

        /// <summary>
        /// Maximum value of input gross data length allowed by the runtime version (without I/O check support).
        /// </summary>
        int PnIoMaxDeviceInputDataLength { get; }

        /// <summary>
        /// Maximum value of output gross data length allowed by the runtime version (without I/O check support).
        /// </summary>
        int PnIoMaxDeviceOutputDataLength { get; }

        /// <summary>
        /// Maximum value of gross data length allowed by the runtime version (without I/O check support).
        /// </summary>
        int PnIoMaxDeviceDataLength { get; }

        /// <summary>
        /// Consistency check for data length against GSD must be done or not.
        /// </summary>
        bool PnIoGsdLegacyDataLengthConsistencyCheck { get; }
    }
    #endregion

    /// <summary>Frame length maximum values access.</summary>
    internal class FrameLengthMaxValuesOnIF : IFrameLengthMaxValuesOnIF
    {
        /// <summary>
        /// Maximum value of input net data length allowed by the runtime version (without I/O check support).
        /// </summary>
        public int PnIoMaxDeviceInputNettoDataLength
        {
            get { return m_PnIoMaxDeviceInputNettoDataLength; }
        }
        int m_PnIoMaxDeviceInputNettoDataLength;

        /// <summary>
        /// Maximum value of output net data length allowed by the runtime version (without I/O check support).
        /// </summary>
        public int PnIoMaxDeviceOutputNettoDataLength
        {
            get { return m_PnIoMaxDeviceOutputNettoDataLength; }
        }
        int m_PnIoMaxDeviceOutputNettoDataLength;

        /// <summary>
        /// Maximum value of net data length allowed by the runtime version (without I/O check support).
        /// </summary>
        public int PnIoMaxDeviceNettoDataLength
        {
            get { return m_PnIoMaxDeviceNettoDataLength; }
        }
        int m_PnIoMaxDeviceNettoDataLength;

        /// <summary>
        /// Maximum value of input gross data length allowed by the runtime version (without I/O check support).
        /// </summary>
        public int PnIoMaxDeviceInputDataLength
        {
            get { return m_PnIoMaxDeviceInputDataLength; }
        }
        int m_PnIoMaxDeviceInputDataLength;

        /// <summary>
        /// Maximum value of output gross data length allowed by the runtime version (without I/O check support).
        /// </summary>
        public int PnIoMaxDeviceOutputDataLength
        {
            get { return m_PnIoMaxDeviceOutputDataLength; }
        }
        int m_PnIoMaxDeviceOutputDataLength;

        /// <summary>
        /// Maximum value of gross data length allowed by the runtime version (without I/O check support).
        /// </summary>
        public int PnIoMaxDeviceDataLength
        {
            get { return m_PnIoMaxDeviceDataLength; }
        }
        int m_PnIoMaxDeviceDataLength;

        /// <summary>
        /// Consistency check for data length against GSD must be done or not.
        /// </summary>
        public bool PnIoGsdLegacyDataLengthConsistencyCheck
        {
            get { return m_PnIoGsdLegacyDataLengthConsistencyCheck; }
        }
        bool m_PnIoGsdLegacyDataLengthConsistencyCheck;


        /// <summary>
        /// Constructor of interface submbodule config.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">Device Interface Submodule.</param>
        /// <param name="isIDevice">IDevice Yes/No.</param>
        public FrameLengthMaxValuesOnIF(IConfigBase deviceInterfaceSubmodule, bool isIDevice)
        {
            // The argument is checked first, because its core object and facade are used right
            // away.
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("deviceInterfaceSubmodule");
            }

            // The typed accessor is disposed at the end of this block, so only the copied int and
            // bool values outlive it.
            using(var submoduleAccess = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(deviceInterfaceSubmodule.CoreObject, deviceInterfaceSubmodule.HwcnBasicsFacade))
            {
                ITypedModelObjectDecentralInterface decentralAccess = submoduleAccess.PNDecentralInterfaceSubmodule;
                m_PnIoMaxDeviceInputNettoDataLength = decentralAccess.PnIoMaxDeviceInputNettoDataLength;
                m_PnIoMaxDeviceOutputNettoDataLength = decentralAccess.PnIoMaxDeviceOutputNettoDataLength;
                m_PnIoMaxDeviceNettoDataLength = decentralAccess.PnIoMaxDeviceNettoDataLength;
                m_PnIoMaxDeviceInputDataLength = decentralAccess.PnIoMaxDeviceInputDataLength;
                m_PnIoMaxDeviceOutputDataLength = decentralAccess.PnIoMaxDeviceOutputDataLength;
                m_PnIoMaxDeviceDataLength = decentralAccess.PnIoMaxDeviceDataLength;
                m_PnIoGsdLegacyDataLengthConsistencyCheck = decentralAccess.PnIoGsdLegacyDataLengthConsistencyCheck;

                // Only a non-IDevice with the legacy check gets its gross maxima widened by the
                // summed status-byte lengths of all plugged submodules. The net maxima and the
                // flag stay as read.
                if (!isIDevice && m_PnIoGsdLegacyDataLengthConsistencyCheck)
                {
                    int totalIocsLength;
                    int totalIopsLength;
                    GetTotalIopsIocsLength(deviceInterfaceSubmodule, out totalIocsLength, out totalIopsLength);
                    // IOPS totals raise the input limit and IOCS totals raise the output limit.
                    // For example, input 1440 with IOPS 10 gives 1450, output 1440 with IOCS 8
                    // gives 1448, and the total maximum grows by 18.
                    m_PnIoMaxDeviceInputDataLength += totalIopsLength;
                    m_PnIoMaxDeviceOutputDataLength += totalIocsLength;
                    m_PnIoMaxDeviceDataLength += totalIocsLength + totalIopsLength;
                }
            }
        }

        private void GetTotalIopsIocsLength(IConfigBase deviceinterfaceSubmodule, out int totalIocsLength,
            out int totalIopsLength)
        {
            // Both totals start at zero, so an interface without modules adds nothing to the
            // maxima.
            totalIocsLength = 0;
            totalIopsLength = 0;

            var modules =
                PnNavigationUtility.GetModulesFromInterfaceSubmodule(deviceinterfaceSubmodule.CoreObject, null);

            // This is the negated helper result: when true, a submodule's status bytes are counted
            // only if it has an address object.
            bool discardIOXS = !Common.Utility.GetIOXSRequired(deviceinterfaceSubmodule);

            foreach (var module in modules)
            {
                GetIopsIocsLengthofModule(deviceinterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService as IHwcnMetaService,
                    module, ref totalIocsLength, ref totalIopsLength, discardIOXS);
            }
        }


        /// <summary>
        /// Only submodules and subsubmodules contribute. Other device items leave both totals
        /// unchanged.
        /// </summary>
        private void GetIopsIocsLengthofModule(IHwcnMetaService hwcnMetaService, ICoreObject module, ref int iocsLength,
            ref int iopsLength, bool discardIOXS)
        {
            if (DeviceItemType.IsSubModule(module) || DeviceItemType.IsSubSubModule(module))
            {
                IPropertyContainer ad1 = null;
                IPropertyContainer ad2 = null;
                bool bothAreNull = false;
                var haveAddr = AddressUtility.GetAddressObjectsOfModule(module, out ad1, out ad2, out bothAreNull);

                // With discard set, a submodule counts only when address objects were found and at
                // least one of them is not null.
                var cond = false;
                if (discardIOXS)
                    if (haveAddr && !bothAreNull)
                        if (ad1 != null || ad2 != null)
                            cond = true;

                int addedIocs, addedIops;
                // Without discard, every submodule counts, including one that has no address
                // objects.
                if (discardIOXS && !cond)
                {
                    addedIocs = addedIops =0;
                }
                else
                {
                    addedIocs = AttributeUtilities.GetTypeAttribute<int>(hwcnMetaService,
                    module, HwcnBasicsAttributeNames.PnIOCSLength, 0);
                    iocsLength += addedIocs;
                
                    addedIops = AttributeUtilities.GetTypeAttribute<int>(hwcnMetaService,
                        module, HwcnBasicsAttributeNames.PnIOPSLength, 0);
                    iopsLength += addedIops;
                }


                // A submodule with both address objects adds its lengths a second time, once per
                // direction, so IOCS 1 becomes 2. If it was skipped above, the added values are 0
                // and nothing changes.
                if (ad1 != null && ad2 != null)
                {
                    iocsLength += addedIocs;
                    iopsLength += addedIops;
                }
            }
        }
    }
}
