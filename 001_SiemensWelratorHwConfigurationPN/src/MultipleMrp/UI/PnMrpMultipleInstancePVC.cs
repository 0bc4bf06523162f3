using System;
using System.Collections.Generic;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Controls.Grid;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Project;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView.Model.EntryItems;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView.Model.ModelElements;
using Siemens.Welrator.HwConfiguration.Migration.MultipleMrp.Common.Data;
using Siemens.Welrator.HwConfiguration.Migration.MultipleMrp.Common.Contracts;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.DataSet;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.Ports;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnMrp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.UI
{


	/// <summary>
	/// Property View Controller class for the parameters of multiple MRP instances.
	/// </summary>
	public class PnMrpMultipleInstancePVC : PropertyViewControllerBase, IDisposable
	{
		#region --------------------- internal members ---------------------------
		// The ID of the fragment containing the page.
		private string m_CoreId;
		private IWorkingContext m_WorkingContext;
		private IServiceProvider m_ViewContext;
		// The count of MRP instances to be supported
		private int m_NumberOfInstances;



		// Link page IDs of sections of MRP.
		internal const string m_SectionIdMultipleMediaRedundancy = "sec_MultipleMediaRedundancyHeader";
		internal const string m_SectionIdMrpInstance = "sec_MRPInstance";
		internal const string m_SectionIdAlternativeRedundancy = "sec_AlternativeRedundancyHeader";

		// The ID of the checkbox for alternative redundancy
		internal const string m_IdAlternativeRedundancyCheckBox = "AlternativeRedundancyCheckBox";
		// List of a handler instance class for each MRP instance
		internal List<PnMrpMultipleInstancePVCHandler> m_InstanceHandlers;

		/// <summary>
		/// CoreId of the fragment containing the page.
		/// </summary>
		internal string CoreId
		{
			get
			{
				return m_CoreId;
			}
		}

		/// <summary>
		/// Working context
		/// </summary>
		internal IWorkingContext WorkingContext
		{
			get
			{
				return m_WorkingContext;
			}
		}

		internal IServiceProvider ViewContext
		{
			get
			{
				return m_ViewContext;
			}
		}

		private IPnIfMrpContextProvider PnInterfaceMrpContextProvider
		{
			get
			{
				// This is resolved again on every access and is not cached.
				return m_WorkingContext.DlcResolver.Get<IPnIfMrpContextProvider>();
			}
		}

		private IPnIfMrpHelper PnMrpHelper
		{
			get
			{
				return PnInterfaceMrpContextProvider.GetPnIfMrpContext<IPnIfMrpHelper>();
			}
		}


		#endregion

		#region --------------- constructor and destructor ------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="viewContext">The view context providing the working context.</param>
		/// <param name="configObject">The configuration object.</param>
		/// <param name="coreId">The core id of the editor fragment that aggregated the content.</param>
		/// <param name="treeAnchors">Parent node specifying page part display order.</param>
		public PnMrpMultipleInstancePVC(IServiceProvider viewContext, IConfigBase configObject, string coreId, IList<string> treeAnchors)
			: base(configObject, coreId, treeAnchors)
		{
			// The base constructor has already run with these arguments before these checks throw.
			if (null == configObject) throw new ArgumentNullException("configObject");
			if (viewContext == null) throw new ArgumentNullException("viewContext");

			m_ViewContext = viewContext;
			// The view context must supply an IWorkingContext. If it does not, the field stays
			// null and the MRP context and helper properties fail when they are first used.
			m_WorkingContext = (IWorkingContext)viewContext.GetService(typeof(IWorkingContext));
			m_CoreId = coreId;

			// The default of 0 means no handlers, no instance pages and nothing to unregister.
			// RefreshAfterRedundancyRoleChanged still needs at least one handler.
			m_NumberOfInstances = ((IConfigObject)configObject).AttributeAccess.GetAnyAttribute<Int32>("PnMrpMaxInstances", new AttributeAccessCode(), 0);
			m_InstanceHandlers = new List<PnMrpMultipleInstancePVCHandler>();

			// Instances are numbered from 1, so instance n is held at index n - 1. Every lookup
			// that parses an instance number subtracts 1 for this reason.
			for (int instanceNumber = 1; instanceNumber <= m_NumberOfInstances; instanceNumber++)
			{
				// Create a handlers class instance for every MRP instance
				// and add it to the handler list. The handler instance handles
				// all MRP instance specific stuff like attribute registrations, etc.
				m_InstanceHandlers.Add(new PnMrpMultipleInstancePVCHandler(configObject, instanceNumber, this));
			}

		}
		#endregion
		/// <summary>
		/// Method for refreshing a control defined by the control ID.
		/// </summary>
		/// <param name="controlId">The control ID of the control which shall be refreshed.</param>
		internal void RefreshControl(string controlId)
		{
			// The indexer yields null when the current page has no adapter for this ID, so
			// refreshing a control on another page does nothing.
			if (this[controlId] != null)
			{
				this[controlId].Refresh(PropertyChangedReason.All, false);
			}
		}

		/// <summary>
		/// Method for removing a control from a tree node.
		/// </summary>
		/// <param name="controlId">The control ID of the control which shall be removed.</param>
		internal void RemoveControlFromNode(XmlNode node, string controlId)
		{
			RemoveControl(node, controlId);
		}


		#region --------------------- public methods ---------------------------

		/// <summary>Dispose the object.</summary>
		public void Dispose()
		{
			// Dispose(true) unregisters the per-instance attribute handlers. It is also called
			// from OnDialogDestroy.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>Dispose the object.</summary>
		/// <param name="disposing">True: regular diposing; false: called by the GC.</param>
		protected virtual void Dispose(bool disposing)
		{
			// The handlers are managed objects, so nothing is released when this runs without
			// disposing.
			if (!disposing)
			{
				return;
			}

			// Unregister all changed event handling methods
			foreach (PnMrpMultipleInstancePVCHandler instanceHandler in m_InstanceHandlers)
			{
				instanceHandler.UnregisterAttributeChange();
			}
		}

		/// <summary>
		/// The handling methods that are called from the UI (usually by 'Dispatcher.ExecutOnClient').
		/// </summary>
		/// <returns>Returns a dictionary of key/value pairs. The key is used to call the method specified in the XML ('OnClick').</returns>
		protected override IDictionary<string, object> GetClientCallbacks()
		{
			Dictionary<string, object> callbacks = new Dictionary<string, object>();
			// The key must match the callback target named in the page XML. It routes the MRP
			// settings button to MrpSettingsButtonCallback on this controller.
			callbacks.Add("MrpSettingsButtonTargetId", this);
			return callbacks;
		}

		/// <summary>
		/// Event handler called when the dialog has been initialized.
		/// </summary>
		protected override void OnDialogInitialized()
		{
			// These registrations are paired with the Dispose call in OnDialogDestroy.
			foreach (PnMrpMultipleInstancePVCHandler instanceHandler in m_InstanceHandlers)
			{
				instanceHandler.RegisterAttributeChange();
			}

			((IConfigObject)ConfigObject)?.Events.RegisterAttributeChanged("PnAlternativeRedundancy", OnAlternativeRedundancyChanged);

			// The handlers register before the base initialization runs.
			base.OnDialogInitialized();
		}

		/// <summary>
		/// Event handler called when the dialog page is destroyed.
		/// </summary>
		protected override void OnDialogDestroy()
		{
			// This unregisters the instance handlers first. The alternative redundancy handler is
			// removed next, using the same method group it was registered with. Delegates compare
			// equal by target and method, so the removal matches.
			Dispose();
			((IConfigObject)ConfigObject)?.Events.UnregisterAttributeChanged("PnAlternativeRedundancy", OnAlternativeRedundancyChanged);
			base.OnDialogDestroy();
		}

		/// <summary>
		/// Create Node-Info for MainFrame. Based on the items present in the config 
		/// run-time, shown section and child section items are hidden/displayed
		/// </summary>
		/// <param name="anchorId">Tree item 'anchor'(=identifier for a group of pages) defining where the 
		/// page shall be added. See the anchors especially defined in 'this.m_TreeAnchors'.</param>
		/// <param name="parentNodeId">Id of the node under which the new node will be added.</param>
		/// <param name="parentNodeText">Text of hte node under which the new node will be added.</param>
		/// <param name="parentNodeAccName">name of the node under which the new node will be added.</param>
		/// <returns>Information about the node in which the page that is requested by this instance shall be added.</returns>
		protected override IRequestedNodeInfo FillNodeInfo(string anchorId,
													   string parentNodeId,
													   string parentNodeText,
													   string parentNodeAccName)
		{

			// Construct the XML tree node element containing the group defined by 'anchorID'.
			// The group is specified by the anchorID. It must be defined in 'AddToPropertiesData.xml'.
			// The node containing the MRP subparameters is created from the
			// XML template defined in the method 'ConstructXmlDialogContainingNode' using
			// the XML template defined in 'ContentForPropertiesView.xml' and needed modifications
			// to the template defined in the method 'ConstructXmlDialogContainingNode'.
			// This means, that depending on parameter to be displayed several nodes are added here.

			XmlNode groupXmlNode = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode());
			// Select the media redundancy node, which is a master node for all media redundancy settings related nodes.
			XmlNode mediaRedundancyMasterNode = groupXmlNode.SelectSingleNode(string.Format("TreeNode[@nodeID='{0}']", m_SectionIdMultipleMediaRedundancy));
			// Select the alternative redundancy node below the media redundancy master node.
			XmlNode alternativeRedundancyMasterNode = mediaRedundancyMasterNode?.SelectSingleNode(string.Format("TreeNode[@nodeID='{0}']", m_SectionIdAlternativeRedundancy));
			// Select the mrp node, which serves as a template for the mrp instance clone nodes.
			XmlNode mrpInstanceMasterNode = groupXmlNode.SelectSingleNode(string.Format("TreeNode[@nodeID='{0}']", m_SectionIdMrpInstance));

			// Remove the alternative redundancy-node from the media redundancy master node if the device does not support alternative redundancy.
			if (!((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancySupported", new AttributeAccessCode(), false))
			{
				// The removal is skipped when the template has no alternative redundancy node. In
				// that case the media redundancy node was found, because the lookup above uses the
				// null-conditional operator.
				if (alternativeRedundancyMasterNode != null)
					mediaRedundancyMasterNode.RemoveChild(alternativeRedundancyMasterNode);
			}

			// The loop is 1-based so that the suffixes match the handler numbering and the value
			// ParseInstanceNumberFromPage reads back.
			for (int instance = 1; instance <= m_NumberOfInstances; instance++)
			{
				// XmlNode.Clone copies the node deeply. The template node itself is never
				// appended; only its numbered copies are.
				XmlNode mrpInstanceXmlNode = mrpInstanceMasterNode.Clone();
				// Modify some attributes of the clone node

				XmlAttribute nodeId = mrpInstanceXmlNode.Attributes["nodeID"];
				// The "_n" suffix keeps the IDs unique per instance, for example "sec_MRPInstance"
				// becomes "sec_MRPInstance_2". ParseInstanceNumberFromPage takes the third
				// '_'-separated part, so the base ID must contain exactly one underscore.
				nodeId.Value = nodeId.Value + "_" + instance.ToString();
				XmlAttribute linkPage = mrpInstanceXmlNode.Attributes["linkPage"];
				linkPage.Value = linkPage.Value + "_" + instance.ToString();
				XmlAttribute accessibleName = mrpInstanceXmlNode.Attributes["accessibleName"];
				accessibleName.Value = accessibleName.Value + "_" + instance.ToString();
				// The visible text uses a space, not the suffix, for example the heading followed
				// by " 2".
				mrpInstanceXmlNode.Attributes["text"].Value = PNFunctions.Heading_MrpInstance + " " + instance.ToString();

				// Instance pages are appended after the children the master node already has, in
				// ascending order.
				mediaRedundancyMasterNode.AppendChild(mrpInstanceXmlNode);
			}


			// The node returned holds the alternative redundancy page, when it is supported, and
			// all instance pages.
			return new RequestedNodeInfo(mediaRedundancyMasterNode);
		}

		/// <summary>
		/// 'PnGenericProductViewController'-method that needs to be overridden by derived classes defining the 
		/// property pages. With this method it is triggered that the page is filled with the controls as 
		/// defined in the resulting XML node defined in 'CreateXmlDialogContainingNode'. 
		/// The controls are identified by their IDs defined in the XML dialog constant 'XmldialogContainingNodeTemplate'. 
		/// Depending on the selected node (device parameters/subsystem parameters/...) the method 'ConstructXmlDialogContainingNode' 
		/// returns the proper XML structure containing different controls. The property adapters for these controls are created in 
		/// 'CreatePropertyAdaptersforPage'. The //PropertyPages node in the provided XML dialog page should NOT be changed here. 
		/// If you need special modifications, do this in 'ConstructXmlDialogContainingNode'.
		/// </summary>
		/// <param name="requestingTreeEntry">Tree entry which triggered this call.</param>
		/// <param name="propertyContainer">IConfigPropertyContainer instance which holds the grid</param>
		protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry,
															 IConfigPropertyContainer propertyContainer)
		{
			if (null == propertyContainer)
			{
				throw new ArgumentNullException("propertyContainer");
			}

			if (null == requestingTreeEntry)
			{
				throw new ArgumentNullException("requestingTreeEntry");
			}

			// Call base method - add controls with their properties
			base.OnRequestPropertyPageContent(requestingTreeEntry, propertyContainer);

			// Get path of pages defined by TreeItem activated in HW Config property view.
			string[] sectionIds = ((ITreeEntry)requestingTreeEntry).Id.Split('.');

			// Each dot-separated segment of the tree entry ID is checked. Any segment naming an
			// instance page builds that instance's adapters after the base adapters.
			foreach (string id in sectionIds)
			{
				if (id.Contains(m_SectionIdMrpInstance))
				{
					// The segment must carry the "_n" suffix. An ID without it, or with n above
					// the instance count, throws here.
					m_InstanceHandlers[ParseInstanceNumberFromPage(id) - 1].CreatePropertyAdaptersRedundancySettings(propertyContainer as ConfigPropertyContainer);
				}
			}

		}

		/// <summary>
		/// Create the property adapters of the current page. Method overridden from 'PropertyViewControllerBase'.
		/// </summary>
		/// <param name="propertyContainer"></param>
		protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer,
															  string nodeId,
															  string pageId)
		{
			if (null == propertyContainer)
			{
				throw new ArgumentNullException("propertyContainer");
			}

			// Call base method --> No page switching in this dialog
			base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);

			if (pageId == m_SectionIdAlternativeRedundancy)
			{
				// Get checkbox thin adapter
				CreateThinPropertyAdapter((ConfigPropertyContainer)propertyContainer, m_IdAlternativeRedundancyCheckBox, typeof(Boolean),
					new GetPropertyCallback(GetHandlerAlternativeRedundancyCheckBox), new SetPropertyCallback(SetHandlerAlternativeRedundancyCheckBox));
				// This must follow the adapter creation. Before the adapter exists, the indexer
				// returns null and the enable call would silently do nothing.
				SetEnabledAlternativeRedundancyCheckBox();
			}

		}

		/// <summary>
		/// Construct the XML dialog from the 'ContentForPropertiesView.xml' containing 
		/// the controls that are added to the property view.
		/// </summary>
		/// <param name="pageName">Name of MRP instance configuration page.</param>
		/// <returns>XMLNode of information on pages in the property view structure</returns>
		protected override XmlNode ConstructXmlDialogContainingNode(string pageName)
		{
			// Get Boolean for determining whether the device supports alternative redundancy.
			bool alternativeRedundancySupported = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<Boolean>("PnAlternativeRedundancySupported", new AttributeAccessCode(), false);

			// The lookup of alternative redundancy support above runs even when pageName is null.
			if (pageName == null)
				throw new ArgumentNullException("pageName");

			if (pageName.Contains(m_SectionIdMrpInstance))
			{
				// The reference XML dialog content'XmldialogContainingNodeTemplate' contains one media redundancy header representing the first MRP instance.
				// Get this node by constructing the XML dialog.
				XmlNode doc = base.ConstructXmlDialogContainingNode(m_SectionIdMultipleMediaRedundancy);

				// Get the  XML node from the respective instance handler.
				// The adjustment of the new nodes is automatically done within the handler class.
				return m_InstanceHandlers[ParseInstanceNumberFromPage(pageName) - 1].ConstructXmlDialogContainingNode(doc);
			}
			else if (pageName.Contains(m_SectionIdAlternativeRedundancy) & alternativeRedundancySupported)
			{
				// Return alternative redundancy xmlNode from the 'ContentForPropertiesView.xml' file
				return base.ConstructXmlDialogContainingNode(m_SectionIdAlternativeRedundancy).SelectSingleNode("//Page[@name='sec_AlternativeRedundancyHeader']");
			}
			else
			{
				// An empty document is returned for other page names, and for the alternative
				// redundancy page when the device lacks support. Such a page has no controls.
				return new XmlDocument();
			}
		}

		#endregion

		/// <summary>
		/// Callback function to call the 'MRP settings' dialog
		/// with 'MainFrame.Model.ModelElements.DomainGridModel'.
		/// </summary>
		/// <param name="control">Control that triggers this call.</param>
		public void MrpSettingsButtonCallback(System.Windows.Forms.Control control)
		{
			if (control == null)
			{
				return;
			}

			// The control's Tag must be non-null and start with the instance number followed by
			// '_'. Otherwise the parse or the list index throws before the null check.
			if (m_InstanceHandlers[ParseInstanceNumberFromControl(control.Tag.ToString()) - 1] != null)
			{
				m_InstanceHandlers[ParseInstanceNumberFromControl(control.Tag.ToString()) - 1].InitilizeMRPDomainButton(control);
			}
		}
		/// <summary>
		/// Helper method to instantiate a thin property adapter of type 'PropertyAdapterBase'
		/// </summary>
		/// <param name="propertyContainer">PropertyContainer to add the property controller to.</param>
		/// <param name="controlID">ControlID the adapter belongs to.</param>
		/// <param name="type">'Type' of the value the adapter manages.</param>
		/// <param name="getter">Callback delegate for retrieving the value from the backend.</param>
		/// <param name="setter">Callback delegate for setting a value in the backend.</param>
		internal void CreateThinPropertyAdapter(ConfigPropertyContainer propertyContainer,
												string controlID,
												Type type,
												GetPropertyCallback getter,
												SetPropertyCallback setter)
		{
			// This calls the base factory without validation. The resulting adapter is added to
			// the container so that the indexer can find it.
			PropertyAdapterBase adapter = CreateThinPropertyAdapter(controlID, type, getter, setter, null);
			propertyContainer.Add(adapter);
		}

		/// <summary>
		/// Helper method to instantiate a thin property adapter of type 'PropertyAdapterBase'.
		/// The overloaded version contains parameters for single level and two-level validation.
		/// </summary>
		/// <param name="propertyContainer">PropertyContainer to add the property controller to.</param>
		/// <param name="controlID">ControlID the adapter belongs to.</param>
		/// <param name="type">'Type' of the value the adapter manages.</param>
		/// <param name="getter">Callback delegate for retrieving the value from the backend.</param>
		/// <param name="setter">Callback delegate for setting a value in the backend.</param>
		/// <param name="secondLevelValidaition">Callback function that is called on second-level validation of value to set. 
		/// Value is not refused in case of failure because it has already been set by setter function.
		/// If null is passed no destination validation is called.</param>
		/// <param name="description">Callback delegate which is called when the thin grid's cells
		/// has to be updated with display text and description.</param>
		internal void CreateThinPropertyAdapter(ConfigPropertyContainer propertyContainer,
												string controlID,
												Type type,
												GetPropertyCallback getter = null,
												SetPropertyCallback setter = null,
												ValidateValueCallback secondLevelValidaition = null,
												DescriptionProviderCallback description = null)
		{
			// Only second-level validation is passed. As the parameter note says, a value that
			// fails it has already been written by the setter.
			PropertyAdapterBase adapter = CreateThinPropertyAdapter(controlID, type, getter, setter, null, secondLevelValidaition, null, null);
			adapter.DescriptionProvider = description;
			propertyContainer.Add(adapter);
		}

		/// <summary>
		/// Helper method to get the value of a control.
		/// </summary>
		/// <param name="controlId">ControlId of the control.</param>
		/// <returns>The current value of the control.</returns>
		internal object GetControlValue(string controlId)
		{
			// Unlike the other helpers, this does not tolerate a missing adapter. The control must
			// exist on the current page.
			return this[controlId].PropertyValue;
		}

		/// <summary>
		/// Helper method to update the value of a combobox.
		/// </summary>
		/// <param name="controlId">ControlId of combobox.</param>
		/// <param name="namedValue">A list of named values.</param>
		internal void SetComboboxNamedValue(string controlId, List<NamedValue> namedValue)
		{
			if (this[controlId] == null)
				return;

			// After the list is replaced, a refresh with the NamedValue reason is needed, or the
			// combobox keeps showing its old entries.
			this[controlId].NamedValues = namedValue;

			// Refresh ControlData
			this[controlId].Refresh(PropertyChangedReason.NamedValue, true);
		}

		/// <summary>
		/// Refreshes the domain-specific comboboxes in the property view.
		/// To be used after a setting of an MRP domain.
		/// </summary>
		internal void RefreshAfterDomainSetting()
		{
			foreach (PnMrpMultipleInstancePVCHandler instanceHandler in m_InstanceHandlers)
			{
				instanceHandler.UpdateMRPDomainComboBox();
			}
		}

		/// <summary>
		/// Refreshes the role-specific comboboxes in the property view after a redundancy role has been set for MRP instance 1.
		/// </summary>
		internal void RefreshAfterRedundancyRoleChanged()
		{
			// Only the instance 1 handler, at index 0, is updated. This needs at least one
			// instance.
			m_InstanceHandlers[0].UpdateMRPRoles();
		}

		/// <summary>
		/// Updates the enabled status of the media redundancy UI elements of all MRP instances.
		/// To be used after a change of the alternative redundancy status.
		/// </summary>
		internal void RefreshAfterAlternativeRedundancyStatusChanged()
		{
			foreach (PnMrpMultipleInstancePVCHandler instanceHandler in m_InstanceHandlers)
			{
				// This re-evaluates the role and domain controls of every instance, because their
				// enabled state depends on the alternative redundancy attribute.
				instanceHandler.SetEnabledStatusForMediaRedundancyUiElements();
			}
		}

		/// <summary>
		/// Refreshes the ring port comboboxes in the property view.
		/// To be used after a change of ring port selection.
		/// </summary>
		internal void RefreshAfterRingPortChanged()
		{
			foreach (PnMrpMultipleInstancePVCHandler instanceHandler in m_InstanceHandlers)
			{
				instanceHandler.RefreshRingPortComboboxes();
			}
		}

		/// <summary>
		/// Refreshes the redundancy role combobox in the property view after alternative redundancy status has been changed.
		/// </summary>
		internal void RefreshRedundancyRoleAfterAlternativeRedundancyStatusChanged()
		{
			foreach (PnMrpMultipleInstancePVCHandler instanceHandler in m_InstanceHandlers)
			{
				instanceHandler.SetRedundancyRoleAfterAlternativeRedundancy();
			}
		}

		/// <summary>
		/// Sets the enabled status of a control.
		/// </summary>
		/// <param name="id">ControlId of the control for which the status needs to be set.</param>
		/// <param name="status">Enabled status to be set.</param>
		internal void SetEnabledStatusOfControl(string id, bool status)
		{
			if (this[id] == null)
				return;

			this[id].Enable = status;
		}

		/// <summary>
		/// Sets the enabled status of the ring port comboboxes.
		/// </summary>
		/// <param name="idRingPortCombobox1">ControlId of ring port combobox 1.</param>
		/// <param name="idRingPortCombobox2">ControlId of ring port combobox 2.</param>
		/// <param name="idRedundancyRoleCombobox">ControlId of the redundancy role combobox.</param>
		/// <param name="mrpDomainExists">Boolean determining if the selected mrp instance has an mrp domain assigned.</param>
		internal void SetEnabledStatusRingPortComboBoxes(string idRingPortCombobox1, string idRingPortCombobox2, string idRedundancyRoleCombobox, bool mrpDomainExists)
		{
			PropertyAdapterBase ringPortCombobox1 = this[idRingPortCombobox1];
			PropertyAdapterBase ringPortCombobox2 = this[idRingPortCombobox2];

			if (ringPortCombobox1 == null || ringPortCombobox2 == null)
				return;

			// Without a domain, both ring ports are disabled whatever the role.
			if (!mrpDomainExists)
			{
				ringPortCombobox1.Enable = false;
				ringPortCombobox2.Enable = false;
				return;
			}
			PnMrpRole role = PnMrpRole.NONE;
			PropertyAdapterBase redundancyRoleCombobox = this[idRedundancyRoleCombobox];
			if (redundancyRoleCombobox != null)
			{
				// The role combobox value's string form must parse as a PnMrpRole name or number.
				// Otherwise Enum.Parse throws. When there is no role combobox, the role stays NONE
				// and the ports are disabled.
				role = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), redundancyRoleCombobox.PropertyValue.ToString());
			}

			// Check, if role is active & checks, if there are two ring ports (index 2 = selected-option
			// and end of list '--' is equal to two ring ports).
			if ((role != PnMrpRole.NONE) &&
					((ringPortCombobox1.NamedValues.Count > 2) || (ringPortCombobox2.NamedValues.Count > 2)))
			{
				// The two ring port boxes are always enabled or disabled together. A third entry
				// in either list is enough.
				ringPortCombobox1.Enable = true;
				ringPortCombobox2.Enable = true;
				return;
			}

			ringPortCombobox1.Enable = false;
			ringPortCombobox2.Enable = false;
		}

		/// <summary>
		/// Sets the enabled status of the redundancy role combobox.
		/// </summary>
		/// <param name="idRedundancyRoleCombobox">ControlId of the redundancy role combobox.</param>
		/// <param name="mrpDomainExists">Boolean determining if the selected mrp instance has an mrp domain assigned.</param>
		internal void SetEnabledStatusRedundancyRoleComboBox(string idRedundancyRoleCombobox, bool mrpDomainExists)
		{
			PropertyAdapterBase redundancyRoleCombobox = this[idRedundancyRoleCombobox];

			if (redundancyRoleCombobox != null)
			{
				if (!mrpDomainExists)
				{
					redundancyRoleCombobox.Enable = false;
					return;
				}
				// With a domain, the role can be changed only while alternative redundancy is off.
				redundancyRoleCombobox.Enable = !GetAlternativeRedundancyEnabledStatus();
			}
		}

		/// <summary>
		/// Sets the enabled status of the mrp domain combobox.
		/// </summary>
		/// <param name="idMrpDomainCombobox">ControlId of the domain ID combobox.</param>
		/// <param name="mrpDomainExists">Boolean determining if the selected mrp instance has an mrp domain assigned.</param>
		internal void SetEnabledStatusMrpDomainComboBox(string idMrpDomainCombobox, bool mrpDomainExists)
		{
			PropertyAdapterBase mrpDomainCombobox = this[idMrpDomainCombobox];

			if (mrpDomainCombobox != null)
			{
				if (!mrpDomainExists)
				{
					mrpDomainCombobox.Enable = false;
					return;
				}
				// The same rule applies as for the role: a domain is needed, and alternative
				// redundancy must be off.
				mrpDomainCombobox.Enable = !GetAlternativeRedundancyEnabledStatus();
			}
		}

		/// <summary>
		/// Sets the enabled status of the activate diagnostics checkbox.
		/// </summary>
		/// <param name="IdActivateDiagnosticsCheckBox">ControlId of the checkbox.</param>
		/// <param name="IdRedundancyRoleComboBox">ControlId of the redundancy role combobox.</param>
		/// <param name="instanceNumber">Number of the MRP instance.</param>
		/// <param name="mrpDomainExists">Boolean determining if the selected mrp instance has an mrp domain assigned.</param>
		internal void SetEnabledStatusActivateDiagnosticsCheckBox(string IdActivateDiagnosticsCheckBox, string IdRedundancyRoleComboBox,
														 int instanceNumber, bool mrpDomainExists)
		{
			if (this[IdActivateDiagnosticsCheckBox] == null)
				return;

			PnMrpRole role = PnMrpRole.NONE;
			if (this[IdRedundancyRoleComboBox] != null)
			{
				// The parse rule is the same as for the ring ports. A missing role combobox counts
				// as NONE and disables the checkbox.
				role = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), this[IdRedundancyRoleComboBox].PropertyValue.ToString());
			}

			// A user can not enable role if this instance is not redundancy manager or mrp domain is not existing
			if (role == PnMrpRole.NONE || !mrpDomainExists)
			{
				// The value is reset and refreshed before the checkbox is disabled, so it never
				// stays checked while the user cannot clear it.
				this[IdActivateDiagnosticsCheckBox].PropertyValue = false;
				// Refresh ControlData (e.g. because text fields must become invisible)
				this[IdActivateDiagnosticsCheckBox].Refresh(PropertyChangedReason.InstanceValue, false);
				this[IdActivateDiagnosticsCheckBox].Enable = false;
				return;
			}

			Boolean linkDiagnosticAvailable = false;
			// A fresh access code is taken per port read through GetNew.
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			MultipleMrpInterfaceSubmoduleHandler submoduleHandler = new MultipleMrpInterfaceSubmoduleHandler(ConfigObject);
			// A null port list is handled like an empty one: no capable port, so diagnostics are
			// switched off.
			List<IConfigBase> portsOfInstance = submoduleHandler.GetSelectedPortsOfInstance(instanceNumber);
			if (portsOfInstance != null)
			{
				foreach (IConfigBase port in portsOfInstance)
				{
					// If one of selected ports has 'PnLinkStateDiagnosisCapability' set enable to true
					if (((IConfigObject)port).AttributeAccess.GetAnyAttribute<UInt32>("PnLinkStateDiagnosisCapability", attributeAccessCode.GetNew(), 0) != 0)
					{
						linkDiagnosticAvailable = true;
						break;
					}

				}
			}
			// if there is no port which has 'PnLinkStateDiagnosisCapability' need to reset
			if (!linkDiagnosticAvailable)
			{
				this[IdActivateDiagnosticsCheckBox].PropertyValue = false;
				// Refresh ControlData (e.g. because text fields must become invisible)
				this[IdActivateDiagnosticsCheckBox].Refresh(PropertyChangedReason.InstanceValue, false);
			}
			// A capable port keeps the user's current value. Otherwise the value was forced to
			// false just above.
			this[IdActivateDiagnosticsCheckBox].Enable = linkDiagnosticAvailable;
		}

		/// <summary>
		/// Sets the enabled status of the alternative redundancy checkbox.
		/// </summary>
		/// <param name="IdAlternativeRedundancyCheckBox">ControlId of the checkbox.</param>
		/// <param name="mrpDomainExists">Boolean determining if the selected mrp instance has an mrp domain assigned.</param>
		internal void SetEnabledAlternativeRedundancyCheckBox(string IdAlternativeRedundancyCheckBox, bool mrpDomainExists)
		{
			if (this[IdAlternativeRedundancyCheckBox] == null)
				return;

			// Alternative redundancy can be toggled only when a domain exists.
			this[IdAlternativeRedundancyCheckBox].Enable = mrpDomainExists;
		}

		#region Thin PropertyAdapter callback methods

		/// <summary>
		/// Get handler for 
		/// 'm_IdAlternativeRedundancyCheckBox'.
		/// </summary>
		/// <param name="info">PropertyAdapter belonging to this call.</param>
		/// <returns>Attribute value.</returns>
		private object GetHandlerAlternativeRedundancyCheckBox(PropertyAdapterBase info)
		{
			// The checkbox reflects the helper's value for the core object rather than a cached
			// copy.
			return PnMrpHelper.GetAlternativeRedundancy(ConfigObject.CoreObject);
		}

		/// <summary>
		/// Set handler for
		/// 'm_IdAlternativeRedundancyCheckBox'.
		/// </summary>
		/// <param name="info">PropertyAdapter belonging to this call.</param>
		/// <param name="value">Attribute value.</param>
		private void SetHandlerAlternativeRedundancyCheckBox(PropertyAdapterBase info, object value)
		{
			// The role and domain controls of all instances depend on this value, so they are
			// re-evaluated right after the write.
			PnMrpHelper.SetAlternativeRedundancy(ConfigObject.CoreObject, value);
			RefreshAfterAlternativeRedundancyStatusChanged();
		}
		#endregion

		/// <summary>
		/// Sets the enabled status and refreshes the control of the alternative redundancy checkbox.
		/// </summary>
		private void SetEnabledAlternativeRedundancyCheckBox()
		{
			// Only the instance 1 domain decides whether the alternative redundancy checkbox is
			// enabled.
			IConfigBase mrpDomainOfInstance = MultipleMrpDataUtilities.GetDomainOfInstance(ConfigObject, 1);
			SetEnabledAlternativeRedundancyCheckBox(m_IdAlternativeRedundancyCheckBox, mrpDomainOfInstance != null);
			RefreshControl(m_IdAlternativeRedundancyCheckBox);
		}

		/// <summary>
		/// Gets the alternative redundancy enabled status of the device.
		/// </summary>
		/// <returns>True if alternative redundancy is activated on the device.</returns>
		private bool GetAlternativeRedundancyEnabledStatus()
		{
			// A missing attribute counts as off, which leaves the role and domain comboboxes
			// enabled when a domain exists.
			return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<Boolean>("PnAlternativeRedundancy", new AttributeAccessCode(), false);
		}


		/// <summary>
		/// Parses the instance number from a string section id.
		/// </summary>
		/// <param name="sectionId">String instance section id.</param>
		/// <returns>Instance number</returns>
		private int ParseInstanceNumberFromPage(string sectionId)
		{
			// For example, "sec_MRPInstance_2" splits into "sec", "MRPInstance" and "2", giving 2.
			// With fewer than three parts, or a non-numeric suffix, this throws.
			return Int32.Parse(sectionId.Split("_".ToCharArray(), 3)[2]);
		}


		/// <summary>
		/// Parses the instance number from a control id.
		/// </summary>
		/// <param name="sectionId">String control id.</param>
		/// <returns>Instance number</returns>
		private int ParseInstanceNumberFromControl(string sectionId)
		{
			// The number must come before the first '_', for example "2_Something" gives 2. A
			// non-numeric prefix throws FormatException.
			return Int32.Parse(sectionId.Split("_".ToCharArray(), 2)[0]);
		}

		/// <summary>
		/// Handles alternative redundancy attribute changes.
		/// </summary>
		private void OnAlternativeRedundancyChanged(object sender, ConfigObjectEventArgs e)
		{
			// This covers changes made outside the checkbox, such as by other views. The checkbox
			// value and all instance controls are brought into line.
			RefreshControl(m_IdAlternativeRedundancyCheckBox);
			RefreshAfterAlternativeRedundancyStatusChanged();
		}

	}
}
