using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Hsystems
{
    /// <summary>
    /// This HSyncExchangeManager has two distinct functionalities: 
    /// 1. Add the additional paired HSync ports of a H-system. This is done in the copy init of the exchange manager, so that
    ///    a user can only remove those ports if he explicitly chooses to do so. 
    /// 2. Syncronize additional HSync port within a HPLC. If a user drag&drops inside a H-system, then the partners will also
    ///    be replaced, in order to provide a more consistent view for the user. 
    ///    If a user deletes one HSync port the delete action for the partner ports is registeres during the precode step, 
    ///    so that additional port partners (only possible for H-system) can be found and also deleted. 
    /// 
    /// Additonial Partners both for H-System and H-Time System are found via the respective plc object. 
    /// </summary>
    [Acf("AcfHSyncExchangeManager", 15, 0, 0, 0)]
    class AcfHSyncExchangeManager : AcfObjectTypeBase
    {
        // Constructor is used by the framework to load ACF elements of the module on framework loading.
        public AcfHSyncExchangeManager(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        #region IAcfObjectType

        /// <summary>
        /// Acf initialization method 
        /// </summary>
        /// <param name="mgr"></param>
        public override void InitAcf(IAcfManager mgr)
        {
            // Nothing is hooked when mgr is null.
            if (mgr != null)
            {
                base.InitAcf(mgr);   // mandatory call

                IBaseActions actions = this.AcfManager.BaseActions;
                if (actions != null)
                {
                    actions.ExchangeInit += OnExchangeInit;
                    actions.DeleteInit += OnDeleteInit;
                    // PrepareRemove must detach these same three handlers.
                    actions.CopyInit += OnCopyInit;
                }
            }
        }

        public override void PrepareRemove()
        {
            base.PrepareRemove();
            
            IBaseActions actions = this.AcfManager.BaseActions;
            if (actions != null)
            {
                actions.ExchangeInit -= OnExchangeInit;
                actions.DeleteInit -= OnDeleteInit;
                actions.CopyInit -= OnCopyInit;
            }
        }
        #endregion

        #region Event Callbacks into ACF

        /// <summary>
        /// This HSync Exchange Manager pastes (!) is used for HSync ports within H-systems only. 
        /// During the copy-paste HSync, it is necessary to add the additional paired HSync ports. 
        /// Adding those in the exchange Init would result in the inconsistency that additional HSync ports are shown in the GUI
        /// but could not be deleted as the delete actions is not available for the following reasone:  
        /// In delete init it is checked if the currently selected object => focused object (HSync port) is considered as valid configObject, 
        /// and is actually not for exactly this reason. 
        /// For this the pasting of the dependend ports has to be done in the copy init of the exchange manager. 
        ///</summary>
        private void OnCopyInit(object sender, ActionInitEventArgs e)
        {
            IPasteActionData pasteData = e.ActionData as IPasteActionData;
            // Only the source side of a paste adds partner ports, and never while the engineering
            // system is importing.
            if ((pasteData.GetRoles(AcfManager.ConfigObject) & ActionObjectRoles.Source) != 0)
            {
                if (!pasteData.CurrentObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.Import))
                {
                    AddAdditionalPorts(pasteData);
                }
            }
        }

        private void AddAdditionalPorts(IPasteActionData pasteData)
        {
            // Adds one create item for each other empty sync interface on this controller and on
            // its redundant partner.
            var currentObject = pasteData.CurrentObject;
            var roles = pasteData.GetRoles(currentObject);
            var item = pasteData.GetFirstItem(currentObject, roles);
            var container = (item != null) ? item.CustomArguments["Container"] as IConfigBase : null;
            if (container == null)
            {
                return;
            }

            var core = container.CoreObject;
            var plc = core.GetLinkedObject(DeviceItemBaseData.Controller, GetLinkedObjectsFlags.IncludeOwner | GetLinkedObjectsFlags.Unique);
            if (plc == null)
            {
                return;
            }

            List<ICoreObject> hsyncPortsToAdd = new List<ICoreObject>();
            // Here, interfaces are sync submodules that have no port yet; these are the containers
            // that will receive the new ports.
            hsyncPortsToAdd.AddRange(GetHSyncInterfacesFromPlc(plc));

            ICoreObject partnerPlc = GetPartnerPlc(plc);
            if (partnerPlc != null)
            {
                hsyncPortsToAdd.AddRange(GetHSyncInterfacesFromPlc(partnerPlc));
            }

            IConfigBase device = NavigationUtilities.GetDevice(currentObject);
            foreach (ICoreObject portToAdd in hsyncPortsToAdd)
            {
                // The container that receives the user's own paste is skipped, so it ends up with
                // exactly one port.
                if (portToAdd != core)
                {
                    // Each new item has the same object type as the pasted port and is created in
                    // the same device.
                    IActionDataItem pasteItem = pasteData.AddItemToCreate(currentObject.ConfigObjectType, device);
                    // The position is one past the interface's own position; for example, an
                    // interface at 4 gets its port at 5.
                    pasteItem.CustomArguments["PositionNumber"] = AttributeUtilities.GetPositionNumber(portToAdd) + 1;
                    pasteItem.CustomArguments["Container"] = portToAdd.GetConfigObject();
                }
            }
        }

        /// <summary>
        /// In preCode step of the deleteInit step the additional HSync port partners will be deleted. Note that this is done in the precode step, because
        /// otherwise stretching requests will be triggered for the additional HSync ports that will be the deleted directly afterwards. The preCode step seems to provide
        /// an workaround to avoid these request. This is not solved in that way for the exchange manger as computeItems request are also
        /// used for error handling of a exchange request. 
        /// </summary>
        private void OnDeleteInit(object sender, ActionInitEventArgs e)
        {
            e.ActionManager.RegisterForStep((int)ActionFunctionGroup.PreCode, OnPreDelete);
        }
        
        private void OnPreDelete(int stepno, IActionData data)
        {
            var core = data.CurrentObject.CoreObject;
            // A port that is already deleted, or that sits in the parking lot, does nothing.
            if (core.IsDeleted || GeneralUtilities.IsAtParkingPlace(core))
            {
                return;
            }
        
            List<ICoreObject> portsToDelete = new List<ICoreObject>();
            var plc = core.GetLinkedObject(DeviceItemBaseData.Controller, GetLinkedObjectsFlags.IncludeOwner | GetLinkedObjectsFlags.Unique);
            if (plc == null)
            {
                return;
            }
            // Only the first port of each sync submodule is collected, so any further ports in a
            // submodule are left untouched.
            portsToDelete.AddRange(GetHSyncPortsFromPlc(plc));

            ICoreObject partnerPlc = GetPartnerPlc(plc);
            if (partnerPlc != null)
            {
                portsToDelete.AddRange(GetHSyncPortsFromPlc(partnerPlc));
            }

            foreach (ICoreObject port in portsToDelete)
            {
                // Every other collected port of both controllers is deleted directly rather than
                // through a separate delete action.
                if (port != core)
                {
                    DeleteCoreObject(port);
                }
            }
        }

        /// <summary>
        /// Callback of exchange init action for the ACF object
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">Event arguments, provides information about the current exchange step</param>
        private void OnExchangeInit(object sender, ActionInitEventArgs e)
        {
            IExchangeActionData exchangeActionData = e.ActionData as IExchangeActionData;
            ActionObjectRoles roles = exchangeActionData.GetRoles(exchangeActionData.CurrentObject);
            // Only the old object of the first exchange cascades. The flag is set on the same
            // action data that the partner items are added to, so their exchange managers see it
            // and do not cascade again.
            if (((roles & ActionObjectRoles.Old) == ActionObjectRoles.Old) &&
                ((exchangeActionData.CustomArguments["IsExchangeTriggeredFromAnotherHsyncPort"]) == null))
            {
                // We trigger only the additonial partner port exchange from the initial user event (e.g. drag&drop exchange request)
                // We do NOT not trigger the Assignment directly, but we rely on the logic of
                // the exchange manager, that will be instantiated for the partner ports. 
                ExchangeAdditoonalPorts(exchangeActionData, roles);
                exchangeActionData.CustomArguments.Add("IsExchangeTriggeredFromAnotherHsyncPort", true);
            }
        }

        private void ExchangeAdditoonalPorts(IExchangeActionData exchangeActionData, ActionObjectRoles objectRoles)
        {
            var currentObject = exchangeActionData.CurrentObject;
            var core = currentObject.CoreObject;
            List<ICoreObject> portsToExchange = new List<ICoreObject>();
            var plc = core.GetLinkedObject(DeviceItemBaseData.Controller, GetLinkedObjectsFlags.IncludeOwner | GetLinkedObjectsFlags.Unique);
            if (plc == null)
            {
                return;
            }
            portsToExchange.AddRange(GetHSyncPortsFromPlc(plc));
            
            ICoreObject partnerPlc = GetPartnerPlc(plc);
            if (partnerPlc != null)
            {
                portsToExchange.AddRange(GetHSyncPortsFromPlc(partnerPlc));
            }

            // Partner ports are exchanged to the object type of the first exchange item for this
            // object.
            IActionDataExchangeItem item = exchangeActionData.GetFirstItem(currentObject, objectRoles) as IActionDataExchangeItem;
            foreach (ICoreObject portToExchange in portsToExchange)
            {
                if (portToExchange != core)
                {
                    // An automatic exchange of the paired HSync port will be triggered. The exchange manager of the paired HSync port
                    // will be instantiated.
                    exchangeActionData.AddItemToExchange(portToExchange.GetConfigObject(), item.ConfigObjectType);
                }
            }
        }

        #endregion

        #region helper functions
        private List<ICoreObject> GetHSyncPortsFromPlc(ICoreObject plc)
        {
            List<ICoreObject> result = new List<ICoreObject>();
            // Reads only the direct elements of the controller, and then those of each sync
            // submodule.
            using (ICoreObjectCollection submodules = plc.GetLinkedObjects(HWObjectData.Elements,
                GetLinkedObjectsFlags.IncludeOwner | GetLinkedObjectsFlags.Unique))
            {
                foreach (ICoreObject submodule in submodules)
                {
                    if (IsHSyncSupported(submodule))
                    {
                        using (ICoreObjectCollection ports = submodule.GetLinkedObjects(HWObjectData.Elements,
                            GetLinkedObjectsFlags.IncludeOwner | GetLinkedObjectsFlags.Unique))
                        {
                            if (ports.Count > 0)
                            {
                                // Takes only the first port of a submodule.
                                result.Add(ports[0]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        private List<ICoreObject> GetHSyncInterfacesFromPlc(ICoreObject plc)
        {
            List<ICoreObject> result = new List<ICoreObject>();
            using (ICoreObjectCollection submodules = plc.GetLinkedObjects(HWObjectData.Elements,
                GetLinkedObjectsFlags.IncludeOwner | GetLinkedObjectsFlags.Unique))
            {
                foreach (ICoreObject submodule in submodules)
                {
                    if (IsHSyncSupported(submodule))
                    {
                        using (ICoreObjectCollection ports = submodule.GetLinkedObjects(HWObjectData.Elements,
                            GetLinkedObjectsFlags.IncludeOwner | GetLinkedObjectsFlags.Unique))
                        {
                            if (ports.Count == 0)
                            {
                                // A sync submodule counts as an interface here only while it has
                                // no ports.
                                result.Add(submodule);
                            }
                        }
                    }
                }
            }
            return result;
        }

        private bool IsHSyncSupported(ICoreObject submodule)
        {
            bool isHSync;
            // A submodule is treated as a sync submodule when its persistent expando attribute
            // "IsHSync" reads true.
            CoreAttributeAccess.GetAttribute<bool>(submodule, "IsHSync", typeof(IPersistentExpandoData).FullName, out isHSync, false, true);
            return isHSync;
        }

        private ICoreObject GetPartnerPlc(ICoreObject plc)
        {
            // Falls back to the leading-partner link when no redundant-partner link exists. A null
            // result means there is no partner, so only this controller's ports are used.
            ICoreObject partnerStation = plc.GetLinkedObject(DeviceItemBaseData.RedundantPartner, GetLinkedObjectsFlags.Unique | GetLinkedObjectsFlags.IncludeOwner);
            if (partnerStation == null)
            {
                partnerStation = plc.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner, GetLinkedObjectsFlags.Unique | GetLinkedObjectsFlags.IncludeOwner);
            }
            return partnerStation;
        }

        private void DeleteCoreObject(ICoreObject sourceConfigObject)
        {
            sourceConfigObject.Delete();
        }
        #endregion
    }
}
