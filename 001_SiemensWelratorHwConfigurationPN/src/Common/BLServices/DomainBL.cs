/*
 * Exposes a domain's PN interfaces split into an IO controller side and an IO device side. When a
 * linked service for either key is requested, the domain's linked interface submodules are
 * filtered by the master or slave flag on their IO connectors, and each match is registered under
 * that key. IoControllerInterfaces and IoDeviceInterfaces then read the registered lists back by
 * the same keys. Any other key falls through to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Domains;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station;
using ATValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using HWModelData = Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    internal class DomainBL : TypedModelObjectBaseBL, ITypedModelObjectDomain
    {
        protected DomainBL(string blServiceName, IConfigBase configObject)
            : base(blServiceName, configObject)
        {
        }

        protected DomainBL(string blServiceName, ICoreObject coreObject)
            : base(blServiceName, coreObject)
        {
        }

        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
            // An interface is registered under the controller key if at least one connector is a
            // master type, and under the device key if at least one is a slave type, so an
            // interface with both kinds of connector appears in both lists.
            switch (linkedBLServiceKey) {
                case "ITypedModelObjectPNInterfaceController":
                    foreach (ICoreObject pnInterface in GetInterfacesOfDomain(ATValues.PnInterfaceType.Controller)) {
                        this.RegisterLinkedBLService(pnInterface, linkedBLServiceKey, linkedBLServiceName);
                    }
                    break;
                case "ITypedModelObjectPNInterfaceDevice":
                    foreach (ICoreObject pnInterface in GetInterfacesOfDomain(ATValues.PnInterfaceType.Device)) {
                        this.RegisterLinkedBLService(pnInterface, linkedBLServiceKey, linkedBLServiceName);
                    }
                    break;
                default:
                    base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
                    break;
            }
        }

        #region ITypedModelObjectDomain Members

        public IEnumerable<ITypedModelObjectPNInterface> IoControllerInterfaces
        {
            // The key must match the one used in OnLinkedBLServiceRegistrationRequest, and both
            // lists are typed as the general PN interface service.
            get { return GetLinkedBLServiceList<ITypedModelObjectPNInterface>("ITypedModelObjectPNInterfaceController", "ITypedModelObjectPNInterface", false); }
        }

        public IEnumerable<ITypedModelObjectPNInterface> IoDeviceInterfaces
        {
            get { return GetLinkedBLServiceList<ITypedModelObjectPNInterface>("ITypedModelObjectPNInterfaceDevice", "ITypedModelObjectPNInterface", false); }
        }

        #endregion

        #region private methods

        private IEnumerable<ICoreObject> GetInterfacesOfDomain(ATValues.PnInterfaceType interfaceType)
        {
            // ToArray copies the linked objects into an array before the using block disposes the
            // collection, so the lazy Where that runs later enumerates the array and not the
            // disposed collection. Each interface's connectors are filtered again whenever the
            // result is enumerated.
            using (ICoreObjectCollection coCol = this.CoreObject.GetLinkedObjects(HWModelData.DomainData.InterfaceSubmodules))
            {
                // Determine the matching interfaces
                return coCol.ToArray().Where(interfaceOfSyncDomain => GetMasterSlaveIoConnectors(interfaceOfSyncDomain, interfaceType).Count() > 0);
            }
        }

        private IEnumerable<ICoreObject> GetMasterSlaveIoConnectors(ICoreObject pnInterface, ATValues.PnInterfaceType pnInterfaceType)
        {
            var ioConnectors = NavigationUtilities.GetIOConnectors(pnInterface);
            // Only the flag for the requested type is checked: Controller looks at IsMasterType
            // and Device looks at IsSlaveType, while any other enum value matches no connector and
            // gives an empty result.
            return ioConnectors.Where(ioConnector => ((pnInterfaceType == ATValues.PnInterfaceType.Controller &&
                                                         AttributeUtilities.GetAttribute<bool>(ioConnector, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "IsMasterType")) ||
                                                        (pnInterfaceType == ATValues.PnInterfaceType.Device &&
                                                         AttributeUtilities.GetAttribute<bool>(ioConnector, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "IsSlaveType"))));
        }

        #endregion
    }
}
