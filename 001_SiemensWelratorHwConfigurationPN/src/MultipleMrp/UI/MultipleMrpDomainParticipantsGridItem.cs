/*
 * Backs one row of the MRP domain participants grid for an interface submodule: either the
 * interface as a whole, or one numbered MRP instance of it. The constructor and UpdateGridItem
 * read the current role, the offered role lists and the selected ring ports from the configuration
 * into cached fields, and the getters return those cached values. The Set handlers write user
 * edits back to the configuration, update the cache and rebuild the participants grid. The domain
 * and role handlers also log the change. Each member picks its mode from the instance index, and
 * some also check whether multiple instances are active on the interface.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.UI;

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.LocalNotification;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.NetDialogControllerMrpDomain;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.Logging;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.UI;

///<Summary>
///Used for handling of multiple mrp component interaction with grid
///</Summary>
internal class MultipleMrpDomainParticipantsGridItem : MrpDomainParticipantsGridItem
{
    /// <summary>
    /// The interface submodule this row edits. It is passed to every configuration read and write
    /// below.
    /// </summary>
    private readonly IConfigBase m_InterfaceSubmodule;
    /// <summary>
    /// Instance lookup helper created once in the constructor. UpdateRoles uses it, while
    /// PrepareMrpRingports builds its own local handler.
    /// </summary>
    private readonly MultipleMrpInterfaceSubmoduleHandler m_SubmoduleHandler;
    /// <summary>
    /// Raw instance index as given to the constructor. Zero means multiple MRP is not offered,
    /// which IsMultipleInstancesAvailable reports. Any value above 1 always selects the
    /// per-instance role path.
    /// </summary>
    private readonly int m_MultipleInstance;    // index for multiple instance, 0 for non multiple

    /// <summary>
    /// Cached ring port names as shown in the grid, without device and interface name. Empty means
    /// no port is selected. They are written only by PrepareMrpRingports and the SetHandlerRingPort
    /// methods.
    /// </summary>
    private string m_Ringport1 = string.Empty;
    private string m_Ringport2 = string.Empty;
    /// <summary>
    /// These names are matched against the property adapter name in
    /// ParticipantsGridDescriptionProvider to choose the undo text.
    /// </summary>
    private const string s_MrpDomainChangedCommand = "MrpDomainChanged";
    private const string s_MrpRoleChangedCommand = "MrpRoleChanged";
    private const string s_MrpRingPort1ChangedCommand = "MrpRingPort1Changed";
    private const string s_MrpRingPort2ChangedCommand = "MrpRingPort2Changed";

    /// <summary>
    /// Cached per-instance role. It is filled by PrepareMrpMultipleRoles only when the index is
    /// nonzero, and refreshed by UpdateRoles and SetHandlerMrpRole.
    /// </summary>
    private AttributeValues.PnMrpRole m_MrpMultipleRoleType;
    /// <summary>
    /// Cached interface-level role, read from the PnMrpRole attribute.
    /// </summary>
    private AttributeValues.PnMrpRole m_MrpRoleType;
    /// <summary>
    /// Starts from the constructor's isReadOnly and can only be switched to true afterwards, by
    /// PrepareMrpRingports in single-instance mode. A later refresh never turns it back to false.
    /// </summary>
    private bool m_IsRingportsComboBoxReadonly;
    /// <summary>
    /// Role lists offered in the role combo box. The multiple-role list is filled only when the
    /// instance index is nonzero.
    /// </summary>
    private Dictionary<AttributeValues.PnMrpRole, string> m_SupportedMrpRoles;
    private Dictionary<AttributeValues.PnMrpRole, string> m_SupportedMrpMultipleRoles;

    /// <inheritdoc />
    public override string Ringport1
    {
        // Returns the cached name, which reflects the last prepare or set handler and not a fresh
        // read.
        get
        {
            return m_Ringport1;
        }

        set
        {
            // An unchanged value does not touch the adapter. A new value goes through the base
            // class property adapter rather than into m_Ringport1, so the field changes only once
            // the ring port set handler has run.
            if (m_Ringport1 != value)
            {
                m_PropertyAdapterMrpRingPort1.PropertyValue = value;
            }
        }
    }

    /// <inheritdoc />
    public override string Ringport2
    {
        get
        {
            return m_Ringport2;
        }

        set
        {
            if (m_Ringport2 != value)
            {
                // Same routing as Ringport1: the adapter is set and the field is left for the set
                // handler.
                m_PropertyAdapterMrpRingPort2.PropertyValue = value;
            }
        }
    }

    /// <inheritdoc />
    public override bool IsRingportsComboBoxReadonly
    {
        get
        {
            // True when the constructor asked for read-only, or when PrepareMrpRingports found the
            // ports cannot be changed.
            return m_IsRingportsComboBoxReadonly;
        }
    }

    /// <inheritdoc />
    public override Dictionary<AttributeValues.PnMrpRole, string> SupportedMrpRoles
    {
        get
        {
            // Per-instance roles are offered for any instance above the first, and also for the
            // first once the interface has multiple instances active. Otherwise the plain
            // interface roles are offered.
            if (m_MultipleInstance > 1 || MultipleMrpUtilities.AreMultipleInstancesActive(m_InterfaceSubmodule))
            {
                return m_SupportedMrpMultipleRoles;
            }

            return m_SupportedMrpRoles;
        }
    }

    /// <summary>
    /// Gets the multiple instance of instance of which instance it belongs to
    /// </summary>
    public int MultipleInstance
    {
        get
        {
            // Maps the "no multiple MRP" index 0 to 1 so callers and undo texts always see a
            // one-based instance. For example, index 0 gives 1 and index 3 gives 3.
            return (this.m_MultipleInstance == 0) ? 1 : m_MultipleInstance;
        }
    }

    /// <summary>
    /// Gets whether multiple mrps are possible for this interface
    /// </summary>
    public bool IsMultipleInstancesAvailable
    {
        get
        {
            // Uses the raw index, so an item created with index 0 is never in multiple mode, even
            // though MultipleInstance reports 1.
            return m_MultipleInstance != 0;
        }
    }

    /// <summary>
    /// isReadOnly is passed to the base row and also seeds the ring port combo box state.
    /// </summary>
    public MultipleMrpDomainParticipantsGridItem(IConfigBase interfaceSubmodule, string name, int multipleInstance, bool isReadOnly = false)
        : base(interfaceSubmodule, name, isReadOnly)
    {
        this.m_InterfaceSubmodule = interfaceSubmodule;
        this.m_MultipleInstance = multipleInstance;
        this.m_IsRingportsComboBoxReadonly = isReadOnly;

        // The fields above must be set first because the three prepare calls read
        // m_InterfaceSubmodule and m_MultipleInstance. The multiple-role step returns early when
        // the index is 0.
        this.m_SubmoduleHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
        this.PrepareMrpRoles();
        this.PrepareMrpMultipleRoles();
        this.PrepareMrpRingports();
    }

    /// <summary>
    /// Returns the Multiple Instance Index of a MRP Participant
    /// </summary>
    public static int GetInstanceNumber(MrpDomainParticipantsGridItem item)
    {
        // Rows of the plain base type are not multiple-MRP rows, so they get 0. Rows of this type
        // never return 0, because MultipleInstance maps index 0 to 1.
        MultipleMrpDomainParticipantsGridItem castedItem = item as MultipleMrpDomainParticipantsGridItem;
        if (castedItem != null)
        {
            return castedItem.MultipleInstance;
        }

        return 0;
    }

    /// <summary>
    /// Returns wheter multiple mrp is supported
    /// </summary>
    public static bool GetIsMultipleMrpAvailable(MrpDomainParticipantsGridItem item)
    {
        MultipleMrpDomainParticipantsGridItem castedItem = item as MultipleMrpDomainParticipantsGridItem;
        // Null or base-type rows give false.
        return castedItem != null && castedItem.IsMultipleInstancesAvailable;
    }

    /// <summary>
    /// Performs an update of the mrp grid
    /// </summary>
    public static void UpdateGridItem(MrpDomainParticipantsGridItem item)
    {
        MultipleMrpDomainParticipantsGridItem castedItem = item as MultipleMrpDomainParticipantsGridItem;
        // Non-matching or null items are ignored. A matching row re-reads its roles, role lists
        // and ring ports from the configuration.
        castedItem?.UpdateGridItem();
    }

    /// <summary>
    /// Gets the current role type as string
    /// </summary>
    public string GetCurrentRoleType(MultipleMrpDomainParticipantsGridItem item)
    {
        // Uses the same mode test as SupportedMrpRoles, but on the passed item. The refresh and
        // the returned value use this object's own cached fields.
        if (item.MultipleInstance > 1 || MultipleMrpUtilities.AreMultipleInstancesActive(item.InterfaceSubmodule))
        {
            // A cached role of numeric zero on the first instance triggers a re-read from the
            // configuration before the name is returned.
            if (item.MultipleInstance == 1 && item.m_MrpMultipleRoleType == 0)    // Workaround bug 1652137
            {
                this.UpdateRoles();
            }

            // Returns the enum member name, or the number as text if the value has no named
            // member.
            return m_MrpMultipleRoleType.ToString();
        }

        if (item.MultipleInstance == 1 && item.m_MrpRoleType == 0)    // Workaround bug 1652137
        {
            this.UpdateRoles();
        }

        return m_MrpRoleType.ToString();
    }

    /// <summary>
    /// Updates the mrp grid item
    /// </summary>
    private void UpdateGridItem()
    {
        // Same order as the constructor, so the role, list and port caches are rebuilt together.
        PrepareMrpRoles();
        PrepareMrpMultipleRoles();
        PrepareMrpRingports();
    }

    /// <summary>
    /// Updates the role types
    /// </summary>
    private void UpdateRoles()
    {
        // Workaround bug 1652137
        m_MrpRoleType = (AttributeValues.PnMrpRole)(int)m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode());

        // The interface role is re-read unconditionally. The instance role is updated only when
        // the handler finds an instance object for the index; otherwise the old cached value
        // stays.
        ICoreObject instance = m_SubmoduleHandler.GetInstanceOfInterface(m_MultipleInstance);
        if (instance != null)
        {
            // The attribute is read as uint from the instance object's expando data and cast
            // straight to the role enum.
            m_MrpMultipleRoleType = (AttributeValues.PnMrpRole)AttributeUtilities.GetAttribute<uint>(instance, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnInstanceMrpRole");
        }
    }

    ///<Summary>
    ///Prepares all supported MRP multiple roles
    ///</Summary>
    private void PrepareMrpMultipleRoles()
    {
        // Without multiple MRP, the per-instance role and its list are left untouched.
        if (!this.IsMultipleInstancesAvailable)
        {
            return;
        }

        m_MrpMultipleRoleType = MultipleMrpUtilities.GetMultipleRole(m_InterfaceSubmodule, m_MultipleInstance);
        m_SupportedMrpMultipleRoles = MultipleMrpUtilities.GetVisibleMrpMultipleRoles(m_InterfaceSubmodule, m_MultipleInstance);
    }

    ///<Summary>
    ///Prepares all supported MRP roles
    ///</Summary>
    private void PrepareMrpRoles()
    {
        // The attribute is read as uint and cast through int to the enum. A failed read is not
        // checked here.
        m_MrpRoleType = (AttributeValues.PnMrpRole)(int)m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode());
        m_SupportedMrpRoles = MultipleMrpUtilities.GetVisibleMrpRoles(m_InterfaceSubmodule);
    }

    ///<Summary>
    ///Prepares the ports for editing
    ///</Summary>
    private void PrepareMrpRingports()
    {
        // Clears both names first, so every early return below leaves the ports not found as
        // empty.
        m_Ringport1 = string.Empty;
        m_Ringport2 = string.Empty;

        if (this.IsMultipleInstancesAvailable)
        {  // Multiple MRP is available
            var submoduleHandler = new MultipleMrpInterfaceSubmoduleHandler(m_InterfaceSubmodule);
            // In multiple mode the names come from the instance's selected ports. Reading stops at
            // the first missing or null entry. For example, a list holding "P1" then null gives
            // Ringport1 "P1" and an empty Ringport2.
            var ringPorts = submoduleHandler.GetSelectedPortsOfInstanceAsString(m_MultipleInstance);
            if (ringPorts.Count == 0)
            {
                return;
            }

            if (ringPorts[0] == null)
            {
                return;
            }

            // Ringport1
            m_Ringport1 = ringPorts[0];

            if (ringPorts.Count == 1)
            {
                return;
            }

            if (ringPorts[1] == null)
            {
                return;
            }

            // Ringport2
            m_Ringport2 = ringPorts[1];
        }
        else
        {  // Singel MRP instance
            // In single mode the selected ring ports are fetched by calling the
            // GetSelectedRingPorts method on the submodule. The result is read from the
            // SelectedRingPorts argument after the call.
            var selectedRingPortsMethod = m_InterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            selectedRingPortsMethod.Name = "GetSelectedRingPorts";
            m_InterfaceSubmodule.BaseActions.CallMethod(selectedRingPortsMethod);

            IConfigObjectCollection selectedRingPorts = (IConfigObjectCollection)selectedRingPortsMethod.Arguments["SelectedRingPorts"];

            if (selectedRingPorts != null)
            {
                // The first element fills Ringport1 and the second fills Ringport2. Any further
                // elements are ignored because of the break.
                foreach (IConfigObject element in selectedRingPorts)
                {
                    if (string.IsNullOrEmpty(m_Ringport1))
                    {
                        m_Ringport1 = PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName(element.ConfigObject);
                    }
                    else
                    {
                        m_Ringport2 = PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName(element.ConfigObject);
                        break;
                    }
                }

                var mrpCapablePortsOfInterface = PortUtility.GetMrpCapablePortsOfInterface(m_InterfaceSubmodule);
                // With two or fewer MRP capable ports there is nothing else to pick, so the ring
                // port combo boxes are locked.
                if (mrpCapablePortsOfInterface.Count <= 2)
                {  // only two ports exist -> change of ring ports is not possible
                    m_IsRingportsComboBoxReadonly = true;
                }
            }
            else
            {
                // PnMrpSupported = 0: disable change of ring ports and mrp domain
                AttributeAccessCode pnMrpSupportedAttrAccessCode = new AttributeAccessCode();
                // A null collection is handled by the PnMrpSupported attribute, read with default
                // false. A failed read or a false value both lock the combo boxes.
                bool pnMrpSupported = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", pnMrpSupportedAttrAccessCode, false);
                if (!pnMrpSupportedAttrAccessCode.IsOkay || !pnMrpSupported)
                {
                    m_IsRingportsComboBoxReadonly = true;
                }
            }
        }
    }
    
    /// <inheritdoc />
    protected override object GetHandlerMrpDomain(PropertyAdapterBase info)
    {
        // Multiple MRP is available or not available
        return MultipleMrpDataUtilities.GetDomainOfInstance(m_InterfaceSubmodule.ConfigObject, m_MultipleInstance);
    }

    /// <inheritdoc />
    protected override object GetHandlerMrpRole(PropertyAdapterBase info)
    {
        // Multiple MRP is not available
        if (m_MultipleInstance < 2 && !MultipleMrpUtilities.AreMultipleInstancesActive(m_InterfaceSubmodule))
        {
            return base.GetHandlerMrpRole(info);
        }

        // Multiple MRP is available
        return m_MrpMultipleRoleType;
    }

    /// <inheritdoc />
    protected override void SetHandlerMrpDomain(PropertyAdapterBase adapter, object value)
    {
        // value is the domain entry chosen in the grid. Its parent's linked domain groups are
        // searched for an MRP domain with the same Name.
        var domainVisuData = value as IConfigBase;
        string device = string.Empty;
        string deviceName = string.Empty;
        string deviceType = string.Empty;

        AcfMediaRedDomain realDomain = null;

        IConfigObjectCollection domainGroups = domainVisuData.LinkAccess.ParentObject.LinkAccess.GetLinkedObjects((int)SubnetData.Domains);
        foreach (IConfigBase domainGroup in domainGroups)
        {
            AttributeAccessCode attrCodeDomain = new AttributeAccessCode();
            // Groups whose PnDomainType byte is not the MRP domain type are skipped. The access
            // code object is reused for the following Name read.
            int domainType = domainGroup.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", attrCodeDomain);
            if (domainType != Convert.ToByte(AttributeValues.PnDomainType.MrpDomains))
            {
                continue;
            }

            string domainName = domainGroup.AttributeAccess.GetAnyAttribute<string>("Name", attrCodeDomain);
            string newDomain = domainVisuData.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode());

            if (domainName == newDomain)
            {
                // The first matching name wins. Its AcfMediaRedDomain is what the participant is
                // added to.
                realDomain = domainGroup.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;
                break;
            }
        }

        // With no match, realDomain stays null. Nothing is added, but the grids are still rebuilt
        // and the log records an empty domain id.
        if (this.IsMultipleInstancesAvailable)
        {
            // In multiple mode only this instance joins the domain; otherwise the whole interface
            // submodule is added.
            realDomain?.AddMRPParticipant(m_InterfaceSubmodule, m_MultipleInstance);
        }
        else
        {
            realDomain?.AddInterfaceSubmodule(m_InterfaceSubmodule);
        }

        // The participants grid is rebuilt and the rings grid is refreshed after the change is
        // made.
        RebuildParticipantsGrid();
        RefreshRingsGridWhenMrpDomainChanged();

        // The out parameters replace the empty strings set at the top.
        MultipleMrpEventSource.Logger.GetDeviceLoggingData(this.m_InterfaceSubmodule.ConfigObject.CoreObject, out device, out deviceName, out deviceType);
        MultipleMrpEventSource.Logger.MrpDomainChanged(device, deviceName, deviceType, this.m_InterfaceSubmodule.ConfigObject.CoreObject.Id.ToString(), realDomain?.ConfigObject.CoreObject.Id.ToString() ?? string.Empty, m_MultipleInstance.ToString());
    }

    /// <inheritdoc />
    protected override void SetHandlerMrpRole(PropertyAdapterBase adapter, object value)
    {
        // Device logging data is fetched before any change is written.
        MultipleMrpEventSource.Logger.GetDeviceLoggingData(this.m_InterfaceSubmodule.ConfigObject.CoreObject, out string device, out string deviceName, out string deviceType);
        // The combo box value is parsed case-insensitively by name into the role enum. Enum.Parse
        // throws if the text matches no member and is not a number.
        AttributeValues.PnMrpRole role = (AttributeValues.PnMrpRole)System.Enum.Parse(typeof(AttributeValues.PnMrpRole), value.ToString(), true);

        // Multiple MRP is available
        if (this.m_MultipleInstance > 1 || MultipleMrpUtilities.AreMultipleInstancesActive(m_InterfaceSubmodule))
        {
            // In multiple mode the role is written for this instance only and the cache is updated
            // to match.
            MultipleMrpUtilities.SetMultipleMRPRole(m_InterfaceSubmodule, this.m_MultipleInstance, role);

            m_MrpMultipleRoleType = role;
        }
        else // Multiple MRP is not available
        {
            // In single mode the role goes to the interface's PnMrpRole attribute as uint, and the
            // base class role property is kept in step.
            m_InterfaceSubmodule.AttributeAccess.SetAnyAttribute("PnMrpRole", (uint)role);
            this.PnMrpRoleType = role;

            // Setting the role to numeric zero also switches PnMrpDiagnosis off on the interface.
            if (role == 0)
            {
                m_InterfaceSubmodule.AttributeAccess.SetAnyAttribute("PnMrpDiagnosis", false);
            }
        }

        RebuildParticipantsGrid();

        // The log records the raw combo box text and the raw instance index.
        MultipleMrpEventSource.Logger.MrpRoleChanged(device, deviceName, deviceType, this.m_InterfaceSubmodule.ConfigObject.CoreObject.Id.ToString(), value.ToString(), m_MultipleInstance.ToString());
    }

    /// <inheritdoc />
    protected override void SetHandlerRingPort1(PropertyAdapterBase adapter, object value)
    {
        // The old name in m_Ringport1 is still needed here to find the port to deselect, so the
        // field is updated only at the end.
        string selectedRingPort1 = value.ToString();
        if (IsMultipleInstancesAvailable)
        {
            MultipleMrpUtilities.SetRingPortOfInstance(m_InterfaceSubmodule, m_Ringport1, selectedRingPort1, m_MultipleInstance);
        }
        else
        {
            // In single mode every port of the interface is checked against both names. The old
            // port's PnMrpIsSelectedRingPort is cleared and the new one's is set. When both names
            // are equal, the port is cleared and then set again, so it ends selected.
            foreach (IConfigObject port in NavigationUtilities.GetPortModules(m_InterfaceSubmodule))
            {
                if (PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName(port) == m_Ringport1)
                {
                    port.ConfigObject.AttributeAccess.SetAnyAttribute("PnMrpIsSelectedRingPort", false);
                }

                if (PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName(port) == selectedRingPort1)
                {
                    port.ConfigObject.AttributeAccess.SetAnyAttribute("PnMrpIsSelectedRingPort", true);
                }
            }
        }

        // The cache is updated only after the configuration has changed, then the grid is rebuilt
        // from it.
        m_Ringport1 = selectedRingPort1;

        RebuildParticipantsGrid();
    }

    /// <inheritdoc />
    protected override void SetHandlerRingPort2(PropertyAdapterBase adapter, object value)
    {
        // Mirrors SetHandlerRingPort1 for the second ring port, using m_Ringport2 as the port to
        // deselect.
        string selectedRingPort2 = value.ToString();
        if (IsMultipleInstancesAvailable)
        {
            MultipleMrpUtilities.SetRingPortOfInstance(m_InterfaceSubmodule, m_Ringport2, selectedRingPort2, m_MultipleInstance);
        }
        else
        {
            // Same select and deselect pass by port name as for the first ring port.
            foreach (IConfigObject port in NavigationUtilities.GetPortModules(m_InterfaceSubmodule))
            {
                if (PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName(port) == this.m_Ringport2)
                {
                    port.ConfigObject.AttributeAccess.SetAnyAttribute("PnMrpIsSelectedRingPort", false);
                }

                if (PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName(port) == selectedRingPort2)
                {
                    port.ConfigObject.AttributeAccess.SetAnyAttribute("PnMrpIsSelectedRingPort", true);
                }
            }
        }

        // The field is updated before the rebuild, so the grid shows the new name.
        m_Ringport2 = selectedRingPort2;
        RebuildParticipantsGrid();
    }

    /// <inheritdoc />
    protected override void ParticipantsGridDescriptionProvider(PropertyAdapterBase propertyAdapter, ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText)
    {
        // Is not shown in Undo Menuzik. Undo Menuzik shows always the most recent command, i.e. the command that will be undone.
        if (command == null)
        {
            simpleDescription = (Siemens.Automation.Basics.MultiLanguageString)"default";
            detailedDescription = (Siemens.Automation.Basics.MultiLanguageString)"default";
            tooltipText = (Siemens.Automation.Basics.MultiLanguageString)"default";
            return;
        }

        // Each known property builds an undo text from a heading resource, the participant label,
        // this row's Name and its one-based MultipleInstance. Index 0 therefore shows as instance
        // 1.
        switch (propertyAdapter.PropertyName)
        {
            case s_MrpDomainChangedCommand:
                object[] paramModify1 = { Common.Utility.GetResourceString("Heading_MrpDomain"), new Siemens.Automation.Basics.MultiLanguageString("Undo_MrpDomainParticipant", typeof(PNFunctions)), this.Name, this.MultipleInstance };
                simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("Undo_Modify", typeof(PNFunctions), paramModify1);
                detailedDescription = (Siemens.Automation.Basics.MultiLanguageString)"ReturnDetailedDescription";
                tooltipText = (Siemens.Automation.Basics.MultiLanguageString)"ReturnTooltipText";
                break;
            case s_MrpRoleChangedCommand:
                object[] paramModify2 = { Common.Utility.GetResourceString("Heading_MrpRole"), new Siemens.Automation.Basics.MultiLanguageString("Undo_MrpDomainParticipant", typeof(PNFunctions)), this.Name, this.MultipleInstance };
                simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("Undo_Modify", typeof(PNFunctions), paramModify2);
                detailedDescription = (Siemens.Automation.Basics.MultiLanguageString)"ReturnDetailedDescription";
                tooltipText = (Siemens.Automation.Basics.MultiLanguageString)"ReturnTooltipText";
                break;
            case s_MrpRingPort1ChangedCommand:
                object[] paramModify3 = { Common.Utility.GetResourceString("Heading_MrpRingport1"), new Siemens.Automation.Basics.MultiLanguageString("Undo_MrpDomainParticipant", typeof(PNFunctions)), this.Name, this.MultipleInstance };
                simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("Undo_Modify", typeof(PNFunctions), paramModify3);
                detailedDescription = (Siemens.Automation.Basics.MultiLanguageString)"ReturnDetailedDescription";
                tooltipText = (Siemens.Automation.Basics.MultiLanguageString)"ReturnTooltipText";
                break;
            case s_MrpRingPort2ChangedCommand:
                object[] paramModify4 = { Common.Utility.GetResourceString("Heading_MrpRingport2"), new Siemens.Automation.Basics.MultiLanguageString("Undo_MrpDomainParticipant", typeof(PNFunctions)), this.Name, this.MultipleInstance };
                simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("Undo_Modify", typeof(PNFunctions), paramModify4);
                detailedDescription = (Siemens.Automation.Basics.MultiLanguageString)"ReturnDetailedDescription";
                tooltipText = (Siemens.Automation.Basics.MultiLanguageString)"ReturnTooltipText";
                break;
            // Any other property name gets the same placeholder texts as a null command.
            default:
                simpleDescription = (Siemens.Automation.Basics.MultiLanguageString)"default";
                detailedDescription = (Siemens.Automation.Basics.MultiLanguageString)"default";
                tooltipText = (Siemens.Automation.Basics.MultiLanguageString)"default";
                break;
        }
    }
}
