/*
 * Checks the hardware configuration under a controller against the address and slot data in the
 * controller's reference system data blocks. CheckConfigurationAgainstReference first has an
 * SdbProcessService fill three dictionaries from the filtered PROFINET and PROFIBUS blocks. It
 * then walks each interface submodule of the controller, that interface's master system and every
 * head module linked to it, and hands each device to a new DeviceChecker. The three dictionaries
 * are the state shared between the two steps: the service writes them and every DeviceChecker gets
 * the same instances, so the fill step must run first. The logger is only passed on to each
 * DeviceChecker, since this class logs nothing itself.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    internal class AddressReuseChecker : IAddressReuseChecker
    {
        private readonly IErrorMessageLogger m_ErrorMessageLogger;
        private readonly IAddressReuseCheckerHelper m_CheckerHelper;

        /// <summary>
        /// Input and output address maps keyed by a uint address, filled from the reference blocks
        /// and handed to every device check. Entries last for the life of the instance, so a second
        /// call on the same checker starts with whatever the first call left in them.
        /// </summary>
        private readonly Dictionary<uint, ModuleId> m_InAddressList = new Dictionary<uint, ModuleId>();
        private readonly Dictionary<uint, ModuleId> m_OutAddressList = new Dictionary<uint, ModuleId>();
        /// <summary>
        /// Slots taken from the reference blocks, shared in the same way as the two address maps.
        /// </summary>
        private readonly Dictionary<SlotId, uint> m_UsedSlots = new Dictionary<SlotId, uint>();

        // Hardware catalog (HWCN) profinetSystemDataType
        private readonly List<int> m_ProfinetSdbTypes = new List<int> { 2003 };

        // Hardware catalog (HWCN) profibusSystemDataType
        private readonly List<int> m_ProfibusSdbTypes = new List<int> { 20 };

        public AddressReuseChecker(IErrorMessageLogger errorMessageLogger, IAddressReuseCheckerHelper checkerHelper)
        {
            m_ErrorMessageLogger = errorMessageLogger ?? throw new ArgumentNullException(nameof(errorMessageLogger));
            m_CheckerHelper = checkerHelper ?? throw new ArgumentNullException(nameof(checkerHelper));
        }

        public void CheckConfigurationAgainstReference(ICoreObject controller)
        {
            // A null controller is rejected before any block is read or any dictionary is touched.
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            CreateDictionariesFromReference(controller);
            CheckConfiguration(controller);
        }

        private void CreateDictionariesFromReference(ICoreObject controller)
        {
            // Both calls filter the controller's blocks by the one-entry type lists above; an
            // empty result just skips the matching loop below.
            IList<ISystemDataBlock> profinetSdbs = m_CheckerHelper.GetFilteredSdbs(controller, m_ProfinetSdbTypes);
            IList<ISystemDataBlock> profibusSdbs = m_CheckerHelper.GetFilteredSdbs(controller, m_ProfibusSdbTypes);
            // The service writes straight into this checker's own dictionaries, so nothing has to
            // be copied back after the loops.
            ISdbProcessService sdbProcessService = new SdbProcessService(m_InAddressList, m_OutAddressList, m_UsedSlots);
            foreach (var profinetSdb in profinetSdbs)
            {
                sdbProcessService.ProcessAddressInfoFromProfinetSdb(profinetSdb);
            }

            // The PositionNumber of the controller's container serves as the PROFIBUS master
            // address for every PROFIBUS block, with 0 passed as the fallback value when the
            // attribute is not found.
            var profibusMasterAddress = controller.GetLinkedObject(DeviceItemData.Container).GetConfigObject().AttributeAccess.GetAnyAttribute(AddressReuseCheckerConstants.AttribNamePositionNumber, new Basics.Basics.AttributeAccessCode(), 0);
            foreach (var profibusSdb in profibusSdbs)
            {
                sdbProcessService.ProcessAddressInfoFromProfibusSdb(profibusSdb, profibusMasterAddress);
            }
        }

        /// <summary>
        /// Checks whether the configuration is valid.
        /// </summary>
        /// <param name="controller">Controller CoreObject  to check.</param>
        private void CheckConfiguration(ICoreObject controller)
        {
            // Go through all controller interfaces
            foreach (ICoreObject controllerInterface in m_CheckerHelper.GetInterfaceSubmodules(controller))
            {
                CheckConfigurationOfControllerInterface(controllerInterface);
            }
        }

        private void CheckConfigurationOfControllerInterface(ICoreObject controllerInterface)
        {
            bool isProfinetInterface = m_CheckerHelper.IsProfinetInterface(controllerInterface);

            // An interface without a master system has no devices to check and is skipped.
            ICoreObject masterSystem = m_CheckerHelper.GetMasterSystem(controllerInterface, isProfinetInterface);
            if (masterSystem == null)
            {
                return;
            }

            // The master system's PositionNumber serves as the IO system number for all of its
            // devices, with -1 passed as the fallback value.
            int ioSystemNumber = masterSystem.GetConfigObject().AttributeAccess.GetAnyAttribute(AddressReuseCheckerConstants.AttribNamePositionNumber, new Basics.Basics.AttributeAccessCode(), -1);

            // ContainerRecursive also returns head modules below nested containers, and the using
            // block disposes the collection once the loop ends.
            using (ICoreObjectCollection ioDeviceCollection = masterSystem.GetLinkedObjects(MastersystemData.HeadModules, GetLinkedObjectsFlags.ContainerRecursive))
            {
                foreach (ICoreObject ioDevice in ioDeviceCollection)
                {
                    CheckConfigurationOfDevice(ioDevice, ioSystemNumber, controllerInterface);
                }
            }
        }

        private void CheckConfigurationOfDevice(ICoreObject ioDevice, int ioSystemNumber, ICoreObject controllerInterface)
        {
            ICoreObject hardwareContainer = ioDevice.GetLinkedObject(BaseDeviceItemData.LogicalContainer);
            // Each device gets a fresh DeviceChecker, but all of them share the same three
            // dictionaries, so any change one check makes to them is seen by the next.
            IDeviceChecker deviceChecker = new DeviceChecker(m_CheckerHelper, m_ErrorMessageLogger, m_InAddressList, m_OutAddressList, m_UsedSlots);
            deviceChecker.CheckDevice(ioDevice, hardwareContainer, ioSystemNumber, controllerInterface.GetConfigObject());
        }
    }
}
