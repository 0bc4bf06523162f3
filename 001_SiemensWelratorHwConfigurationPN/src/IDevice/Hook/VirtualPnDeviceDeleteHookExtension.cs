/*
 * Runs during deletion. When the deleted object is an IO controller device item, it goes through
 * that controller's IO devices and takes the parent of each one as its interface. From each
 * interface it collects the virtual slaves at position 0, their virtual modules and those modules'
 * device items. An interface still connected to a target that is not itself being deleted is
 * skipped. All collected objects are deleted only after the walk, and objects already deleted or
 * being deleted are skipped.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Hook
{
    public class VirtualPnDeviceDeleteHookExtension
        : DlcBase, IHookExtensionProvider, IDeletingHook
    {
        #region interfaces
        object IHookExtensionProvider.GetHookExtension(Type hookType)
        {
            // Returns this instance for any requested hook type it can be assigned to, such as
            // IDeletingHook; otherwise null.
            if (hookType.IsInstanceOfType(this))
            {
                return this;
            }
            return null;
        }

        void IDeletingHook.OnDeleting(ICoreObject deletedObject, IDeleteContext deleteContext)
        {
            DeviceItemType dit = Basics.Utilities.DeviceItemType.Get(deletedObject);

            // Deletion of any other object is ignored.
            if (dit != null && dit.IOControllerDevice)
            {
                // Objects are only collected here and deleted after the walk, so no delete runs
                // while the linked-object collections are being enumerated.
                List<ICoreObject> toDelete = new List<ICoreObject>();

                var isyanchors = NavigationUtilities.GetIoDevicesOfIoController(deletedObject);

                foreach (ICoreObject isya in isyanchors)
                {
                    // The parent of each IO device is used as the interface submodule whose
                    // virtual slaves and connectors are examined.
                    ICoreObject iSw = isya.GetLinkedObject(BaseDeviceItemData.Parent);

                    // Computed once per interface and applied to all of its virtual slaves.
                    bool doNotDeleteVirtualModules = StillConnectedToValidTarget(iSw);

                    using (ICoreObjectCollection virtualSlaves = iSw.GetLinkedObjects(
                        DeviceItemBaseData.VirtualSlave,
                        GetLinkedObjectsFlags.OmitGlobalMasterDerivation))
                    {
                        foreach (ICoreObject virtualSlave in virtualSlaves)
                        {
                            // Remove virtual modules only if the interface is removed
                            if (AttributeUtilities.GetPositionNumber(virtualSlave) == 0 && doNotDeleteVirtualModules == false)    // Interface submodule?
                            {
                                ICoreObject[] virtualModules = NavigationUtilities.GetVirtualModules(virtualSlave, false);
                                if (virtualModules != null)
                                {
                                    foreach (ICoreObject vm in virtualModules)
                                    {
                                        using (ICoreObjectCollection deviceItems = vm.GetLinkedObjects(
                                            DeviceItemData.DeviceItems,
                                            GetLinkedObjectsFlags.OmitGlobalMasterDerivation))
                                        {
                                            if (deviceItems != null)
                                            {
                                                foreach (ICoreObject deviceItem in deviceItems)
                                                {
                                                    // Device items are added before their module, and
                                                    // modules before their slave, so children come
                                                    // earlier in the deletion order.
                                                    toDelete.Add(deviceItem);
                                                }
                                            }
                                        }
                                        toDelete.Add(vm);
                                    }
                                }
                                toDelete.Add(virtualSlave);
                            }
                        }
                    }
                }

                foreach (ICoreObject coreObject in toDelete)
                {
                    // An object may already be gone, or be in the middle of deletion, because of
                    // an earlier delete in this list or the ongoing delete.
                    if (coreObject.IsDeleted == false && coreObject.IsDeleting == false)
                    {
                        coreObject.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Check if the given interface submodule also has connected target devices that will not be deleted
        /// </summary>
        private bool StillConnectedToValidTarget(ICoreObject interfaceSubmodule)
        {
            IList<ICoreObject> connectors = IntegratedSharedIAndIoDeviceService.GetAssignedConnectors(interfaceSubmodule);
            int deletedTargetCount = 0;
            // Example: 3 connectors whose targets include 2 being deleted gives 3 - 2 = 1 > 0, so
            // the method returns true. No connectors, or all targets being deleted, gives false.
            int connectedTargetCount = connectors.Count;

            foreach (ICoreObject connector in connectors)
            {
                var isyConnector = DomainObjectFactorySID.FromIoDeviceConnector(connector);

                ICoreObject target = IntegratedSharedIAndIoDeviceService.FindTargetFromIoDeviceConnector(isyConnector);
                if (target.IsDeleting) deletedTargetCount++;
            }

            return (connectedTargetCount - deletedTargetCount) > 0;
        }

        #endregion
        #region DLC

        /// <summary>
        /// Instances are created through Clone, which attaches each new one to a working context.
        /// </summary>
        protected VirtualPnDeviceDeleteHookExtension()
        { }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            // Each clone is a fresh instance attached to the given context.
            VirtualPnDeviceDeleteHookExtension vdc = new VirtualPnDeviceDeleteHookExtension();
            ((IDlc)vdc).Attach(workingContext);
            return vdc;
        }

        #endregion

    }
}
