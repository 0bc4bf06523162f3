 /*
  * Builds the system tag rows (SystemTagBrowsables) shown for a PN driver device and its modules.
  * GetSystemTagsForPnDriver walks the device's modules that have a PN driver subnet, sends CPUs to
  * TagControllerUtils.RetrieveCpuSystemTags and all others to RetrieveNonCpuPnDriverSystemTags,
  * then merges duplicate rows. RetrievePnDriverCpuSystemTags collects PIP tags of the first
  * controller target, node constants, virtual address manager constants, non-CPU rows and relevant
  * tags, keeping the first row per hardware identifier. The non-CPU path picks one branch by
  * module kind, and most helpers append into lists passed in by the caller rather than returning
  * results. All instance methods share the constructor's core object, the lazily cached controller
  * targets and one TagControllerUtils instance.
  */
 using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller.PNDriverTagController
{
    /// <summary>
    /// Gets the tags details for PN drivers.
    /// This class will be acting like a factory to retrieve pn driver system tags, the caller should have a permanent
    /// instance of this.
    /// </summary>
    internal class PnDriverTagControllerUtils
    {
        /// <summary> The Core object  </summary>
        private readonly ICoreObject m_CoreObject;

        /// <summary> The Working context  </summary>
        internal IWorkingContext m_WorkingContext;

        /// <summary>
        /// Returns the controller targets
        /// </summary>
        private ICoreObject[] ControllerTargets
        {
            // Computed on first access from the constructor's core object and then cached; if the
            // lookup yields null, the field stays null and the lookup runs again on the next
            // access.
            get { return m_ControllerTargets ?? (m_ControllerTargets = TagUtility.GetControllerTargets(m_CoreObject, m_CoreObject.LoadHwcnBasicsFacadeDlc(), true)); }
        }

        /// <summary> The Controller targets  </summary>
        private ICoreObject[] m_ControllerTargets;

        /// <summary>
        /// Helper created once in the constructor for the same core object; almost every lookup and
        /// row creation in this class goes through it.
        /// </summary>
        private TagControllerUtils m_tagControllerUtils;

        /// <summary>
        /// Initializes a new instance of the <see cref="PnDriverTagControllerUtils"/> class.
        /// </summary>
        /// <param name="coreObject">The device type core object</param>
        internal PnDriverTagControllerUtils(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
            // The working context is taken from the core object once and later used by
            // CreateSystemTagforIdap to resolve L addresses.
            m_WorkingContext = TagUtility.GetWorkingContextFromCoreObject(m_CoreObject);
            m_tagControllerUtils = new TagControllerUtils(coreObject);
        }

        /// <summary>
        /// Gets System tags for a PN driver
        /// </summary>
        /// <param name="device">The device(eg. PN Driver) core object</param>
        /// <returns>List of systemtags</returns>
        internal List<SystemTagBrowsables> GetSystemTagsForPnDriver(ICoreObject device)
        {
            var systemTags = new List<SystemTagBrowsables>();
            // Modules without a PN driver subnet (per HasPnDriverASubnet) contribute no rows.
            foreach (ICoreObject module in device.GetModulesOfDevice())
            {
                if (SystemTagHelper.HasPnDriverASubnet(module))
                {
                   // CPU modules use TagControllerUtils.RetrieveCpuSystemTags, not
                   // RetrievePnDriverCpuSystemTags of this class; every other module goes through
                   // the non-CPU branch logic below.
                   systemTags.AddRange(DeviceItemType.IsCpu(module) ? m_tagControllerUtils.RetrieveCpuSystemTags(module) : RetrieveNonCpuPnDriverSystemTags(module));
                }
            }
            // Rows are merged only when HwIdentifier, TagName and UserBy all match, and the first
            // row of each group is kept in order of first appearance; for example, two rows
            // "Local~X"/"260"/"" collapse to one, while the same pair with different UserBy values
            // stays as two rows.
            return systemTags.GroupBy(tag => new { tag.HwIdentifier, tag.TagName, tag.UserBy }).Select(tag => tag.FirstOrDefault()).ToList();
        }

        /// <summary>
        /// Retrieves Pn driver Cpu system tags
        /// </summary>
        /// <param name="cpu">The PN driver Cpu core object</param>
        /// <returns>List of systemtags</returns>
        internal ICollection<SystemTagBrowsables> RetrievePnDriverCpuSystemTags(ICoreObject cpu)
        {
            // A CPU with no Container link yields an empty list, and no controller target or tag
            // lookup happens.
            if (cpu.GetLinkedObject(BaseDeviceItemData.Container) == null)
            {
                return new List<SystemTagBrowsables>();
            }

            // Only the first controller target is used; with no targets this is null and is passed
            // on as such.
            ICoreObject controllerTarget = this.ControllerTargets.FirstOrDefault();

            // Evaluate Global Tags
            List<IBLTag> blTags = new List<IBLTag>();
            // The PIP tag collection is disposed after conversion; when it is null or empty,
            // blTags stays an empty list.
            using (ICoreObjectCollection pipTags = m_tagControllerUtils.GetPipTags(controllerTarget))
            {
                if (pipTags != null && pipTags.Count > 0)
                {
                    blTags = SystemTagHelper.GetBlTagListFromCoreObjectCollection(pipTags);
                }
            }

            // Hardware identifiers of auto-created submodules are read here and later paired with
            // the controller target at the DisplayReleventSystemTags call; the node constants step
            // receives them first.
            IList<long> hwIdentifierList = SystemTagHelper.GetAutoCreatedSubmodulesHardwareIds(cpu);

            ICollection<SystemTagBrowsables> tagCollCp = new List<SystemTagBrowsables>();

            // Node constants are added first, so their rows win over any later row with the same
            // HwIdentifier in the filtered loops below.
            AddSystemConstantsOfPnDriverCpuNodes(cpu, blTags, hwIdentifierList, tagCollCp);

            // Virtual address manager constants come from the CPU's parent, not the CPU itself,
            // and are added without a duplicate check.
            this.m_tagControllerUtils.AddSystemConstantsOfVirtualAddressManager(cpu.GetParent(), tagCollCp);

            // Add nonCpu general System Tags For PNDriver
            foreach (var systemTag in RetrieveNonCpuPnDriverSystemTags(cpu))
            {
                // The filter compares HwIdentifier only, unlike the three-field merge in
                // GetSystemTagsForPnDriver: a row for "260" named "Head" is dropped if any row
                // with "260" already exists, whatever its name. Each check rescans the whole
                // collection.
                if (!tagCollCp.Select(x => x.HwIdentifier).Contains(systemTag.HwIdentifier))
                    {
                        tagCollCp.Add(systemTag);
                    }
                }

            // Adding ProcessEvent tags       
            ITagsProvider processEventTagsProvider = new ProcessEventTagsProvider();
            // Process event tags are added to blTags after the node constants step, so they only
            // affect the DisplayReleventSystemTags result.
            var processEventTags = processEventTagsProvider.GetSystemTags(cpu);

            if (processEventTags != null)
            {
                blTags.AddRange(processEventTags);
            }

            // The hardware identifiers become HwId values bound to the first controller target and
            // are matched against the PIP and process event tags; matches are added only when
            // their HwIdentifier is new.
            var systemTags = m_tagControllerUtils.DisplayReleventSystemTags(HwId.CreateMany(hwIdentifierList, controllerTarget), blTags);
            foreach (var systemTag in systemTags)
            {
                if (!tagCollCp.Select(x => x.HwIdentifier).Contains(systemTag.HwIdentifier))
                {
                    tagCollCp.Add(systemTag);
                }
            }

            return tagCollCp;
        }

        /// <summary>
        /// Retrieves Non Cpu System Tags
        /// </summary>
        /// <param name="module">The Non Cpu module core object</param>
        /// <returns>List of systemtags</returns>
        internal IList<SystemTagBrowsables> RetrieveNonCpuPnDriverSystemTags(ICoreObject module)
        {
            // The subtype is read once and used by the unplugged-area check and the master system
            // and AS-i branch tests.
            Subtype subtype = Subtype.Get(module);

            // When module is in unplugged area, dont display anything
            if (SystemTagHelper.IsUnPluggedArea(module, subtype))
            {
                // Modules in the unplugged area yield an empty list before any other lookup runs.
                return new List<SystemTagBrowsables>();
            }

            ICoreObject controllerTarget = this.ControllerTargets.FirstOrDefault();
            var hwIdentifierList = new List<HwId>();
            var blTagList = new List<IBLTag>();
            // Only systemTagRowItemList is returned; the identifier and tag lists are handed to
            // helpers along with it.
            var systemTagRowItemList = new List<SystemTagBrowsables>();

            // If module is an as-i subnet, then display the hw-id
            if (TagUtility.IsAsiSubnet(module))
            {
                // An AS-i subnet contributes hardware identifiers only; this branch adds no rows
                // directly.
                hwIdentifierList.AddRange(HwId.CreateMany(SystemTagHelper.GetHardwareIdentifiersForAsiSubnet(module), controllerTarget));
            }
            else if (module.IsTypeOf(NodeData.FullName))
            {
               // Node modules are handled entirely by TagControllerUtils, which fills all three
               // lists.
               m_tagControllerUtils.AddHwIdsOfNonCpuNodes(module, hwIdentifierList, blTagList, systemTagRowItemList);
            }
            else if (SystemTagHelper.IsMasterSystem(subtype))
            {
                hwIdentifierList.AddRange(this.m_tagControllerUtils.GetLAddresses(module));
                // A master system gets one Hw_IoSystem row whose value is the first L address
                // found for the module.
                systemTagRowItemList.Add(CreateSystemTagForProfinetDriverMasterSystem(module, hwIdentifierList.FirstOrDefault()));
            }
            else if (subtype.SystemASiMaster)
            {
                // An AS-i master gets one row per direct child; children for which no row can be
                // created are skipped.
                using (ICoreObjectCollection children = module.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.GetTarget))
                {
                    foreach (ICoreObject submodule in children)
                    {
                        SystemTagBrowsables systemTag = this.m_tagControllerUtils.CreateSystemTagFromCoreObject(submodule);
                        if (systemTag != null)
                        {
                            systemTagRowItemList.Add(systemTag);
                        }
                    }
                }
            }
            else if (subtype.SystemASiSlave)
            {
                IEnumerable<long> asiSlaveAddresses;
                // With more than one node found, the slave is read as a multi slave; otherwise as
                // a compact slave.
                var nodes = NavigationUtilities.GetNodes(module, nodeNumber: 4);
                if (nodes != null && nodes.Count > 1)
                {
                    asiSlaveAddresses = SystemTagHelper.GetHwIdentifiersFromMultiAsiSlave(module);
                }
                else
                {
                    asiSlaveAddresses = SystemTagHelper.GetHwIdentifiersFromAsiCompactSlave(module);
                }

                // A null result from either slave lookup adds nothing.
                if (asiSlaveAddresses != null)
                {
                    hwIdentifierList.AddRange(HwId.CreateMany(asiSlaveAddresses, controllerTarget));
                }   
            }
            else if (subtype.SystemASiMultiSlave)
            {
                // A multi slave uses the same identifier lookup as the multi-node slave case
                // above.
                var asiSlaveAddresses = SystemTagHelper.GetHwIdentifiersFromMultiAsiSlave(module);
                if (asiSlaveAddresses != null)
                {
                    hwIdentifierList.AddRange(HwId.CreateMany(asiSlaveAddresses, controllerTarget));
                }
            }
            else
            {
                // HMI modules and Sinamics ports get tags through constant tag relations instead
                // of L addresses; other Sinamics objects and PN/PN couplers get neither.
                if (module.IsSystemHmi() || (m_tagControllerUtils.IsSinamicsObject(module) && DeviceItemType.IsPort(module)))
                {
                    m_tagControllerUtils.RetrieveTagsUsingConstantTagRelation(blTagList, module);
                }
                else if (!m_tagControllerUtils.IsSinamicsObject(module) && !module.IsSystemPnPnCoupler())
                {
                    hwIdentifierList.AddRange(this.m_tagControllerUtils.GetLAddresses(module));
                }
                // Every module reaching this fallback branch gets the general PN driver rows,
                // whichever of the two tests above applied.
                this.AddNonCpuGeneralSystemTagsForPNDriver(module, systemTagRowItemList, hwIdentifierList, blTagList);

                // Virtual address manager constants come from the module's device and are added
                // only for base device items that are neither PN/PN couplers nor HMI.
                if (module.IsTypeOf(BaseDeviceItemData.FullName) && !module.IsSystemPnPnCoupler() && !module.IsSystemHmi())
                {
                    m_tagControllerUtils.AddSystemConstantsOfVirtualAddressManager(module.GetDevice(), systemTagRowItemList);
                }

                // Adding ProcessEvent tags  
                ITagsProvider processEventTagsProvider = new ProcessEventTagsProvider();
                blTagList.AddRange(processEventTagsProvider.GetSystemTags(module));
            }

            // Runs after every branch: rows whose HwIdentifier string is exactly "0" are removed,
            // so a row built from an HwId with Id 0 never reaches the caller.
            systemTagRowItemList.RemoveAll(hwId => hwId.HwIdentifier.Equals("0"));
            return systemTagRowItemList;
        }

        /// <summary>
        /// Adds system constants of Pn driver Cpu nodes to the collection.
        /// </summary>
        /// <param name="cpu">PN driver Cpu core object.</param>
        /// <param name="blTags">List of IBLTag.</param>
        /// <param name="hwIdentifierList">List of unique H/W identifiers</param>
        /// <param name="tagCollCp">Tag collection for Cpu</param>
        private void AddSystemConstantsOfPnDriverCpuNodes(ICoreObject cpu, List<IBLTag> blTags, ICollection<long> hwIdentifierList, ICollection<SystemTagBrowsables> tagCollCp)
        {
            // Only the CPU's Elements links are walked; each target module is checked below.
            using (var modules = cpu.GetLinkedObjects(Siemens.Automation.DomainModel.HWObjectData.Elements, GetLinkedObjectsFlags.GetTarget))
            {              
                // The facade is loaded once and reused for the IDevice check of every module.
                IHwcnBasicsFacade hwcnBasicsFacade = cpu.LoadHwcnBasicsFacadeDlc();
                foreach (ICoreObject module in modules)
                {
                    // Modules that are neither interface submodules nor HSync-supported are
                    // skipped.
                    if (!module.IsInterfaceSubmodule() && !module.IsHSyncSupported())
                    {
                        continue;
                    }

                    // The IDevice flag is computed per module and passed to the submodule constant
                    // step.
                    bool isIdevice = this.m_tagControllerUtils.IsIdevice(module, hwcnBasicsFacade);

                    using (ICoreObjectCollection subModules = module.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.GetTarget))
                    {
                        // With a null submodule collection, both the submodule constants and the
                        // node constants of that module are skipped.
                        if (subModules == null)
                        {
                            continue;
                        }

                        this.m_tagControllerUtils.AddSystemConstantOfSubCoreObject(blTags, hwIdentifierList, subModules, isIdevice);
                        // Node constants run per qualifying module, after its submodule constants
                        // have been added.
                        this.AddSystemConstantsOfNodes(tagCollCp, module);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the system tag for profinet driver master system.
        /// </summary>
        /// <param name="coreObject">core object.</param>
        /// <param name="hwId">hardware Id.</param>
        /// <returns>Return the system tag.</returns>
        internal SystemTagBrowsables CreateSystemTagForProfinetDriverMasterSystem(ICoreObject coreObject, HwId hwId)
        {
            // The row name is "Local~" followed by the adapted module name, with tag type
            // Hw_IoSystem; the value is the HwId number in invariant culture, so Id 260 becomes
            // "260" on any system locale.
            return new SystemTagBrowsables("Local~" + this.m_tagControllerUtils.GetAdaptedCoreObjectName(coreObject), "Hw_IoSystem", hwId.Id.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty);
        }

        /// <summary>
        /// Adds the non cpu general system tags for PNDriver.
        /// </summary>
        /// <param name="module">module core object.</param>
        /// <param name="items">Already created System tags.</param>
        /// <param name="hwIdentifierList">List of hardware identifiers i.e laddr/iaddr/paddr.</param>
        /// <param name="tags">List of bl Tags.</param>
        internal void AddNonCpuGeneralSystemTagsForPNDriver(ICoreObject module, List<SystemTagBrowsables> items, List<HwId> hwIdentifierList, List<IBLTag> tags)
        {
            // A ConfigDeviceData object gets only its own row, and its submodules are not walked.
            if (!module.IsTypeOf(ConfigDeviceData.FullName))
            {
                // Interface submodules that are not head modules are delegated and return early,
                // so their submodules are not walked here.
                if (DeviceItemType.Get(module).InterfaceSubmodule && !DeviceItemType.Get(module).Headmodule)
                {
                    this.m_tagControllerUtils.GetTagsFromInterfaceSubmodule(hwIdentifierList, tags, module, items);
                    return;
                }
                else if (!DeviceItemType.Get(module).Rack && !module.IsSystemPnPnCoupler() && !module.IsSystemHmi())
                {
                    // Racks, PN/PN couplers and HMI modules get no row of their own, but their
                    // submodules are still walked below.
                    SystemTagBrowsables systemTagRowItem = this.m_tagControllerUtils.CreateSystemTagFromCoreObject(module);
                    if (systemTagRowItem != null)
                    {
                        items.Add(systemTagRowItem);
                    }
                }

                // Reached by every non-ConfigDeviceData module except the early-return interface
                // submodule case.
                AddSubModuleSystemTagsForPNDriver(module, hwIdentifierList, tags, items);
            }
            else
            {
                SystemTagBrowsables systemTag = this.m_tagControllerUtils.CreateSystemTagFromCoreObject(module);
                if (systemTag != null)
                {
                    items.Add(systemTag);
                }
            }
        }

        /// <summary>
        /// Adds system constants of the nodes of the specified core object to the tag collection
        /// </summary>
        /// <param name="tagCollCp">Tag collection for Cpu</param>
        /// <param name="submodule">CoreObject node submodule core object whose system constants are required
        /// </param>
        private void AddSystemConstantsOfNodes(ICollection<SystemTagBrowsables> tagCollCp, ICoreObject submodule)
        {
            // Add General System Tags for Non Cpu
            // Get all nodes
            IList<IConfigObject> nodeList = NavigationUtilities.GetNodes(submodule.GetConfigObject());
            // Each node's core object runs through RetrieveNonCpuPnDriverSystemTags, and its rows
            // are added without any HwIdentifier check; the filtering in
            // RetrievePnDriverCpuSystemTags applies only to rows added after this step.
            foreach (var configObject in nodeList)
            {
                RetrieveNonCpuPnDriverSystemTags(configObject.ConfigObject.CoreObject).ForEach(x => tagCollCp.Add(x));
            }
        }

        /// <summary>
        /// Adds system tags for Cp.
        /// </summary>
        /// <param name="module">core object.</param>
        /// <param name="hwIdentifierList">list of hardware identifiers.</param>
        /// <param name="tags">list of bl tags.</param>
        /// <param name="systemTagRowItems">List of system tagRowItems</param>
        private void AddSubModuleSystemTagsForPNDriver(ICoreObject module, List<HwId> hwIdentifierList, List<IBLTag> tags, ICollection<SystemTagBrowsables> systemTagRowItems = null)
        {
            // Submodules are the union of the module's Children and Elements links.
            IList<ICoreObject> subCoreObjects = TagUtility.GetLinkedObjectsUnion(module, Siemens.Automation.DomainModel.HWObjectData.Children, Siemens.Automation.DomainModel.HWObjectData.Elements);
            if (subCoreObjects.Count == 0)
            {
                // With no submodules, nothing is added to any list.
                return;
            }

            // An exact, case-sensitive subtype match on "S71500.CP.IE" selects the CP path; every
            // other subtype, including variants that merely contain that text, takes the non-CP
            // path.
            if (Subtype.Get(module).SubType != "S71500.CP.IE")
            {
                this.AddSubModuleSystemTagsForNonCPModules(subCoreObjects, hwIdentifierList, tags, systemTagRowItems);
            }
            else
            {
                this.AddSubModuleSystemTagsForCPModules(subCoreObjects, hwIdentifierList, tags, systemTagRowItems);
            }
        }

        /// <summary>
        /// Adds the sub module system tags for non CP modules.
        /// </summary>
        /// <param name="subCoreObjects">The submodule tags.</param>
        /// <param name="hwIdentifierList">The hardware identifier list.</param>
        /// <param name="tags">The tags.</param>
        /// <param name="systemTagRowItems">List of system tagRowItems</param>
        private void AddSubModuleSystemTagsForNonCPModules(IList<ICoreObject> subCoreObjects, List<HwId> hwIdentifierList, List<IBLTag> tags, ICollection<SystemTagBrowsables> systemTagRowItems = null)
        {
            // One access code is shared by the attribute reads below; IsOkay is checked right
            // after the read it applies to.
            var attributeAccessCode = new AttributeAccessCode();
            foreach (ICoreObject subCoreObject in subCoreObjects)
            {
                if (DeviceItemType.Get(subCoreObject).InterfaceSubmodule)
                {
                    bool pnParameterizationDisAllowed = subCoreObject.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("PnParameterizationDisallowed", attributeAccessCode, false);
                    // A submodule is skipped only when it is a GSD interface submodule, the
                    // PnParameterizationDisallowed read succeeded, and the value is true; a failed
                    // read falls back to false and never causes a skip.
                    if (!((this.m_tagControllerUtils.IsGsdInterfaceSubModule(subCoreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes, subCoreObject) && attributeAccessCode.IsOkay) && pnParameterizationDisAllowed))
                    {
                        ILeanConfigObject leanConfigObject = subCoreObject.GetLeanConfigObjectFromCoreObject();
                        // The stored uint is cast to PnIoOperatingMode; a failed read or
                        // NotDefined sends the submodule to the DP master path.
                        var pnIoOperatingMode = (PnIoOperatingMode)leanConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", attributeAccessCode.GetNew());
                        // This list is new for each submodule and collects identifiers for the
                        // virtual submodule and interface submodule steps; it never reaches the
                        // caller's hwIdentifierList.
                        var dpMasterHwIdentifierList = new List<HwId>();
                        if (attributeAccessCode.IsOkay && pnIoOperatingMode != PnIoOperatingMode.NotDefined)
                        {
                            this.m_tagControllerUtils.GetTagsFromPNModules(tags, pnIoOperatingMode, subCoreObject, systemTagRowItems);
                            this.m_tagControllerUtils.AddVirtualSubmoduleSystemTags(tags, systemTagRowItems, subCoreObject, dpMasterHwIdentifierList, VirtualSlavePositionNumbers.NotDefined);
                        }
                        else
                        {
                            DpMasterMode dpMasterMode = AttributeUtilities.GetDPMasterMode(leanConfigObject);
                            this.m_tagControllerUtils.GetTagsFromDPMaster(tags, dpMasterMode, subCoreObject);
                        }

                        // Interface submodule tags are added on both the PN and the DP master
                        // path.
                        this.m_tagControllerUtils.GetTagsFromInterfaceSubmodule(dpMasterHwIdentifierList, tags, subCoreObject, systemTagRowItems);
                        // The device checks below are independent, so one device can get several
                        // proxy and head rows; the order of the calls sets the order of the rows.
                        var isCp = subCoreObject.GetDevice();
                        if (isCp.IsSystemPnPnCoupler())
                        {
                            this.AddProxySystemTag(subCoreObject, systemTagRowItems);
                        }

                        if (isCp.IsS7300())
                        {
                            this.AddHeadSystemTag(subCoreObject, systemTagRowItems);
                            this.AddProxySystemTag(subCoreObject, systemTagRowItems);
                        }

                        if (isCp.IsSystemHmi())
                        {
                            this.AddProxySystemTag(subCoreObject, systemTagRowItems);
                            this.AddHeadSystemTag(subCoreObject, systemTagRowItems);
                        }
                    }
                }
                else
                {
                    // Non-interface submodules add their tags through the generic submodule step,
                    // using the caller's identifier list.
                    this.m_tagControllerUtils.AddSystemTagsForAllSubmodules(hwIdentifierList, tags, systemTagRowItems, subCoreObject);
                }
            }
        }

        /// <summary>
        /// Adds the sub module system tags for CP modules.
        /// </summary>
        /// <param name="subCoreObjects">The submodules.</param>
        /// <param name="hwIdentifierList">The hardware identifier list.</param>
        /// <param name="tags">The tags.</param>
        /// <param name="systemTagRowItems">List of system tagRowItems</param>
        private void AddSubModuleSystemTagsForCPModules(IList<ICoreObject> subCoreObjects, List<HwId> hwIdentifierList, List<IBLTag> tags, ICollection<SystemTagBrowsables> systemTagRowItems = null)
        {
            var attributeAccessCode = new AttributeAccessCode();
            // Unlike the non-CP path, no PnParameterizationDisallowed check runs, and no proxy or
            // head rows are added.
            foreach (ICoreObject subCoreObject in subCoreObjects)
            {
                if (DeviceItemType.Get(subCoreObject).InterfaceSubmodule)
                {
                    ILeanConfigObject leanConfigObject = subCoreObject.GetLeanConfigObjectFromCoreObject();
                    var pnIoOperatingMode = (PnIoOperatingMode)leanConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", attributeAccessCode.GetNew());
                    var dpMasterHwIdentifierList = new List<HwId>();
                    if (attributeAccessCode.IsOkay && pnIoOperatingMode != PnIoOperatingMode.NotDefined)
                    {
                        this.m_tagControllerUtils.GetTagsFromPNModules(tags, pnIoOperatingMode, subCoreObject, systemTagRowItems);
                        this.m_tagControllerUtils.AddVirtualSubmoduleSystemTags(tags, systemTagRowItems, subCoreObject, dpMasterHwIdentifierList, VirtualSlavePositionNumbers.NotDefined);
                        // A missing or unreadable attribute falls back to 0, and interface
                        // submodule tags are added only when the value is exactly 1; they then go
                        // into the caller's hwIdentifierList, not a list local to each submodule.
                        uint paramDecentral = leanConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0);
                        if (paramDecentral == 1)
                        {
                            this.m_tagControllerUtils.GetTagsFromInterfaceSubmodule(hwIdentifierList, tags, subCoreObject, systemTagRowItems);
                        }
                    }
                    else
                    {
                        // The DP master path adds no interface submodule tags on CP modules.
                        DpMasterMode dpMasterMode = AttributeUtilities.GetDPMasterMode(leanConfigObject);
                        this.m_tagControllerUtils.GetTagsFromDPMaster(tags, dpMasterMode, subCoreObject);
                    }
                }
                else
                {
                    this.m_tagControllerUtils.AddSystemTagsForAllSubmodules(hwIdentifierList, tags, systemTagRowItems, subCoreObject);
                }
            }
        }

        /// <summary>
        /// Adds the proxy system tag.
        /// </summary>
        /// <param name="subCoreObject">The submodule tags.</param>
        /// <param name="systemTagRowItems">List of system tagRowItems</param>
        private void AddProxySystemTag(ICoreObject subCoreObject, ICollection<SystemTagBrowsables> systemTagRowItems = null)
        {
            // Without a virtual IDevice nothing is added; a row is also dropped when the target
            // collection is null, which is the default for this parameter.
            ICoreObject virtualSubmodule = subCoreObject.GetVirtualIDevice();
            if (virtualSubmodule != null)
            {
                var systemTagRowItem = this.CreateSystemTagForProfinetDriverProxy(virtualSubmodule);
                if (systemTagRowItem != null && systemTagRowItems != null)
                {
                    systemTagRowItems.Add(systemTagRowItem);
                }
            }
        }

        /// <summary>
        /// Create the system tag for profinet driver proxy.
        /// </summary>
        /// <param name="coreObject">core object.</param>
        /// <returns>Returns the system tag.</returns>
        internal SystemTagBrowsables CreateSystemTagForProfinetDriverProxy(ICoreObject coreObject)
        {
            // The address is the L address at index 1 of the virtual submodule.
            long address = SystemTagHelper.GetLAddressExWithIndex(coreObject, 1);

            // We need the grand parent
            ICoreObject parentObject = coreObject.GetParent();
            parentObject = parentObject.GetParent();
            // The name uses the plain core object name of the grandparent, followed by "~Proxy",
            // with tag type Hw_Submodule.
            return new SystemTagBrowsables(this.m_tagControllerUtils.GetCoreObjectName(parentObject) + "~Proxy", "Hw_Submodule", address.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty);
        }

        /// <summary>
        /// Adds the head system tag.
        /// </summary>
        /// <param name="subCoreObject">The submodule tags.</param>
        /// <param name="systemTagRowItems">List of system tagRowItems</param>
        private void AddHeadSystemTag(ICoreObject subCoreObject, ICollection<SystemTagBrowsables> systemTagRowItems = null)
        {
            var virtualSubmoduleCollection = subCoreObject.GetVirtualIDevices();
            // Virtual submodules without a target are skipped; the two checks below match on
            // substrings of subtype text.
            foreach (ICoreObject virtualSubmodule in virtualSubmoduleCollection)
            {
                if (virtualSubmodule.GetTarget() != null)
                {
                    // An S7-300 CP target with a virtual PN device CP subtype that is remote
                    // yields an IDAP head row.
                    if (Subtype.Get(virtualSubmodule.GetTarget()).ToString().Contains("S7300.CP.IE") && Subtype.Get(virtualSubmodule).ToString().Contains("Internal.Virtual.PnDevice.CP") && this.m_tagControllerUtils.IsRemoteVirtualSubModule(virtualSubmodule))
                    {
                        SystemTagBrowsables systemTagRowItem = CreateSystemTagforIdap(virtualSubmodule);
                        if (systemTagRowItem != null && systemTagRowItems != null)
                        {
                            systemTagRowItems.Add(systemTagRowItem);
                        }
                    }

                    // The same test with an HMI CP target yields a row from
                    // CreateSystemTagforIdapHead; both rows share one name format and differ only
                    // in how the address is obtained.
                    if (Subtype.Get(virtualSubmodule.GetTarget()).ToString().Contains("HMI.CP.IE") && Subtype.Get(virtualSubmodule).ToString().Contains("Internal.Virtual.PnDevice.CP") && this.m_tagControllerUtils.IsRemoteVirtualSubModule(virtualSubmodule))
                    {
                        SystemTagBrowsables systemTagRowItem = CreateSystemTagforIdapHead(virtualSubmodule);
                        if (systemTagRowItem != null && systemTagRowItems != null)
                        {
                            systemTagRowItems.Add(systemTagRowItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create the system tag for IDAP.
        /// </summary>
        /// <param name="coreObject">core object.</param>
        /// <returns>Returns the system tag.</returns>
        internal SystemTagBrowsables CreateSystemTagforIdap(ICoreObject coreObject)
        {
           // The address is resolved through SystemTagHelper with the working context from the
           // constructor.
           long address = SystemTagHelper.GetLAddress(coreObject, m_WorkingContext);

            // We need the grand parent
            ICoreObject parentObject = coreObject.GetParent();
            ICoreObject grandParentObject = parentObject.GetParent();
            // The name is "grandparent~parent~Head" built from adapted names, so the row is named
            // after the two levels above the virtual submodule.
            return new SystemTagBrowsables(this.m_tagControllerUtils.GetAdaptedCoreObjectName(grandParentObject) + "~" + this.m_tagControllerUtils.GetAdaptedCoreObjectName(parentObject) + "~Head", "Hw_Submodule", address.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty);
        }

        /// <summary>
        /// Create the system tag for IDAP Head.
        /// </summary>
        /// <param name="coreObject">core object.</param>
        /// <returns>Returns the system tag.</returns>
        internal SystemTagBrowsables CreateSystemTagforIdapHead(ICoreObject coreObject)
        {
            // The address comes from TagControllerUtils using the config object, not from
            // SystemTagHelper with the working context as in CreateSystemTagforIdap.
            long address = this.m_tagControllerUtils.GetLAddress(coreObject.GetConfigObject());

            // We need the grand parent
            ICoreObject parentObject = coreObject.GetParent();
            ICoreObject grandParentObject = parentObject.GetParent();
            // The name format matches CreateSystemTagforIdap, so rows from both methods for the
            // same parents carry the same name and may differ only in the address value.
            return new SystemTagBrowsables(this.m_tagControllerUtils.GetAdaptedCoreObjectName(grandParentObject) + "~" + this.m_tagControllerUtils.GetAdaptedCoreObjectName(parentObject) + "~Head", "Hw_Submodule", address.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty);
        }
    }
}
