/*
 * Adds PN interface and station links, plus the shared-device flag, on top of the module behavior
 * inherited from ModuleBL. Registration requests for this property and for the two linked-service
 * keys are handled here, and every other name is passed to the base class so inherited properties
 * and links keep working. GetSpecificLinkedBLServiceName routes interface submodules to the PN
 * interface service name. Accept dispatches visitors to the interface-container overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station;
using ATValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    internal class InterfaceContainerBL : ModuleBL, ITypedModelObjectInterfaceContainer
    {
        protected InterfaceContainerBL(string blServiceName, IConfigBase configObject)
            : base(blServiceName, configObject)
        {
        }

        protected InterfaceContainerBL(string blServiceName, ICoreObject coreObject)
            : base(blServiceName, coreObject)
        {
        }

        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            // The base names are added first, then this class's own; a null list returns before
            // the base is called.
            if (behavioralPropertyNames == null) return;
            base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);
            behavioralPropertyNames.Add("PnIoSharedDeviceSupported");
        }

        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
            switch (linkedBLServiceKey) {
                case "ITypedModelObjectPNInterface":
                    // Each interface submodule of this object is registered under the key, so
                    // PnInterfaces is empty when there are none.
                    foreach (ICoreObject pnInterface in NavigationUtilities.GetInterfaceSubmodules(this.CoreObject)) {
                        base.RegisterLinkedBLService(pnInterface, linkedBLServiceKey, linkedBLServiceName);
                    }
                    break;
                case "ITypedModelObjectStation":
                    var station = this.CoreObject.GetLinkedObject(BaseDeviceItemData.LogicalContainer);
                    // Without a logical container nothing is registered, and Station then returns
                    // null through FirstOrDefault.
                    if (station == null) { break; }
                    this.RegisterLinkedBLService(station, linkedBLServiceKey, linkedBLServiceName);
                    break;
                default:
                    base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
                    break;
            }
        }

        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            if ("PnIoSharedDeviceSupported".Equals(blPropertyName)) {
                // The getter passes false as the fallback value for the attribute.
                BehaviorManager.RegisterBLProperty<bool>("PnIoSharedDeviceSupported", ac => ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIoSharedDeviceSupported", ac, false), null, true, false, null);
                return;
            }
            base.OnBLPropertyRegistrationRequest(blPropertyName);
        }

        protected override string GetSpecificLinkedBLServiceName(ICoreObject linkedObject, string baseLinkedBLServiceName)
        {
            // For an interface submodule the base name is ignored and the PN interface service
            // name is used; any other object is resolved by the base class.
            if (DeviceItemType.Get(linkedObject).InterfaceSubmodule) {
                return "ITypedModelObjectPNInterface";
            }
            return base.GetSpecificLinkedBLServiceName(linkedObject, baseLinkedBLServiceName);
        }

        #region ITypedModelObjectInterfaceContainer Members

        public bool PnIoSharedDeviceSupported
        {
            get { return GetBLProperty<bool>("PnIoSharedDeviceSupported").PropertyValue; }
        }

        public IEnumerable<ITypedModelObjectPNInterface> PnInterfaces
        {
            get { return GetLinkedBLServiceList<ITypedModelObjectPNInterface>("ITypedModelObjectPNInterface", null, false); }
        }

        public ITypedModelObjectStation Station
        {
            // This class registers at most one station, so the first entry or null is returned.
            get { return GetLinkedBLServiceList<ITypedModelObjectStation>("ITypedModelObjectStation", null, false).FirstOrDefault(); }
        }

        #endregion

        #region ITypedModelObjectVisitable Members

        public override void Accept(ITypedObjectModelVisitor visitor)
        {
            // The cast makes the compiler pick the visitor's interface-container overload rather
            // than one for a base type.
            visitor.Visit((ITypedModelObjectInterfaceContainer)this);
        }

        #endregion
    }
}
