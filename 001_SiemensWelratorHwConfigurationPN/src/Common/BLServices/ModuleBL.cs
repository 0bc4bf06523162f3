using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Contracts.ModuleCommand;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.LogicalFilters;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    /// <summary>
    /// Implementation of bl service of Profinet module.
    /// </summary>
    internal class ModuleBL : TypedModelObjectBaseBL, ITypedModelObjectModule
    {
        #region Constructor
        /// <summary>
        /// Both constructors only forward to the base, so a module service can be built from either
        /// a config object or a core object.
        /// </summary>
        protected ModuleBL(string blServiceName, IConfigBase configObject) : 
            base(blServiceName, configObject)
        {
        }

        protected ModuleBL(string blServiceName, ICoreObject coreObject) : 
            base(blServiceName, coreObject)
        {
        }
        #endregion

        #region ServiceSpecificImplementation

        /// <summary>
        /// Registers the linked business logic services of the module on demand.
        /// </summary>
        /// <param name="linkedBLServiceKey">Key of the linked business logic service.</param>
        /// <param name="linkedBLServiceName">Name of the linked business logic service.</param>
        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
            // This stays null for the device item key and for keys handled by the base, so the
            // loop below runs only for the two submodule keys.
            IEnumerable<ICoreObject> coreObjects = null;

            switch (linkedBLServiceKey)
            {
                case "ITypedModelObjectDeviceItem":
                    // The module's own core object is registered as its device item.
                    RegisterLinkedBLService(this.CoreObject, linkedBLServiceKey, linkedBLServiceName);
                    break;
                case "RuntimeSubmodules":
                    SubmodulesOfModule elements = new SubmodulesOfModule(this.CoreObject);
                    // Only the runtime list applies the SharedAccessFilter. AllSubmodules is
                    // gathered without it.
                    elements.AddCustomRelatedObjectsFilter(new SharedAccessFilter());
                    coreObjects = GeneralUtilities.GetRuntimeElementsWithBLExtension(this.CoreObject, elements, false);
                    break;
                case "AllSubmodules":
                    coreObjects = PnNavigationUtility.GetSubmodules(this.CoreObject, true);
                    break;
                default:
                    base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
                    break;
            }            

            if (coreObjects != null)
            {
                foreach (ICoreObject item in coreObjects)
                {
                    // Each submodule is registered under a name chosen per item, so ports get the
                    // port service while the others keep the given name.
                    this.RegisterLinkedBLService(item, linkedBLServiceKey, GetSpecificLinkedBLServiceName(item, linkedBLServiceName));
                }
            }
        }

        /// <summary>
        /// Gets the name of the specific linked BL service specialization based on device item type information.
        /// </summary>
        /// <param name="linkedObject">linked object instance</param>
        /// <param name="baseLinkedBLServiceName">Default linked BL service name if <paramref name="linkedObject"/> has no special device item type.</param>
        /// <returns>name of the specific linked BL service</returns>
        protected override string GetSpecificLinkedBLServiceName(ICoreObject linkedObject, string baseLinkedBLServiceName)
        {
            DeviceItemType type = DeviceItemType.Get(linkedObject);
            
            // A port or port submodule always maps to the port service name. Every other type
            // falls back to the base choice.
            if (type.Port || type.PortSubmodule)
                return "ITypedModelObjectPNPort";

            return base.GetSpecificLinkedBLServiceName(linkedObject, baseLinkedBLServiceName);
        }

        #endregion

        #region ITypedModelObjectModule

        /// <summary>
        /// Gets DeviceItem of the Module
        /// </summary>
        public ITypedModelObjectDeviceItem DeviceItem
        {
            get
            {
                // The device item is looked up against this module's own core object, matching its
                // registration.
                return GetLinkedBLService<ITypedModelObjectDeviceItem>(this.CoreObject, "ITypedModelObjectDeviceItem", null, false);
            }
        }

        /// <summary>
        /// Gets the runtime submodules which are linked to the Module.
        /// </summary>
        public IEnumerable<ITypedModelObjectPNSubmodule> RuntimeSubmodules
        {
            get
            {
                // The key must match the "RuntimeSubmodules" case in
                // OnLinkedBLServiceRegistrationRequest, or no submodules are registered under it.
                return GetLinkedBLServiceList<ITypedModelObjectPNSubmodule>("RuntimeSubmodules", "ITypedModelObjectPNSubmodule", false);
            }
        }

        /// <summary>
        /// Gets all the submodules linked to the module. (Including the reserved substitute submodules).
        /// </summary>
        public IEnumerable<ITypedModelObjectPNSubmodule> AllSubmodules
        {
            get
            {
                return GetLinkedBLServiceList<ITypedModelObjectPNSubmodule>("AllSubmodules", "ITypedModelObjectPNSubmodule", false);
            }
        }

        /// <summary>
        /// abstract implementation of visitor pattern, so the business logic service can be assigned to the correct
        /// ITypedModelObject* instance as well as ITypedModelObjectBase.
        /// </summary>
        /// <param name="visitor">black box visitor</param>
        public override void Accept(ITypedObjectModelVisitor visitor)
        {
            // The cast selects the module overload of Visit instead of the base object overload.
            visitor.Visit((ITypedModelObjectModule)this);
        }
        #endregion
    }
}
