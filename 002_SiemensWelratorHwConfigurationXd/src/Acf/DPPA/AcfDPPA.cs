/*
 * Adds DP/PA and YLink link-module behaviour to the hardware configuration by registering handlers
 * with the module's base actions in InitAcf and removing them again in PrepareRemove. Creating a
 * link fills in its interface submodules, node addresses, second module and subnet. Copy, delete,
 * link and notification events add or remove a diagnostics attribute on GSD PA slaves below a PA
 * interface, and set a GSD slave's DP version when it is linked to or unlinked from the master
 * system. A two-stage CheckConsistency keeps master system numbers in range and logs configuration
 * errors. Mastersystem and m_EventMastersystem hold the master system currently tracked, so events
 * are never subscribed twice.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DPPA
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Utilities;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.XddBusinessLogic;
    using Siemens.Welrator.HwConfiguration.Model;
    using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
    using Methods = Siemens.Welrator.HwConfiguration.Constants.Methods;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// This acf is attached to DPPA master modules.
    /// </summary>
    // The version V15.0.0.0 as numbers, as the other ACFs give it: a stand-in type Siemens.Automation.ObjectFrame.Version
    // (with SubVersion, BugfixVersion, MinorVersion) would clash with System.Version wherever both namespaces are used.
    [Acf("AcfDPPA", 15, 0, 0, 0)]
    internal class AcfDPPA : AcfSingletonBase, INotificationAcf
    {
        /// <summary>
        /// The c_is redundant
        /// </summary>
        private const string c_isRedundantLink = "Redundancy";
        /// <summary>
        /// Name of the persistent expando bool attribute that marks a GSD PA slave's diagnostics
        /// capability; the Add and Remove helpers below go only by whether it can be read, and it
        /// is always added with the value false.
        /// </summary>
        private const string c_SDiagQualityCodeRequired = "SDiagQualityCodeRequired";
        /// <summary>
        /// Type name CreatePaInterface uses for the PA submodule of a module at any position other
        /// than 1000; the "_Redundant" type on the next line is used when the sending module sits
        /// at position 1000.
        /// </summary>
        private const string c_SubDpPaCotName = @"LINKS\DPPA\SUBMODULES\DP\MDD_DPPA_6ES7_153_2BA70_0XB0-Sub-DP_6.0";
        private const string c_SubDpPaDummyCotName = @"LINKS\DPPA\SUBMODULES\DP\MDD_DPPA_6ES7_153_2BA70_0XB0-Sub-DP_Redundant_6.0";
        /// <summary>
        /// Type CreateSecondIM creates at position 1000 in the container; that is the position the
        /// interface creators and DeletePrepare test for to choose the redundant variant.
        /// </summary>
        private const string c_YLINKCotName = @"LINKS\YLINK\MDD_YLINK_6ES7_153_2BA70_0XB0_V6";
        /// <summary>
        /// Submodule types CreateDPInterface chooses between, with the same position-1000 rule as
        /// the PA types above.
        /// </summary>
        private const string c_SubYLinkCotName = @"LINKS\YLINK\SUBMODULES\DP\MDD_YLINK_6ES7_153_2BA70_0XB0-Sub-DP_6.0";
        private const string c_SubYLinkDummyCotName = @"LINKS\YLINK\SUBMODULES\DP\MDD_YLINK_6ES7_153_2BA70_0XB0-Sub-DP_Redundant_6.0";
        /// <summary>
        /// Slave attribute read by GetSlavesWithUnsupportedBaudrate: a comma-separated list of the
        /// baudrate codes the slave supports, compared with the subnet's code as text.
        /// </summary>
        private const string c_Slave_PossibleBaudrates = "X_PossibleBaudrates";
        /// <summary>
        /// The m_ base actions
        /// </summary>
        private IBaseActions m_BaseActions;
        /// <summary>
        /// Prefix of the feedback service
        /// </summary>
        private const string c_FeedbackServiceId = "AcfConsistencyCheckDpPaFeedback";

        /// <summary>
        /// Set on every mastersystem connection change to the first assigned master system, or
        /// null. OnNotification does nothing while it is null, and PrepareRemove uses it to drop
        /// the notification registration made in OnMastersystemConnectionChanged.
        /// </summary>
        public IConfigBase Mastersystem { get; set; }

        /// <summary>
        /// The master system whose link events are currently handled by this acf.
        /// </summary>
        private IConfigBase m_EventMastersystem;
        /// <summary>
        /// Maps a bit rate in bit/s to the text shown in the baudrate error message; the -1 key
        /// gives the text for codes that s_AsCoding marks with -1.
        /// </summary>
        private static readonly Dictionary<int, string> s_BaudrateStrings = new Dictionary<int, string>
                {
                    { 9600,    "9.6 kbit/s"},
                    { 19200,   "19.2 kbit/s"},
                    { 93750,   "93.75 kbit/s"},
                    { 187500,  "187.5 kbit/s"},
                    { 500000,  "500 kbit/s"},
                    { 1500000, "1.5 Mbit/s"},
                    { 3000000, "3 Mbit/s"},
                    { 6000000, "6 Mbit/s"},
                    { 12000000,"12 Mbit/s"},
                    { 45450,   "45.45 kbit/s"},
                    {    -1,   "Reserved"},
                };

        /// <summary>
        /// Indexed by the subnet's NetBaudrate byte to get a bit rate. Example: code 6 gives
        /// 1500000 and so "1.5 Mbit/s"; codes 5 and 10 give -1 and so "Reserved"; codes 12 and
        /// above lie outside the array and leave the text empty.
        /// </summary>
        private static readonly int[] s_AsCoding = new[]
               {
                    9600, 19200, 93750, 187500, 500000, -1, 1500000, 3000000, 6000000, 12000000, -1, 45450
               };

        /// <summary>
        /// Edit modes passed to both RegisterForEditAction and UnregisterForEditAction, so EditInit
        /// is attached and detached for the same set.
        /// </summary>
        private static readonly string[] s_EditModes = new[] { EditModeValue.PropertyPage, EditModeValue.EmbeddedPropertyPage, EditModeValue.PropertiesForTable, EditModeValue.RequestPropertyPageContent, EditModeValue.AccessRestrictedProperties };

        /// <summary>
        /// Initializes a new instance of the <see cref="AcfDPPA" /> class.
        /// </summary>
        /// <param name="acfInfo">The acf information.</param>
        public AcfDPPA(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Inits the acf.
        /// </summary>
        /// <param name="mgr">Acf Manager which holds this ACF instance.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // Validates the manager before anything is subscribed, so a null manager leaves the
            // instance with no registrations and m_BaseActions still null.
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            var config = mgr.ConfigObject;
            // Subscribes to link events of the master system only when the module is a PA
            // interface that already has one; done before base initialisation, using the manager's
            // config object.
            RegisterMasterSystemEvents(config);
            
            base.InitAcf(mgr);
            // Kept so PrepareRemove can unregister from the same base actions; PrepareRemove does
            // nothing while this is still null.
            m_BaseActions = mgr.BaseActions;
            m_BaseActions.CopyInit += CopyInit;
            m_BaseActions.DeleteInit += DeleteInit;
            // Each registration here has a matching unregistration in PrepareRemove with the same
            // method name, number and handler; a change on one side must be mirrored on the other
            // or a handler stays attached.
            m_BaseActions.RegisterMulticastMethod(Methods.MastersystemConnectionChanged, 1000, OnMastersystemConnectionChanged);
            m_BaseActions.RegisterMethod(Methods.CreatePAInterface, CreatePaInterface);
            m_BaseActions.RegisterMethod(Methods.CreateDPInterface, CreateDPInterface);
            m_BaseActions.RegisterMethod(Methods.CreateSecondIM, CreateSecondIM);
            m_BaseActions.RegisterMulticastMethod(Methods.SubnetConnectionChanged, 5000, OnSubnetConnectionChanged);
            // Two handlers share CheckConsistency under different numbers: the one at 1000 only
            // renumbers the master system, the one at 9000 runs all checks and logs errors.
            m_BaseActions.RegisterMulticastMethod(Methods.CheckConsistency, 9000, CheckConsistencyDpPa);
            m_BaseActions.RegisterMulticastMethod(Methods.CheckConsistency, 1000, CheckConsistPrepareDpPa);
            m_BaseActions.RegisterForEditAction(s_EditModes, EditInit);
        }

        private void CopyInit(object sender, ActionInitEventArgs e)
        {
            // Check-only runs and temporary contexts register no copy step, so the diagnostics
            // attribute is only touched on a real copy in the project.
            if (e.ActionManager.IsCheckOnly || e.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            // The work is put off to step 9000 of the copy action, where the copied object and its
            // links can be navigated.
            e.ActionManager.RegisterForStep(9000, CopyFinalize);
        }

        private void DeleteInit(object sender, ActionInitEventArgs e)
        {
            // Same filter as CopyInit: no delete step is registered for check-only runs or
            // temporary contexts.
            if (e.ActionManager.IsCheckOnly || e.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            // Drop diagnostics capabilities early, before the actual deletion takes place.
            e.ActionManager.RegisterForStep(1000, DeletePrepare);
        }

        /// <summary>
        /// Adds the diagnostics attribute to the copied object when it is a GSD slave whose head
        /// module's master is a PA interface; any other object is left as it is.
        /// </summary>
        private void CopyFinalize(int sequenceNumber, IActionData data)
        {
            var currentCoreObject = data.CurrentObject.CoreObject;

            if (!IsGsdPaSlaveConnectedToDppa(currentCoreObject))
            {
                return;
            }

            AddDiagnosticsCapabilitiesToGsdPASlave(currentCoreObject);
        }

        /// <summary>
        /// Remove the diagnostics capabilities if connected to a DPPA master; return imediately otherwise.
        /// </summary>
        /// <param name="sequenceNumber">The sequence number.</param>
        /// <param name="data">The ActionData object that encapsulates the current project/plant state</param>
        private void DeletePrepare(int sequenceNumber, IActionData data)
        {
            // Runs at step 1000 of a delete action. It first fixes the partner's node addresses
            // when the deleted module is the second one, then drops the diagnostics attribute when
            // the object is a GSD PA slave below a PA interface.
            var currentCoreObject = data.CurrentObject.CoreObject;
            var  currentConfigObject = currentCoreObject.GetConfigObject();

            var code = new AttributeAccessCode();
            
            //In case of deleting a master interface module, the address of the partner module also needs to be changed, if its existent and its address is invalid (not 1 for first/departure or 2 for second/return)
            var nodeSideAddress = currentConfigObject.AttributeAccess.GetAnyAttribute<int>(Attributes.PositionNumber, code, 2); 
           
            // Position 1000 is where CreateSecondIM places the second module; the default of 2
            // when the attribute cannot be read keeps other modules out of this branch.
            if (nodeSideAddress == 1000)
            {
                // The redundant partner's elements are searched, and each PA interface among them
                // has the node at index 1 set to address 2.
                var redundantLinkPartner = HSystemBasics.GetRedundantPartner(currentConfigObject);
                var modules = redundantLinkPartner.LinkAccess.GetObjectCollection((int)BaseDeviceItemData.Elements);
                foreach (IConfigObject module in modules)
                {
                    if (IsPAInterface(module))
                    {
                        var node = NavigationUtilities.GetNode(module.ConfigObject, 1).ConfigObject; 
                        (node as IConfigObject).AttributeAccess.SetAnyAttribute<byte>(Attributes.NodePBMpiAddress, 2);    // 2==second/return Bus
                    }
                }
            }

            // Drop diagnostics capabilities if connected to a DPPA master.
            if (!IsGsdPaSlaveConnectedToDppa(currentCoreObject))
            {
                return;
            }

            // Reached only when the slave's head module has a PA interface as master, so other
            // slaves keep the attribute.
            RemoveDiagnosticsCapabilitiesFromGsdPASlave(currentCoreObject);
        }

        /// <summary>
        /// Gets the head module of the gsd slave in which the GSD slave is contained.
        /// </summary>
        /// <param name="gsdCoreObject">The core object of GSD slave module.</param>
        /// <returns>The core object of GSD head module; null if not exist</returns>
        public ICoreObject GetGsdSlaveHead(ICoreObject gsdCoreObject)
        {
            // Returns null for a null input as well as when the link navigator finds no local head
            // module.
            if (gsdCoreObject == null)
            {
                return null;
            }

            // Queries the local head modules through the link navigator; the result may be null or
            // empty.
            var gsdSlaveHead =
                (gsdCoreObject.LoadHwcnBasicsFacadeDlc().LinkNavigator.GetObjects(
                    gsdCoreObject,
                    ObjectTypes.LinkNavigator,
                    LinkNavigatorMethodNames.GetHeadmodulesLocalExt));

            // Only the first head module found is used; any further ones are ignored.
            ICoreObject gsdHead = null;
            if ((gsdSlaveHead != null) && (gsdSlaveHead.Count > 0))
            {
                foreach (var module in gsdSlaveHead)
                {
                    gsdHead = (ICoreObject)module;
                    break;
                }
            }

            return gsdHead;
        }

        /// <summary>
        /// Determines whether [is gsd slave connected to dp pa] [the specified gsd core object].
        /// </summary>
        /// <param name="gsdCoreObject">The gsd core object.</param>
        /// <returns><c>true</c> if [is gsd slave connected to dp pa] [the specified gsd core object]; otherwise, <c>false</c>.</returns>
        private bool IsGsdPaSlaveConnectedToDppa(ICoreObject gsdCoreObject)
        {
            // True only when all three steps succeed: a head module exists, it has a master, and
            // that master's subtype is the PA interface; a missing link at any step gives false.
            var gsdSlaveHead = GetGsdSlaveHead(gsdCoreObject);

            if (gsdSlaveHead == null)
            {
                return false;
            }

            var master = NavigationUtilities.GetMaster(gsdSlaveHead.GetConfigObject());
            if (master == null)
            {
                return false;
            }

            // The subtype comparison ignores case, so "link.dppa.interface.pa" also counts.
            return IsPAInterface(master);
        }

        /// <summary>
        /// Prepares the remove.
        /// </summary>
        /// <param name="acfManager">Acf Manager which holds this ACF instance.</param>
        public override void PrepareRemove(IAcfManager acfManager)
        {
            // Without base actions InitAcf never ran to completion, so there is nothing to
            // unregister.
            if (m_BaseActions == null)
            {
                return;
            }

            m_BaseActions.CopyInit -= CopyInit;
            m_BaseActions.DeleteInit -= DeleteInit;
            // The mastersystem handler is only unregistered when the config object's text form
            // does not contain "GSD"; for GSD objects the registration from InitAcf is left in
            // place.
            if (!m_BaseActions.ConfigObject.ToString().Contains("GSD"))
            {
                m_BaseActions.UnregisterMulticastMethod(Methods.MastersystemConnectionChanged, 1000, OnMastersystemConnectionChanged);
            }

            var module = acfManager.ConfigObject;
            var accessCode = new AttributeAccessCode();
            // The subtype is read with a fresh access code so IsOkay reflects only this read; the
            // link event handlers are removed from the current master system only for a PA
            // interface.
            string subtype = module.AttributeAccess.GetAnyAttribute<string>(Attributes.Subtype, accessCode.GetNew(), string.Empty);
            if (accessCode.IsOkay && subtype == "Link.DpPa.Interface.PA")
            {
                var mastersystem = NavigationUtilities.GetMasterSystem(module);

                if (mastersystem != null)
                {
                    mastersystem.BaseActions.Events.LinkCreated -= MasterLinkCreated;
                    mastersystem.BaseActions.Events.LinkDeleted -= MasterLinkDeleted;
                }
            }

            // Numbers passed here must match those used in InitAcf, or the multicast handler is
            // not found and stays registered.
            m_BaseActions.UnregisterMulticastMethod(Methods.SubnetConnectionChanged, 5000, OnSubnetConnectionChanged);
            m_BaseActions.UnregisterMethod(Methods.CreatePAInterface);
            m_BaseActions.UnregisterMethod(Methods.CreateDPInterface);
            m_BaseActions.UnregisterMethod(Methods.CreateSecondIM);

            m_BaseActions.UnregisterMulticastMethod(Methods.CheckConsistency, 9000, CheckConsistencyDpPa);
            m_BaseActions.UnregisterMulticastMethod(Methods.CheckConsistency, 1000, CheckConsistPrepareDpPa);
            m_BaseActions.UnregisterForEditAction(s_EditModes, EditInit);

            // The base class is released before the notification cleanup below, which needs only
            // Mastersystem and Name.
            base.PrepareRemove();

            if (Mastersystem == null)
            {
                return;
            }

            // The notification is only unregistered when the master system's ACF manager holds an
            // ACF of this name, which OnMastersystemConnectionChanged re-adds before registering
            // it.
            if (Mastersystem.AcfManager.GetAcfByName(Name) != null)
            {
                Mastersystem.Events.UnregisterAcfNotification(NotificationType.HardwareConfiguration, ModelChangeTypes.Container | ModelChangeTypes.Links | ModelChangeTypes.Attributes, Name);
            }
        }

        /// <summary>
        /// Check number of assigned DPPA maintenance IM's
        /// </summary>
        /// <param name="methodData"> data context for the local error message</param>
        private void CheckConsistencyDpPa(IMethodData methodData)
        {
            // Entry point of the main consistency check. A null argument throws; a missing config
            // object ends the check silently.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // A plain cast, so method data of another type throws here instead of reaching the
            // null test.
            var data = (ICheckConsistencyMethodData)methodData;
            var me = methodData.ConfigObject;

            if ((data == null) || (me == null))
            {
                return;
            }
            
            // The checks run one after another and each logs its own messages and sets Fail on its
            // own, so one failing check does not stop the rest.
            CheckIM(data, me);

            this.CheckIfConnectedSlaveisPASlave(data);
            this.CheckForDPVersionRunning(data);
            this.CheckPaSlaveAddress(data);

            this.CheckRedundantPANodesConnection(data);

            this.CheckSlavesBaudrateConsistency(data);

            this.CheckIfConnectedTo1500Controllers(data);

            // Hands bus parameter calculation of the PA subnet to the subnet object, passing the
            // consistency data so results land in the same check run.
            CheckBusparameterCalcPaSubnet(methodData, data);

            this.CheckIfConnectedSlaveIsMDDBasedSlave(data);
        }

        /// <summary>
        /// Check number of assigned DPPA maintenance IM's
        /// </summary>
        /// <param name="methodData"> data context for the local error message</param>
        private void CheckConsistPrepareDpPa(IMethodData methodData)
        {
            // Runs at 1000 in CheckConsistency: when the module has exactly one submodule and it
            // is a PA interface with a master system, the master system number is checked and
            // moved into range.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // A module with zero or several submodules is skipped entirely; only the
            // single-submodule case is handled.
            var submodules = NavigationUtilities.GetSubModules(methodData.ConfigObject);
            if (submodules.Count == 1)
            {
                var submodule = submodules[0];
                if (submodule != null && this.IsPAMasterSubmoduel(submodules[0]) == true)
                {
                    var mastersystem = NavigationUtilities.GetMasterSystem(submodule);
                    if (mastersystem != null)
                    {
                        this.SetMasterSystemNumber(submodule, mastersystem);
                    }
                }
            }
        }


        private void CheckBusparameterCalcPaSubnet(IMethodData methodData, ICheckConsistencyMethodData consistencyMethodData)
        {

            // An object linked to a leading redundant partner is itself the redundant one, so no
            // calculation is started for it and only the leading side triggers it.
            var isRedundantNode = methodData.ConfigObject.CoreObject.GetLinkedObject(Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData.LeadingRedundantPartner);
            if (isRedundantNode != null)
            {
                return;
            }
            // The linked collection is disposed when the block ends; all early returns inside the
            // using block still dispose it.
            using (var deviceItems = methodData.ConfigObject.CoreObject.GetLinkedObjects(Siemens.Automation.DomainModel.HWObjectData.DeviceItems))
            {
                if (deviceItems == null || deviceItems.Count == 0)
                {
                    return;
                }
                // Only the first device item is considered, and only when its device item type
                // reports it as a master.
                var parentDeviceItem = deviceItems[0];
                if (!Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.Get(parentDeviceItem).Master)
                {
                    return;
                }
                // The subnet comes from the first node of that device item; without a node or
                // subnet nothing is calculated.
                var nodes = parentDeviceItem.GetLinkedObjects(Siemens.Welrator.HwConfiguration.Model.DeviceItemData.DeviceItemNodes);
                if (nodes.Count == 0)
                {
                    return;
                }
                var node = nodes[0].GetLinkedObject(Siemens.Welrator.HwConfiguration.Model.NodeData.Subnet);
                if (node == null)
                {
                    return;
                }
                (consistencyMethodData as IMethodData).Arguments["SubnetsForBusparameterCalculation"]
                    = new Automation.Basics.Collections.Generic.PEList<ICoreObject>() { node };
                // The calculation runs as the method NetBusparameterCalculation on the subnet's
                // config object, with the consistency data under the argument
                // "CheckConsistencyMethodData"; the subnet list is also stored in the consistency
                // data's arguments under "SubnetsForBusparameterCalculation".
                var netCoreObject = methodData.ConfigObject.HwcnBasicsFacade.GetConfigObject(node);
                IMethodData netBusparameterCalculation = netCoreObject.HwcnBasicsFacade.CreateMethodData();
                netBusparameterCalculation.Name = Methods.NetBusparameterCalculation;
                netBusparameterCalculation.Arguments["CheckConsistencyMethodData"] = consistencyMethodData;
                netCoreObject.BaseActions.CallMethod(netBusparameterCalculation);
            }

        }
     
        


        /// <summary>
        /// Check for matening IM's
        /// </summary>
        /// <param name="checkConsistencyMethodData"> The method data.</param>
        /// <param name="me">the master module to check</param>
        private void CheckIM(ICheckConsistencyMethodData checkConsistencyMethodData, IConfigObject me)
        {
            // Checks how many interface modules the slave holding this module has; errors are
            // logged against the slave and Fail is set on the checked object.
            if (me == null)
            {
                return;
            }

            // Takes the container of this module; without a container or element list the check is
            // skipped.
            var slave = me.ConfigObject.CoreObject.GetLinkedObject(BaseDeviceItemData.Container, GetLinkedObjectsFlags.Result);
            if (slave == null)
            {
                return;
            }

            var interfaces = slave.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.Result);
            if (interfaces == null)
            {
                return;
            }

            int count = interfaces.Count;
            // In YLink mode exactly two interfaces are required; one or three both log the error.
            if (this.IsYLink(me.ConfigObject))
            {
                if (count != 2)
                {
                    checkConsistencyMethodData.Log(slave.GetConfigObject(), c_FeedbackServiceId, MessageIds.CC_MIN_REQUIRED_IM_DPDP, new MessageCellParameters(null));
                    checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Fail);
                }
            }
            else
            {
                // For other modes the first interface's position is read, defaulting to 1 when it
                // cannot be read.
                var newConfigOrg = interfaces[0].GetConfigObject();
                var accessCode = new AttributeAccessCode();
                var position = newConfigOrg.AttributeAccess.GetAnyAttribute<int>(Attributes.PositionNumber, accessCode, 1);

                // With two or more interfaces nothing is logged; with fewer, an interface must
                // exist and sit at position 0. Example: one interface at position 0 passes, one at
                // position 3 fails.
                if (count < 2)
                {
                    if (((interfaces.Count == 0) || (position != 0)))
                    {
                        checkConsistencyMethodData.Log(
                            slave.GetConfigObject(),
                            c_FeedbackServiceId,
                            MessageIds.CC_REQUIRED_IM_DPPA_AT_0,
                            new MessageCellParameters(null));
                        checkConsistencyMethodData.SetReturnCode(
                            checkConsistencyMethodData.ConfigObject,
                            ActionReturnCode.Fail);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the interfaces is a PA interFace
        /// </summary>
        /// <param name="methodData">the master module to check</param>
        private void CheckIfConnectedSlaveisPASlave(ICheckConsistencyMethodData methodData)
        {
            // Logs an error for every slave below a DP/PA link element that is not marked as a PA
            // slave; skipped in YLink mode.
            if (methodData == null)
            {
                return;
            }
            if (this.IsYLink(methodData.ConfigObject))
            {
                return;
            }
            List<IConfigObject> slaves = new List<IConfigObject>();

            // Looks at each element of the checked module; only elements whose subtype reports
            // DpPaLink contribute slaves.
            var modules = (methodData.ConfigObject as IConfigObject).LinkAccess.
                GetLinkedObjects((int)DeviceItemData.Elements);
            AttributeAccessCode accessCode = new AttributeAccessCode();

            foreach (IConfigObject module in modules)
            {
                var subType = Subtype.Get(module);
                if (subType.DpPaLink)
                {
                    // Slaves are added to one list shared across all such elements, and the whole
                    // list is walked after each addition.
                    slaves.AddRange(NavigationUtilities.GetSlavesOfDpMaster(module).Cast<IConfigObject>());
                    if (slaves.Count != 0)
                    {
                        foreach (var slave in slaves)
                        {
                            // The same access code is renewed for each slave, so its code
                            // describes only that slave's IsPASlave read.
                            var isPaSlave = slave.AttributeAccess.GetAnyAttribute<bool>(Attributes.IsPASlave, accessCode.GetNew(), false);
                            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                            string Name = slave.AttributeAccess.GetAnyAttribute(Constants.Attributes.Name, attributeAccessCode, string.Empty);
                            ILocationNavigator locator = GeneralUtilities.GetLocationNavigator(slave, Constants.ReferencedElements.LogicalNet);
                            // A slave fails when the attribute cannot be accessed or reads false;
                            // an unreadable attribute counts as not a PA slave even though the
                            // default is also false.
                            if (accessCode.Code == AttributeAccessCode.AccessCode.NoAccess || isPaSlave == false)
                            {
                                methodData.Log(methodData.ConfigObject, c_FeedbackServiceId, MessageIds.CC_DPPA_CONNECTED_TO_NON_PA_SLAVE, new MessageCellParameters(locator, Name));
                                methodData.SetReturnCode(methodData.ConfigObject, ActionReturnCode.Fail);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the interfaces is a PA interFace
        /// </summary>
        /// <param name="methodData">the  module to check</param>
        private void CheckIfConnectedSlaveIsMDDBasedSlave(ICheckConsistencyMethodData methodData)
        {
            // In YLink mode, logs an error for each slave below a DP/PA link element that is
            // neither GSD based nor carries a GSD ident number but has a positive classic object
            // type.
            if (methodData == null)
            {
                return;
            }

            var module = methodData.ConfigObject;
            if (module == null)
            {
                return;
            }

            // Outside YLink mode nothing is checked.
            if (this.IsYLink(module))
            {
                List<IConfigObject> slaves = new List<IConfigObject>();

                var modules = (module as IConfigObject).LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements);
                AttributeAccessCode accessCode = new AttributeAccessCode();
                if (modules == null)
                {
                    return;
                }

                foreach (IConfigObject removedModule in modules)
                {
                    var subType = Subtype.Get(removedModule);
                    if (subType.DpPaLink)
                    {
                        slaves.AddRange(NavigationUtilities.GetSlavesOfDpMaster(removedModule).Cast<IConfigObject>());
                        if (slaves.Count != 0)
                        {
                            foreach (var slave in slaves)
                            {
                                // Three facts per slave: whether Subtype sees it as GSD, its
                                // classic object type (default -1) and its GSD ident number
                                // (default -1).
                                var isMdd = Subtype.IsGSD(slave);
                                var classic = slave.AttributeAccess.GetAnyAttribute<long>(Attributes.ClassicObjectType, accessCode.GetNew(), -1);
                                var gsdId = slave.AttributeAccess.GetAnyAttribute<int>(Attributes.GSDIdentNumber, accessCode.GetNew(), -1);
                                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                                string Name = slave.AttributeAccess.GetAnyAttribute(Constants.Attributes.Name, attributeAccessCode, string.Empty);
                                ILocationNavigator locator = GeneralUtilities.GetLocationNavigator(slave, Constants.ReferencedElements.LogicalNet);
                                // Example: a non-GSD slave with classic type 5 and no readable
                                // ident number (-1) fails; with ident 42, or with classic type -1,
                                // it passes.
                                if (!isMdd && (classic > 0 && gsdId < 0))
                                {
                                    methodData.Log(module, c_FeedbackServiceId, MessageIds.CC_YLink_CONNECTED_TO_NON_GSD_SLAVE, new MessageCellParameters(locator, Name));
                                    methodData.SetReturnCode(module, ActionReturnCode.Fail);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if slaves are parameterized in DP version 1 for DP/PA redundancy
        /// </summary>
        /// <param name="methodData">the master module to check</param>
        private void CheckForDPVersionRunning(ICheckConsistencyMethodData methodData)
        {
            // Only runs when the module reports redundancy 1; then each slave below a DP/PA link
            // element is checked for its DP parameter settings.
            if (methodData == null)
            {
                return;
            }

            var module = methodData.ConfigObject;
            if (module == null)
            {
                return;
            }

            if (HSystemBasics.GetRedundancy(module.ConfigObject.CoreObject) != 1)
            {
                return;
            }

            List<IConfigObject> slaves = new List<IConfigObject>();

            var modules = (module as IConfigObject).LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements);

            foreach (IConfigObject removedModule in modules)
            {
                var subType = Subtype.Get(removedModule);
                if (subType.DpPaLink)
                {
                    slaves.AddRange(NavigationUtilities.GetSlavesOfDpMaster(removedModule).Cast<IConfigObject>());
                    if (slaves.Count != 0)
                    {
                        foreach (var slave in slaves)
                        {
                            AttributeAccessCode accessCode1 = new AttributeAccessCode();
                            AttributeAccessCode accessCode2 = new AttributeAccessCode();
                            // Two separate access codes record whether each attribute could be
                            // read, because the rule below depends on the read status and not only
                            // on the values.
                            var canDpcCommand = slave.AttributeAccess.GetAnyAttribute<bool>("DPCanPrmCommand", accessCode1, false);
                            var version = slave.AttributeAccess.GetAnyAttribute<uint>("DPVersionRunning", accessCode2, 0);
                            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                            string Name = slave.AttributeAccess.GetAnyAttribute(Constants.Attributes.Name, attributeAccessCode, string.Empty);
                            ILocationNavigator locator = GeneralUtilities.GetLocationNavigator(slave, Constants.ReferencedElements.LogicalNet);
                            // A slave is flagged only when DPCanPrmCommand could not be read okay
                            // and its value is false, and when DPVersionRunning also could not be
                            // read or equals 2.
                            if (accessCode1.Code != AttributeAccessCode.AccessCode.Okay && canDpcCommand == false)
                            {
                                if (accessCode2.Code != AttributeAccessCode.AccessCode.Okay || version == 2)
                                {
                                    methodData.Log(methodData.ConfigObject, c_FeedbackServiceId, MessageIds.CC_INCORRECT_DP_INTERRUPT_MODE_IN_SLAVE_FOR_REDUNDANT_CONFIGURATION, new MessageCellParameters(locator, Name));
                                    methodData.SetReturnCode(methodData.ConfigObject, ActionReturnCode.Fail);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the diuplicate slave addw
        /// </summary>
        /// <param name="methodData">The method data.</param>
        private void CheckPaSlaveAddress(ICheckConsistencyMethodData methodData)
        {
            // Checks DP/PA link interfaces that are not redundant: the interface's own node
            // address must be at most 2, and slave node addresses must not repeat.
            List<IConfigObject> slaves = new List<IConfigObject>();

            List<int> AddressList = new List<int>();

            string Name = null;
            string attribute = Constants.Attributes.NodePBMpiAddress;
            
            if (methodData == null)
            {
                return;
            }

            var modules = (methodData.ConfigObject as IConfigObject).LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements);
            foreach (IConfigObject module in modules)
            {
                var subType = Subtype.Get(module);
                // Redundant interfaces are skipped, so their addresses take no part in either
                // rule.
                if ((subType.DpPaLink) && (false == module.AttributeAccess.GetAnyAttribute<bool>(Attributes.IsRedundantInterface, new AttributeAccessCode(), false)))
                {
                    slaves.AddRange(NavigationUtilities.GetSlavesOfDpMaster(module).Cast<IConfigObject>());
                    // An interface without a node at index 1 ends the whole check, including any
                    // interfaces not yet visited.
                    var node = NavigationUtilities.GetNode(module.ConfigObject, 1);
                    if (node == null)
                    {
                        return;
                    }

                    // An unreadable address yields byte.MaxValue and so counts as above 2.
                    var nodeAddress = node.AttributeAccess.GetAnyAttribute<byte>(Attributes.NodePBMpiAddress, new AttributeAccessCode(), byte.MaxValue);
                    string typeName = module.AttributeAccess.GetAnyAttribute(Attributes.TypeName, new AttributeAccessCode(), "");
                    string interfaceName = module.AttributeAccess.GetAnyAttribute(Attributes.Name, new AttributeAccessCode(), "");
                    // Example: an interface node at address 1 or 2 passes, one at address 3 logs
                    // CC_DPPA_MIN_ADDRESS_ERROR.
                    if (nodeAddress > 2)
                    {
                        ILocationNavigator locator = GeneralUtilities.GetLocationNavigator(node, Constants.ReferencedElements.LogicalNet, Name, attribute, typeName);
                        methodData.Log(methodData.ConfigObject, c_FeedbackServiceId, MessageIds.CC_DPPA_MIN_ADDRESS_ERROR, new MessageCellParameters(locator, interfaceName));
                        methodData.SetReturnCode(methodData.ConfigObject, ActionReturnCode.Fail);
                    }

                    foreach (var slave in slaves)
                    {
                        var slaveNode = NavigationUtilities.GetNode(slave.ConfigObject, 1);
                        string slaveTypeName = slave.AttributeAccess.GetAnyAttribute(Attributes.TypeName, new AttributeAccessCode(), "");
                        string slaveName = slave.AttributeAccess.GetAnyAttribute(Attributes.Name, new AttributeAccessCode(), "");
                        // A slave without a node ends the whole check at once.
                        if (slaveNode == null)
                        {
                            return;
                        }

                        // AddressList is shared by all interfaces checked, so a duplicate is found
                        // even across interfaces, and slaves gathered for an earlier interface are
                        // walked again for each later one.
                        int slaveAddress = slaveNode.AttributeAccess.GetAnyAttribute<byte>(Attributes.NodePBMpiAddress, new AttributeAccessCode(), byte.MaxValue);
                        ILocationNavigator locator1 = GeneralUtilities.GetLocationNavigator(slaveNode, Constants.ReferencedElements.LogicalNet, Name, attribute, slaveTypeName);
                        // The first slave with an address is accepted; each later one with the
                        // same address is logged. Example: addresses 3, 5, 3 log one conflict, for
                        // the third slave.
                        if (AddressList.Contains(slaveAddress))
                        {
                            methodData.Log(methodData.ConfigObject, c_FeedbackServiceId, MessageIds.CC_PA_SLAVE_ADDRESS_CONFLICT_ERROR, new MessageCellParameters(locator1, slaveName));
                            methodData.SetReturnCode(methodData.ConfigObject, ActionReturnCode.Fail);
                        }
                        else
                        {
                            AddressList.Add(slaveAddress);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called if a subnet connection changed.
        /// </summary>
        /// <param name="methodData">Method data object</param>
        private void OnSubnetConnectionChanged(IMethodData methodData)
        {
            // Reacts to a changed subnet connection: the transmission speed of a new subnet is
            // updated first, then, for a connection only, node addresses of redundant PA
            // interfaces are set.
            if (methodData == null)
            {
                return;
            }

            // The new subnet may be null, for example on disconnect; the speed update is then
            // skipped.
            var newSubnetConfigObject = (IConfigBase)methodData.Arguments["NewSubnet"];
            
            if (newSubnetConfigObject != null)
            {
                this.UpdateTransmissionSpeed(methodData.ConfigObject, newSubnetConfigObject);
            }

            // The State argument is cast directly, so it must be present and of the States type;
            // only Connected goes on.
            if ((BusinessLogic.Constants.Methods.SubnetConnectionChanged.States)methodData.Arguments["State"] != BusinessLogic.Constants.Methods.SubnetConnectionChanged.States.Connected)
            {
                return;
            }

            // Addresses are only set when the subnet has exactly two nodes, one per side of the
            // pair.
            var generalNodes = NavigationUtilities.GetSubnetNodes(newSubnetConfigObject);
            if ((generalNodes == null) || (generalNodes.Count != 2))
            {
                return;
            }

            // For each node whose parent is a PA interface inside a redundant module, the node
            // address becomes 2 if the interface is the redundant one and 1 otherwise.
            foreach (IConfigObject generalNode in generalNodes)
            {
                var nodeParent = NavigationUtilities.GetParent(generalNode);
                if (this.IsPAInterface(nodeParent))
                {
                    var pappaInterface = NavigationUtilities.GetParent(nodeParent);
                    if ((pappaInterface != null) && HSystemBasics.IsRedundant(pappaInterface))
                    {
                        bool isRedundantInterface = nodeParent.AttributeAccess.GetAnyAttribute<bool>(Attributes.IsRedundantInterface, new AttributeAccessCode(), false);
                        generalNode.ConfigObject.AttributeAccess.SetAnyAttribute(Attributes.NodePBMpiAddress, (byte)(isRedundantInterface ? 2 : 1));
                    }
                }
            }
        }
 

        /// <summary>
        /// Determines whether the specified module is a PA interface.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// <c>true</c> if the specified module is a PA interface; otherwise, <c>false</c>.
        /// </returns>
        private bool IsPAInterface(IConfigObject module)
        {
            // Compares the subtype text with "Link.DpPa.Interface.PA" ignoring case;
            // IsPAMasterSubmoduel below compares the Subtype attribute exactly.
            return string.Compare(Subtype.Get(module).ToString(), "Link.DpPa.Interface.PA", StringComparison.InvariantCultureIgnoreCase) == 0;
        }


        /// <summary>
        /// Determines whether the specified module is yellow link.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// <c>true</c> if the specified module is yellow link; otherwise, <c>false</c>.
        /// </returns>
        private bool IsYLink(IConfigObject module)
        {
            // A null module is not in YLink mode.
            if (module == null)
            {
                return false;
            }

            // YLink mode means the YLinkMode attribute reads 1; an unreadable attribute gives 0
            // and so false.
            return module.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("YLinkMode", new AttributeAccessCode(), 0) == 1;
        }

        /// <summary>
        /// Determines whether the specified link module is redundant.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// <c>true</c> if the specified module is redundant; otherwise, <c>false</c>.
        /// </returns>
        private bool IsLinkModuleRedundant(IConfigObject module)
        {
            // A null module counts as not redundant.
            if (module == null)
            {
                return false;
            }

            // Any non-zero value of the "Redundancy" attribute counts as redundant; an unreadable
            // one gives 0.
            return module.AttributeAccess.GetAnyAttribute<int>(c_isRedundantLink, new AttributeAccessCode(), 0) != 0;
        }

        /// <summary>
        /// Update the transmission speed
        /// </summary>
        /// <param name="module">this point</param>
        /// <param name="newSubnet">the new subnet</param>
        private void UpdateTransmissionSpeed(IConfigObject module, IConfigBase newSubnet)
        {
            // Sets baudrate and HSA of a newly connected subnet, unless one of its nodes belongs
            // to an object whose subtype names a CPU or CP, in which case the subnet is left
            // alone.
            bool isActiveBackplane = false;
            bool isYLink = false;
            bool isIePbLink = false;

            // For a PA interface, YLink mode is taken from its container; a PA interface without
            // container leaves the subnet untouched.
            if (IsPAInterface(module.ConfigObject))
            {
                var coreObject = module?.ConfigObject?.CoreObject.GetLinkedObject(BaseDeviceItemData.Container, GetLinkedObjectsFlags.Result);
                if (coreObject == default(ICoreObject))
                {
                    return;
                }

                isYLink = this.IsYLink(coreObject.GetConfigObject());
            }
            else
            {
                isYLink = this.IsYLink(module.ConfigObject);
            }

            // Scans all subnet nodes by their parent's subtype text; the tests are substring
            // matches on that text.
            foreach (var node in NavigationUtilities.GetSubnetNodes(newSubnet))
            {
                string subtypeName = Subtype.Get(((IConfigObject)(node)).ConfigObject?.CoreObject?.GetParent()).ToString();
                if (subtypeName.Contains("CPU") || subtypeName.Contains("CP"))
                {
                    isActiveBackplane = true;
                }

                if (subtypeName.Contains("Link.IePb.Interface.PB"))
                {
                    isIePbLink = true;
                }
            }

            // Only subnets with no CPU or CP node get fixed values.
            if (!isActiveBackplane)
            {
                // In YLink mode, or with an IE/PB link interface on the subnet, baudrate code 6
                // and HSA 126 are written; otherwise code 11 and HSA 2.
                if (isYLink || isIePbLink)
                {
                    newSubnet.ConfigObject.AttributeAccess.SetAnyAttribute<byte>(Attributes.NetBaudrate, 6);
                    newSubnet.ConfigObject.AttributeAccess.SetAnyAttribute<byte>(Attributes.NetHsa, 126);        // 126 hsa
                }
                else
                {
                    newSubnet.ConfigObject.AttributeAccess.SetAnyAttribute<byte>(Attributes.NetBaudrate, 11);
                    newSubnet.ConfigObject.AttributeAccess.SetAnyAttribute<byte>(Attributes.NetHsa, 2);          // 2 hsa
                }
            }
        }

        /// <summary>
        /// Called on mastersystem connection changed.
        /// </summary>
        /// <param name="methodData">Method data object</param>       
        private void OnMastersystemConnectionChanged(IMethodData methodData)
        {
            // Refreshes Mastersystem from the module, and re-subscribes the master system link
            // events.
            var currentObject = methodData.ConfigObject;
            Mastersystem = this.GetMastersystem(currentObject);

            // RegisterMasterSystemEvents drops the previous subscription first, so moving the
            // module between master systems leaves only one set of handlers attached.
            RegisterMasterSystemEvents(currentObject);

            // Without a master system, every element of every container of the module loses the
            // diagnostics attribute, and nothing further is done.
            if (Mastersystem == null)
            {
                using (var coreObjects = currentObject.CoreObject.GetLinkedObjects(BaseDeviceItemData.Container, GetLinkedObjectsFlags.Result))
                {
                    if (coreObjects.Count == 0)
                    {
                        return;
                    }

                    foreach (ICoreObject co in coreObjects)
                    {
                        using (var elements = co.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.Result))
                        {
                            foreach (ICoreObject element in elements)
                            {
                                RemoveDiagnosticsCapabilitiesFromGsdPASlave(element);
                            }
                        }
                    }
                }

                return;
            }

            // When the module is a GSD slave below a PA interface, this ACF is registered for
            // hardware notifications on the master system so OnNotification sees link changes
            // there.
            if (IsGsdPaSlaveConnectedToDppa(currentObject.CoreObject))
            {
                // Trigger an refresh for the acf manager of the mastersystem to be able
                // to get AcfDPPA in PrepareRemove() since executing this code all times
                // seems to be too late (no acf child in mastersystem available).
                var acf = currentObject.AcfManager.GetAcfByName(Name);   
                // A valid ACF of this name on the module is removed from the master system's
                // manager and added again from its meta info; if re-adding fails, no notification
                // is registered.
                if ((acf != null) && acf.IsValid)
                {
                    Mastersystem.AcfManager.RemoveAcf(acf);
                    var acfInfo = Mastersystem.ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetConfigAcfInfo(Name, new DlcVersion(), true);
                    acf = Mastersystem.AcfManager.AddAcf(acfInfo);
                    if ((acf == null) || !acf.IsValid)
                    {
                        return;
                    }
                }

                Mastersystem.Events.RegisterAcfNotification(NotificationType.HardwareConfiguration, ModelChangeTypes.Container | ModelChangeTypes.Links | ModelChangeTypes.Attributes, Name);
            }

            // A module with one PA interface submodule that is not the redundant one either gets a
            // master system created for it or has its master system number checked.
            var submodules = NavigationUtilities.GetSubModules(currentObject);
            if (submodules.Count == 1
                && this.IsPAMasterSubmoduel(submodules[0]))
            {
                var module = NavigationUtilities.GetMasterSystem(submodules[0]);
                // The redundant interface is left alone; its master system handling falls to the
                // other interface.
                if (!isRedundantPaInterface(submodules[0]))
                {
                    if (module == null)
                    {
                        this.CreateMasterSystem(submodules[0]);
                    }
                    else
                    {
                        this.SetMasterSystemNumber(submodules[0], module);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the submodule is pa master submodule
        /// </summary>
        /// <param name="Submodule">matening module to check</param>
        private bool IsPAMasterSubmoduel(IConfigBase Submodule)
        {
            // Exact, case-sensitive comparison of the Subtype attribute; an unreadable attribute
            // gives an empty string and so false.
            if (Submodule.AttributeAccess.GetAnyAttribute<string>(Attributes.Subtype,
                            new AttributeAccessCode(), string.Empty) == "Link.DpPa.Interface.PA")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the master system number.
        /// </summary>
        /// <param name="interfaceModule">The interface module.</param>
        /// <param name="MastersystemOfInterface">the mastersystem of the interface</param>
        private void SetMasterSystemNumber(IConfigBase interfaceModule, IConfigBase MastersystemOfInterface)
        {
            // Keeps the master system number when it is valid, otherwise picks a free number in
            // the interface's allowed range. Nothing changes when the used numbers cannot be
            // fetched.
            interfaceModule.HwcnBasicsFacade.CreateMethodData();
            var usedMasterSystemNumbers = this.GetUsedMasterSystemNumbers(MastersystemOfInterface);
            if (usedMasterSystemNumbers == null)
            {
                return;
            }

            // The allowed range comes from the interface module; both bounds default to 0 when
            // unreadable.
            var maxPositionNumber = interfaceModule.AttributeAccess.GetAnyAttribute<int>(Constants.Attributes.MastersystemNumberMax, new AttributeAccessCode(), 0);
            var minPositionNumber = interfaceModule.AttributeAccess.GetAnyAttribute<int>(Constants.Attributes.MastersystemNumberMin, new AttributeAccessCode(), 0);

            // Check if the mastersystem has the number of the second IM.
            var oldPositionNumber = MastersystemOfInterface.AttributeAccess.GetAnyAttribute<int>(Constants.Attributes.PositionNumber, new AttributeAccessCode(), 0);
            // Example: range 1 to 3, current number 2, used numbers {1, 2}: 2 is in range and
            // appears once, so nothing changes.
            if ((oldPositionNumber >= minPositionNumber)
                && (oldPositionNumber <= maxPositionNumber)
                && (false == this.CheckIfMasterSystemNumberIsDuplicated(usedMasterSystemNumbers, oldPositionNumber))
                )
            {
                // -> do not change position number of mastersystem since this one is ok.
                return;
            }

            // Find a new mastersystem number
            var posNumber = this.GetMasterSystemNumber(
                oldPositionNumber,
                usedMasterSystemNumbers,
                minPositionNumber,
                maxPositionNumber);

            // -1 means no free number in the range; the master system then keeps its current
            // number.
            if (posNumber == -1)
            {
                return;
            }
           
            // The new number, with the range, is written when it is 1 or inside the range;
            // GetMasterSystemNumber only returns numbers of the range or -1.
            if ((posNumber == 1 || ((posNumber >= minPositionNumber) && (posNumber <= maxPositionNumber))))
            {
                MastersystemOfInterface.AttributeAccess.SetAnyAttribute<int>(Constants.Attributes.PositionNumber, posNumber);
                MastersystemOfInterface.AttributeAccess.SetAnyAttribute<int>(Constants.Attributes.MaxMastersystemNumber, maxPositionNumber);
                MastersystemOfInterface.AttributeAccess.SetAnyAttribute<int>(Constants.Attributes.MinMastersystemNumber, minPositionNumber);
            }
        }

        /// <summary>
        /// Returns the lowest number in the range that is neither the old one nor used. Example:
        /// range 1 to 4, old 2, used {1, 2, 2, 3}: 1 used, 2 is old, 3 used, so 4.
        /// </summary>
        private int GetMasterSystemNumber(int oldPosition, int[] usedPositionNumbers, int minPosition, int maxPosition)
        {
            // A one-value range returns that value at once, even when it is already used.
            if (minPosition == maxPosition)
            {
                return minPosition;
            }

            for (var index = minPosition; index <= maxPosition; index++)
            {
                if (index != oldPosition && !usedPositionNumbers.Contains(index))
                {
                    return index;
                }
            }

            // No candidate left: the caller treats -1 as nothing to assign.
            return -1;
        }

        private bool CheckIfMasterSystemNumberIsDuplicated(int[] usedPositionNumbers, int positionNumber)
        {
            // True only when positionNumber occurs more than once. Example: {1, 2, 2} with 2 gives
            // true; {1, 2} with 2 gives false.
            return usedPositionNumbers
                .GroupBy(x => x)
                .Any(group => (group.Key == positionNumber) && (group.Count() > 1));
        }

        /// <summary>
        /// Gets all used master system numbers from current master system obj.
        /// </summary>
        /// <param name="MastersystemOfInterface">The master system object.</param>
        /// <returns></returns>
        private int[] GetUsedMasterSystemNumbers(IConfigBase MastersystemOfInterface)
        {
            // Asks the master system for its used numbers through the GetUsedPositionNumbers
            // method, typed as a master system request.
            IMethodData method = MastersystemOfInterface.HwcnBasicsFacade.CreateMethodData();
            method.Name = Constants.Methods.GetUsedPositionNumbers;
            method.Arguments[Constants.ArgNames.Object] = MastersystemOfInterface;
            method.Arguments[Constants.ArgNames.TypeOfObject] = BusinessLogic.Constants.Methods.GenerateNumber.Types.MasterSystem;
            // The list is taken from the "UsedPositions" argument only when the call succeeds and
            // returns true; otherwise null, which makes the caller leave the number unchanged.
            if (MastersystemOfInterface.BaseActions.CallMethod(method) && (bool)method.ReturnValue)
            {
                return (int[])method.Arguments["UsedPositions"];
            }

            return null;
        }

        /// <summary>
        /// Sets the master system number.
        /// </summary>
        /// <param name="Mastersystem">The mastersystem.</param>
        /// <param name="cpuDpMasterSubmodule">The cpu dp master submodule.</param>
        private void SetMasterSystemID(IConfigObject Mastersystem, IConfigObject cpuDpMasterSubmodule)
        {
            // Does nothing unless both objects are given, and only for a submodule whose subtype
            // is a CPU and not an IE/PB link.
            if ((Mastersystem == null) || (cpuDpMasterSubmodule == null))
            {
                return;
            }

            var subType = Subtype.Get(cpuDpMasterSubmodule);
            if (!subType.IePbLink)
            {
                if (subType.CPU)
                {
                    // Position 2 is written when the parent CPU reports CPU number 1, position 3
                    // for any other CPU number.
                    if (AttributeUtilities.GetCPUNumber(NavigationUtilities.GetParent(cpuDpMasterSubmodule)) == 1)
                    {
                        Mastersystem.AttributeAccess.SetAnyAttribute<int>(Constants.Attributes.PositionNumber, 2);
                    }
                    else
                    {
                        Mastersystem.AttributeAccess.SetAnyAttribute<int>(Constants.Attributes.PositionNumber, 3);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the attribute to active gsd slave to indicate diagnostics capabilities.
        /// </summary>
        /// <param name="gsdPaSlave">The gsd active slave.</param>
        private void AddDiagnosticsCapabilitiesToGsdPASlave(ICoreObject gsdPaSlave)
        {
            bool isSDiagQualityCodeRequired;
            // Adds the attribute with value false only when it cannot be read, so repeated calls
            // leave one attribute.
            if (CoreAttributeAccess.GetAttribute<bool>(gsdPaSlave, c_SDiagQualityCodeRequired, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out isSDiagQualityCodeRequired, false, true) != CoreAttributeAccess.AccessCode.Read)
            {
                CoreAttributeAccess.AddAttribute<bool>(gsdPaSlave, c_SDiagQualityCodeRequired, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", false, false);
            }
        }

        /// <summary>
        /// Removes the attribute from active gsd slave to indicate diagnostics capabilities.
        /// </summary>
        /// <param name="gsdPaSlave">The DeviceItem to deactivate diagnostics capabilities from.</param>
        private void RemoveDiagnosticsCapabilitiesFromGsdPASlave(ICoreObject gsdPaSlave)
        {
            bool isSDiagQualityCodeRequired;
            // Removes the attribute only when it can be read, so calling this on a slave without
            // it does nothing.
            if (CoreAttributeAccess.GetAttribute<bool>(gsdPaSlave, c_SDiagQualityCodeRequired, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out isSDiagQualityCodeRequired, false, true) == CoreAttributeAccess.AccessCode.Read)
            {
                CoreAttributeAccess.RemoveAttribute(gsdPaSlave, c_SDiagQualityCodeRequired, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData");
            }
        }

        /// <summary>
        /// Creates the hardware object.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="positionNumber">The position number.</param>
        /// <param name="cotName">Name of the cot.</param>
        /// <returns>New object</returns>
        private IConfigObject CreateHardwareObject(string name, IConfigObject parent, int positionNumber, string cotName)
        {
            // Returns null for a missing parent, an unknown type name, or when the facade refuses
            // creation; callers stop on null.
            if (parent == null)
            {
                return null;
            }

            var hwcnFacade = parent.ConfigObject.HwcnBasicsFacade;
            // The type is resolved as the compatible config object type for the given name.
            var type = hwcnFacade.GetCompatibleConfigObjectType(cotName);
            if (type == null)
            {
                return null;
            }

            // Name, container and position number are passed as creation arguments, so the new
            // object is placed directly at the requested position.
            var argumentList = new NameObjectCollection();
            argumentList[Constants.Attributes.Name] = name;
            argumentList[Constants.ReferencedElements.Container] = parent;
            argumentList[Constants.Attributes.PositionNumber] = positionNumber;
            if (hwcnFacade.CanCreateObject(type, parent, ObjectTypes.Project, argumentList, hwcnFacade.FeedbackService.DefaultContext))
            {
                return hwcnFacade.CreateObject(type, parent, ObjectTypes.Project, argumentList, hwcnFacade.FeedbackService.DefaultContext);
            }

            return null;
        }

        /// <summary>
        /// Deletes the submodule if exists.
        /// </summary>
        /// <param name="headModule">The head module.</param>
        private void DeleteSubmoduleIfExists(IConfigObject headModule)
        {
            // Each direct submodule at position 2 is deleted through its own delete action; others
            // stay.
            foreach (IConfigObject submodule in headModule.LinkAccess.GetLinkedObjects((int)BaseDeviceItemData.DeviceItems))
            {
                if (submodule.AttributeAccess.GetAnyAttribute<int>(Constants.Attributes.PositionNumber, new AttributeAccessCode(), -1) == 2)
                {
                    // The delete runs as a full delete action in the default feedback context, so
                    // the usual delete steps, such as DeletePrepare, can take part.
                    IActionData deleteData = submodule.ConfigObject.HwcnBasicsFacade.CreateActionData();
                    deleteData.Init(submodule.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext);
                    deleteData.AddObject(submodule.ConfigObject.CoreObject);
                    submodule.ConfigObject.HwcnBasicsFacade.CreateDeleteActionManager().Execute(deleteData);
                }
            }
        }

        /// <summary>
        /// Creates DP/PA interface module of DP/PA-Master.
        /// </summary>
        /// <param name="data">Context of method.</param>
        private void CreatePaInterface(IMethodData data)
        {
            // Builds the PA submodule at position 2 of the sending module and sets its node
            // address; in YLinkMode 4 it also creates a subnet or joins the partner's subnet.
            if (data == null)
            {
                return;
            }

            var sender = data.ConfigObject;
            if (sender == null)
            {
                return;
            }

            // A module without a container cannot take a submodule, so nothing is created.
            if (sender.CoreObject.GetLinkedObject(BaseDeviceItemData.Container, GetLinkedObjectsFlags.Result) == null)
            {
                return;
            }

            // Position 1000 marks the second module and selects the redundant submodule type and
            // node address 2; -1 when unreadable.
            var positionNumber = sender.AttributeAccess.GetAnyAttribute<int>(Constants.Attributes.PositionNumber, new AttributeAccessCode(), -1);

            // A module that already has submodules is only rebuilt at position 1000, after its
            // position 2 submodule is deleted; any other module keeps its existing submodules.
            if (sender.LinkAccess.GetLinkedObjects((int)BaseDeviceItemData.DeviceItems).Count > 0)
            {
                if (positionNumber == 1000)
                {
                    this.DeleteSubmoduleIfExists(sender);
                }
                else
                {
                    return;
                }
            }

            var isDummy = positionNumber == 1000;
            // Example: a module at position 1000 gets the "_Redundant" type, a module at position
            // 1 the plain one; both go to position 2.
            IConfigObject physicalInterface = this.CreateHardwareObject("IM 153 PA-Master", sender, 2, isDummy ? c_SubDpPaDummyCotName : c_SubDpPaCotName);
            if (physicalInterface == null)
            {
                return;
            }

            var interfaceModule = NavigationUtilities.GetNode(physicalInterface.ConfigObject, 1);
            if (interfaceModule == null)
            {
                return;
            }

            // Address 1 for the first module and 2 for the second keeps the two nodes of the pair
            // on different addresses.
            AttributeAccessCode code = interfaceModule.ConfigObject.AttributeAccess.SetAnyAttribute<byte>(Constants.Attributes.NodePBMpiAddress, (byte)(isDummy ? 2 : 1));
            // The access code from the write is reset so the YLinkMode read below starts from a
            // clean state.
            code.Reset();
            var YLinkMode = sender.AttributeAccess.GetAnyAttribute<int>(Constants.Attributes.YLinkMode, code, 0);
            var engineeringState = data.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            // The subnet work is skipped when YLinkMode is unreadable or not 4, or when the
            // engineering state has IgnoreConnectedRuleset set.
            if (code.IsOkay
            && (YLinkMode == 4)
            && ((engineeringState & EngineeringSystemStates.IgnoreConnectedRuleset) <= 0))
            {
                // The first module creates a new connected subnet; the second joins the subnet of
                // its redundant partner node.
                if (isDummy == false)
                {
                    this.CreateSubnet(interfaceModule);
                }
                else
                {
                    this.ConnectToRedundantNode(interfaceModule);               // connect existing master DPPA2 to existing Ylink
                }
            }
        }

        /// <summary>
        /// Create Mastersystem for DP/PA interface module of DP/PA-Master.
        /// </summary>
        /// <param name="interfaceModule">interface module.</param>
        /// <returns>returns true if the master system is  created foir the module otherwise false.</returns>
        private bool CreateMasterSystem(IConfigBase interfaceModule)
        {
            // Calls the CreateMastersystem method on the interface with "Check" false and returns
            // its result; a null interface gives false.
            if (interfaceModule != null)
            {
                IMethodData method = interfaceModule.HwcnBasicsFacade.CreateMethodData();
                method.Name = Constants.Methods.CreateMastersystem;
                method.Arguments["Check"] = false;
                interfaceModule.BaseActions.CallMethod(method);
                // ReturnValue is unboxed directly, so the called method must set a bool.
                return (bool)method.ReturnValue;
            }

            return false;
        }


        /// <summary>
        /// Creates DP interface module of DP/PA-Master.
        /// </summary>
        /// <param name="data">Context of method.</param>
        private void CreateDPInterface(IMethodData data)
        {
            // Same flow as CreatePaInterface for the DP side with the YLink submodule types, but
            // without checking for existing submodules and without creating a subnet.
            if (data == null)
            {
                return;
            }

            var sender = data.ConfigObject;
            if (sender == null)
            {
                return;
            }

            if (sender.CoreObject.GetLinkedObject(BaseDeviceItemData.Container, GetLinkedObjectsFlags.Result) == null)
            {
                return;
            }

            // Position 1000 again marks the second module; an unreadable position gives -1 and so
            // the first module's type.
            var isDummy = sender.AttributeAccess.GetAnyAttribute<int>(Constants.Attributes.PositionNumber, new AttributeAccessCode(), -1) == 1000;

            IConfigObject physicalInterface = this.CreateHardwareObject("IM 153 DP-Master", sender, 2, isDummy ? c_SubYLinkDummyCotName : c_SubYLinkCotName);
            if (physicalInterface == null)
            {
                return;
            }

            var interfaceModule = NavigationUtilities.GetNode(physicalInterface.ConfigObject, 1);
            if (interfaceModule == null)
            {
                return;
            }

            ((interfaceModule as IConfigObject).ConfigObject as IConfigObject).AttributeAccess.SetAnyAttribute<byte>(Constants.Attributes.NodePBMpiAddress, (byte)(isDummy ? 2 : 1));

            // connect existing master DPPA1 to existing Ylink
            AttributeAccessCode code = new AttributeAccessCode();
            var YLinkMode = sender.AttributeAccess.GetAnyAttribute<int>(Constants.Attributes.YLinkMode, code, 0);
            var engineeringState = data.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            // In YLinkMode 1, and unless IgnoreConnectedRuleset is set, the new node is connected
            // to its redundant partner.
            if (code.IsOkay
            && (YLinkMode == 1)
            && ((engineeringState & EngineeringSystemStates.IgnoreConnectedRuleset) <= 0))
            {
                this.ConnectToRedundantNode(interfaceModule);
            }
        }

        /// <summary>
        /// Creates subnet for node.
        /// </summary>
        /// <param name="node">The node.</param>
        private bool CreateSubnet(IConfigBase node)
        {
            // Calls CreateSubnet on the node with "Connect" true and returns the called method's
            // bool result; a null node gives false.
            if (node != null)
            {
                IMethodData method = node.HwcnBasicsFacade.CreateMethodData();
                method.Name = Constants.Methods.CreateSubnet;
                method.Arguments["Connect"] = true;
                node.BaseActions.CallMethod(method);
                return (bool)method.ReturnValue;
            }

            return false;
        }

        /// <summary>
        /// Connects to redundant node.
        /// </summary>
        /// <param name="node">Node.</param>
        private bool ConnectToRedundantNode(IConfigBase node)
        {
            // Joins the node to its redundant partner; returns false when there is no node or
            // partner.
            if (node != null)
            {
                // Both nodes get OnNodeAddressChange as attribute-change handler before
                // connecting, so later address edits are checked against the partner.
                IConfigBase redundantPartner = HSystemBasics.GetRedundantPartnerNode(node);
                if (redundantPartner != null)
                {
                    // keep the node addresses of both partners distinct
                    ((node as IConfigObject).AcfManager as IConfigObject).Events.RegisterAttributeChanged(Constants.Attributes.NodePBMpiAddress, new ConfigObjectEventHandler(OnNodeAddressChange));
                    (redundantPartner.AcfManager as IConfigObject).Events.RegisterAttributeChanged(Constants.Attributes.NodePBMpiAddress, new ConfigObjectEventHandler(OnNodeAddressChange));
                    // When the partner already has a subnet the node joins it; otherwise the two
                    // nodes are connected directly via ConnectNodes.
                    var partnerSubnet = NavigationUtilities.GetSubnet(redundantPartner);
                    if (partnerSubnet != null)
                    {
                        return GeneralUtilities.ConnectNodeToSubnet(node, partnerSubnet, false, false);
                    }

                    return this.ConnectNodes(node, redundantPartner, false);
                }
            }

            return false;
        }

        /// <summary>
        /// Called when node address of the node with the lower address changes.
        /// </summary>
        /// <param name="sender">The Sender.</param>
        /// <param name="e">The <see cref="ConfigObjectEventArgs"/> instance containing the event data.</param>
        private static void OnNodeAddressChange(object sender, ConfigObjectEventArgs e)
        {
            // Reverts an address edit that would give the node the same address as its redundant
            // partner. Example: node 1, partner 2; setting the node to 2 puts it back to 1.
            if (e == null)
            {
                return;
            }

            var accessCode = new AttributeAccessCode();
            var config = e.ConfigObject;
            var newAddress = config.AttributeAccess.GetAnyAttribute<byte>(Constants.Attributes.NodePBMpiAddress, accessCode, 0);
            // The old value is taken from the event args, which must be ObjectChangedEventArgs
            // with a byte old value.
            var oldAddress = (byte)(e as ObjectChangedEventArgs).OldValue;

            var partner = HSystemBasics.GetRedundantPartnerNode(e.ConfigObject);
            if (partner != null)
            {
                accessCode.Reset();
                var partnerAddress = partner.AttributeAccess.GetAnyAttribute<byte>(Constants.Attributes.NodePBMpiAddress, accessCode, 0);
                // Nothing is reverted when the partner's address cannot be read, or when the
                // addresses differ.
                if (accessCode.IsOkay && newAddress == partnerAddress)
                {
                    config.AttributeAccess.SetAnyAttribute<byte>(Constants.Attributes.NodePBMpiAddress, oldAddress);
                }
            }
        }

        /// <summary>
        /// Connects the nodes.
        /// </summary>
        /// <param name="node1">The node1.</param>
        /// <param name="node2">The node2.</param>
        private bool ConnectNodes(IConfigBase node1, IConfigBase node2, bool allowNodeTypeSwitch)
        {
            // Runs "ConnectToSubnet" on node2 with node1 as source and returns that method's bool
            // result; false when either node is missing.
            if (node1 != null && node2 != null)
            {
                IMethodData method = node2.HwcnBasicsFacade.CreateMethodData();
                method.Name = "ConnectToSubnet";
                method.Arguments["Source"] = node1;
                method.Arguments["AllowNodeTypeSwitch"] = allowNodeTypeSwitch;
                node2.BaseActions.CallMethod(method);

                return (bool)method.ReturnValue;
            }

            return false;
        }

        /// <summary>
        /// Creates second IM module of DPPA master.
        /// </summary>
        /// <param name="data">Context of method.</param>
        private void CreateSecondIM(IMethodData data)
        {
            // Adds the second module ("Redundant Gateway") at position 1000 of the sender's
            // container.
            if (data.ConfigObject != null)
            {
                var interfaceCollection = data.ConfigObject.CoreObject.GetLinkedObject(BaseDeviceItemData.Container, GetLinkedObjectsFlags.Result);
                if (interfaceCollection == null)
                {
                    return;
                }

                var engineeringState = data.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
                // Creation is skipped when either IgnoreConnectedRuleset or UseVersion5XPolicy is
                // set in the engineering state.
                if ((engineeringState & (EngineeringSystemStates.IgnoreConnectedRuleset | EngineeringSystemStates.UseVersion5XPolicy)) <= 0)
                {
                    this.CreateHardwareObject("Redundant Gateway", interfaceCollection.GetConfigObject(), 1000, c_YLINKCotName);
                }
            }
        }

        /// <summary>
        /// Gets the mastersystem using a module object
        /// </summary>
        /// <param name="currentObject">The configobject of the module</param>
        /// <returns>The configobject of the mastersystem</returns>
        private IConfigBase GetMastersystem(IConfigBase currentObject)
        {
            // Uses the first master or subsystem the link navigator reports as assigned; null when
            // none.
            var masterSystems = currentObject.HwcnBasicsFacade.LinkNavigator.GetObjects(currentObject.CoreObject, ObjectTypes.LinkNavigator, LinkNavigatorMethodNames.GetMasterAndSubsystemsAssignedExt);
            if ((masterSystems == null) || (masterSystems.Count == 0))
            {
                return null;
            }

            return currentObject.HwcnBasicsFacade.GetConfigObject(masterSystems[0]);
        }

        /// <summary>
        /// Checks  the node of redundant DP/PA modules are conected
        /// </summary>
        /// <param name="data">Method context.</param>
        private void CheckRedundantPANodesConnection(ICheckConsistencyMethodData data)
        {
            // For a redundant DP/PA link module, checks its logically dependent items: no slaves
            // on the redundant interface, all nodes on one subnet, and every node connected.
            if (data == null)
            {
                return;
            }

            // Only proceed if the module is an PA master module
            if (!Subtype.Get(data.ConfigObject).DpPaLink)
            {
                return;
            }

            var me = data.ConfigObject;

            // Non-redundant modules are skipped, as are modules whose own elements include the
            // redundant interface.
            if (!IsLinkModuleRedundant(me))
            {
                return;
            }

            var elements = me.LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements);
            if (elements == null)
            {
                return;
            }

            foreach (IConfigObject deviceItem in elements)
            {
                if (isRedundantPaInterface(deviceItem))
                {
                    return;
                }
            }

            // The connection rules are applied to logically dependent items, not to the module's
            // own elements.
            var logicallyDependents = me.LinkAccess.GetLinkedObjects((int)DeviceItemData.LogicallyDependentItems);
            if (logicallyDependents == null)
            {
                return;
            }

            // canNotConnect counts items without subnet; canNotConnectPA keeps the not-connected
            // message to one per check.
            int canNotConnect = 0;
            int canNotConnectPA = 0;

            // Distinct subnets seen so far; a second distinct subnet logs
            // CC_PA_NODES_DIFFERENT_SUBNETS, and each further distinct one logs it again.
            var subnets = new List<IConfigObject>();

            foreach (IConfigObject deviceItem in logicallyDependents)
            {
                var node = NavigationUtilities.GetNode(deviceItem.ConfigObject, 1);
                var subnet = NavigationUtilities.GetSubnet(node);
                var slaves = new List<IConfigObject>();
                slaves.AddRange(NavigationUtilities.GetSlavesOfDpMaster(deviceItem).Cast<IConfigObject>());
                // Slaves on a redundant PA interface are an error, since that interface does not
                // carry slaves.
                if (slaves.Count != 0 && isRedundantPaInterface(deviceItem))
                {
                    var locator = GeneralUtilities.GetLocationNavigator(deviceItem, Constants.ReferencedElements.LogicalNet);
                    data.Log(me, c_FeedbackServiceId, MessageIds.CC_SLAVE_CONNECTED_TO_RED_NODE, new MessageCellParameters(locator));
                    data.SetReturnCode(me, ActionReturnCode.Fail);
                }

                // An item without a node also ends up here, because its subnet lookup is done on a
                // null node.
                if (subnet == null)
                {
                    canNotConnect++;
                }
                else if (!subnets.Contains(subnet.ConfigObject))
                {
                    subnets.Add(subnet.ConfigObject);
                    if (subnets.Count > 1)
                    {
                        data.Log(me, c_FeedbackServiceId, MessageIds.CC_PA_NODES_DIFFERENT_SUBNETS, new MessageCellParameters(null));
                        data.SetReturnCode(me, ActionReturnCode.Fail);
                    }
                }

                // Example: items A without subnet and B without subnet log
                // CC_PA_NODES_NOT_CONNECTED once, at A, after which canNotConnectPA is 1.
                if (canNotConnect > 0 && canNotConnectPA == 0)
                {
                    data.Log(me, c_FeedbackServiceId, MessageIds.CC_PA_NODES_NOT_CONNECTED, new MessageCellParameters(null));
                    data.SetReturnCode(me, ActionReturnCode.Fail);
                    canNotConnectPA++;
                }
            }
        }

        /// <summary>
        /// Determines whether the paInterface is redundant
        /// </summary>
        /// <param name="paInterface">The paInterface.</param>
        /// <returns>
        /// <c>true</c> if the specified module is redundant; otherwise, <c>false</c>.
        /// </returns>
        private bool isRedundantPaInterface(IConfigObject paInterface)
        {
            // Reads IsRedundantInterface from the XDD common constants, defaulting to false when
            // unreadable.
            return paInterface.AttributeAccess.GetAnyAttribute<bool>(XddCommonConstants.Attributes.IsRedundantInterface, new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Checks that the slaves support the baudrate of their subnet
        /// </summary>
        /// <param name="data">The consistency check method data.</param>
        private void CheckSlavesBaudrateConsistency(ICheckConsistencyMethodData data)
        {
            // For each non-redundant element with node, subnet and slaves, one message lists every
            // slave that does not support the subnet's baudrate code.
            var me = data.ConfigObject;
            var modules = me.LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements);
            if (modules == null)
            {
                return;
            }

            foreach (IConfigObject module in modules)
            {
                // Redundant interfaces and elements missing a node, subnet or slaves are skipped
                // without a message.
                if (isRedundantPaInterface(module))
                {
                    continue;
                }

                var node = NavigationUtilities.GetNode(module.ConfigObject, 1);
                if (node == null)
                {
                    continue;
                }

                var subnet = NavigationUtilities.GetSubnet(node);
                if (subnet == null)
                {
                    continue;
                }

                var slaves = new List<IConfigObject>();
                slaves.AddRange(NavigationUtilities.GetSlavesOfDpMaster(module).Cast<IConfigObject>());
                if (slaves.Count == 0)
                {
                    continue;
                }

                string subnetName = subnet.AttributeAccess.GetAnyAttribute(Constants.Attributes.Name, new AttributeAccessCode(), string.Empty);
                // An unreadable baudrate gives byte.MaxValue, which
                // GetSlavesWithUnsupportedBaudrate treats as no baudrate, so no slave is reported.
                byte baudRate = subnet.AttributeAccess.GetAnyAttribute(Constants.Attributes.NetBaudrate, new AttributeAccessCode(), byte.MaxValue);
                // Turns the code into text through s_AsCoding and s_BaudrateStrings; a code
                // outside the array gives empty text.
                string baudRateStr = baudRate < s_AsCoding.Length && s_BaudrateStrings.ContainsKey(s_AsCoding[baudRate]) ? s_BaudrateStrings[s_AsCoding[baudRate]] : string.Empty;

                List<string> NamesList = this.GetSlavesWithUnsupportedBaudrate(baudRate, slaves);

                if (NamesList.Count != 0)
                {
                    ILocationNavigator locator = GeneralUtilities.GetLocationNavigator(subnet, Constants.ReferencedElements.LogicalNet, null, Constants.Attributes.NetBaudrate);
                    // Names are joined with commas into one message argument.
                    string slaves1 = string.Join(",", NamesList);

                    data.Log(me, c_FeedbackServiceId, MessageIds.CC_DPPA_BAUDRATE_ERROR, new MessageCellParameters(locator, subnetName, baudRateStr, slaves1));
                    data.SetReturnCode(me, ActionReturnCode.Fail);
                }
            }
        }

        /// <summary>
        /// Get the list of slaves which has unsupported baudrate
        /// </summary>
        /// <param name="netBaudRate">The Net Baudrate.</param>
        /// <param name="slaves">The List of slaves.</param>
        private List<string> GetSlavesWithUnsupportedBaudrate(byte netBaudRate, List<IConfigObject> slaves)
        {
            // A slave is listed when it has a non-empty X_PossibleBaudrates list that lacks the
            // subnet code as decimal text; slaves without a list are never listed.
            List<string> baudRates = new List<string>();
            List<string> Names = new List<string>();
            if (slaves == null)
            {
                return Names;
            }

            foreach (var slave in slaves)
            {
                string name = slave.AttributeAccess.GetAnyAttribute<string>(Constants.Attributes.Name, new AttributeAccessCode(), string.Empty);
                string possibleBaudRates = slave.AttributeAccess.GetAnyAttribute<string>(c_Slave_PossibleBaudrates, new AttributeAccessCode(), string.Empty);
                if (!string.IsNullOrEmpty(possibleBaudRates))
                {
                    // The shared list is cleared per slave so codes of one slave never count for
                    // the next.
                    baudRates.Clear();
                    baudRates.AddRange(possibleBaudRates.Split(',').ToList());
                    // Example: list "6,11" with code 6 passes; with code 3 the slave is listed;
                    // with code 255 nothing is listed.
                    if (!(baudRates.Contains(netBaudRate.ToString())) && (netBaudRate != byte.MaxValue))
                    {
                        Names.Add(name);
                    }
                }
            }

            return Names;
        }

        /// <summary>
        /// Checks whether the link is assigned to an S7-1500 or S7-1200 controller
        /// </summary>
        /// <param name="data">The consistency check method data.</param>
        private void CheckIfConnectedTo1500Controllers(ICheckConsistencyMethodData data)
        {
            // Logs an error when a DP/PA link module is assigned to a CPU that Subtype reports as
            // a 1500 or 1200 system.
            var config = data.ConfigObject;
            var name = config.AttributeAccess.GetAnyAttribute<string>(Constants.Attributes.Name, new AttributeAccessCode(), string.Empty);

            // Only proceed if the module is an PA master module
            if (!Subtype.Get(config).DpPaLink)
            {
                return;
            }

            // No CPU means nothing to check.
            var node = NavigationUtilities.GetCpu(config);
            if (node == null)
            {
                return;
            }

            if (Subtype.IsSystem1500(node) || Subtype.IsSystem1200(node))
            {
                ILocationNavigator locator = GeneralUtilities.GetLocationNavigator(config, Constants.ReferencedElements.LogicalNet, null, null, name);
                data.Log(config, c_FeedbackServiceId, MessageIds.CC_LINK_CONNECTED_TO_1500, new MessageCellParameters(locator));
                data.SetReturnCode(config, ActionReturnCode.Fail);
            }
        }

        /// <summary>
        /// Called when editing is started.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="eventArgs">Event args object.</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Work is deferred to step 9010 of the edit action, when the property container is
            // filled.
            eventArgs.ActionManager.RegisterForStep(9010, EditFinalize);
        }

        /// <summary>
        /// Set read only all the dropdown property on property pane
        /// </summary>
        /// <param name="sequenceNumber">Sequence number.</param>
        /// <param name="data">Action context.</param>
        private void EditFinalize(int sequenceNumber, IActionData data)
        {
            // Makes the subnet combo box, the add-subnet button and the address combo box
            // read-only, but only for objects whose parent is a CFU.Device and whose container is
            // a CFU.GSDContainer.
            var editData = data as IEditActionData;
            if (editData == null || editData.CurrentObject == null)
            {
                return;
            }

            var cfu = editData.CurrentObject.LinkAccess.ParentObject;
            // Both subtype tests ignore case; any other hierarchy keeps its editable properties.
            if (string.Compare(Subtype.Get(cfu).SubType, "CFU.Device", StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                // it is not a cfu
                return;
            }

            var container = editData.CurrentObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            if (container == null)
            {
                return;
            }

            if (string.Compare(Subtype.Get(container).SubType, "CFU.GSDContainer", StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                // it is not in GSD hierarchy
                return;
            }

            // Only properties held by an EnableSharedThinPropertyAdapter can be locked; other
            // property types are left unchanged.
            var props = editData.PropertyContainer as ConfigPropertyContainer;
            if (props != null)
            {
                foreach (string propKey in props.Properties)
                {
                    var thinAdapter = props[propKey] as EnableSharedThinPropertyAdapter;
                    if (thinAdapter != null)
                    {
                        // Property names are matched upper-case by substring, so any name
                        // containing one of the three keys is locked.
                        if (thinAdapter.PropertyName.ToUpperInvariant().Contains("SUBNETCOMBOBOX") || thinAdapter.PropertyName.ToUpperInvariant().Contains("ADDNEWSUBNETBUTTON") || thinAdapter.PropertyName.ToUpperInvariant().Contains("PBMPIADDRESSCOMBOBOX"))
                        {
                            thinAdapter.ReadOnly = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Receives notifications of objects changes.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="objectChanges">Collection of object changes.</param>
        public void OnNotification(NotificationType notificationType, IObjectChangesHwcn objectChanges)
        {
            // With no master system tracked, notifications are ignored, even a null change set.
            if (Mastersystem == null)
            {
                return;
            }

            if (objectChanges == null)
            {
                throw new ArgumentNullException("objectChanges");
            }

            // For each changed link pointing to a head device item, the elements of that item's
            // containers get the diagnostics attribute added or removed.
            foreach (ILinkChangeHwcn change in objectChanges.GetChangedLinks())
            {
                var modif = change.CoreLinkDestination;
                if (modif.IsTypeOf(HeadDeviceItemData.FullName))
                {
                    using (var container = modif.GetLinkedObjects(BaseDeviceItemData.Container, GetLinkedObjectsFlags.Result))
                    {
                        // A head device item without container has no elements to update.
                        if (container.Count == 0)
                        {
                            continue;
                        }

                        this.UpdateDiagnosticsCapabilities(change, container);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the diagnostics capabilities
        /// </summary>
        /// <param name="change">if added or deleted.</param>
        /// <param name="container">The container collection.</param>
        public void UpdateDiagnosticsCapabilities(ILinkChangeHwcn change, ICoreObjectCollection container)
        {
            // Adds the attribute for an added link and removes it for a removed one; a change that
            // is neither leaves the elements untouched.
            foreach (ICoreObject cont in container)
            {
                using (var elements = cont.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.Result))
                {
                    foreach (ICoreObject element in elements)
                    {
                        if (change.IsAdded)
                        {
                            AddDiagnosticsCapabilitiesToGsdPASlave(element);
                        }
                        else if (change.IsRemoved)
                        {
                            RemoveDiagnosticsCapabilitiesFromGsdPASlave(element);
                        }
                    }
                }
            }
        }

        /// <summary>Register possibly changes of the master system
        /// </summary>
        /// <param name="dpOrPaInterface">The dp or pa interface to connect with.</param>
        private void RegisterMasterSystemEvents(IConfigBase dpOrPaInterface)
        {
            // A null interface leaves the current subscription in place.
            if (dpOrPaInterface == null)
            {
                return;
            }

            // Any previous subscription is dropped first, so at most one master system has these
            // handlers at a time.
            if (m_EventMastersystem != null)
            {
                m_EventMastersystem.BaseActions.Events.LinkCreated -= MasterLinkCreated;
                m_EventMastersystem.BaseActions.Events.LinkDeleted -= MasterLinkDeleted;
                m_EventMastersystem = null;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            string subType = dpOrPaInterface.AttributeAccess.GetAnyAttribute<string>(Attributes.Subtype, accessCode.GetNew(), string.Empty);
            // New handlers are attached only for a PA interface whose Subtype attribute is
            // readable and that has a master system; in any other case no master system stays
            // subscribed.
            if (accessCode.IsOkay && subType == "Link.DpPa.Interface.PA")
            {
                var mastersystem = NavigationUtilities.GetMasterSystem(dpOrPaInterface);
                if (mastersystem != null)
                {
                    mastersystem.BaseActions.Events.LinkCreated += MasterLinkCreated;
                    mastersystem.BaseActions.Events.LinkDeleted += MasterLinkDeleted;
                    m_EventMastersystem = mastersystem;
                }
            }
        }

        /// <summary>
        /// Called when a master link is created
        /// </summary>
        /// <param name="sender">The Sender.</param>
        /// <param name="e">The <see cref="ConfigObjectEventArgs"/> instance containing the event data.</param>
        private void MasterLinkCreated(object sender, ConfigObjectEventArgs e)
        {
            // Sets DP version 4 on a GSD slave newly linked to the master system, unless the link
            // comes from an undo.
            if ((sender == null) || e == null)
            {
                return;
            }

            LinkCreatedEventArgs linkArgs = e as LinkCreatedEventArgs;
            if (linkArgs == null)
            {
                return;
            }

            var config = linkArgs.AddedObject.ConfigObject;
            if (config != null)
            {
                if (Subtype.IsGSD(config) && !linkArgs.CreatedDuringUndo)
                {
                    AttributeAccessCode accessCode = new AttributeAccessCode();
                    var dpVersion = config.AttributeAccess.GetAnyAttribute<uint>(Attributes.DPVersion, accessCode, 0);
                    // Written only when the current DP version can be read and is not 4 already,
                    // so repeated events cause no extra change.
                    if (accessCode.IsOkay && dpVersion != 4u)
                    {
                        config.ConfigObject.LinkAccess.AttributeAccess.SetAnyAttribute<uint>(Attributes.DPVersion, 4u);
                    }
                }
            }
        }

        /// <summary>
        /// Called when a master link is deleted
        /// </summary>
        /// <param name="sender">The Sender.</param>
        /// <param name="e">The <see cref="ConfigObjectEventArgs"/> instance containing the event data.</param>
        private void MasterLinkDeleted(object sender, ConfigObjectEventArgs e)
        {
            // Mirror of MasterLinkCreated: a GSD slave unlinked from the master system outside
            // undo gets DP version 2.
            if ((sender == null) || e == null)
            {
                return;
            }

            LinkDeletedEventArgs linkArgs = e as LinkDeletedEventArgs;
            if (linkArgs == null)
            {
                return;
            }

            var config = linkArgs.RemovedObject.ConfigObject;
            if (config != null)
            {
                if (Subtype.IsGSD(config) && !linkArgs.CreatedDuringUndo)
                {
                    AttributeAccessCode accessCode = new AttributeAccessCode();
                    var dpVersion = config.AttributeAccess.GetAnyAttribute<uint>(Attributes.DPVersion, accessCode, 0);
                    // Written only when the DP version can be read and differs from 2.
                    if (accessCode.IsOkay && dpVersion != 2u)
                    {
                        config.ConfigObject.LinkAccess.AttributeAccess.SetAnyAttribute<uint>(Attributes.DPVersion, 2u);
                    }
                }
            }
        }
    }
}
