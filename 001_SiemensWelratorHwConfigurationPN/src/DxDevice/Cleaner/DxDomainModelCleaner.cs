/*
 * Resets an interface submodule that took part in direct data exchange. It deletes each of the
 * submodule's direct-data-exchange objects, then removes its virtual devices from the bottom up
 * (submodule, module, device). Last, it clears the provider and consumer flags and sets the sync
 * role and frame class back to NotSynchronized and Class1Frame. All of this work goes through
 * domain-object interfaces, so the collections and attribute storage come from whichever
 * implementation is passed in.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;
using System.Collections.Generic;
using PnIoFrameClass = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoFrameClass;
using PnIrtSyncRole = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIrtSyncRole;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
    internal class DxDomainModelCleaner : IDxDomainModelCleaner
    {
        public void CleanUpCcdxConnectionParticipant(IDxInterfaceSubmoduleDomainObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }
            InternalCleanUpCcdxConnectionParticipant(interfaceSubmodule);
        }

        private void InternalCleanUpCcdxConnectionParticipant(IDxInterfaceSubmoduleDomainObject interfaceSubmodule)
        {

            // DxInterfaceSubmoduleDomainObject returns a new list built before this loop, so
            // deleting items inside the loop does not change the sequence being enumerated.
            foreach (IDirectDataExchangeDomainObject item in interfaceSubmodule.DirectDataExchangeObjects)
            {
                item.Delete();
            }

            RemoveVirtualDevices(interfaceSubmodule);

            HandleAttributes(interfaceSubmodule);
        }

        private void HandleAttributes(IDxInterfaceSubmoduleDomainObject interfaceSubmodule)
        {
            interfaceSubmodule.IsProvider = false;
            interfaceSubmodule.IsConsumer = false;

            // In DxInterfaceSubmoduleDomainObject, these two values are written to the IO
            // controller found from the submodule, not to the submodule itself.
            interfaceSubmodule.PnIrtSyncRole = PnIrtSyncRole.NotSynchronized;
            interfaceSubmodule.PnIoFrameClass = PnIoFrameClass.Class1Frame;
        }

        private void RemoveVirtualDevices(IDxInterfaceSubmoduleDomainObject interfaceSubmodule)
        {
            foreach (IDxVirtualDeviceDomainObject item in interfaceSubmodule.VirtualDevices)
            {
                // Depth-first: each module and its submodule are deleted before the virtual device
                // that owns them.
                RemoveVirtualModules(item.VirtualModules);
                item.Delete();
            }
        }

        private void RemoveVirtualModules(IEnumerable<IDxVirtualModuleDomainObject> virtualModules)
        {       
            foreach (IDxVirtualModuleDomainObject item in virtualModules)
            {
                // Null entries in the module sequence are skipped. A module without a submodule is
                // still deleted, because RemoveVirtualSubmodule ignores null.
                if (item != null)
                {
                    RemoveVirtualSubmodule(item.VirtualSubmodule);
                    item.Delete();
                }
            }
        }

        private void RemoveVirtualSubmodule(IDxDomainObjectRemovable virtualSubmodule)
        {
            if (virtualSubmodule != null)
            {
                virtualSubmodule.Delete();
            }
        }
    }
}
