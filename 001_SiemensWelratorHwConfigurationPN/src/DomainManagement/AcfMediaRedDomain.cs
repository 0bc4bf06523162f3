/*
 * Manages one media-redundancy (MRP) domain: it decides which interface submodules and MRP
 * instances are linked to the domain, hooks the owning object's create, edit and method actions,
 * and runs the domain's consistency checks. AddInterfaceSubmodule works out the redundant partner
 * and whether both share a subnet, then UpdateInterfaceSubModules first detaches the submodule
 * (and, if needed, its partner) from earlier domains and then BuildRelations links them here.
 * AddMRPParticipant instead moves one numbered instance, taking it from whichever linked domain
 * holds it before connecting it to this one. InitAcf must run before any of the registered
 * handlers fire, and EditInit stores the read-only flag that EditMain later passes to the dialog
 * controller. CheckConsistency reads the participant collection once and runs the manager, ring,
 * sync-domain and RT-role checks on it in a fixed order.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.DataModel;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.ProjectManager.OFM.MetaFrame.Controls.ConfigAttributeTablePage;
using Siemens.Automation.UI.Abstraction;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Interface;
using Siemens.Welrator.HwConfiguration.Basics.Publish;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.GSDML;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.ModuleConstants;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SysRed;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.Localization;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.PropertyAdapter;
using Siemens.Welrator.HwConfiguration.PNFunctions.PropertyAdapter.CommonCommandInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.SchemePropertyMapping;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// The ACF for MedaRed Domains.
    /// </summary>
    [Acf("AcfMediaRedDomain", 10, 5, 0, 0)]
    public class AcfMediaRedDomain : AcfDomain, IAcfMediaRedDomain
    {
        /// <summary>
        /// Message id used when clients exist but no manager is configured and the
        /// manager-outside-project flag is set; GetConsistencyMessageIdBasedOn picks it, and the
        /// check then returns Success.
        /// </summary>
        private const string NoMrpManagerWarning = "CC_WARNING_MRP_NO_MANAGER";
        /// <summary>
        /// Message id used for the same missing-manager case when the flag is not set; the check
        /// then returns Failure.
        /// </summary>
        private const string NoMrpManagerError = "CC_ERROR_MRP_NO_MANAGER";
        /// <summary>
        /// Edit modes for which EditInit is registered in InitAcf and unregistered in
        /// PrepareRemove; sharing one array keeps both calls matched.
        /// </summary>
        private static readonly string[] s_EditModes = new[] { "PropertyPage", "EmbeddedPropertyPage" };
        /// <summary>
        /// The internal equivalent to the selected IO system in the UI.
        /// </summary>
        internal string SelectedIoSystem { get => m_SelectedIoSystem; set => m_SelectedIoSystem = value; }
        internal int SelectedRadioButton { get => m_SelectedRadioButton; set => m_SelectedRadioButton = value; }
        internal string SelectedMrpDomain { get => m_SelectedMrpDomain; set => m_SelectedMrpDomain = value; }
        /// <summary>
        /// Starts as an empty string, so the SelectedIoSystem getter does not return null before a
        /// value is set.
        /// </summary>
        private string m_SelectedIoSystem = string.Empty;
        private int m_SelectedRadioButton;
        /// <summary>
        /// Starts as an empty string, like the IO-system selection.
        /// </summary>
        private string m_SelectedMrpDomain = string.Empty;
        /// <summary>
        /// Detail-view page the error points to when the domain holds more than one MRP ring; see
        /// CheckMrpRings.
        /// </summary>
        private const string s_MrpDomainsPageName = "sec_MrpDomainsHeader";
        /// <summary>
        /// Set by EditInit from the edit action's arguments and read by EditMain when it builds the
        /// dialog controller, so EditInit has to run first for the flag to be current.
        /// </summary>
        private bool m_IsReadOnly;

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="acfInfo"></param>
        public AcfMediaRedDomain(Basics.Meta.IAcfInfo acfInfo) : base(acfInfo)
        {
            //ACF MEDIA redundancy domain constructor
        }
        #region Overrides

        /// <summary>
        /// Adds a potentially new Subnet to the domain.
        /// </summary>
        /// <param name="submodule"></param>
        /// <returns>True if successful.</returns>
        public override bool AddInterfaceSubmodule(IConfigBase submodule)
        {
            #region Contract

            // A null submodule is a caller error and throws before any link is read or changed.
            if (submodule == null)
            {
                throw new ArgumentNullException(nameof(submodule));
            }

            #endregion Contract

            // The redundant partner of the submodule; it stays null when the submodule has none,
            // and every partner-related step below checks for that.
            var partnerSubmodule = submodule.ConfigObject.GetRedundantPartnerSubmodule();
            // Domains of this domain's own object type that the submodule already belongs to; if
            // the link list is null the method returns false without changing any link.
            var domainList = submodule.ConfigObject.LinkAccess.GetLinkedObjects((int)DeviceItemData.Domains, ConfigObject.ConfigObjectType);
            if (domainList == null)
            {
                return false;
            }
            // Stays false when there is no partner, which later stops the partner from being
            // pulled into this domain or into its own domain.
            bool subnetIsSame = false;
            if (partnerSubmodule != null)
            {
                // The subnet is read from the first node of each submodule. Because of the
                // null-conditional chain, a submodule with no node or no subnet yields null.
                var linkCollection1 = submodule.ConfigObject.LinkAccess.GetLinkCollection((int)DeviceItemData.DeviceItemNodes);
                var device1 = linkCollection1?[0]?.LinkAccess?.GetLinkedObject((int)NodeData.Subnet);
                var linkCollection2 = partnerSubmodule.LinkAccess.GetLinkCollection((int)DeviceItemData.DeviceItemNodes);
                var device2 = linkCollection2?[0]?.LinkAccess?.GetLinkedObject((int)NodeData.Subnet);
                // Compared with ==, so if neither submodule yields a subnet both values are null
                // and the flag becomes true.
                subnetIsSame = device1 == device2;
            }

            // When several MRP instances are available on the submodule, earlier domain relations
            // are left in place (see RemoveInterfaceSubmodulesIfNeeded) because each instance can
            // belong to a different domain.
            var multipleMrpSupporting = MultipleMrpUtilities.AreMultipleInstancesAvailable(submodule);

            // The result comes either from joining the partner's domain or from linking the
            // submodule, and possibly its partner, to this domain.
            return UpdateInterfaceSubModules(submodule,
                partnerSubmodule,
                multipleMrpSupporting,
                domainList,
                subnetIsSame);
        }

        /// <summary>
        /// Adds an MRP instance.
        /// </summary>
        /// <param name="submodule">The submodule.</param>
        /// <param name="instanceNumber">The instance number.</param>
        /// <returns></returns>
        public bool AddMRPParticipant(IConfigBase submodule, int instanceNumber)
        {
            #region Contract

            // A null submodule throws before any domain is touched.
            if (submodule == null)
            {
                throw new ArgumentNullException(nameof(submodule));
            }

            #endregion Contract

            // Read before anything is removed, so a null list returns false with the instance
            // still in its old domain.
            var domainList = submodule.ConfigObject.LinkAccess.GetLinkedObjects((int)DeviceItemData.Domains, ConfigObject.ConfigObjectType);
            if (domainList == null)
            {
                return false;
            }

            #region remove old instance

            // disconnect old instance
            foreach (IConfigBase domain in domainList)
            {
                // Each domain the submodule is linked to is asked to drop this numbered instance.
                // The loop stops at the first domain that reports a removal, so at most one domain
                // gives it up.
                var mediaRedDomain = domain.ConfigObject.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;
                // isDeleted is left false here, so the old domain also drops the whole submodule
                // when the instance was its last one there (see RemoveMMrpInstance).
                if (mediaRedDomain.RemoveMMrpInstance(submodule, instanceNumber))
                {
                    break;
                }
            }
            #endregion remove old instance

            // The instance's own link to this domain is made first, so a false result from the
            // block below still leaves that instance link in place.
            ConnectMrpInstanceToDomain(submodule, instanceNumber);

            // The submodule joins this domain's interface-submodule list only once; the Contains
            // test keeps a second instance of the same submodule from adding a duplicate entry.
            using (var linkCollection = ConfigObject.LinkAccess.GetLinkCollection((int)DomainData.InterfaceSubmodules))
            {
                if (linkCollection != null)
                {
                    if (!linkCollection.Contains(submodule))
                        linkCollection.Add(submodule);
                }
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the subnet.
        /// </summary>
        /// <param name="submodule">The subnet.</param>
        public override bool RemoveInterfaceSubmodule(IConfigBase submodule)
        {
            // With several instances available, removal goes through RemoveMMrpInstance with
            // instance number 0. That removes every instance of the submodule held by this domain
            // and then the submodule itself.
            if (MultipleMrpUtilities.AreMultipleInstancesAvailable(submodule))
            {
                return RemoveMMrpInstance(submodule);
            }

            // Single-instance submodules use the plain domain removal from the base class.
            return base.RemoveInterfaceSubmodule(submodule);
        }

        /// <summary>
        /// Checks the consistency.
        /// </summary>
        /// <param name="checkData">The check data.</param>
        protected override void CheckConsistency(ICheckConsistencyMethodData checkData)
        {
            #region Contract

            // A null check data object throws before the base check runs.
            if (checkData == null)
            {
                throw new ArgumentNullException(nameof(checkData));
            }

            #endregion Contract

            // The base domain checks run before the MRP-specific ones.
            base.CheckConsistency(checkData);

            // The participant collection is read once and shared by all four checks below, so they
            // all judge the same set of interface submodules.
            var participants = Participants;

            CheckManager(checkData, participants);
            CheckMrpRings(checkData, participants);
            CheckSyncDomainForMrpd(checkData, participants);
            CheckMrpdRingsForRtRoleMismatch(checkData, participants);
        }

        /// <summary>
        /// Reports an RT-class mismatch when the role-bearing members of the domain disagree on
        /// synchronization. Each one is classed as synchronized from its IO devices if it has any,
        /// or else from its IO controller, and a single error is then logged on the sync domain of
        /// the first role-bearing member.
        /// </summary>
        private void CheckMrpdRingsForRtRoleMismatch(ICheckConsistencyMethodData checkData, ICollection participants)
        {
            // An empty domain has nothing to compare.
            if (participants.Count == 0)
            {
                return;
            }

            // Holds the controller sync role last read in the loop; only its "greater than zero"
            // result is stored.
            byte irtRole = 0;
            var configBases = new List<IConfigObject>();
            var rtRolesOfInterfaceSubmodules = new List<bool>();
            // Only participants whose MRP role attribute is non-zero take part; a missing
            // attribute reads as 0 and is skipped.
            foreach (IConfigObject participant in participants)
            {
                if (participant.AttributeAccess.GetAnyAttribute<uint>(PnAttributes.PnMrpRole, new AttributeAccessCode(), 0) > 0)
                {
                    configBases.Add(participant);
                }
            }

            if (configBases.Count == 0)
            {
                // must be a decentral mrp instance device
                return;
            }

            foreach (var configBase in configBases)
            {
                // The typed PN-interface view of the participant gives access to its IO
                // controller, its IO devices and its sync domain; the using block disposes that
                // view after use.
                using (var typedModelObject = configBase.CoreObject.GetTypedModelObject<Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface.ITypedModelObjectPNInterface>(ConfigObject.HwcnBasicsFacade))
                {
                    if (typedModelObject == null)
                    {
                        continue;
                    }
                    var controller = typedModelObject.PNIOController;
                    var devices = typedModelObject.PNIODevices;
                    // When the interface has IO devices, it counts as synchronized if any one of
                    // them has a sync role above zero, and the controller is not consulted.
                    if (devices != null && devices.Count() > 0)
                    {
                        var isAnyDeviceOfInterfaceSubmoduleSynchronized = devices.Any(device => device.ConfigObject.AttributeAccess.GetAnyAttribute<byte>(PnAttributes.PnIrtSyncRole, new AttributeAccessCode(), default) > 0);
                        rtRolesOfInterfaceSubmodules.Add(isAnyDeviceOfInterfaceSubmoduleSynchronized);
                    }
                    else if (controller != null)
                    {
                        irtRole = controller.ConfigObject.AttributeAccess.GetAnyAttribute<byte>(PnAttributes.PnIrtSyncRole, new AttributeAccessCode(), default);
                        rtRolesOfInterfaceSubmodules.Add(irtRole > 0);
                    }
                }
            }

            // Every entry is compared with the first one. For example [true, false, true] logs the
            // error, while [true, true] or an empty list does not.
            if (rtRolesOfInterfaceSubmodules.Any(i => i != rtRolesOfInterfaceSubmodules[0]))
            {
                // The message is tied to the sync domain of the first role-bearing participant,
                // even when it is a different participant that disagrees.
                using (var typedModelObject = configBases[0].ConfigObject.CoreObject.GetTypedModelObject<Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface.ITypedModelObjectPNInterface>(ConfigObject.HwcnBasicsFacade))
                {
                    if (typedModelObject == null)
                    {
                        return;
                    }
                    var domainMita = typedModelObject.SyncDomain;
                    var controller = typedModelObject.PNIOController;
                    var device = typedModelObject.PNIODevice;
                    string typeOfSubmaster = string.Empty;
                    // The IO-system name for the message comes from the device's head module, or
                    // else from the controller's master system; if both are missing it stays
                    // empty.
                    if (device != null && device.HeadModuleToMasterSystem != null)
                    {
                        typeOfSubmaster = device.HeadModuleToMasterSystem.Name;
                    }
                    else if (controller != null && controller.MasterToMasterSystem != null)
                    {
                        typeOfSubmaster = controller.MasterToMasterSystem.Name;
                    }
                    string domainDesignation = AttributeUtilities.GetName(domainMita.CoreObject);
                    int numberOfDomainDesignation = DomainManagementUtility.GetNumberOfDomain(domainMita.ConfigObject, domainDesignation);
                    // The page name carries the number of the sync domain; for example domain
                    // number 2 gives "secSync_2_ParticipantsHeader".
                    var detailViewPageName = string.Format("secSync_{0}_ParticipantsHeader", numberOfDomainDesignation);
                    var locationNavigator = domainMita.SubnetIE.ConfigObject.GetLocationNavigator("LogicalNet", detailViewPageName);
                    // An empty IO-system name selects the message variant that takes no IO-system
                    // parameter.
                    if (string.IsNullOrEmpty(typeOfSubmaster))
                    {
                        checkData.Log(domainMita.ConfigObject, DefaultFeedbackServiceId, "CC_ERROR_MRPD_RT_CLASS_MISMATCH_IN_MRP_RING_WITHOUT_IOSYSTEM", new MessageCellParameters(locationNavigator, AttributeUtilities.GetName(ConfigObject)));
                    }
                    else
                    {
                        checkData.Log(domainMita.ConfigObject, DefaultFeedbackServiceId, "CC_ERROR_MRPD_RT_CLASS_MISMATCH_IN_MRP_RING", new MessageCellParameters(locationNavigator, AttributeUtilities.GetName(ConfigObject), typeOfSubmaster));
                    }
                    // The failure code is set on the sync domain, the same object the message was
                    // logged on.
                    checkData.SetReturnCode(domainMita.ConfigObject, Basics.Basics.Actions.ActionReturnCode.Failure);
                }
            }
        }

        /// <summary>
        /// Checks and sets special attributes during upload import
        /// </summary>
        /// <param name="configObject"></param>
        /// <param name="attributeName"></param>
        /// <param name="attributeValue"></param>
        public override bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            // Only the default-domain attribute is handled here. Returning true tells the caller
            // the attribute was applied, and every other name returns false and is left to the
            // caller.
            if (attributeName == PnAttributes.PnIsDefaultDomain)
            {
                AddPnIsDefaultDomainAttribute(attributeValue);
                return true;
            }
            return false;
        }

        #region Handling

        /// <summary>
        /// Enables the ACF.
        /// </summary>
        /// <param name="mgr">The mgr.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // Base initialization runs first, so the base class's own handlers are registered
            // before these.
            base.InitAcf(mgr);

            // The handlers are registered only when the owning object exposes base actions;
            // otherwise none of the create, edit or method hooks are active.
            if (AcfManager.ConfigObject.BaseActions is { } actions)
            {
                // CreateInit adds the manager-outside-project attribute when the domain is
                // created.
                actions.CreateInit += CreateInit;

                actions.RegisterForEditAction(s_EditModes, EditInit);
                // The common-command-interface query is answered at step 5000 by
                // GenericMethod_GetPropertiesForCommonCommandInterface.
                actions.RegisterMulticastMethod(MethodNames.GetPropertiesForCommonCommandInterface, 5000, GenericMethod_GetPropertiesForCommonCommandInterface);
                // The two readable-EOM edit modes get their property adapters through EditInitEom
                // and OnEomEdit.
                actions.RegisterForEditAction(new[] { EditModeValueEdit.AllReadableEomAttributes, EditModeValueEdit.SelectedReadableEomAttributes }, EditInitEom);
            }
        }

        /// <summary>
        /// Prepares the remove.
        /// </summary>
        public override void PrepareRemove()
        {
            // Unhooks the handlers added in InitAcf, using the same edit-mode arrays so the same
            // registrations are matched.
            if (AcfManager.ConfigObject.BaseActions is { } actions)
            {
                actions.CreateInit -= CreateInit;
                actions.UnregisterForEditAction(s_EditModes, EditInit);
                actions.UnregisterForEditAction(new[] { EditModeValueEdit.AllReadableEomAttributes, EditModeValueEdit.SelectedReadableEomAttributes }, EditInitEom);
            }
            // The base class is prepared for removal only after this class's handlers are
            // detached.
            base.PrepareRemove();
        }
        /// <summary>
        /// Defers the EOM adapter work to step 5000 of the running action.
        /// </summary>
        private void EditInitEom(object sender, ActionInitEventArgs e)
        {
            e.ActionManager.RegisterForStep(5000, OnEomEdit);
        }

        private void OnEomEdit(int stepno, IActionData data)
        {
            // Only prioritized edit data carries the items that adapters are added to; any other
            // data is ignored.
            if (data is not IPrioEditActionData actionData)
            {
                return;
            }

            foreach (var prioItem in actionData.GetItems(data.CurrentObject, ActionObjectRoles.ConfigObject))
            {
                // All-readable mode adds every valid adapter when no names are given, while
                // selected mode adds only the valid named ones; any other edit mode adds nothing.
                switch (actionData.EditMode)
                {
                    case EditModeValueEdit.AllReadableEomAttributes:
                        AddSelectedPropertyAdapters(data.CurrentObject.CoreObject, prioItem, false);
                        break;

                    case EditModeValueEdit.SelectedReadableEomAttributes:
                        AddSelectedPropertyAdapters(data.CurrentObject.CoreObject, prioItem, true);
                        break;
                }
            }
        }
        /// <summary>
        /// Adds this domain's EOM property adapters to one prioritized item and returns false if
        /// any adapter could not be added. In selected mode an empty name list adds nothing and
        /// still returns true.
        /// </summary>
        private bool AddSelectedPropertyAdapters(Automation.ObjectFrame.ICoreObject currentObject,
            IActionDataPrioEditItem prioItem, bool isSelectedProperty)
        {
            // store double-checking results in bool variable for err handling
            var isSuccessful = true;

            var selectedPropertyAdapterNames = prioItem.AdapterNames;
            // The factory is built for the domain's config object and is the only source of valid
            // adapter names and instances.
            var factory = new MrpDomainEomPropertyAdapterFactory(currentObject.GetConfigObject());

            // Use default(all) adapters if PropertyPage does not contains any selection and it is not selected property
            if (selectedPropertyAdapterNames.Count == 0 && !isSelectedProperty)
            {
                // Example: with no names given in all-readable mode, every name the factory knows
                // is used.
                selectedPropertyAdapterNames = factory.GetAllPropertyAdapterNames();
            }
            else // Get the list of selected adapter from the factory which are the valid adapter
            {
                // Requested names are kept only if the factory knows them, in their requested
                // order; for example a request of ["A", "X"] against a factory set of ["A", "B"]
                // leaves ["A"].
                IList<string> finalPropertyAdapterName = new List<string>();
                var allPropertyAdapterNames = factory.GetAllPropertyAdapterNames();
                foreach (var pAIdName in selectedPropertyAdapterNames)
                {
                    if (allPropertyAdapterNames.Contains(pAIdName))
                    {
                        finalPropertyAdapterName.Add(pAIdName);
                    }
                }
                selectedPropertyAdapterNames = finalPropertyAdapterName;
            }

            foreach (var pAName in selectedPropertyAdapterNames)
            {
                var propertyAdapter = factory.GetPropertyAdapter(pAName);
                // A single failure sets the result to false but does not stop the remaining
                // adapters from being tried.
                if (!AddPropertyAdapter(prioItem, propertyAdapter))
                {
                    isSuccessful = false;
                }
            }

            return isSuccessful;
        }

        /// <summary>
        /// Returns the result of TryAddPropertyAdapter. A null adapter, a null item or a disabled
        /// adapter returns false without any attempt.
        /// </summary>
        private static bool AddPropertyAdapter(IActionDataPrioEditItem prioItem, IPropertyAdapter propertyAdapter)
        {
            // Every adapter added from this class gets this same fixed priority.
            const int priority = 42;

            var alreadyAdded = false;

            if (propertyAdapter != null)
            {
                if (prioItem != null)
                {
                    if (propertyAdapter.Enable)
                    {
                        alreadyAdded = prioItem.TryAddPropertyAdapter(propertyAdapter, priority);
                    }
                }
            }

            return alreadyAdded;
        }

        private void GenericMethod_GetPropertiesForCommonCommandInterface(IMethodData methodData)
        {
            // The return value is set only when a container was built; for any other identifier it
            // is left as it was.
            if (TryGetStructureFrom(methodData, out var propertyContainer))
            {
                methodData.ReturnValue = propertyContainer;
            }
        }

        private bool TryGetStructureFrom(IMethodData methodData, out object propertyContainer)
        {
            bool success = false;
            // The identifier argument must be a non-empty string; anything else produces no
            // container.
            if (methodData.Arguments[ArgumentNames.IdentifierOfProperties] is not string identifier || string.IsNullOrEmpty(identifier))
            {
                propertyContainer = null;
                return success;
            }

            // Only the MRP-domain IO-system custom control is answered; its container is built
            // around this domain's config object.
            if (identifier == "MrpDomainIoSystemContainerCustomControl")
            {
                propertyContainer = new DomainIoSystemTopLevelPropertyContainer(base.ConfigObject);
                success = true;
            }
            else
            {
                propertyContainer = null;
            }

            return success;
        }

        /// <summary>
        /// Sync domain-relation
        /// </summary>
        /// <param name="interfaceSubmodule">This interface submodule which is to be checked whether it already belongs to a subnet</param>
        /// <param name="partnerInterfaceSubmodule">The partner interface submodule</param>
        /// <returns></returns>
        private bool SyncMrpDomainRelationIfPossible(IConfigBase interfaceSubmodule, IConfigBase partnerInterfaceSubmodule)
        {
            // Joins the submodule to the first domain its partner belongs to, not to this domain.
            // It returns false when the partner has no domain or that domain has no
            // interface-submodule list.
            IConfigBase domain = null;
            // This dereferences the partner; the only caller reaches this point only when
            // subnetIsSame is true, which requires a non-null partner.
            var domainList = partnerInterfaceSubmodule.ConfigObject.LinkAccess.GetLinkedObjects((int)DeviceItemData.Domains, ConfigObject.ConfigObjectType);
            if (domainList != null && domainList.Count > 0)
            {
                domain = domainList[0];
            }
            else
            {
                return false;
            }

            // sync MRP-Domains
            using (var linkCollection = domain.LinkAccess.GetLinkCollection((int)DomainData.InterfaceSubmodules))
            {
                if (linkCollection != null)
                {
                    // The Contains test keeps the submodule from being linked twice to the
                    // partner's domain.
                    if (!linkCollection.Contains(interfaceSubmodule))
                        linkCollection.Add(interfaceSubmodule);
                }
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the relations
        /// </summary>
        /// <param name="submodule"></param>
        /// <param name="partnerSubmodule"></param>
        /// <param name="subnetIsSame"></param>
        /// <param name="isDifferentMrpDomainSupported"></param>
        /// <returns></returns>        
        private bool BuildRelations(IConfigBase submodule, IConfigBase partnerSubmodule,
            bool subnetIsSame, bool isDifferentMrpDomainSupported)
        {
            // Links the submodule to this domain and, when different MRP domains are not supported
            // and both share a subnet, links its partner too; the result is false only when the
            // list cannot be obtained.
            using (var linkCollection = ConfigObject.LinkAccess.GetLinkCollection((int)DomainData.InterfaceSubmodules))
            {
                if (linkCollection == null)
                {
                    return false;
                }

                // Added only once, so repeating the call does not duplicate the entry.
                if (!linkCollection.Contains(submodule))
                    linkCollection.Add(submodule);

                // When the partner's device allows its two interfaces to be in different MRP
                // domains, the partner is not pulled in and keeps its own domain.
                if (isDifferentMrpDomainSupported)
                {
                    return true;
                }

                // Without that support, a partner on the same subnet is kept in the same domain as
                // the submodule.
                if (partnerSubmodule != null && subnetIsSame)
                {
                    if (!linkCollection.Contains(partnerSubmodule))
                        linkCollection.Add(partnerSubmodule);
                }
            }

            return true;
        }

        /// <summary>
        /// Updates the interface submodules.
        /// </summary>
        /// <param name="submodule">The submodule.</param>
        /// <param name="partnerSubmodule">The partner submodule.</param>
        /// <param name="multipleMrpSupporting">True if multipleMrp supported</param>
        /// <param name="domainList">The domain list.</param>
        /// <param name="subnetIsSame">if set to <c>true</c> [subnet is same].</param>
        /// <returns></returns>
        private bool UpdateInterfaceSubModules(IConfigBase submodule, IConfigBase partnerSubmodule,
            bool multipleMrpSupporting, IBaseConfigObjectCollection domainList, bool subnetIsSame)
        {
            // Defaults to false when there is no partner, so BuildRelations and the removal step
            // behave as for a single interface.
            bool isDifferentMrpDomainSupported = false;
            if (partnerSubmodule != null)
            {
                // The partner decides whether the redundant pair may sit in different MRP domains.
                isDifferentMrpDomainSupported = new DifferentMrpDomainSupportedFactory()
                                               .GetDifferentMrpDomainSupported(partnerSubmodule)
                                               .IsDifferentMrpDomainSupported();
            }

            // A true result means the submodule has already joined its partner's domain, so it is
            // not linked here as well.
            if (RemoveInterfaceSubmodulesIfNeeded(submodule, multipleMrpSupporting, domainList, partnerSubmodule,
                subnetIsSame, isDifferentMrpDomainSupported)) return true;

            // Otherwise the submodule, and where the rules allow its partner, are linked to this
            // domain.
            return BuildRelations(submodule, partnerSubmodule, subnetIsSame, isDifferentMrpDomainSupported);
        }

        /// <summary>
        /// Removes necessary interface submodules from SubnetData
        /// </summary>
        /// <param name="submodule"></param>
        /// <param name="multipleMRPSupporting"></param>
        /// <param name="domainList"></param>
        /// <param name="partnerSubmodule"></param>
        /// <param name="subnetIsSame"></param>
        /// <param name="isDifferentMrpDomainSupported"></param>
        /// <returns></returns>
        private bool RemoveInterfaceSubmodulesIfNeeded(IConfigBase submodule, bool multipleMRPSupporting,
            IBaseConfigObjectCollection domainList, IConfigBase partnerSubmodule,
            bool subnetIsSame, bool isDifferentMrpDomainSupported)
        {
            // Clears the submodule's earlier domain relations before it is linked here. It returns
            // true only when the submodule instead joined its partner's domain, which tells the
            // caller to skip BuildRelations.
            if (multipleMRPSupporting)
            {
                // With several instances, existing domain links stay and nothing is removed.
                return false;
            }

            // The submodule already belongs to a domain: it is removed from the first one found,
            // which may be this domain itself, before BuildRelations adds it here.
            if (domainList.Count > 0)
            {
                var acfList = domainList[0].ConfigObject.AcfManager.GetAcfsByInterface(typeof(IAcfDomain));
                if (acfList == null)
                {
                    // Without a domain component on the old domain nothing is removed, and linking
                    // continues with BuildRelations.
                    return false;
                }
                acfList?.Cast<IAcfDomain>().FirstOrDefault()?.RemoveInterfaceSubmodule(submodule);

                // When the pair may sit in different domains the partner keeps its current domain.
                if (isDifferentMrpDomainSupported)
                {
                    return false;
                }

                // A partner on the same subnet that is not yet in this domain is taken out of its
                // first domain so that BuildRelations can add it here.
                if (partnerSubmodule != null && subnetIsSame)
                {
                    var linkCollection = ConfigObject.LinkAccess.GetLinkCollection((int)DomainData.InterfaceSubmodules);
                    if (!linkCollection.Contains(partnerSubmodule))
                    {
                        var partnerDomainList = ((IConfigObject)partnerSubmodule.ConfigObject).LinkAccess.GetLinkedObjects((int)DeviceItemData.Domains, ConfigObject.ConfigObjectType);
                        if (partnerDomainList.Count > 0)
                        {
                            partnerDomainList[0].ConfigObject.AcfManager.GetAcfsByInterface(typeof(IAcfDomain))?.Cast<IAcfDomain>().FirstOrDefault()?.RemoveInterfaceSubmodule(partnerSubmodule);
                        }
                    }
                }
            }
            else
            {
                // The submodule belongs to no domain yet: if it shares the partner's subnet it
                // joins the partner's domain, and true makes the caller skip linking it here.
                if (subnetIsSame && SyncMrpDomainRelationIfPossible(submodule, partnerSubmodule))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes instance links of the submodule from this domain, with instanceNumber 0 meaning
        /// every instance. Unless isDeleted is set, the submodule itself also leaves the domain
        /// when all instances were requested or when its last instance here was removed.
        /// </summary>
        public bool RemoveMMrpInstance(IConfigBase submodule, int instanceNumber = 0, bool isDeleted = false)
        {
            #region Contract

            if (submodule == null)
            {
                throw new ArgumentNullException(nameof(submodule));
            }

            #endregion Contract

            bool isRemoved = false;

            // Stays an empty list when the submodule is not a member, which keeps the Count test
            // below valid.
            var linkedParticipants = new List<ICoreObject>();
            // The first collection holds the domain's interface submodules and the second holds
            // the instance objects linked to the domain; both are disposed when the method
            // returns.
            using (var linkCollection = ConfigObject.CoreObject.GetLinkedObjects(DomainData.InterfaceSubmodules, GetLinkedObjectsFlags.Forward))
            {
                using (var linkCollection1 = ConfigObject.CoreObject.GetLinkedObjects(DomainData.DomainToDomainInstances))
                {
                    if (linkCollection != null)
                    {
                        foreach (ICoreObject interfaceSubmodule in linkCollection)
                        {
                            // Members are matched by core-object identity with the given
                            // submodule.
                            if (interfaceSubmodule == submodule.CoreObject)
                            {
                                // The instance objects of this submodule that are linked to this
                                // domain.
                                linkedParticipants = MultipleMrpDataUtilities.GetParticipantInstancesFromDomain(ConfigObject.CoreObject, interfaceSubmodule);

                                foreach (var instance in linkedParticipants)
                                {
                                    var nInstanceNumber = AttributeUtilities.GetAttribute<int>(instance, PersistentExpandoDataAttributeCodes.ExpandoInterfaceName, PnAttributes.PnInstanceNumber);
                                    // Instance number 0 matches every instance; otherwise only the
                                    // instance whose stored number equals the argument is
                                    // unlinked.
                                    if (instanceNumber == 0 || nInstanceNumber == instanceNumber)
                                    {
                                        linkCollection1.Remove(instance);
                                        isRemoved = true;
                                    }
                                }
                            }
                        }

                        // With isDeleted set, only instance links are removed and the submodule
                        // stays listed in the domain.
                        if (!isDeleted)
                        {
                            // Example: a submodule with one instance here loses that instance and
                            // then leaves the domain, while one with two instances loses one and
                            // stays. With instanceNumber 0 the submodule leaves even if nothing
                            // was unlinked.
                            if (instanceNumber == 0 || (isRemoved && linkedParticipants.Count < 2))
                            {
                                // In that case the result is the base removal's result rather than
                                // isRemoved.
                                return base.RemoveInterfaceSubmodule(submodule);
                            }
                        }
                    }
                }
            }

            return isRemoved;
        }
        /// <summary>
        /// Prepares the property-page edit: only the two property-page modes register EditMain, and
        /// the read-only flag is captured for it first.
        /// </summary>
        internal void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            if (eventArgs.ActionData is not IEditActionData propData)
            {
                return;
            }

            if ((propData.EditMode == EditModeValue.PropertyPage || propData.EditMode == EditModeValue.EmbeddedPropertyPage))
            {
                // The flag is true only when the argument is a boxed true; a missing or non-bool
                // value counts as editable.
                m_IsReadOnly = (propData.CustomArguments[ActionDataKeys.ReadOnly] as bool?) == true;
                eventArgs.ActionManager.RegisterForStep(5000, EditMain);
            }
        }

        /// <summary>
        /// Builds the MRP domain's property-page content once per container and sets up its dialog
        /// controller; a domain that is being deleted is skipped entirely.
        /// </summary>
        private void EditMain(int sequenceNumber, IActionData data)
        {
            if (data is not IEditActionData propData)
            {
                return;
            }
            if (ConfigObject != null)
            {
                if (ConfigObject.CoreObject.IsDeleted || ConfigObject.CoreObject.IsDeleting)
                {
                    return;
                }
            }
            // The action is marked handled from this point on, even if the container turns out not
            // to be usable below.
            propData.Handled = true;

            var provider = (IServiceProvider)propData.CustomArguments[ActionDataKeys.WorkingContextProvider];
            // The controller gets this domain, the working-context provider and the read-only flag
            // captured by EditInit.
            var controller = new NetDialogControllerMrpDomain.NetDialogControllerMrpDomain(this, provider, m_IsReadOnly);

            if (!(propData.PropertyContainer is ConfigPropertyContainer container)) return;
            if (container.ParameterUI != null)
            {
                // The section name carries the domain's number; for example number 3 gives the
                // target key "secMrp_3.MrpDomainIoSystemContainerTargetId".
                var numberOfModuleInSlot = DomainManagementUtility.GetNumberOfDomain(ConfigObject, DomainName);
                var mrpAdvanceSection = $"secMrp_{numberOfModuleInSlot}";
                // If that target already exists, the nodes were built earlier, so they are not
                // added again and the controller is not initialized a second time.
                if (!container.ParameterUITargets.ContainsKey($"{mrpAdvanceSection}.MrpDomainIoSystemContainerTargetId"))
                {
                    var builder = new MrpDomainPvcXmlBuilder(this);
                    builder.CreateDomainNodes(container.ParameterUI);

                    controller.Initialize(propData);
                }
            }
        }
        /// <summary>
        /// Adds the manager-outside-project attribute with a value of false at creation;
        /// IsManagerOutsideOfProject reads it with the same default.
        /// </summary>
        private void CreateInit(object sender, ActionInitEventArgs eventArgs)
        {
            AcfManager.ConfigObject.AttributeAccess.AddAnyAttribute<bool>(PnAttributes.PnMrpManagerOutsideProject, null, false, false, true);
        }
        #endregion Handling

        #region Consistency

        #region manager

        /// <summary>
        /// Validates the MRP roles in the domain. It collects one role per instance linked here and
        /// counts managers, auto or autonomous managers, and clients. It then reports more than one
        /// manager, a manager mixed with auto managers, clients without any manager, and expected
        /// participants that are missing.
        /// </summary>
        private void CheckManager(ICheckConsistencyMethodData checkData, ICollection participants)
        {
            int managerCount = 0;
            int managerAutoCount = 0;
            var mrpRoleInSubmodule = new List<PnMrpRole>();
            string detailViewPageName;
            int numberOfDomainDesignation;
            string domainDesignation;
            IConfigBase subnet;
            ILocationNavigator locationMain;
            AttributeAccessCode accessCode;
            string[] missingModules;

            #region find roles
            if (participants != null)
            {
                foreach (IConfigObject configObject in participants)
                {
                    // Standalone decentral PDEV interfaces add no roles to the counts.
                    if (IDeviceUtility.IsStandaloneDecPDEV(configObject.ConfigObject))
                    {
                        continue;
                    }

                    // An interface with several instances in this domain contributes one role per
                    // instance, so one interface can add, for example, both a manager and a
                    // client.
                    foreach (var instanceNumber in MultipleMrpDataUtilities.GetParticipantInstanceNumbersFromDomain(ConfigObject.CoreObject, configObject.ConfigObject))
                    {
                        mrpRoleInSubmodule.Add(MultipleMrpUtilities.GetMultipleRole(configObject.ConfigObject, instanceNumber));
                    }
                }
            }
            #endregion find roles

            managerCount = mrpRoleInSubmodule.Count(role => role.Equals(PnMrpRole.Manager));
            // Auto managers and autonomous managers are counted together, and any number of them
            // is accepted when there is no plain manager.
            managerAutoCount = mrpRoleInSubmodule.Count(role => role.Equals(PnMrpRole.ManagerAuto) || role.Equals(PnMrpRole.AutonomousManager));
            var clientCount = mrpRoleInSubmodule.Count(role => role.Equals(PnMrpRole.Client));

            subnet = ConfigObject.LinkAccess.GetLinkedObject((int)DomainData.Subnet);
            domainDesignation = AttributeUtilities.GetName(ConfigObject);
            numberOfDomainDesignation = DomainManagementUtility.GetNumberOfDomain(ConfigObject, domainDesignation);
            // The messages point to the domain's main MRP section, for example
            // "secMrp_2_MainHeader" for domain number 2.
            detailViewPageName = string.Format("secMrp_{0}_MainHeader", numberOfDomainDesignation);
            locationMain = ((IConfigObject)ConfigObject.LinkAccess.GetLinkedObject((int)DomainData.Subnet)).GetLocationNavigator("LogicalNet",
                                                                                                                            detailViewPageName);
            // Two or more plain managers fail the check.
            if (managerCount > 1)
            {
                SetCheckConsistencyMessageWithLocation(PnAttributes.PnMrpRole, checkData, "CC_ERROR_MRP_MORE_THAN_ONE_MANAGER", locationMain);
                checkData.SetReturnCode(subnet, Basics.Basics.Actions.ActionReturnCode.Failure);
            }
            // A plain manager together with any auto manager also fails.
            if (managerCount == 1)
            {
                if (managerAutoCount != 0)
                {
                    SetCheckConsistencyMessageWithLocation(PnAttributes.PnMrpRole, checkData, "CC_ERROR_MRP_MANAGER_AND_MANAGER_AUTO", locationMain);
                    checkData.SetReturnCode(subnet, Basics.Basics.Actions.ActionReturnCode.Failure);
                }
            }
            // Example: roles [Client, Client] give the error id with Failure when the flag is
            // false, and the warning id with Success when the manager is flagged as outside the
            // project.
            if (clientCount > 0 && managerCount == 0 && managerAutoCount == 0)
            {
                var managerOutsideOfProject = IsManagerOutsideOfProject();
                var actionReturnCode = GetConsistencyReturnCodeBasedOn(managerOutsideOfProject);
                var locationMessageId = GetConsistencyMessageIdBasedOn(managerOutsideOfProject);
                SetCheckConsistencyMessageWithLocation(PnAttributes.PnMrpRole, checkData, locationMessageId, locationMain);
                checkData.SetReturnCode(subnet, actionReturnCode);
            }

            accessCode = new AttributeAccessCode();
            // The expected participant names are stored as one tab-separated string; splitting a
            // missing or empty value gives empty entries, which are skipped below.
            missingModules = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<string>(PnAttributes.PnMrpDomainMissingParticipants, accessCode, string.Empty).Split('\t');
            // The missing-participant comparison runs only when the attribute could be read.
            if (accessCode.IsOkay)
            {
                var linkCollection1 = ((IConfigObject)ConfigObject).LinkAccess.GetObjectCollection((int)DomainData.InterfaceSubmodules);
                var participantNameContainers = new List<string>();
                var ioControllerInterfaces = new List<IConfigObject>();
                foreach (IConfigObject mrpSubmodules in linkCollection1)
                {
                    // Only interface submodules with a non-zero MRP role provide names for the
                    // comparison.
                    if (mrpSubmodules.AttributeAccess.GetAnyAttribute<uint>(PnAttributes.PnMrpRole, new AttributeAccessCode(), 0) != 0)
                    {
                        var operatingMode = AttributeUtilities.GetOperatingMode(mrpSubmodules);
                        var isDecParamService = mrpSubmodules.AttributeAccess.GetAnyAttribute<uint>(PnAttributes.PnPdevParametrizationDecentral, new AttributeAccessCode(), 0);

                        // Decentralized interfaces, and centralized ones without the decentral
                        // parametrization service, are named themselves; for the others the names
                        // of their IO controller interfaces are used.
                        if (operatingMode == PnIoOperatingMode.Decentralized || (operatingMode == PnIoOperatingMode.Centralized && isDecParamService == 0))
                        {
                            ioControllerInterfaces.Add(mrpSubmodules);
                        }
                        else
                        {
                            // This replaces the list, while the branch above appends to it, so
                            // earlier entries can be visited again; the Contains test below keeps
                            // each name only once.
                            ioControllerInterfaces = mrpSubmodules.GetControllerInterfacesOfDeviceInterface();
                        }

                        if (ioControllerInterfaces != null)
                        {
                            foreach (var interfaceItem in ioControllerInterfaces)
                            {
                                var nameContainer = interfaceItem.GetNameWithContainer();
                                if (!participantNameContainers.Contains(nameContainer))
                                {
                                    participantNameContainers.Add(nameContainer);
                                }
                            }
                        }
                    }
                }

                var moduleNamesString = new StringBuilder();
                // Names still expected but not found among the current participants are joined
                // with " , ".
                foreach (var moduleName in missingModules)
                {
                    if (!String.IsNullOrEmpty(moduleName) && !participantNameContainers.Contains(moduleName))
                    {
                        moduleNamesString.Append(moduleName + " , ");
                    }
                }

                // Missing names are reported only when the domain has participants. The trailing
                // three-character separator is cut off, so "A , B , " becomes "A , B".
                if (moduleNamesString.Length > 0 && participants != null && participants.Count > 0)
                {
                    moduleNamesString.Remove(moduleNamesString.Length - 3, 3);
                    SetCheckConsistencyMessageWithLocation(PnAttributes.PnMrpRole, checkData, "CC_ERROR_MRP_PARTICIPANTS_MISSING", locationMain, moduleNamesString.ToString());
                    checkData.SetReturnCode(subnet, Basics.Basics.Actions.ActionReturnCode.Failure);
                }
            }
        }

        /// <summary>
        /// Warning id when the manager is outside the project, error id otherwise.
        /// </summary>
        private string GetConsistencyMessageIdBasedOn(bool managerOutsideOfProject)
        {
            if (managerOutsideOfProject)
            {
                return NoMrpManagerWarning;
            }

            return NoMrpManagerError;
        }

        /// <summary>
        /// Success lets a warning pass when the manager is outside the project; otherwise the
        /// missing manager fails the check.
        /// </summary>
        private ActionReturnCode GetConsistencyReturnCodeBasedOn(bool managerOutsideOfProject)
        {
            if (managerOutsideOfProject)
            {
                return ActionReturnCode.Success;
            }

            return ActionReturnCode.Failure;
        }
        #endregion manager

        #region rings
        /// <summary>
        /// Checks the MRP rings.
        /// </summary>
        /// <param name="checkData">The check data.</param>
        /// <param name="participants">The interface submodules participating in this domain.</param>
        private void CheckMrpRings(ICheckConsistencyMethodData checkData, IConfigObjectCollection participants)
        {
            // Building up the rings on the fly
            List<IConfigObjectCollection> ringList = PnTopologyUtilities.GetRings(participants);
            // The subnet takes the failure codes, and the messages are located on its logical-net
            // view.
            var subnet = ConfigObject.LinkAccess.GetLinkedObject((int)DomainData.Subnet);

            string domainDesignation = AttributeUtilities.GetName(ConfigObject);
            int numberOfDomainDesignation = DomainManagementUtility.GetNumberOfDomain(ConfigObject, domainDesignation);
            string detailViewPageName = string.Format("secMrp_{0}_MainHeader", numberOfDomainDesignation);
            ILocationNavigator locationMain = ((IConfigObject)ConfigObject.LinkAccess.GetLinkedObject((int)DomainData.Subnet)).GetLocationNavigator("LogicalNet",
                                                                                                                                         detailViewPageName);
            var accessCode = new AttributeAccessCode();

            // Participants that support MRP and have at least one non-zero instance role in this
            // domain.
            var mrpInstances = GetActiveMrpInstances(participants);
            var mrpInstancesCount = mrpInstances?.Count() ?? 0;
            const int maxInstanceCountPerDomain = 50;
            // More than 50 active instances fail; for example 53 logs the limit "50" and the
            // excess "3".
            if (mrpInstancesCount > maxInstanceCountPerDomain)
            {
                SetCheckConsistencyMessageWithLocation(PnAttributes.PnMrpRole, checkData, "CC_ERROR_MRP_MAXSIZE_EXCEEDED", locationMain, maxInstanceCountPerDomain.ToString(), (mrpInstancesCount - maxInstanceCountPerDomain).ToString());
                checkData.SetReturnCode(subnet, ActionReturnCode.Failure);
            }

            if (ringList != null)
            {
                // A domain may hold at most one ring in which every interface is MRP-capable with
                // a role.
                const int MaxListCountAllowed = 1;

                var ringListWithMultipleInterfacesWithMrpRole = new List<IConfigObjectCollection>();
                foreach (IConfigObjectCollection participantList in ringList)
                {
                    bool moreThanOneInterfaceFound = false;
                    bool atLeastOneInterfaceWithMrpRoleNotSupportedFound = false;
                    // An interface counts only if it supports MRP and the role of its first
                    // instance in this domain is not None; an interface with no instance here
                    // counts as role None.
                    foreach (IConfigBase interfaceItem in participantList)
                    {
                        bool mrpSupported = interfaceItem.AttributeAccess.GetAnyAttribute(
                            PnAttributes.PnMrpSupported, accessCode.GetNew(), false);
                        List<int> instances = MultipleMrpDataUtilities.GetParticipantInstanceNumbersFromDomain(ConfigObject.CoreObject, interfaceItem);
                        PnMrpRole legacyRole = PnMrpRole.None;
                        if (instances.Count > 0)
                        {
                            legacyRole = MultipleMrpUtilities.GetMultipleRole(interfaceItem.ConfigObject, instances[0]);
                        }
                        if (mrpSupported && legacyRole != PnMrpRole.None)
                        {
                            moreThanOneInterfaceFound = true;
                        }
                        else
                        {
                            atLeastOneInterfaceWithMrpRoleNotSupportedFound = true;
                        }
                    }

                    // A ring qualifies only when every interface in it supports MRP and has a
                    // role; for example a ring of three with one role-less member does not count.
                    if (moreThanOneInterfaceFound && !atLeastOneInterfaceWithMrpRoleNotSupportedFound)
                    {
                        ringListWithMultipleInterfacesWithMrpRole.Add(participantList);
                    }
                }

                // Two or more qualifying rings fail the domain, and the message points to the MRP
                // domains page of the subnet.
                if (ringListWithMultipleInterfacesWithMrpRole.Count > MaxListCountAllowed)
                {
                    ILocationNavigator locationRingList = ((IConfigObject)ConfigObject.LinkAccess.GetLinkedObject((int)DomainData.Subnet))
                                                                                .GetLocationNavigator("LogicalNet",
                                                                                                        s_MrpDomainsPageName);
                    SetCheckConsistencyMessageWithLocation(PnAttributes.PnMrpRole, checkData, "CC_ERROR_MRP_MORETHANONERING", locationRingList, domainDesignation);
                    checkData.SetReturnCode(subnet, ActionReturnCode.Failure);
                }
                else if (ringListWithMultipleInterfacesWithMrpRole.Count == MaxListCountAllowed)
                {
                    var interfaceInRing = ringListWithMultipleInterfacesWithMrpRole[0].Cast<IConfigBase>().Select(interfaceSubmodule => interfaceSubmodule).ToList();
                    foreach (var interfaceItem in mrpInstances.Cast<IConfigBase>().ToList().Where(interfaceSubmodule => !interfaceInRing.Contains(interfaceSubmodule)))
                    {
                        // Tries to read the advanced-options attribute only to learn whether it
                        // exists; the access code then chooses which section path the message
                        // links to.
                        interfaceItem.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(PnAttributes.AdvancedOptions, accessCode.GetNew());
                        string advancedOptionsPosition = accessCode.IsOkay ? PnAttributes.AdvancedOptions : PnAttributes.ParameterAdvancedOptionsMenu;
                        advancedOptionsPosition = $"{advancedOptionsPosition}.sec_MediaRedundancyHeader";
                        ILocationNavigator locationAdvancedOptions = ((IConfigObject)interfaceItem).GetLocationNavigator("LogicalNet",
                                                                                                                            advancedOptionsPosition, "Wrong MRP-Role detected");
                        checkData.Log(interfaceItem, DefaultFeedbackServiceId, "CC_ERROR_MRP_ROLE_OUTSIDE_THE_RING",
                            new MessageCellParameters(locationAdvancedOptions, interfaceItem.GetNameWithContainer()),
                            "Wrong MRP-Role detected");
                        checkData.SetReturnCode(interfaceItem, ActionReturnCode.Failure);
                    }
                }
            }
            // Runs whether or not any rings were found; CheckMrpdRings itself returns early when
            // rings exist.
            CheckMrpdRings(ringList, mrpInstances, checkData);
        }

        /// <summary>
        /// Returns the participants that support MRP and have at least one non-zero role among
        /// their instances in this domain. The list is never null and is empty when nothing
        /// qualifies.
        /// </summary>
        private IList<IConfigBase> GetActiveMrpInstances(IConfigObjectCollection participants)
        {
            var accessCode = new AttributeAccessCode();
            IList<IConfigBase> mrpInstances = new List<IConfigBase>();
            foreach (IConfigBase mrpInterface in participants)
            {
                var legacyParticipantRoles = new List<PnMrpRole>();
                bool mrpSupported = mrpInterface.AttributeAccess.GetAnyAttribute(PnAttributes.PnMrpSupported, accessCode.GetNew(), false);

                foreach (var instanceNumber in MultipleMrpDataUtilities.GetParticipantInstanceNumbersFromDomain(ConfigObject.CoreObject, mrpInterface))
                {
                    legacyParticipantRoles.Add(MultipleMrpUtilities.GetMultipleRole(mrpInterface.ConfigObject, instanceNumber));
                }

                if (legacyParticipantRoles.Any(r => (uint)r != 0) && mrpSupported)
                {
                    mrpInstances.Add(mrpInterface);
                }
            }
            return mrpInstances;
        }
        #endregion rings

        #region irt

        /// <summary>
        /// Assures that all interfaces are MRP Domain capable, if the Interface is synchronised
        /// </summary>
        /// <param name="checkData"></param>
        /// <param name="participants"></param>
        private void CheckSyncDomainForMrpd(ICheckConsistencyMethodData checkData, IConfigObjectCollection participants)
        {
            // Checks MRPD rules against the sync domain. It requires MRPD support on the ring end
            // nodes, and it reports the first port whose partner interface lies in another sync
            // domain. It also reports synchronized participants that lack the legacy startup mode
            // when the advanced startup mode is off.
            if (participants == null || participants.Count == 0)
            {
                return;
            }

            // The sync domain of the first participant decides whether any synchronized ring
            // exists at all.
            var sd = participants[0].GetSyncDomainOfInterface();
            //Get the SyncRings for this SyncDomain
            List<IConfigObjectCollection> listOfRingsInSyncDomain = null;
            var domainIsoChron = sd?.AcfManager?.GetAcfByName("AcfSyncDomain") as AcfSyncDomain;
            if (domainIsoChron != null)
            {
                listOfRingsInSyncDomain = PnTopologyUtilities.GetRings(domainIsoChron.Participants);
            }
            //Only continue if we have at least on mrp ring
            if (listOfRingsInSyncDomain == null || listOfRingsInSyncDomain.Count == 0)
            {
                return;
            }
            //Also ensure, that the interfaces are MRP-Capable
            var endNodes = DomainManagementUtility.GetMrpdEndNodes(participants);
            if (endNodes != null)
            {
                // End nodes of the MRPD ring must support MRPD; the message depends on whether the
                // node has an MRP role.
                CheckAndLogIfAllInterfaceSubmodulesAreMrpdCapable(checkData, endNodes);
            }
            foreach (IConfigBase interfaceItem in participants)
            {
                var foundSyncDomainMismatch = true;
                AttributeAccessCode accessCode = new AttributeAccessCode();
                bool mrpSupported = interfaceItem.AttributeAccess.GetAnyAttribute(
                    PnAttributes.PnMrpSupported, accessCode, false);
                // Here the role is read from the interface's own role attribute rather than from
                // its domain instances.
                var legacyRole = (PnMrpRole)interfaceItem.AttributeAccess.GetAnyAttribute<uint>(PnAttributes.PnMrpRole, accessCode.GetNew(), 0);
                if (mrpSupported && legacyRole != PnMrpRole.None)
                {
                    var iosForInterface = interfaceItem.CoreObject.GetIOConnectors();
                    // An interface without IO connectors is skipped.
                    if (iosForInterface.Count == 0)
                    {
                        continue;
                    }
                    foreach (var ioConnectorItem in iosForInterface)
                    {
                        // A single connector without a sync role ends the whole method, so the
                        // legacy startup check below is skipped as well.
                        if (ioConnectorItem.GetAdjustedSyncRole() == PnIrtSyncRole.None)
                        {
                            return;
                        }
                    }
                    var portSubmodules = interfaceItem.GetPortModules();
                    var portsConnectedToInterface = new List<IConfigBase>();
                    // Partner ports are collected once each across all of the interface's ports.
                    foreach (IConfigObject portModule in portSubmodules)
                    {
                        foreach (var connectedPort in portModule.GetAllPartnerPorts())
                        {
                            if (!portsConnectedToInterface.Contains(connectedPort))
                            {
                                portsConnectedToInterface.Add(connectedPort);
                            }
                        }
                    }
                    // The sync domain is taken again for each examined interface, so the startup
                    // check at the end uses the one from the last interface examined.
                    sd = interfaceItem.GetSyncDomainOfInterface();
                    foreach (IConfigBase portItem in portsConnectedToInterface)
                    {
                        var syncDomainOfOtherInterface = portItem.GetInterfaceFromPort().GetSyncDomainOfInterface();

                        // A partner interface in the same sync domain is fine.
                        if (sd == syncDomainOfOtherInterface)
                        {
                            continue;
                        }
                        var subnet = ConfigObject.LinkAccess.GetLinkedObject((int)DomainData.Subnet);
                        checkData.Log(subnet, DefaultFeedbackServiceId, "CC_ERROR_MRPD_MORETHANONESYNCDOMAINS",
                            new MessageCellParameters(null, portItem.ConfigObject.GetPortName()),
                            portItem.ConfigObject.GetDetailInfoPort("sec_PortInterconnectionHeader"));
                        checkData.SetReturnCode(subnet, Basics.Basics.Actions.ActionReturnCode.Failure);
                        // After the first mismatch is logged, the flag breaks out of the interface
                        // loop, so at most one such error is reported per check.
                        foundSyncDomainMismatch = false;
                        break;
                    }
                    if (!foundSyncDomainMismatch)
                    {
                        break;
                    }
                }
            }
            // With no sync domain there is nothing to compare the startup modes with.
            if (sd == null)
            {
                return;
            }
            //Check whether the configured sync mode fits to the mrp mode
            domainIsoChron = sd.AcfManager.GetAcfByName("AcfSyncDomain") as AcfSyncDomain;
            // With the advanced startup mode active, the legacy startup requirement does not
            // apply.
            if (domainIsoChron == null || domainIsoChron.IsAdvancedStartupModeActive)
            {
                return;
            }
            foreach (IConfigObject interfaceItem in domainIsoChron.SynchronizedParticipants)
            {
                // Each synchronized participant of the sync domain must support the legacy startup
                // mode, or it gets an error on its advanced options.
                if (!interfaceItem.GetSupportedIrtArStartupModes().Contains(PnIrtArStartupMode.Legacy))
                {
                    object[] messageParameters = { interfaceItem.ConfigObject.GetNameWithContainer(), AttributeUtilities.GetName(sd) };
                    checkData.Log(interfaceItem.ConfigObject, DefaultFeedbackServiceId, "CC_ERROR_MRPD_LEGACYSTARTUPMODE_NOT_SUPPORTED", new MessageCellParameters(parameters: messageParameters), "AdvancedOptions");
                    checkData.SetReturnCode(interfaceItem.ConfigObject, ActionReturnCode.Failure);
                }
            }
        }

        /// <summary>
        /// Checks the interfaces in the MRPD-Capable interfaces for synchronization and MRPD-Support
        /// </summary>
        /// <param name="checkData"></param>
        /// <param name="interfaceSubmodules"></param>
        private void CheckAndLogIfAllInterfaceSubmodulesAreMrpdCapable(ICheckConsistencyMethodData checkData, IConfigObjectCollection interfaceSubmodules)
        {
            // Fails every given interface that lacks MRPD support; a missing support attribute
            // counts as not supported.
            foreach (IConfigObject interfaceSubmodule in interfaceSubmodules)
            {
                if (interfaceSubmodule.AttributeAccess.GetAnyAttribute(PnAttributes.PnIrtMrpdSupported, new AttributeAccessCode(), false) == false)
                {
                    string messageId = string.Empty;
                    // A role-less interface gets the "MRPD not supported" message, and one with an
                    // MRP role gets the "sync not allowed" message.
                    if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(PnAttributes.PnMrpRole, new AttributeAccessCode(), 0) == 0)
                    {
                        messageId = "CC_ERROR_MRPD_NOTSUPPORTED";
                    }
                    else
                    {
                        messageId = "CC_ERROR_MRP_SYNC_NOTALLOWED";
                    }
                    checkData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Failure);
                    checkData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback",
                    messageId, new MessageCellParameters(null, GetInterfaceSubmoduleText(interfaceSubmodule)),
                    "AdvancedOptions");
                }
            }
        }
        /// <summary>
        /// Builds the "head device/interface" text for messages, for example "Device1/PN-IO";
        /// without a head device the text starts with the slash.
        /// </summary>
        private string GetInterfaceSubmoduleText(IConfigObject interfaceSubmodule)
        {
            string InterfaceSubmoduleText = string.Empty;
            var hostSystem = interfaceSubmodule.GetHeadDeviceOfInterface();
            if (hostSystem != null)
            {
                InterfaceSubmoduleText += AttributeUtilities.GetName(hostSystem);
            }
            InterfaceSubmoduleText += "/" + AttributeUtilities.GetName(interfaceSubmodule);
            return InterfaceSubmoduleText;
        }
        /// <summary>
        /// Checks if interfaces with adjusted irt role have a ring assigned
        /// </summary>
        /// <param name="allRingsInDomain">The of all rings in the domain</param>
        /// <param name="activeMrpInterfaces">The activeMrpInterfaces</param>
        /// <param name="checkData"></param>
        private void CheckMrpdRings(ICollection allRingsInDomain, ICollection<IConfigBase> activeMrpInterfaces, ICheckConsistencyMethodData checkData)
        {
            // Reports active MRP interfaces that have a synchronized IO connector while the domain
            // contains no ring at all.
            if (activeMrpInterfaces == null || activeMrpInterfaces.Count == 0)
            {
                return;
            }

            // If we found some mrpRings there is no need to check the interface submodules,
            // since the user took care to configure the ports needed for the ring
            if (allRingsInDomain != null && allRingsInDomain.Count != 0)
            {
                return;
            }

            var accessCode = new AttributeAccessCode();
            var irtInterfaces = new List<IConfigBase>();
            foreach (IConfigBase interfaceSubmodule in activeMrpInterfaces)
            {
                // Only MRPD-capable interfaces are considered.
                if (interfaceSubmodule.AttributeAccess.GetAnyAttribute(PnAttributes.PnIrtMrpdSupported, accessCode.GetNew(), false))
                {
                    // With more than one possible instance the interface counts only when multiple
                    // instances are active and its instance in this domain has a non-zero role. An
                    // interface allowing several instances with multiple instances inactive is not
                    // counted.
                    if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(PnAttributes.PnMrpMaxInstances, accessCode.GetNew(), 0) > 1)
                    {
                        if (MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule))
                        {
                            foreach (ICoreObject portSettings in interfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances, GetLinkedObjectsFlags.Forward))
                            {
                                var instanceNumber = AttributeUtilities.GetAttribute<int>(portSettings, PersistentExpandoDataAttributeCodes.ExpandoInterfaceName, PnAttributes.PnInstanceNumber);
                                // The domain of each instance is compared with this domain through
                                // the hash codes of their ids; the loop stops at the first
                                // instance that belongs here.
                                if (MultipleMrpDataUtilities.GetDomainOfInstance(interfaceSubmodule, instanceNumber).CoreObject.Id.GetHashCode() == ConfigObject.CoreObject.Id.GetHashCode())
                                {
                                    var mrpRole = AttributeUtilities.GetAttribute<uint>(portSettings, PersistentExpandoDataAttributeCodes.ExpandoInterfaceName, PnAttributes.PnInstanceMrpRole);
                                    if (mrpRole == 0)
                                    {
                                        break;
                                    }
                                    irtInterfaces.Add(interfaceSubmodule);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Interfaces allowing at most one instance are counted without looking at
                        // their instances.
                        irtInterfaces.Add(interfaceSubmodule);
                    }
                }
            }

            foreach (var irtInterface in irtInterfaces)
            {
                var ioConnectors = irtInterface.CoreObject.GetIOConnectors();
                // A null connector collection ends the whole check, so later candidates are not
                // examined.
                if (ioConnectors == null)
                {
                    return;
                }

                foreach (var ioConnector in ioConnectors)
                {
                    // Every connector with an adjusted sync role logs an error, so one interface
                    // can be reported once per such connector.
                    if (ioConnector.GetAdjustedSyncRole() != PnIrtSyncRole.None)
                    {
                        irtInterface.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(PnAttributes.AdvancedOptions, accessCode.GetNew());
                        string advancedOptionsPosition = accessCode.IsOkay ? PnAttributes.AdvancedOptions : PnAttributes.ParameterAdvancedOptionsMenu;
                        advancedOptionsPosition = $"{advancedOptionsPosition}.sec_MediaRedundancyHeader";
                        ILocationNavigator locationAdvancedOptions = irtInterface.GetLocationNavigator("LogicalNet",
                                                                                                            advancedOptionsPosition, "No Ring Topology for Interface Submodule detected");
                        checkData.Log(irtInterface, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MRPD_INTERFACESUBMODULE_NOT_IN_RING",
                            new MessageCellParameters(locationAdvancedOptions, irtInterface.GetNameWithContainer()), "No Ring Topology for Interface Submodule detected");
                        checkData.SetReturnCode(irtInterface, ActionReturnCode.Failure);
                    }
                }
            }
        }
        #endregion irt
        /// <summary>
        /// Connects the MRP instance to the domain if necessary.
        /// </summary>
        /// <param name="submodule">The submodule.</param>
        /// <param name="instanceNumber">The instance number.</param>
        private void ConnectMrpInstanceToDomain(IConfigBase submodule, int instanceNumber)
        {
            // Links the first port-settings object of the submodule whose instance number matches
            // to this domain; when none matches, nothing changes.
            using (var linkCollection = submodule.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances, GetLinkedObjectsFlags.Forward))
            {
                if (linkCollection == null)
                {
                    return;
                }

                foreach (ICoreObject portSettings in linkCollection)
                {
                    if (AttributeUtilities.GetAttribute<int>(portSettings, PersistentExpandoDataAttributeCodes.ExpandoInterfaceName, PnAttributes.PnInstanceNumber) == instanceNumber)
                    {
                        using (var linkCollection1 = ConfigObject.CoreObject.GetLinkedObjects(DomainData.DomainToDomainInstances))
                        {
                            // The first instance link of the domain is created with AddLink, and
                            // later ones are added to the existing collection.
                            if (linkCollection1.Count == 0)
                            {
                                ConfigObject.CoreObject.AddLink(DomainData.DomainToDomainInstances, portSettings);
                            }
                            else
                                linkCollection1.Add(portSettings);
                        }
                        // Only the first matching instance is linked.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the manager-outside-project flag that CreateInit added; a missing attribute counts
        /// as false, so a missing manager is then treated as an error.
        /// </summary>
        private bool IsManagerOutsideOfProject()
        {
            var accessCode = new AttributeAccessCode();
            var value = AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute(PnAttributes.PnMrpManagerOutsideProject,
                accessCode, false);
            return value;
        }

        #endregion Consistency

        #endregion Overrides
    }
}
