/*
 * Collects the runtime elements of an interface submodule from the device items behind its first
 * linked virtual slave that has position number 0. The HwcnBasicsFacade is loaded from the
 * submodule's working context and gives config-object access for each item, and the item's Subtype
 * decides which items are dropped. Clone returns null, so this extension produces no copy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Core.Model;
using Siemens.Welrator.HwConfiguration.Itf.Subtypes;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;


namespace Siemens.Welrator.HwConfiguration.PNFunctions._Ext
{
    /// <summary>
    /// Business Logic Extension for the object class IDevicePnInterface.
    /// </summary>
    internal class IDevicePnInterfaceBLExtension
        : DlcBase, NetworksBLExtension.IDefaultRuntimeElementsBLExtension
    {
        /// <summary>
        /// Returns the runtime elements of a PnDevice (Device + VirtualModule) for the given interface submodule.
        /// The DP-Slaves of the Slave Interface Module are the runtime elements of the given IDevice interface module.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule of which the runtime elements should be returned</param>
        /// <returns>Runtime elements of the given interface module</returns>
        public IEnumerable<ICoreObject> GetRuntimeElements(ICoreObject interfaceSubmodule)
        {
            // A null submodule gives an empty sequence, not null, so the result can always be
            // enumerated.
            if (interfaceSubmodule == null)
                return Enumerable.Empty<ICoreObject>();
            var runtimeElements = new List<ICoreObject>();
            // The facade is loaded by name through the DlcManager of the submodule's context; both
            // casts expect that context to be an IDlc and the loaded object to implement
            // IHwcnBasicsFacade.
            var bsAccess = ((interfaceSubmodule.Context as IDlc).WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade")) as IHwcnBasicsFacade;
            // The using block disposes the linked-object collection when the scan ends, including
            // when the break below leaves the loop.
            using (var objects = interfaceSubmodule.GetLinkedObjects(DeviceItemBaseData.VirtualSlave, GetLinkedObjectsFlags.UseFilter))
            {
                foreach (ICoreObject objfrmVirtualSlave in objects)
                {

                    // Only a virtual slave with position number 0 is walked; slaves at other
                    // positions are skipped.
                    if ((AttributeUtilities.GetPositionNumber(objfrmVirtualSlave) == 0))
                    {
                        foreach (var virtualModule in NavigationUtilities.GetVirtualModules(objfrmVirtualSlave, true))
                        {
                            using (var deviceItems = virtualModule.GetLinkedObjects(DeviceItemData.DeviceItems, GetLinkedObjectsFlags.UseFilter))
                            {
                                foreach (ICoreObject objfrmDeviceItem in deviceItems)
                                {
                                    var attributeAccessCode = new AttributeAccessCode();
                                    var configObj = bsAccess.GetConfigObject(objfrmDeviceItem);
                                    // Only the access code of this read takes part in the test
                                    // below, so an item whose ClockSyncMode attribute cannot be
                                    // read is left out.
                                    bool isClockSyncMode = configObj.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", attributeAccessCode, false);
                                    Subtype st = Subtype.Get(objfrmDeviceItem);
                                    // Items whose subtype is both IM and Submodule are excluded;
                                    // an item with a readable ClockSyncMode and subtype IM but not
                                    // Submodule is kept.
                                    if (attributeAccessCode.IsOkay && ( !(st.IM && st.Submodule)))
                                        runtimeElements.Add(objfrmDeviceItem);                                    
                                }
                            }
                        }

                        // Leaving after the first position-0 slave means any later slaves in the
                        // link list are not examined.
                        break;
                    }
                }
            }
            return runtimeElements.AsEnumerable<ICoreObject>();
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }
    }
}
