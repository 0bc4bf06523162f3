/*
 * Builds and runs the property page section where a PROFINET port is set up for MRP
 * interconnection: its role, its domain, diagnostics, the start-when-CP-ready flag and the start
 * delay. Tree node and XML template names get ControlPrefix, and then one thin property adapter is
 * created per control, each with a getter and setter that read and write attributes of the port's
 * config object. The role setter is the hub. It stores the role, enables or disables the other
 * adapters, forces the CP-ready flag for client roles, and removes the port from its domain when
 * the role is "not part". The domain setter moves the port between interconnection domains found
 * under the interface's subnet. m_MediaRedInterconnectionDomain holds the current domain, and the
 * navigate button, the ID textbox and delay validation all read it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.MRPInterconnection.UI
{
    /// <summary>
    /// Implements IDisposable only so the graphics container of the navigate button can be released
    /// when the controller goes away.
    /// </summary>
    internal class PnMrpInterconnectionPVC : PropertyViewControllerBase, IDisposable
    {
        /// <summary>
        /// Interface submodule that owns the port in ConfigObject. It supplies the supported-roles
        /// attribute and is the starting point for finding the node and subnet whose domains fill
        /// the domain combobox.
        /// </summary>
        private readonly IConfigBase m_InterfaceSubmodule;
        /// <summary>
        /// May be null, because the view context is not required to offer IWorkingContext; the
        /// navigate button then does nothing.
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;
        private readonly IServiceProvider m_ViewContext;
        /// <summary>
        /// Current interconnection domain of the port. It is set in the constructor, replaced when
        /// a domain is picked, and cleared when the role becomes "not part". The ID getter,
        /// navigation and delay validation read it, so it must stay in step with the domain links.
        /// </summary>
        private IConfigBase m_MediaRedInterconnectionDomain;

        /// <summary>
        /// Key under which GetClientCallbacks registers this instance, so the template control with
        /// this target ID can reach NavigateToMrpInterconnectionDomainPictureContainerCallBack.
        /// </summary>
        private const string m_GotoMrpInterconnectionDomainPictureTargetID = "NavigateToMrpInterconnectionDomainPictureContainerTargetId";

        // Ids for treenavigation:
        private const string s_TreeNodeMediaRedundancyInterconnection = "ParameterMediaRedundancyInterconnectionMenu";
        private const string s_SectionMediaRedundancyInterconnection = "sec_MediaRedundancyInterconnectionHeader";

        /// <summary>
        /// GraphicsContainer for the "Navigate to MRP Interconnection Domain" Button
        /// </summary>
        private GraphicsContainer m_NavigateToMrpInterconnectionDomainGraphicsContainer;

        #region Construction and destruction
        /// <summary>
        /// Initializes an instance of type <see cref="PnMrpInterconnectionPVC"/>.
        /// </summary>
        /// <param name="viewContext">The view context (service provider).
        /// This service provider MAY NOT offer the <see cref="IWorkingContext"/> service.</param>
        /// <param name="configObject">The configuration object this instance is the property page controller
        /// for.</param>
        /// <param name="coreId">The id of the core on which the property view is opened.</param>
        /// <param name="treeAnchors">Tree anchors assigned to this property view controller</param>
        /// <exception cref="ArgumentNullException"><paramref name="viewContext"/> is <c>null</c>.</exception>
        public PnMrpInterconnectionPVC(IServiceProvider viewContext, IConfigBase configObject, string coreId, IList<string> treeAnchors)
            : base(configObject, coreId, "PN_Port_Dialog", treeAnchors) // NOXLATE
        {
            // The check runs after the base constructor, so the base has already taken
            // ConfigObject before a null view context is rejected.
            if (viewContext == null)
            {
                throw new ArgumentNullException("viewContext"); // NOXLATE
            }

            // Determine CfgBase of PN interface submodule
            m_InterfaceSubmodule = NavigationUtilities.GetInterfaceFromPort(ConfigObject);
            // The domain is looked up once from the port; a port in no interconnection domain
            // leaves the field null until the user picks one.
            IConfigObject mrpInterconnectionDomain = NavigationUtilities.GetMRPIDomainOfPort(ConfigObject);
            m_MediaRedInterconnectionDomain = mrpInterconnectionDomain != null ? mrpInterconnectionDomain.ConfigObject : null;

            m_ViewContext = viewContext;
            // The cast yields null when the service is absent, which is allowed; a provider
            // returning some other type would throw InvalidCastException here.
            m_WorkingContext = (IWorkingContext)viewContext.GetService(typeof(IWorkingContext));
        }
        #endregion

        #region Finalization

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the managed and unmanaged resources of the property view controller for the PN interface submodule if possible.
        /// </summary>
        /// <param name="disposing">Indicates whether managed resources should be disposed (if set to <code>True</code>)
        /// in addition to unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer path (disposing false) nothing is touched, because the graphics
            // container is a managed object that may already be finalized.
            if (!disposing)
            {
                return;
            }

            // The field is nulled after disposing, so a second Dispose call is a no-op.
            m_NavigateToMrpInterconnectionDomainGraphicsContainer?.Dispose();
            m_NavigateToMrpInterconnectionDomainGraphicsContainer = null;
        }
        #endregion

        #region Controller internals
        /// <summary>
        /// Frame group manager ID handed to GeneralUtilities.GotoSection when navigating to the
        /// domain section of the network view.
        /// </summary>
        private const string s_IdFrameGroupManager = "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager"; //NOXLATE

        /// <summary>
        /// Suffix of the section anchor built on navigation. For domain number 3 the anchor is
        /// "secMrpInterconnection_3_MainHeader".
        /// </summary>
        private const string s_MainHeader = "_MainHeader";

        /// <summary>
        /// Every adapter ID is ControlPrefix plus a fixed suffix. The same prefix is put on page,
        /// section and tree node names, so IDs of several controller instances on one dialog do not
        /// clash.
        /// </summary>
        private string IdMrpInterconnectionDomainCombobox => ControlPrefix + "MRPInterconnectionDomainComboBox"; //NOXLATE

        private string IdMrpInterconnectionIdTextBox => ControlPrefix + "MrpInterconnectionIDTextBox"; //NOXLATE

        private string IdMrpInterconnectionRoleCombobox => ControlPrefix + "MrpInterconnectionRoleComboBox"; //NOXLATE

        private string IdEnableMrpInterconnectionDiagnosticsCheckBox => ControlPrefix + "EnableMrpInterconnectionDiagnosticsCheckBox"; //NOXLATE

        private string IdStartWhenCpReadyCheckBox => ControlPrefix + "StartWhenCPReadyCheckBox"; //NOXLATE

        private string IdMrpInterconnectionDelayStartForTextBox => ControlPrefix + "MrpInterconnectionDelayStartForTextBox"; //NOXLATE

        /// <inheritdoc />
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            // A null result from the base is replaced by an empty dictionary. Dictionary.Add
            // throws ArgumentException if the base already used this target ID.
            IDictionary<string, object> result = base.GetClientCallbacks() ?? new Dictionary<string, object>();
            result.Add(m_GotoMrpInterconnectionDomainPictureTargetID, this);
            return result;
        }

        /// <inheritdoc />
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            // Stays null for any other anchor or when the section node is not found, and that
            // sends the request to the base implementation below.
            XmlNode templateNode = null;
            if (anchorId == s_TreeNodeMediaRedundancyInterconnection)
            {
                // Looks up the TreeNode whose nodeID equals the section constant inside the
                // dialog's tree hierarchy, then edits its attributes in place.
                XmlNode dialogTemplate = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode());
                // Get the XML containing node module and adapt its ID and link page attributes.
                templateNode = dialogTemplate.SelectSingleNode($"TreeNode[@nodeID='{s_SectionMediaRedundancyInterconnection}']");

                if (templateNode != null && templateNode.Attributes != null)
                {
                    XmlAttribute textAttribute = templateNode.Attributes["text"];
                    if (textAttribute != null)
                    {
                        // The tree text comes from the localized heading resource rather than from
                        // the template.
                        textAttribute.Value = PNFunctions.Heading_MediaRedundancyInterconnection;
                    }

                    XmlAttribute nodeIdAttribute = templateNode.Attributes["nodeID"];
                    if (nodeIdAttribute != null)
                    {
                        // The nodeID, linkPage and accessibleName values are all prefixed the same
                        // way. With a prefix "P1_", nodeID becomes
                        // "P1_sec_MediaRedundancyInterconnectionHeader", which lines up with the
                        // section names prefixed in PrepareXmlTemplate.
                        nodeIdAttribute.InnerText = ControlPrefix + nodeIdAttribute.InnerText;
                    }

                    XmlAttribute linkPageAttribute = templateNode.Attributes["linkPage"];
                    if (linkPageAttribute != null)
                    {
                        linkPageAttribute.InnerText = ControlPrefix + linkPageAttribute.InnerText;
                    }

                    var accessibleNameAttribute = templateNode.Attributes["accessibleName"];
                    if (accessibleNameAttribute != null)
                    {
                        accessibleNameAttribute.InnerText = ControlPrefix + accessibleNameAttribute.InnerText;
                    }
                }
            }

            if (templateNode == null)
            {
                return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
            }

            IRequestedNodeInfo result = new RequestedNodeInfo(templateNode);
            return result;
        }

        /// <inheritdoc cref="MultiSelectPropertyViewControllerBase.PrepareXmlTemplate"/>
        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            // The base runs first, and only afterwards are the remaining Page and Section names
            // prefixed; a null target ends the method after the base call.
            base.PrepareXmlTemplate(targetNode);
            if (targetNode == null)
            {
                return;
            }

            // Every Page descendant at any depth gets ControlPrefix on its name attribute. Nodes
            // without attributes or without a name are left unchanged.
            using (XmlNodeList pageNodes = targetNode.SelectNodes(".//Page"))
            {
                if (pageNodes != null)
                    foreach (XmlNode singleNode in pageNodes)
                    {
                        if (singleNode.Attributes != null)
                        {
                            XmlAttribute nameAttribute = singleNode.Attributes["name"];
                            if (nameAttribute != null)
                            {
                                nameAttribute.InnerText = ControlPrefix + nameAttribute.InnerText;
                            }
                        }
                    }
            }

            // Sections get the same prefix as pages, so names produced for the tree link targets
            // in FillNodeInfo find matching sections in the template.
            using (XmlNodeList sectionNodes = targetNode.SelectNodes(".//Section"))
            {
                if (sectionNodes != null)
                    foreach (XmlNode singleNode in sectionNodes)
                    {
                        if (singleNode.Attributes != null)
                        {
                            XmlAttribute nameAttribute = singleNode.Attributes["name"];
                            if (nameAttribute != null)
                            {
                                nameAttribute.InnerText = ControlPrefix + nameAttribute.InnerText;
                            }
                        }
                    }
            }
        }

        /// <summary>Gets the property page content.</summary>
        /// <param name="requestingTreeEntry">The requesting tree entry.</param>
        /// <param name="propertyContainer">The property container.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when: propertyContainer is null. Thrown when: requestingTreeEntry is null.</exception>
        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer"); //NOXLATE
            }

            if (requestingTreeEntry == null)
            {
                throw new ArgumentNullException("requestingTreeEntry"); //NOXLATE
            }

            // The base builds its own content first; the interconnection adapters are added
            // afterwards, and only for qualifying tree entries.
            base.OnRequestPropertyPageContent(requestingTreeEntry, propertyContainer);
            // The entry ID is split on dots and each segment is checked with a case-sensitive
            // "dummy" match. For "X.dummyMrp.Y" the adapters are created once. An ID with two
            // matching segments calls CreatePropertyAdapters twice, but the Contains guards there
            // keep the second call from adding duplicates.
            string[] idNameSplit = requestingTreeEntry.Id.Split('.');
            foreach (string node in idNameSplit)
            {
                // only for Dummy containers the UI Elements should appear
                if (node.Contains("dummy"))
                {
                    CreatePropertyAdapters(propertyContainer as ConfigPropertyContainer);
                }
            }
        }

        /// <inheritdoc />
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            // The base adapters are created before the null check, so a null container reaches the
            // base call before this method throws.
            base.CreatePropertyAdapters(propertyContainer);
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer"); // NOXLATE
            }

            // Each adapter is added only when the container lacks its ID, which makes the method
            // safe to call repeatedly. The role adapter comes first, and its choice list is filled
            // right after it is added, because the initializer looks the adapter up through the
            // indexer.
            if (propertyContainer.Properties == null || !propertyContainer.Properties.Contains(IdMrpInterconnectionRoleCombobox))
            {
                var prop = CreateAdapterMrpInterconnectionRoleComboBox();
                propertyContainer.Add(prop);
                InitializeMrpInterconnectionRoleComboBox();
            }

            if (propertyContainer.Properties == null || !propertyContainer.Properties.Contains(IdMrpInterconnectionDomainCombobox))
            {
                var prop = CreateAdapterMrpInterconnectionDomainComboBox();
                propertyContainer.Add(prop);
                // The domain list can only be filled once the adapter is in the container, since
                // InitializeMrpInterconnectionDomainComboBox returns early when the indexer finds
                // nothing.
                InitializeMrpInterconnectionDomainComboBox();
            }

            if (propertyContainer.Properties == null || !propertyContainer.Properties.Contains(IdMrpInterconnectionIdTextBox))
            {
                var prop = CreateAdapterMrpInterconnectionIdTextBox();
                propertyContainer.Add(prop);
            }

            if (propertyContainer.Properties == null || !propertyContainer.Properties.Contains(IdEnableMrpInterconnectionDiagnosticsCheckBox))
            {
                var prop = CreateAdapterEnableMrpInterconnectionDiagnosticsCheckbox();
                propertyContainer.Add(prop);
            }

            // The CP-ready adapter must be added before the delay adapter, because
            // CreateAdapterMrpInterconnectionDelayStartForTextBox reads this checkbox's value to
            // decide whether the delay is read-only.
            if (propertyContainer.Properties == null || !propertyContainer.Properties.Contains(IdStartWhenCpReadyCheckBox))
            {
                PropertyAdapterBase prop = CreateAdapterStartWhenCpReadyCheckBox();
                propertyContainer.Add(prop);
            }

            if (propertyContainer.Properties == null || !propertyContainer.Properties.Contains(IdMrpInterconnectionDelayStartForTextBox))
            {
                var property = CreateAdapterMrpInterconnectionDelayStartForTextBox();
                propertyContainer.Add(property);
            }
        }

        private void InitializeGotoButton(Control control)
        {
            // Only a GraphicsContainer is wired; any other control type leaves the field null and
            // the button without a handler.
            m_NavigateToMrpInterconnectionDomainGraphicsContainer = control as GraphicsContainer;
            if (m_NavigateToMrpInterconnectionDomainGraphicsContainer != null)
            {
                // A new Bitmap is built from the goto icon resource, and the click handler is
                // attached once per callback invocation.
                m_NavigateToMrpInterconnectionDomainGraphicsContainer.Image = new Bitmap(PNFunctions.ICO_PE_Goto);
                m_NavigateToMrpInterconnectionDomainGraphicsContainer.Click += OnNavigateMrpInterconnectionDomainButtonPressed;
            }
        }

        private void OnNavigateMrpInterconnectionDomainButtonPressed(object sender, EventArgs e)
        {
            // Without a domain there is nothing to navigate to, so the click is ignored.
            if (m_MediaRedInterconnectionDomain == null)
                return;

            // Navigate to MRPInterconnection domain picture container
            if (m_WorkingContext != null)
            {
                // The section anchor is built from the domain's number, which is derived from the
                // domain and its name, and the target is the network core object linked to the
                // domain through the subnet relation. The view is opened in "LogicalNet" through
                // the frame group manager.
                int domainNo = DomainManagementUtility.GetNumberOfDomain(m_MediaRedInterconnectionDomain, m_MediaRedInterconnectionDomain.GetName());
                var linkedRelationID = DomainData.Subnet;
                ICoreObject networkCore = m_MediaRedInterconnectionDomain?.CoreObject.GetLinkedObject(linkedRelationID);
                string anchor = "secMrpInterconnection_" + domainNo.ToString() + s_MainHeader;
                GeneralUtilities.GotoSection(networkCore, anchor, string.Empty, m_ViewContext, "LogicalNet", s_IdFrameGroupManager);
            }
        }

        private object GetHandlerMrpInterconnectionDomainComboBox(PropertyAdapterBase info)
        {
            if (m_InterfaceSubmodule != null)
            {
                // The domain is read afresh from the port on each call instead of from the cached
                // field, so the combobox shows the actual link state. It shows an empty string
                // when the port has no interface or no domain.
                IConfigBase mrpInterconnectionDomain = NavigationUtilities.GetMRPIDomainOfPort(ConfigObject);
                if (mrpInterconnectionDomain != null)
                    return mrpInterconnectionDomain.GetName();
            }
            return string.Empty;
        }

        private void SetHandlerMrpInterconnectionDomainComboBox(PropertyAdapterBase info, object value)
        {
            // The value is the domain name, matching the NamedValue entries built in
            // InitializeMrpInterconnectionDomainComboBox, where display text and value are both
            // the name.
            string newDomainName = Convert.ToString(value);
            // Get the subnet node of interface submodule
            IConfigBase portNode = NavigationUtilities.GetNode(m_InterfaceSubmodule);
            // Without a node or a subnet there are no candidate domains, so the method returns
            // without changing any membership.
            if (portNode == null) return;
            IConfigBase subnetNode = NavigationUtilities.GetSubnet(portNode.ConfigObject);
            if (subnetNode == null) return;

            // Count the number of MRPI domains
            IConfigLinkCollection domainLinkCollection = ConfigObject.LinkAccess.GetLinkCollection((int)DeviceItemData.Domains);

            AcfMediaRedInterconnectionDomain oldMrpInterconnectionDomain = null;
            // Get old Mrp Interconnection domain
            foreach (IConfigObject domainObject in domainLinkCollection)
            {
                byte domainType = domainObject.AttributeAccess.GetAnyAttribute("PnDomainType", new AttributeAccessCode(), (byte)0); // NOXLATE
                if (domainType == (byte)AttributeValues.PnDomainType.MediaRedundancyInterconnection)
                {
                    oldMrpInterconnectionDomain = domainObject.AcfManager.GetAcfByName("AcfMediaRedInterconnectionDomain") as AcfMediaRedInterconnectionDomain; // NOXLATE
                    break;
                }
            }
            if (oldMrpInterconnectionDomain != null)
            {
                // The old membership is removed before the new domain is searched for, so the port
                // is detached even when no domain under the subnet matches the new name.
                oldMrpInterconnectionDomain.RemoveInterfaceSubmodule(ConfigObject);
            }

            // Check if there is any MRPI domain node under subnet
            IConfigLinkCollection subnetDomainLinkCollection = subnetNode.LinkAccess.GetLinkCollection((int)SubnetData.Domains);
            AttributeValues.PnDomainType type;
            // Every domain under the subnet whose name equals the new name and whose type is
            // interconnection gets the port added. The field ends up pointing at the last one
            // matched that has the expected Acf.
            foreach (IConfigObject domainNode in subnetDomainLinkCollection)
            {
                type = (AttributeValues.PnDomainType)domainNode.AttributeAccess.GetAnyAttribute("PnDomainType", new AttributeAccessCode(), (byte)0); // NOXLATE
                if (domainNode.GetName() == newDomainName && type == AttributeValues.PnDomainType.MediaRedundancyInterconnection)
                {
                    AcfMediaRedInterconnectionDomain domainAcf = domainNode.AcfManager.GetAcfByName("AcfMediaRedInterconnectionDomain") as AcfMediaRedInterconnectionDomain; // NOXLATE
                    if (domainAcf != null)
                    {
                        domainAcf.AddMRPInterconnectionParticipant(ConfigObject);
                        m_MediaRedInterconnectionDomain = domainNode.ConfigObject;
                    }
                }
            }
        }
        private object GetHandlerMrpInterconnectionIdTextBox(PropertyAdapterBase info)
        {
            // Yields null when no domain is known, and otherwise the domain's interconnection ID
            // with 0 as the default.
            return m_MediaRedInterconnectionDomain?.AttributeAccess.GetAnyAttribute("PnMrpInterconnId", new AttributeAccessCode(), (ushort)0); // NOXLATE
        }

        /// <summary>
        /// Intentionally empty: the ID adapter is created read-only and the value belongs to the
        /// domain, not to the port.
        /// </summary>
        private void SetHandlerMrpInterconnectionIdTextBox(PropertyAdapterBase info, object value)
        {
            // readonly textbox
        }

        private object GetHandlerMrpInterconnectionRoleComboBox(PropertyAdapterBase info)
        {
            return GetSelectedMrpInterconnectionRole();
        }

        private void SetHandlerMrpInterconnectionRoleComboBox(PropertyAdapterBase info, object value)
        {
            // Parsing is case-insensitive on the value's string form, so both an enum value and
            // its name text are accepted. An unknown name throws ArgumentException before anything
            // is stored, and the role is stored as uint.
            AttributeValues.PnMrpInterconnectionRole newValue = (AttributeValues.PnMrpInterconnectionRole)Enum.Parse(typeof(AttributeValues.PnMrpInterconnectionRole), value.ToString(), true);
            ConfigObject.AttributeAccess.SetAnyAttribute("PnMrpInterconnSelectedRole", (uint)newValue); // NOXLATE
            // Client roles fix the CP-ready flag: primary and primary coupled clients force it
            // false, secondary coupled clients force it true, and both lock it. These assignments
            // follow EnableAllUIElements, so they override the Enable = true set there. Only the
            // manager keeps the checkbox editable.
            switch (newValue)
            {
                case AttributeValues.PnMrpInterconnectionRole.NotPartOfAMrPInterconnection:
                    DisableAllUIElements();
                    // Choosing "not part" both disables the dependent controls and drops the port
                    // from its current domain, clearing the cached domain.
                    RemovePortSubmoduleFromMrpInterconnectionDomain();
                    break;

                case AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionManager:
                    EnableAllUIElements();
                    break;

                case AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryClient:
                case AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryCoupledClient:
                    EnableAllUIElements();
                    this[IdStartWhenCpReadyCheckBox].PropertyValue = false;
                    this[IdStartWhenCpReadyCheckBox].Enable = false;
                    break;
                case AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionSecondaryCoupledClient:
                    EnableAllUIElements();
                    this[IdStartWhenCpReadyCheckBox].PropertyValue = true;
                    this[IdStartWhenCpReadyCheckBox].Enable = false;
                    break;
            }

            // All six adapters are refreshed at the end so the value, choice and enable changes
            // made above show in the view.
            RefreshAllUIElements();
        }

        private void RemovePortSubmoduleFromMrpInterconnectionDomain()
        {
            // The Acf is fetched by name from the cached domain, and a missing domain or Acf skips
            // the removal. The field is cleared in every case.
            AcfMediaRedInterconnectionDomain mediaRedInterconnectionDomain = m_MediaRedInterconnectionDomain?.AcfManager.GetAcfByName("AcfMediaRedInterconnectionDomain") as AcfMediaRedInterconnectionDomain; // NOXLATE
            mediaRedInterconnectionDomain?.RemoveInterfaceSubmodule(ConfigObject);
            m_MediaRedInterconnectionDomain = null;
        }

        private void RefreshAllUIElements()
        {
            // The indexer is expected to find every adapter; this runs only from the role setter,
            // after CreatePropertyAdapters has added all six.
            PropertyAdapterBase dropMrpInterconnectionDomain = this[IdMrpInterconnectionDomainCombobox];
            PropertyAdapterBase mrpInterconnectionId = this[IdMrpInterconnectionIdTextBox];
            PropertyAdapterBase enableMrpInterconnectionDiagnostics = this[IdEnableMrpInterconnectionDiagnosticsCheckBox];
            PropertyAdapterBase startWhenCpReady = this[IdStartWhenCpReadyCheckBox];
            PropertyAdapterBase mrpInterconnectionDelayStartFor = this[IdMrpInterconnectionDelayStartForTextBox];
            PropertyAdapterBase dropMrpInterconnectionRole = this[IdMrpInterconnectionRoleCombobox];

            dropMrpInterconnectionDomain.Refresh(PropertyChangedReason.All, false);
            mrpInterconnectionId.Refresh(PropertyChangedReason.All, false);
            enableMrpInterconnectionDiagnostics.Refresh(PropertyChangedReason.All, false);
            startWhenCpReady.Refresh(PropertyChangedReason.All, false);
            mrpInterconnectionDelayStartFor.Refresh(PropertyChangedReason.All, false);
            dropMrpInterconnectionRole.Refresh(PropertyChangedReason.All, false);
        }

        /// <summary>
        /// Enables the five dependent adapters, but not the role combobox, which keeps the state
        /// set by InitializeMrpInterconnectionRoleComboBox.
        /// </summary>
        private void EnableAllUIElements()
        {
            PropertyAdapterBase dropMrpInterconnectionDomain = this[IdMrpInterconnectionDomainCombobox];
            PropertyAdapterBase mrpInterconnectionId = this[IdMrpInterconnectionIdTextBox];
            PropertyAdapterBase enableMrpInterconnectionDiagnostics = this[IdEnableMrpInterconnectionDiagnosticsCheckBox];
            PropertyAdapterBase startWhenCpReady = this[IdStartWhenCpReadyCheckBox];
            PropertyAdapterBase mrpInterconnectionDelayStartFor = this[IdMrpInterconnectionDelayStartForTextBox];

            dropMrpInterconnectionDomain.Enable = true;
            dropMrpInterconnectionDomain.ReadOnly = false;
            mrpInterconnectionId.Enable = true;
            enableMrpInterconnectionDiagnostics.Enable = true;
            startWhenCpReady.Enable = true;
            mrpInterconnectionDelayStartFor.Enable = true;
            // The delay box is read-only while CP-ready is set, using the checkbox value at the
            // moment of this call.
            mrpInterconnectionDelayStartFor.ReadOnly = Convert.ToBoolean(startWhenCpReady.PropertyValue);
        }

        /// <summary>
        /// Only Enable is cleared; ReadOnly flags are left as they were, and EnableAllUIElements
        /// resets them later.
        /// </summary>
        private void DisableAllUIElements()
        {
            PropertyAdapterBase dropMrpInterconnectionDomain = this[IdMrpInterconnectionDomainCombobox];
            PropertyAdapterBase mrpInterconnectionId = this[IdMrpInterconnectionIdTextBox];
            PropertyAdapterBase enableMrpInterconnectionDiagnostics = this[IdEnableMrpInterconnectionDiagnosticsCheckBox];
            PropertyAdapterBase startWhenCpReady = this[IdStartWhenCpReadyCheckBox];
            PropertyAdapterBase mrpInterconnectionDelayStartFor = this[IdMrpInterconnectionDelayStartForTextBox];

            dropMrpInterconnectionDomain.Enable = false;
            mrpInterconnectionId.Enable = false;
            enableMrpInterconnectionDiagnostics.Enable = false;
            startWhenCpReady.Enable = false;
            mrpInterconnectionDelayStartFor.Enable = false;
        }

        private object GetHandlerMrpInterconnectionDiagnosticsCheckbox(PropertyAdapterBase info)
        {
            return ConfigObject.AttributeAccess.GetAnyAttribute("PnMrpInterconnDiagnosis", new AttributeAccessCode(), false); // NOXLATE
        }

        private void SetHandlerMrpInterconnectionDiagnosticsCheckbox(PropertyAdapterBase info, object value)
        {
            // Convert.ToBoolean accepts bool values and strings such as "True"; null converts to
            // false.
            ConfigObject.AttributeAccess.SetAnyAttribute("PnMrpInterconnDiagnosis", Convert.ToBoolean(value)); // NOXLATE
        }

        private object GetHandlerStartWhenCpReadyCheckBox(PropertyAdapterBase info)
        {
            return ConfigObject.AttributeAccess.GetAnyAttribute("PnIsMrpInterconnCPReady", new AttributeAccessCode(), false); // NOXLATE
        }

        /// <summary>
        /// Checking CP-ready keeps the delay enabled but read-only, and unchecking it makes the
        /// delay editable again; the delay is then refreshed so the new state shows.
        /// </summary>
        private void SetHandlerStartWhenCpReadyCheckBox(PropertyAdapterBase info, object value)
        {
            bool isMrpInterconnectionCpReady = Convert.ToBoolean(value);
            ConfigObject.AttributeAccess.SetAnyAttribute("PnIsMrpInterconnCPReady", isMrpInterconnectionCpReady); // NOXLATE
            PropertyAdapterBase mrpInterconnectionDelayStartFor = this[IdMrpInterconnectionDelayStartForTextBox];
            if (isMrpInterconnectionCpReady)
            {
                mrpInterconnectionDelayStartFor.Enable = true;
                mrpInterconnectionDelayStartFor.ReadOnly = true;
            }
            else
            {
                mrpInterconnectionDelayStartFor.Enable = true;
                mrpInterconnectionDelayStartFor.ReadOnly = false;
            }
            this[IdMrpInterconnectionDelayStartForTextBox].Refresh(PropertyChangedReason.All, false);
        }

        /// <summary>
        /// The attribute holds hundreds of milliseconds and the box shows milliseconds. A stored 2,
        /// which is also the default when the attribute is missing, displays as 200.
        /// </summary>
        private object GetHandlerMrpInterconnectionDelayStartForTextBox(PropertyAdapterBase info)
        {
            int displayFactor = 100;
            ushort defaultValue = Convert.ToUInt16(2); // Default Value is 2. Factor 100ms. Default DelayStartFor = 200ms.
            return ConfigObject.AttributeAccess.GetAnyAttribute("PnMrpInterconnStartDelay", new AttributeAccessCode(), defaultValue) * displayFactor; // NOXLATE
        }

        /// <summary>
        /// Integer division by 100 converts the input back to the stored unit, so 1500 ms is stored
        /// as 15. Inputs that are not multiples of 100 are rejected by
        /// SecondLevelValidationForDelayStartFor, so no remainder is lost.
        /// </summary>
        private void SetHandlerMrpInterconnectionDelayStartForTextBox(PropertyAdapterBase info, object value)
        {
            int displayFactor = 100; // Delay input factor
            int mrpInterconnectionStartDelay = Convert.ToInt32(value) / displayFactor;
            ConfigObject.AttributeAccess.SetAnyAttribute("PnMrpInterconnStartDelay", Convert.ToUInt32(mrpInterconnectionStartDelay)); // NOXLATE
            this[IdMrpInterconnectionDelayStartForTextBox].Refresh(PropertyChangedReason.All, false);
        }

        private void InitializeMrpInterconnectionDomainComboBox()
        {
            // A missing adapter, node or subnet leaves the choice list untouched.
            PropertyAdapterBase dropComboBox = this[IdMrpInterconnectionDomainCombobox];
            if (dropComboBox == null)
            {
                return;
            }

            List<NamedValue> namedValues = new List<NamedValue>();

            // Get the subnet node of interface submodule
            IConfigBase portNode = NavigationUtilities.GetNode(m_InterfaceSubmodule);
            if (portNode == null)
                return;
            IConfigBase subnetNode = NavigationUtilities.GetSubnet(portNode.ConfigObject);
            if (subnetNode == null)
                return;
            // Get potential MRPI domains
            IConfigLinkCollection domainCollection = subnetNode.LinkAccess.GetLinkCollection((int)SubnetData.Domains);
            // Only domains whose PnDomainType is interconnection are offered, listed by name in
            // link order under the interface's subnet.
            foreach (IConfigObject domain in domainCollection)
            {
                // If the domain is not a MRPInterconnection domain, skip this domain
                byte type = (byte)domain.AttributeAccess.GetAnyAttribute("PnDomainType", new AttributeAccessCode(), (byte)0); // NOXLATE
                string displayText = domain.GetName();

                if (type == (byte)AttributeValues.PnDomainType.MediaRedundancyInterconnection)
                {
                    namedValues.Add(new NamedValue(displayText, displayText));
                }

            }

            // The combobox is only ever enabled here, never disabled; the disabled state for "not
            // part" comes from CreateAdapterMrpInterconnectionDomainComboBox.
            if (!IsSelectedMrpInterconnectionRoleNotPartOfAnMrpInterconnection())
            {
                dropComboBox.Enable = true;
            }

            // The value is refreshed first, then the list is replaced and refreshed, so the
            // current name from the getter is paired with the new entries.
            dropComboBox.Refresh(PropertyChangedReason.PropertyValue, false);
            dropComboBox.NamedValues = namedValues;
            dropComboBox.Refresh(PropertyChangedReason.NamedValues, true);
        }

        private void InitializeMrpInterconnectionRoleComboBox()
        {
            List<NamedValue> namedValues = new List<NamedValue>();

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // The supported roles come from the interface submodule's enumerated composite
            // attribute; if it cannot be read, the list stays empty.
            ICompositeAttribute attribute = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnMrpInterconnSupportedRole/Enumerated", attributeAccessCode, null); // NOXLATE

            if (attributeAccessCode.IsOkay)
            {
                var displayValueNotInMrpInterconnection = new MultiLanguageString("Heading_NotPartOfMrpInterconnection", typeof(PNFunctions));
                var displayValueMrpInterconnectionManager = new MultiLanguageString("Heading_MrpInterconnectionManager", typeof(PNFunctions));
                var displayValueMrpInterconnectionPrimaryClient = new MultiLanguageString("Heading_MrpInterconnectionPrimaryClient", typeof(PNFunctions));
                var displayValueMrpInterconnectionPrimaryCoupledClient = new MultiLanguageString("Heading_MrpInterconnectionPrimaryCoupledClient", typeof(PNFunctions));
                var displayValueMrpInterconnectionSecondaryCoupledClient = new MultiLanguageString("Heading_MrpInterconnectionSecondaryCoupledClient", typeof(PNFunctions));

                // Each child value is parsed case-insensitively into the role enum, and each of
                // the five known roles gets its localized label. A numeric text outside the enum
                // falls to the default branch and is skipped, while a name that is not in the enum
                // makes Enum.Parse throw.
                foreach (ICompositeAttribute child in attribute.Children)
                {
                    switch (Enum.Parse(typeof(AttributeValues.PnMrpInterconnectionRole), child.Value, true))
                    {
                        case AttributeValues.PnMrpInterconnectionRole.NotPartOfAMrPInterconnection:
                            namedValues.Add(new NamedValue(displayValueNotInMrpInterconnection, AttributeValues.PnMrpInterconnectionRole.NotPartOfAMrPInterconnection));
                            break;
                        case AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionManager:
                            namedValues.Add(new NamedValue(displayValueMrpInterconnectionManager, AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionManager));
                            break;
                        case AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryClient:
                            namedValues.Add(new NamedValue(displayValueMrpInterconnectionPrimaryClient, AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryClient));
                            break;
                        case AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryCoupledClient:
                            namedValues.Add(new NamedValue(displayValueMrpInterconnectionPrimaryCoupledClient, AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryCoupledClient));
                            break;
                        case AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionSecondaryCoupledClient:
                            namedValues.Add(new NamedValue(displayValueMrpInterconnectionSecondaryCoupledClient, AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionSecondaryCoupledClient));
                            break;
                        default:
                            break;
                    }
                }
            }

            PropertyAdapterBase dropComboBox = this[IdMrpInterconnectionRoleCombobox];
            dropComboBox.NamedValues = namedValues;
            dropComboBox.Refresh(PropertyChangedReason.NamedValues, true);
            // With zero or one supported role there is nothing to choose, so the combobox is
            // disabled; for example, a device listing only "not part" shows that role locked.
            if (namedValues.Count <= 1)
            {
                dropComboBox.Enable = false;
            }
        }

        private AttributeValues.PnMrpInterconnectionRole GetSelectedMrpInterconnectionRole()
        {
            // A missing attribute yields 0, which is cast directly to the role enum.
            return (AttributeValues.PnMrpInterconnectionRole)ConfigObject.AttributeAccess.GetAnyAttribute("PnMrpInterconnSelectedRole", new AttributeAccessCode(), 0u); // NOXLATE
        }

        private bool SecondLevelValidationForDelayStartFor(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Checks run in order and stop at the first failure, each setting a hard error. 150
            // fails the range check, 6000100 fails it too, 250 passes the range but fails the
            // multiple-of-100 check, and 500 passes both.
            int startDelayInMs = Convert.ToInt32(inputValue);
            if (startDelayInMs < 200 || startDelayInMs > 6000000)
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorInvalidDelayStartForValue;
                errorInfo.ErrorState = ErrorState.HardError;
                return false;
            }

            if ((startDelayInMs % 100) != 0)
            {
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorDelayStartForValueNotAValidDecisecond;
                errorInfo.ErrorState = ErrorState.HardError;
                return false;
            }

            // Only the two primary client roles must agree on the delay with the other primary
            // role in the same domain; manager and secondary coupled client skip this check.
            AttributeValues.PnMrpInterconnectionRole mrpInterconnectionRole = GetSelectedMrpInterconnectionRole();
            if (mrpInterconnectionRole == AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryClient
                || mrpInterconnectionRole == AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryCoupledClient)
            {
                if (!AreStartDelayValuesIdentical(mrpInterconnectionRole, startDelayInMs))
                {
                    errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorInvalidDelayStartForValueNotIdentical;
                    errorInfo.ErrorState = ErrorState.HardError;
                    return false;
                }
            }
            return true;
        }

        private bool AreStartDelayValuesIdentical(AttributeValues.PnMrpInterconnectionRole mrpInterconnectionRole, int startDelay)
        {
            // Finds the port submodules of the cached domain. A null list counts as agreement, so
            // the delay is accepted.
            List<ICoreObject> psmIfMRPInterconnection = Basics.Utilities.NavigationUtilities.GetPortSubmodulesOfMediaRedundancyInterconnectionDomain(m_MediaRedInterconnectionDomain?.ConfigObject.CoreObject);
            if (psmIfMRPInterconnection == null)
            {
                return true; //should not happen
            }

            foreach (ICoreObject miPsmCo in psmIfMRPInterconnection)
            {
                IConfigObject miPsm = miPsmCo.GetConfigObject();
                AttributeValues.PnMrpInterconnectionRole psmRole = (AttributeValues.PnMrpInterconnectionRole)miPsm.AttributeAccess.GetAnyAttribute("PnMrpInterconnSelectedRole", new AttributeAccessCode(), 0u); // NOXLATE
                // Only ports holding the other primary role are compared; ports with the same role
                // as this one, which include this port once its role is stored, are skipped.
                if (psmRole == AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryClient
                    || psmRole == AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionPrimaryCoupledClient)
                {
                    if (psmRole != mrpInterconnectionRole)
                    {
                        // The peer's stored delay is scaled to milliseconds with the same factor
                        // and default as the getter. If this port enters 500 and a primary coupled
                        // peer stores 3 (300 ms), the values differ and validation fails.
                        int miStartDelay = (int)miPsm.AttributeAccess.GetAnyAttribute("PnMrpInterconnStartDelay", new AttributeAccessCode(), 2u) * 100; // NOXLATE
                        if (startDelay != miStartDelay)
                        {
                            // In the opposite port submodule the DelayStartFor is different, that is not allowed.
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private bool IsSelectedMrpInterconnectionRoleNotPartOfAnMrpInterconnection()
        {
            // Used by several adapter creators and by the domain initializer to decide the initial
            // enable and read-only state from the stored role.
            return GetSelectedMrpInterconnectionRole() == AttributeValues.PnMrpInterconnectionRole.NotPartOfAMrPInterconnection;
        }
        #endregion Controller internals

        #region Callbacks

        /// <summary>
        /// Initialize the Navigate to MrpInterconnection domain Picture container
        /// </summary>
        /// <param name="control">The control from the XML template</param>
        public void NavigateToMrpInterconnectionDomainPictureContainerCallBack(Control control)
        {
            // A null control is ignored, so no button gets wired.
            if (control == null)
                return;
            InitializeGotoButton(control);
        }

        #endregion Callbacks

        #region CreatePropertyAdapter

        /// <summary>
        /// Creates the property adapter for IdMrpInterconnectionDomainCombobox
        /// </summary>
        /// <returns>IdMrpInterconnectionDomainCombobox propper property adapter</returns>
        private PropertyAdapterBase CreateAdapterMrpInterconnectionDomainComboBox()
        {
            // Typed as string because the values are domain names.
            PropertyAdapterBase info = base.CreateThinPropertyAdapter(
                IdMrpInterconnectionDomainCombobox,
                typeof(string),
                GetHandlerMrpInterconnectionDomainComboBox,
                SetHandlerMrpInterconnectionDomainComboBox);
            // With "not part" the domain combobox starts both disabled and read-only; the role
            // setter and EnableAllUIElements reverse both flags later.
            if (IsSelectedMrpInterconnectionRoleNotPartOfAnMrpInterconnection())
            {
                info.Enable = false;
                info.ReadOnly = true;
            }
            else
            {
                info.Enable = true;
                info.ReadOnly = false;
            }

            return info;
        }

        /// <summary>
        /// Creates the property adapter for IdMrpInterconnectionIdTextBox
        /// </summary>
        /// <returns>IdMrpInterconnectionIdTextBox propper property adapter</returns>
        private PropertyAdapterBase CreateAdapterMrpInterconnectionIdTextBox()
        {
            PropertyAdapterBase info = base.CreateThinPropertyAdapter(
                IdMrpInterconnectionIdTextBox,
                typeof(ushort),
                GetHandlerMrpInterconnectionIdTextBox,
                SetHandlerMrpInterconnectionIdTextBox);
            // Always read-only, which is why the setter is empty; it is only disabled when the
            // port takes no part.
            info.ReadOnly = true;
            if (IsSelectedMrpInterconnectionRoleNotPartOfAnMrpInterconnection())
            {
                info.Enable = false;
            }

            return info;
        }

        /// <summary>
        /// Creates the property adapter for IdMrpInterconnectionRoleCombobox
        /// </summary>
        /// <returns>IdMrpInterconnectionRoleCombobox propper property adapter</returns>
        private PropertyAdapterBase CreateAdapterMrpInterconnectionRoleComboBox()
        {
            PropertyAdapterBase info = base.CreateThinPropertyAdapter(
                IdMrpInterconnectionRoleCombobox,
                typeof(AttributeValues.PnMrpInterconnectionRole),
                GetHandlerMrpInterconnectionRoleComboBox,
                SetHandlerMrpInterconnectionRoleComboBox);

            // The role adapter is registered for the supported-roles attribute, not the selected
            // role.
            RegisterForAttributeChange("PnMrpInterconnSupportedRole", info); // NOXLATE

            return info;
        }

        /// <summary>
        /// Creates the property adapter for IdMrpInterconnectionDiagnosticsCheckBox
        /// </summary>
        /// <returns>IdMrpInterconnectionDiagnosticsCheckBox propper property adapter</returns>
        private PropertyAdapterBase CreateAdapterEnableMrpInterconnectionDiagnosticsCheckbox()
        {
            PropertyAdapterBase info = base.CreateThinPropertyAdapter(
                IdEnableMrpInterconnectionDiagnosticsCheckBox,
                typeof(bool),
                GetHandlerMrpInterconnectionDiagnosticsCheckbox,
                SetHandlerMrpInterconnectionDiagnosticsCheckbox);

            RegisterForAttributeChange("PnMrpInterconnDiagnosis", info); // NOXLATE

            if (IsSelectedMrpInterconnectionRoleNotPartOfAnMrpInterconnection())
            {
                info.Enable = false;
            }

            return info;
        }

        /// <summary>
        /// Creates the property adapter for IdStartWhenCpReadyCheckBox
        /// </summary>
        /// <returns>IdStartWhenCpReadyCheckBox propper property adapter</returns>
        private PropertyAdapterBase CreateAdapterStartWhenCpReadyCheckBox()
        {
            PropertyAdapterBase info = base.CreateThinPropertyAdapter(
                IdStartWhenCpReadyCheckBox,
                typeof(bool),
                GetHandlerStartWhenCpReadyCheckBox,
                SetHandlerStartWhenCpReadyCheckBox);

            RegisterForAttributeChange("PnIsMrpInterconnCPReady", info); // NOXLATE

            // The CP-ready checkbox is editable only for the manager role. Client roles get a
            // fixed value from the role setter, and "not part" disables it.
            if (GetSelectedMrpInterconnectionRole() == AttributeValues.PnMrpInterconnectionRole.MrpInterconnectionManager)
            {
                info.Enable = true; // Enabled only for the interconnection manager
            }
            else
            {
                info.Enable = false;
            }
            return info;
        }

        /// <summary>
        /// Creates the property adapter for IdMrpInterconnectionDelayStartForTextBox
        /// </summary>
        /// <returns>IdMrpInterconnectionDelayStartForTextBox propper property adapter</returns>
        private PropertyAdapterBase CreateAdapterMrpInterconnectionDelayStartForTextBox()
        {
            // Unlike the other adapters, this one carries the second-level validation delegate, so
            // the range, multiple-of-100 and primary-peer checks run on user input.
            PropertyAdapterBase info = base.CreateThinPropertyAdapter(
                IdMrpInterconnectionDelayStartForTextBox,
                typeof(int),
                GetHandlerMrpInterconnectionDelayStartForTextBox,
                SetHandlerMrpInterconnectionDelayStartForTextBox,
                null,
                SecondLevelValidationForDelayStartFor,
                null);

            // There are three states: disabled and read-only for "not part", enabled but read-only
            // while CP-ready is set, and fully editable otherwise. The same rule is applied later
            // by SetHandlerStartWhenCpReadyCheckBox and EnableAllUIElements.
            if (IsSelectedMrpInterconnectionRoleNotPartOfAnMrpInterconnection())
            {
                info.Enable = false;
                info.ReadOnly = true;
            }
            else if (Convert.ToBoolean(this[IdStartWhenCpReadyCheckBox].PropertyValue))
            {
                info.Enable = true;
                info.ReadOnly = true;
            }
            else
            {
                info.Enable = true;
                info.ReadOnly = false;
            }

            return info;
        }
        #endregion CreatePropertyAdapter
    }
}
