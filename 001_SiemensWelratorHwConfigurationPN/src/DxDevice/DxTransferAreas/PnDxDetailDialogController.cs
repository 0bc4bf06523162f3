using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
  /// <summary>
  /// Controller for the DX Transfer Areas Dialog
  /// </summary>
  internal class PnDxDetailDialogController : PropertyViewControllerBase, IEnvironmentalReadOnlyStatePropagator, IDisposable
  {
    /// <summary>
    /// Constant for root node ID
    /// </summary>
    private const string m_DxRelationSectionId = "DX Relation";

    //Dialog constants

    /// <summary>
    /// Constant for control id
    /// </summary>
    private const string m_DxDialog = "DxDialog";

    /// <summary>
    /// Constant for table control id
    /// </summary>
    private const string m_DxTable = "DxTableTargetId";

    /// <summary>
    /// Constant for filter inputs control id
    /// </summary>
    private const string m_FilterInputs = "FilterInputsTargetId";

    /// <summary>
    /// Constant for filter outputs control id
    /// </summary>
    private const string m_FilterOutputs = "FilterOutputsTargetId";

    /// <summary>
    /// Constant for filter comment control id
    /// </summary>
    private const string m_FilterComment = "FilterCommentTargetId";

    //DDX Transfer Area constants

    /// <summary>
    /// Constant for DX Partner Graphics Container control id
    /// </summary>
    private const string m_DxPartnerGraphicsContainer =
      "DxPartnerGraphicsContainerTargetId";

    /// <summary>
    /// Constant for Dx Local Graphics Container control id
    /// </summary>
    private const string m_DxLocalGraphicsContainer =
      "DxLocalGraphicsContainerTargetId";

    /// <summary>
    /// Constant for "Go To Short Code Section"  control id
    /// </summary>
    private const string m_GoToMsRelationPictureContainer =
      "GoToMsRelationPictureContainerTargetId";

    /// <summary>
    /// Constant for PnDx Diagnostic Grid  control id
    /// </summary>
    private const string m_PnDxDiagnosticGrid = "PnDxDiagnosticGridTargetId";

    //Control ids
    /// <summary>
    /// Constant for PnDx Diagnostic Grid Id
    /// </summary>
    private const string m_PnDxDiagnosticGridId = "PnDxDiagnosticGrid";

    /// <summary>
    /// Constant for Diagnostic Address Label
    /// </summary>
    private const string m_DiagnosticAddressLabel = "DiagnosticAddressLabel";

    /// <summary>
    /// Constant for Filter Inputs check box
    /// </summary>
    private const string m_FilterInputsCheckBox = "FilterInputsCheckBox";

    /// <summary>
    /// Constant for Filter Outputs check box
    /// </summary>
    private const string m_FilterOutputsCheckBox = "FilterOutputsCheckBox";

    /// <summary>
    /// Constant for relation name text box
    /// </summary>
    private const string m_RelationNameTextBox = "DxRelationNameTextBox";

    /// <summary>
    /// Constant for type combo box
    /// </summary>
    private const string m_TypeComboBox = "DxTypeComboBox";

    /// <summary>
    /// Constant for device partner text box
    /// </summary>
    private const string m_DevicePartnerTextBox = "DevicePartnerTextBox";

    /// <summary>
    /// Constant for device local text box
    /// </summary>
    private const string m_DeviceLocalTextBox = "DeviceLocalTextBox";

    /// <summary>
    /// Constant for address type partner text box
    /// </summary>
    private const string m_AddressTypePartnerTextBox = "AdressTypePartnerTextBox";

    /// <summary>
    /// Constant for address type local text box
    /// </summary>
    private const string m_AddressTypeLocalTextBox = "AdressTypeLocalTextBox";

    /// <summary>
    /// Constant for start address partner text box
    /// </summary>
    private const string m_StartAddressPartnerTextBox = "AdressPartnerTextBox";

    /// <summary>
    /// Constant for start address local text box
    /// </summary>
    private const string m_StartAddressLocalTextBox = "AdressLocalTextBox";

    /// <summary>
    /// Constant for data length local text box
    /// </summary>
    private const string m_DataLengthLocalTextBox = "DataLengthLocalTextBox";

    /// <summary>
    /// Constant for consistency local text box
    /// </summary>
    private const string m_ConsistencyLocalTextBox = "ConsistencyLocalTextBox";

    /// <summary>
    /// Constant for consistency partner text box
    /// </summary>
    private const string m_ConsistencyPartnerTextBox = "ConsistencyPartnerTextBox";

    /// <summary>
    /// Constant for comment partner text box
    /// </summary>
    private const string m_CommentPartnerTextBox = "CommentPartnerTextBox";

    /// <summary>
    /// Constant for comment local text box
    /// </summary>
    private const string m_CommentLocalTextBox = "CommentLocalTextBox";

    /// <summary>
    /// Constant for diagnostic address text box
    /// </summary>
    private const string m_DiagnosticAddressTextBox = "DiagnosticAddressTextBox";

    /// <summary>
    /// Constant for Local PipOb picker
    /// </summary>
    private const string m_LocalPipObPickerUserControlObTagUITarget =
      "LocalPipObPickerUserControlObTagUITargetId";

    /// <summary>
    /// Constant for Remote PipOb picker
    /// </summary>
    private const string m_RemotePipObPickerUserControlObTagUITarget =
      "RemotePipObPickerUserControlObTagUITargetId";

    /// <summary>
    /// Constant for Local PipOb picker
    /// </summary>
    private const string m_LocalPipObPickerUserControlProcessImagePartTagUITarget =
      "LocalPipObPickerUserControlProcessImagePartTagUITargetId";

    /// <summary>
    /// Constant for Remote PipOb picker
    /// </summary>
    private const string m_RemotePipObPickerUserControlProcessImagePartTagUITarget =
      "RemotePipObPickerUserControlProcessImagePartTagUITargetId";

    /// <summary>
    /// Constant for Online service
    /// </summary>
    private const string m_OnlineServiceId = "Siemens.Automation.DomainServices.OnlineService";

    private IWorkingContext m_WorkingContext;

    private AcfPnDxIOCommunication m_AcfIOCommunication;

    private PnDxHelper m_Helper;

    private PnDxTableController m_TableController;

    private PnDxDiagnosticController m_DiagnosticController;

    private XmlNode m_Node;

    private Siemens.Automation.UI.Controls.PictureBox m_GoToMsRelationPictureBox;

    private IList m_PropertyAdapterList;

    private IOnlineService m_OnlineService;

    /// <summary>
    /// Specifies if the attribute child or CPUX/rack system support Pip OB link.
    /// </summary>
    private bool? SupportsPipObLink
    {
      get
      {
        // Only the first virtual submodule of the virtual device is consulted. Its address object
        // decides Pip OB link support for the whole dialog.
        var virtualSubmodules = PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(PnDxUtility.GetVirtualDevice(ConfigObject.LinkAccess.ParentObject.CoreObject), true);
        if (virtualSubmodules != null && virtualSubmodules.Count > 0)
        {
          IPropertyContainer pc = m_Helper.GetAddressObject(virtualSubmodules[0]);
          if(pc != null)
          {
            return AddressUtility.SupportsPipObLink(pc);
          }
        }
        // Null means undecided. PrepareXmlTemplate keeps the OB controls in that case.
        return null;
      }
    }

    /// <summary>
    /// Contructor
    /// </summary>
    /// <param name="configObject">IConfigBase object</param>
    /// <param name="workingContext">Working Context</param>
    /// <param name="acfIOCommunication">AcfPnDxIOCommunication for IO communication</param>
    public PnDxDetailDialogController(IConfigBase configObject, IWorkingContext workingContext, AcfPnDxIOCommunication acfIOCommunication)
      : base(configObject)
    {
      m_AcfIOCommunication = acfIOCommunication;
      m_WorkingContext = workingContext;
      // The event is static, so this instance is notified of address map changes raised through
      // any table controller. It also stays referenced by the event until Dispose removes the
      // handler.
      m_AddressMapItemsChanged += AddressMapGridChanged;
      m_Helper = new PnDxHelper();
      // The online service may fail to load. IsOnline then reports offline and no online-state
      // subscription is made.
      m_OnlineService = workingContext.DlcManager.Load(m_OnlineServiceId) as IOnlineService;
    }

    /// <summary>
    /// Gets the Address Mapping's AddressMap Tables Controller
    /// </summary>
    public PnDxTableController TableController
    {
      get
      {
        if (m_TableController != null)
        {
          return m_TableController;
        }

        // Built once, on first access. It receives the static change event, the property view
        // wrapper and the read-only state that applies at this moment.
        m_TableController = new PnDxTableController(ConfigObject, m_AcfIOCommunication, m_AddressMapItemsChanged, PvcWrapper)
                              {
                                IsEnvironmentalReadOnly = IsEnvironmentalReadOnly
                              };
        // Initialize runs before the controller is handed out, so the first caller already gets a
        // usable AddressMapController.
        m_TableController.Initialize();
        return m_TableController;
      }
    }

    /// <summary>
    /// Gets the Diagnostic Tables Controller
    /// </summary>
    public PnDxDiagnosticController DiagnosticController
    {
      get
      {
        if (m_DiagnosticController != null)
        {
          return m_DiagnosticController;
        }
        IConfigBase item = ConfigObject.LinkAccess.ParentObject;
        IConfigBase selectedItem = PnDxUtility.GetCurrentSelection(m_WorkingContext);

        // With no selection, or with a sync domain, IO system or subnet selected, diagnostics are
        // shown for the parent of this DDX module.
        if (selectedItem != null && !PnDxUtility.IsSyncDomain(selectedItem)
          && !PnDxUtility.IsIOSystem(selectedItem) && !DeviceItemType.IsSubnet(selectedItem))
        {
          // A selected interface submodule is used directly for the diagnostic grid.
          if (PnDxUtility.IsInterfaceSubmodule(selectedItem))
          {
            m_DiagnosticController = new PnDxDiagnosticController(selectedItem, PvcWrapper);
          }
          else
          {
            var helper = new PnDxHelper();
            // If the selection is on the same device as this module, its parent is used. Otherwise
            // the partner interface submodule that links the two is looked up.
            if (helper.AreTheItemsOnTheSameDevice(item, selectedItem))
            {
              m_DiagnosticController = new PnDxDiagnosticController(item, PvcWrapper);
            }
            else
            {
              m_DiagnosticController = new PnDxDiagnosticController(helper.FindPartnerInterfaceSubmodule(item, selectedItem), PvcWrapper);
            }
          }
        }
        else
        {
          m_DiagnosticController = new PnDxDiagnosticController(item, PvcWrapper);
        }
        return m_DiagnosticController;
      }
    }

    /// <summary>
    /// Gets the IConfig Base
    /// </summary>
    public IConfigBase BaseObject
    {
      get
      {
        return ConfigObject;
      }
    }

    /// <summary>
    /// Checks, if Partner Side Virtual Submodule is Missing (DDX Transfer)
    /// </summary>
    private bool PartnerSideIsMissing
    {
      get
      {
        // A missing section object is passed on as null.
        return PnDxUtility.CheckPartnerSideTAIsMissing(m_AcfIOCommunication.GetSectionObject()?.CoreObject);
      }
    }

    public bool IsEnvironmentalReadOnly { get; set; }

    /// <summary>
    /// Holds the tree node IDs of the generated partner pages. They are hidden on show and whenever
    /// the root is selected.
    /// </summary>
    private StringCollection m_SlotNodeNames = new StringCollection();

    private List<NamedValue> m_AddressTypes = new List<NamedValue>();

    private Control m_ControlGoToMsRelationPictureContainer = new Control();

    /// <summary>
    /// Both filters start checked, and the filter checkbox callbacks apply these values to the
    /// controls.
    /// </summary>
    private bool m_FilterInputsCheckBoxChecked = true;

    private bool m_FilterOutputsCheckBoxChecked = true;

    /// <summary>
    /// Initializes the XML template.
    /// </summary>
    /// <param name="targetNode">The target xmlNode.</param>
    protected override void PrepareXmlTemplate(XmlNode targetNode)
    {
      // The slot node list is cleared before the base template runs, because this method can run
      // more than once and OnDialogShow hides every name collected here.
      m_SlotNodeNames.Clear();
      base.PrepareXmlTemplate(targetNode);
      // When the interface submodule above the DDX module is ASOM based, the Diagnostic section
      // and its grid, label and address box are removed from the template, so no diagnostic page
      // or fields are shown.
      if (GeneralUtilities.IsAsomBased(GetInterfaceSubmoduleFromDDXModule(ConfigObject)))
      {
        XmlNode xmlDiagnostic = GetXmlSectionNode(targetNode, "Diagnostic");
        if (null != xmlDiagnostic)
        {
          xmlDiagnostic.ParentNode.RemoveChild(xmlDiagnostic);
          RemoveControl(targetNode, m_PnDxDiagnosticGridId);
          RemoveControl(targetNode, m_DiagnosticAddressLabel);
          RemoveControl(targetNode, m_DiagnosticAddressTextBox);
        }
      }

      // Only an explicit false removes the two OB control units. A null result, meaning no virtual
      // submodule or no address object was found, keeps them.
      if (SupportsPipObLink == false)
      {
        DeleteControlUnitNode(targetNode, "ObBlockControlUnit");
        DeleteControlUnitNode(targetNode, "PipObBlockControlUnit");
      }
      
      IConfigBase currentItem = null;
      XmlNode tempTargetNode = targetNode, firstSlotNode = null;
      IList dxConnections = new System.Collections.ArrayList();
      var helper = new PnDxHelper();
      String strPath = String.Empty;
      string strSlotName = String.Empty;
      bool bIsFirstVirtualSubmoduleOneToN = false;

      // currentItem starts as the communication ACF's config object. It keeps that value when no
      // filtered connection is found.
      currentItem = m_AcfIOCommunication.ConfigObject;
      var selectedItem = PnDxUtility.GetCurrentSelection(m_WorkingContext);
      // Without a current selection, the interface submodule that owns the DDX module is used as
      // the starting point for finding connections.
      if (selectedItem == null)
      {
        selectedItem = GetInterfaceSubmoduleFromDDXModule(ConfigObject);
      }
      // Connections are only gathered when a sender interface submodule is known. Otherwise the
      // list stays empty and the slot tree node is removed below.
      if (selectedItem != null && m_AcfIOCommunication.SenderInterfaceSubmodule != null)
      {
        var totalDxConnections = helper.GetDxConnections(selectedItem, m_AcfIOCommunication.SenderInterfaceSubmodule, m_AcfIOCommunication.ReceiverInterfaceSubmodule);
        dxConnections = FilterDxConnections(totalDxConnections, helper);
      }
      // Clears all path-to-object mappings first, so that only the paths registered during this
      // preparation resolve in OnSectionChanged.
      m_AcfIOCommunication.ClearSectionObject();
      var builder = new StringBuilder(strPath);
      // Descends the first-child chain until it reaches the node whose first child is a TreeNode,
      // or until no child is left.
      while (tempTargetNode.FirstChild != null)
      {
        if (tempTargetNode.FirstChild.Name == "TreeNode")
        {
          break;
        }
        tempTargetNode = tempTargetNode.FirstChild;
      }
      int firstNumberOfPartner = 0;
      if (tempTargetNode.FirstChild != null)
      {
        if (tempTargetNode.FirstChild.Name == "TreeNode")
        {
          // Keeps an untouched copy of the first TreeNode before its attributes are renamed.
          // PrepareXmlTransferAreas clones it for every further partner entry.
          firstSlotNode = tempTargetNode.FirstChild.Clone();
          AppendToInnerXml(builder, tempTargetNode);
          // With no connections, the nested TreeNode of the slot is removed, so no partner entry
          // remains under it.
          if (dxConnections.Count == 0)
          {
  
            // redirect slot, where Dx relation configured before was removed
            // get the node in base template which contains an address
            tempTargetNode.FirstChild.RemoveChild(tempTargetNode.FirstChild.SelectSingleNode("TreeNode"));
          }
          else
          {
            int i;
            // Only the first non-null connection names the slot node; the loop breaks after it.
            // The remaining connections are handled from index 1 onward further down.
            for (i = 0; i < dxConnections.Count; i++)
            {
              currentItem = (IConfigBase)dxConnections[i];
              if (currentItem != null)
              {
                using (var partnersVirtualSubmodule = PnDxUtility.GetPartnersVirtualSubmoduleDDX(currentItem.CoreObject))
                {
                  // More than one partner makes the first connection one-to-N. The count is kept
                  // so that pages and tree entries for partners 1 to N-1 can be added later.
                  if (partnersVirtualSubmodule != null && partnersVirtualSubmodule.Count > 1)
                  {
                    bIsFirstVirtualSubmoduleOneToN = true;
                    firstNumberOfPartner = partnersVirtualSubmodule.Count;
                  }
                  strSlotName = currentItem.AttributeAccess.GetAnyAttribute<String>("Name", new AttributeAccessCode(), null);
                  string strAddress = GetAddress(currentItem, helper);
                  // The path is name, underscore, formatted address, dot, partner index. For
                  // example, name "Area1" and address "256" give "Area1_256.0" for partner 0. Page
                  // names and tree node IDs built elsewhere follow the same pattern, so they pair
                  // up by string.
                  strPath = string.Format("{0}_{1}.{2}", strSlotName, strAddress, "0");
                  tempTargetNode.FirstChild.SelectSingleNode("TreeNode").Attributes["text"].Value = strSlotName;
                }

                break;
              }
            }
            // If every entry in the list is null, strPath is still empty here, and the empty
            // string is written as link page and node ID.
            tempTargetNode.FirstChild.SelectSingleNode("TreeNode").Attributes["linkPage"].Value = strPath;
            tempTargetNode.FirstChild.SelectSingleNode("TreeNode").Attributes["nodeID"].Value = strPath;
            m_SlotNodeNames.Add(strPath);
            // Registers the path so that selecting this tree node later makes the connection the
            // current section object.
            m_AcfIOCommunication.SetSectionObject(strPath, currentItem);
          }
        }
      }
      // The last child of the template is the page template. It is cloned before being renamed, so
      // that AppendNodesToTargetNode copies the unrenamed version.
      tempTargetNode = targetNode.LastChild;
      m_Node = tempTargetNode.Clone();
      // The template page is only renamed when a slot name was found. It then becomes the page for
      // partner 0 of the first connection.
      if (!string.IsNullOrEmpty(strSlotName))
      {
        tempTargetNode.Attributes["name"].Value = strPath;
        tempTargetNode.Attributes["text"].Value = strSlotName;
      }
      // appending nodes
      if (bIsFirstVirtualSubmoduleOneToN)
      {
        // Partner 0 already owns the renamed template page, so pages are added only for partners 1
        // to N-1. currentItem here is the connection picked in the loop above.
        AppendNodesToTargetNode(targetNode, currentItem, helper, firstNumberOfPartner, true);
      }
      // Index 0 is skipped because the first connection has already been handled. Connections
      // whose partner collection is null get no pages.
      for (int i = 1; i < dxConnections.Count; i++)
      {
        currentItem = (IConfigBase)dxConnections[i];
        if (currentItem != null)
        {
          using (var partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(currentItem.CoreObject))
          {
            if (partners == null)
            {
              continue;
            }
            // Every other connection gets one page per partner, indexes 0 to count-1.
            AppendNodesToTargetNode(targetNode, currentItem, helper, partners.Count, false);
          }
        }
      }
      // Adds the matching tree entries under the "DX Relation" node, using the same names as the
      // pages appended above.
      PrepareXmlTransferAreas(targetNode, dxConnections.Count, dxConnections, firstSlotNode, bIsFirstVirtualSubmoduleOneToN);
    }

    /// <summary>
    /// Gets the interface submodule from from DDX-Module
    /// </summary>
    /// <param name="ddxModule">The DDX-Module</param>
    /// <returns>The interface submodule.</returns>
    private IConfigBase GetInterfaceSubmoduleFromDDXModule(IConfigBase ddxModule)
    {
      if (ddxModule == null)
      {
        return null;
      }
      // The interface submodule is the direct parent of the DDX module's core object.
      return ddxModule.CoreObject.GetParent().GetConfigObject();
    }

    /// <summary>
    /// Delete Control unit
    /// </summary>
    /// <param name="xmlNode">XmlNode whose control unit node is to be deleted.</param>
    /// <param name="nodeName">Node name of Control unit</param>
    private void DeleteControlUnitNode(XmlNode xmlNode, string nodeName)
    {
      // The XPath starts with "//", so it searches the whole owning document and not only below
      // xmlNode. Only the first match is removed.
      XmlNode controlUnitNode = xmlNode.SelectSingleNode("//ControlUnit[@name = '" + nodeName + "']");
      if (controlUnitNode != null)
      {
        controlUnitNode.ParentNode.RemoveChild(controlUnitNode);
      }
    }

    /// <summary>
    /// Appends the nodes to target node.
    /// </summary>
    /// <param name="targetNode">The target node.</param>
    /// <param name="virtualSubmodule">The virtual submodule.</param>
    /// <param name="helper">The helper.</param>
    /// <param name="count">The count.</param>
    /// <param name="isFirstVirtualSubmoduleOneToN">The is first virtual submodule one to n.</param>
    private void AppendNodesToTargetNode(
      XmlNode targetNode, IConfigBase virtualSubmodule, PnDxHelper helper, int count, bool isFirstVirtualSubmoduleOneToN)
    {
      // Starting at 1 for the first one-to-N connection avoids a duplicate page for partner 0.
      // That page is the renamed template.
      for (int index = isFirstVirtualSubmoduleOneToN ? 1 : 0; index < count; index++)
      {
        XmlNode clonedNode = m_Node.Clone();

        String currentModuleName = virtualSubmodule.AttributeAccess.GetAnyAttribute<String>("Name", new AttributeAccessCode(), null);
        
        string strAddress = GetAddress(virtualSubmodule, helper);
        // Must equal the strPath built in PrepareXmlTransferAreas for the same connection and
        // index. Otherwise a tree entry's linkPage points at no page.
        string targetName = string.Format("{0}_{1}.{2}", currentModuleName, strAddress, index.ToString());

        clonedNode.Attributes["name"].Value = targetName;
        clonedNode.Attributes["text"].Value = currentModuleName;

        targetNode.AppendChild(clonedNode);
      }
    }

    /// <summary>
    /// Gets the line coding of object.
    /// </summary>
    /// <param name="csInnerXmlStringBuilder">The string builder.</param>
    /// <param name="dxNode">The node.</param>
    private void AppendToInnerXml(StringBuilder csInnerXmlStringBuilder, XmlNode dxNode)
    {
      // Appends the outer XML of every child except the last one. A node without children appends
      // nothing.
      int childCount = dxNode.ChildNodes.Count;
      if (childCount > 0)
      {
        childCount--;
      }
      for (int inde = 0; inde < childCount; inde++)
      {
        csInnerXmlStringBuilder.Append(dxNode.ChildNodes[inde].OuterXml);
      }
    }

    /// <summary>
    /// Filter Dx Connections
    /// </summary>
    /// <param name="dxConnections">Collection of dxConnections.</param>    
    /// <param name="helper">PnDxHelper</param>
    /// <returns>Filtered Dx Connection</returns>
    private IList FilterDxConnections(IList dxConnections, PnDxHelper helper)
    {
      IList targetCollection = new System.Collections.ArrayList();
      var senderInterfaceSubmodule = m_AcfIOCommunication.SenderInterfaceSubmodule;
      var receiverInterfaceSubmodule = m_AcfIOCommunication.ReceiverInterfaceSubmodule;
      var deviceItemSender = m_AcfIOCommunication.SenderInterfaceSubmodule;
      var deviceItemReceiver = m_AcfIOCommunication.ReceiverInterfaceSubmodule;

      // A null list or an unknown sender yields an empty list, which leads PrepareXmlTemplate to
      // drop the slot tree node.
      if (dxConnections == null || senderInterfaceSubmodule == null)
      {
        return targetCollection;
      }

      for (int i = 0; i < dxConnections.Count; i++)
      {
        IConfigBase currentItem = (IConfigBase)dxConnections[i];
        //Check whether  Transfer Area belongs to particular device(Parent)
        var deviceItem = GetCheckHeaderModul(deviceItemSender, helper);

        if (currentItem != null && deviceItem != null)
        {
          if (receiverInterfaceSubmodule != null)
          {
            if (!deviceItemReceiver.CoreObject.Id.Equals(receiverInterfaceSubmodule.CoreObject.Id))
            {
              continue;
            }
          }
          // Only connections that pass the IO type check of PnDxUtility are kept, in their
          // original order.
          if (PnDxUtility.CheckAddressIoType(currentItem))
          {
            targetCollection.Add(currentItem);
          }
        }
      }

      return targetCollection;
    }

    /// <summary>
    /// Gets the Partner Header Module (DX_IO_DEVICE1/DX_IO_DEVICE2) Info
    /// for Transfer Area object.
    /// </summary>
    /// <param name="deviceItemSender">The device item sender.</param>
    /// <param name="helper">The helper.</param>
    /// <returns>HeaderModul item into configObject </returns>
    private IConfigBase GetCheckHeaderModul(IConfigBase deviceItemSender, PnDxHelper helper)
    {
      var newDeviceItem = deviceItemSender;

      if (newDeviceItem != null)
      {
        return newDeviceItem;
      }
      if (newDeviceItem == null)
      {
        newDeviceItem = deviceItemSender.LinkAccess.ParentObject;
      }
      if (newDeviceItem == null)
      {
        return newDeviceItem;
      }
      IConfigBase parentConfigObject = newDeviceItem.LinkAccess.ParentObject;
      if (parentConfigObject != null && helper.IsDxDevice(parentConfigObject.CoreObject))
      {
        newDeviceItem = parentConfigObject;
      }

      return newDeviceItem;
    }

    /// <summary>
    /// Prepares the XML transfer areas.
    /// </summary>
    /// <param name="targetNode">The target node.</param>
    /// <param name="dxConnectionsCount">The dx connections count.</param>
    /// <param name="dxFilterConnections">The dx filter connections.</param>
    /// <param name="dxHeadNode">The dx head node.</param>
    /// <param name="isFirstVirtualSubmoduleOneToN">The is first virtual submodule one to n.</param>
    private void PrepareXmlTransferAreas(
      XmlNode targetNode, int dxConnectionsCount, IList dxFilterConnections, XmlNode dxHeadNode, bool isFirstVirtualSubmoduleOneToN)
    {
      var helper = new PnDxHelper();
      bool bIsStop = false;
      XmlNode lastNode = targetNode;
      IConfigBase currentDxConnection = null;
      ICoreObjectCollection virtualSubmoduleList = null;
      string strSlotName = string.Empty;
      string strPath = string.Empty;
      // Walks the template depth first until it finds the TreeNode that has an attribute with the
      // text "DX Relation". The new partner entries become its children.
      while (lastNode.FirstChild != null)
      {
        if (lastNode.FirstChild.Name == "TreeNode")
        {
          XmlNode dxClonedNode = lastNode.FirstChild.Clone();
          lastNode = lastNode.FirstChild;

          for (int i = dxClonedNode.Attributes.Count, index = 0; index < i; index++)
          {
            XmlAttribute xmlAttribute = dxClonedNode.Attributes[index];
            // Each attribute's inner text is compared, so the "DX Relation" marker can be in any
            // attribute of the node.
            if (xmlAttribute != null && xmlAttribute.InnerText == m_DxRelationSectionId)
            {
              // sorting the virtual submodules of first N connections according to their number of partner
              if (isFirstVirtualSubmoduleOneToN)
              {
                // get the first element from the dx connections list
                currentDxConnection = (IConfigBase)dxFilterConnections[0];
                if (currentDxConnection != null)
                {
                  virtualSubmoduleList = PnDxUtility.GetPartnersVirtualSubmoduleDDX(currentDxConnection.CoreObject);
                  if (virtualSubmoduleList != null)
                  {
                    // k starts at 1 because partner 0 of the first connection already has its tree
                    // node from PrepareXmlTemplate.
                    for (int k = 1; k < virtualSubmoduleList.Count; k++)
                    {
                      strSlotName = currentDxConnection.AttributeAccess.GetAnyAttribute<String>("Name", new AttributeAccessCode(), null);
                      string strAddress = GetAddress(currentDxConnection, helper);
                      strPath = string.Format("{0}_{1}.{2}", strSlotName, strAddress, k.ToString());
                      // A tree entry is added and recorded in m_SlotNodeNames only when the head
                      // template carries nodeID, text and linkPage. The section object on the line
                      // below is registered either way.
                      if (IsNodeProperTreeNodeTemplate(dxHeadNode))
                      {
                        m_SlotNodeNames.Add(strPath);
                        XmlNode dxFirstClonedNode = dxHeadNode.Clone(); // clone of node, so only parent node has to be removed. this leads to token replacement problems
                        // LastChild of the cloned head node is the TreeNode that carries the page
                        // link, so the new path is written there and not on the wrapper.
                        dxFirstClonedNode.LastChild.Attributes["nodeID"].Value = strPath;
                        dxFirstClonedNode.LastChild.Attributes["text"].Value = strSlotName;
                        dxFirstClonedNode.LastChild.Attributes["linkPage"].Value = strPath;
                        lastNode.AppendChild(dxFirstClonedNode);
                      }
                      m_AcfIOCommunication.SetSectionObject(strPath, currentDxConnection);
                    }
                  }
                  // The partner collection is disposed once its count has been used. A new one is
                  // fetched for each connection.
                  if (virtualSubmoduleList != null)
                  {
                    virtualSubmoduleList.Dispose();
                  }
                }
              }
              // Starts at connection 1. Connection 0 is covered by the slot node and, if it is
              // one-to-N, by the block above.
              for (int connectionCounter = 1; connectionCounter < dxConnectionsCount; connectionCounter++)
              {
                currentDxConnection = (IConfigBase)dxFilterConnections[connectionCounter];
                if (currentDxConnection != null)
                {
                  virtualSubmoduleList = PnDxUtility.GetPartnersVirtualSubmoduleDDX(currentDxConnection.CoreObject);
                  if (virtualSubmoduleList != null)
                  {
                    // For every later connection, every partner including index 0 gets a tree
                    // entry, matching the pages made by AppendNodesToTargetNode.
                    for (int i1 = 0; i1 < virtualSubmoduleList.Count; i1++)
                    {
                      strSlotName = currentDxConnection.AttributeAccess.GetAnyAttribute<String>("Name", new AttributeAccessCode(), null);
                      string strAddress = GetAddress(currentDxConnection, helper);
                      strPath = string.Format("{0}_{1}.{2}", strSlotName, strAddress, i1.ToString());
                      if (IsNodeProperTreeNodeTemplate(dxHeadNode))
                      {
                        m_SlotNodeNames.Add(strPath);
                        XmlNode dxFirstClonedNode = dxHeadNode.Clone(); // clone of node, so only parent node has to be removed. this leads to token replacement problems
                        dxFirstClonedNode.LastChild.Attributes["nodeID"].Value = strPath;
                        dxFirstClonedNode.LastChild.Attributes["text"].Value = strSlotName;
                        dxFirstClonedNode.LastChild.Attributes["linkPage"].Value = strPath;
                        lastNode.AppendChild(dxFirstClonedNode);
                      }
                      m_AcfIOCommunication.SetSectionObject(strPath, currentDxConnection);
                    }
                  }
                  if (virtualSubmoduleList != null)
                  {
                    virtualSubmoduleList.Dispose();
                  }
                }
              }
              // Stops the whole walk after the first "DX Relation" node has been filled. Both the
              // attribute loop and the outer loop test this flag.
              bIsStop = true;
            }

            if (bIsStop)
            {
              break;
            }
          }
          if (bIsStop)
          {
            break;
          }
          // When the TreeNode is not the "DX Relation" node, the walk continues with its next
          // sibling. It ends when no sibling is left.
          lastNode = lastNode.NextSibling;
        }
        else
        {
          // A non-TreeNode first child is only a container, so the walk descends into it.
          lastNode = lastNode.FirstChild;
        }
        if (lastNode == null)
        {
          break;
        }
      }
    }

    /// <summary>
    /// Findes the dialog page for transfer area ID.
    /// </summary>
    /// <returns>ID of DxDialog</returns>
    protected override XmlNode GetXmlDialogContainingNode()
    {
      XmlNode dxRelationDialog = ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetDialog(m_DxDialog);
      if (dxRelationDialog != null)
      {
        return dxRelationDialog.ParentNode;
      }
      return null;
    }

    /// <summary>
    /// Gets the controls of the object.
    /// </summary>
    /// <returns>IDictionary object</returns>
    protected override IDictionary<string, object> GetClientCallbacks()
    {
      // Every callback target is served by this controller instance.
      return new Dictionary<string, object>
      {
        { m_DxTable, this },
        { m_FilterInputs, this },
        { m_FilterOutputs, this },
        { m_FilterComment, this },
        { m_DxPartnerGraphicsContainer, this },
        { m_DxLocalGraphicsContainer, this },
        { m_GoToMsRelationPictureContainer, this },
        { m_PnDxDiagnosticGrid, this },
        { m_LocalPipObPickerUserControlObTagUITarget, this },
        { m_RemotePipObPickerUserControlObTagUITarget, this },
        { m_LocalPipObPickerUserControlProcessImagePartTagUITarget, this },
        { m_RemotePipObPickerUserControlProcessImagePartTagUITarget, this }
      };
    }

    /// <summary>
    /// Rises when dialog is shown
    /// </summary>
    protected override void OnDialogShow()
    {
      base.OnDialogShow();
      // All generated partner pages start hidden, so only the "DX Relation" root page is visible
      // when the dialog opens.
      string[] nodesToHide = new string[m_SlotNodeNames.Count];
      m_SlotNodeNames.CopyTo(nodesToHide, 0);
      PvcWrapper.SetVisiblePages(nodesToHide, false);

      if (m_OnlineService != null)
      {
        // This subscription is removed in OnDialogDestroy. Online changes refresh the view so that
        // the enabled state of the fields can follow.
        m_OnlineService.OnlineStateChanged += OnlineStatusChanged;
      }
      // Hands the current wrapper to the device interface ACF once the dialog is shown.
      SetPvcWrapper();
    }

    /// <summary>
    /// Rises when dialog is destroyed
    /// </summary>
    protected override void OnDialogDestroy()
    {
      base.OnDialogDestroy();

      if (m_OnlineService != null)
      {
        m_OnlineService.OnlineStateChanged -= OnlineStatusChanged;
      }
      // Dispose runs after the online handler is removed, which also detaches the static address
      // map event.
      Dispose();
    }

    /// <summary>
    /// Raises when online status changes
    /// </summary>
    /// <param name="sender"> Sender of the event.</param>
    /// <param name="e">OnlineStateChanged eventargs.</param>
    private void OnlineStatusChanged(object sender, OnlineStateChangedEventArgs e)
    {
      UpdatePropertyView();
    }

    /// <summary>
    ///  This is the event interface for receiving notification about changed sections. The target receives a notification
    /// every time the application has made changes to the section and each redraw of the DLL containing the associated
    /// UI page and therefore each display of a UI page that has been changed by the application.
    /// </summary>
    /// <param name="oldSection">old section value</param>
    /// <param name="newSection">new section value</param>
    protected override void OnSectionChanged(string oldSection, string newSection)
    {
      IConfigBase item = null;
      // An empty section name has no registered object, so no lookup is made.
      if (!string.IsNullOrEmpty(newSection))
      {
        item = m_AcfIOCommunication.GetSectionObject(newSection);
      }

      // Returning to the "DX Relation" root hides all partner pages again. Any other section is
      // made visible.
      if (newSection == m_DxRelationSectionId)
      {
        string[] nodesToHide = new string[m_SlotNodeNames.Count];
        m_SlotNodeNames.CopyTo(nodesToHide, 0);
        PvcWrapper.SetVisiblePages(nodesToHide, false);
      }
      else
      {
        PvcWrapper.SetVisible(true, newSection);
      }
      if (item != null)
      {
        // Only sections registered during template preparation become the current section. Every
        // getter and setter below reads its data from that section.
        m_AcfIOCommunication.SetSectionObject(newSection);
      }
    }

    /// <summary>
    /// Create the property adapters.
    /// </summary>
    /// <param name="propertyContainer">The property container.</param>
    protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
    {
      base.CreatePropertyAdapters(propertyContainer);

      // The list is rebuilt on each call. ReValidatePropertyAdapter and
      // CheckLengthAndCommentReadOnly search it by property name, so every adapter added here must
      // also go into it.
      m_PropertyAdapterList = new System.Collections.ArrayList();
      PropertyAdapterBase adapter = GetPropertyAdapter(m_RelationNameTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_TypeComboBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_DeviceLocalTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_DevicePartnerTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_AddressTypeLocalTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_AddressTypePartnerTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_StartAddressLocalTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_StartAddressPartnerTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_DataLengthLocalTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_ConsistencyLocalTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_ConsistencyPartnerTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_CommentLocalTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_CommentPartnerTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_DiagnosticAddressTextBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_FilterInputsCheckBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);

      adapter = GetPropertyAdapter(m_FilterOutputsCheckBox);
      propertyContainer.Add(adapter);
      m_PropertyAdapterList.Add(adapter);
    }

    /// <summary>
    /// Ob-Picker UserControl callback.
    /// </summary>
    /// <param name="control">The Control.</param>
    public void PipObPickerUserControlCallback(Control control)
    {
      if (control == null)
      {
        return;
      }

      // The control name must contain "Local" or "Remote" and also "ObTagUI" or
      // "ProcessImagePartTagUI". For example, a name containing "Remote" and
      // "ProcessImagePartTagUI" gives prefix "Remote" and attribute "ProcessImagePartTagUI". Other
      // names are ignored.
      string attributeName = GetAttributeName(control.Name);
      string prefix = GetControlNamePrefix(control.Name);
      if (attributeName.IsNullOrEmpty() || prefix.IsNullOrEmpty())
      {
        return;
      }

      AddPipObPickerUserControl(control, attributeName, prefix);
    }

    /// <summary>
    /// AttributeTable callback.
    /// </summary>
    /// <param name="control">The Control.</param>
    public void DxTableCallBack(Control control)
    {
      if (control != null)
      {
        // Reading TableController creates and initializes it on first use.
        TableController.AddressMapController.OnInitializeControl(control);
      }
    }

    /// <summary>
    /// PnDx diagnostic Grid Call Back
    /// </summary>
    /// <param name="control">The Control.</param>
    public void PnDxDiagnosticGridCallBack(Control control)
    {
      if (control != null)
      {
        DiagnosticController.OnInitializeControl(control);
      }
    }

    /// <summary>
    /// FilterInputs  Call Back
    /// </summary>
    /// <param name="control">The control.</param>
    public void FilterInputsCallBack(Control control)
    {
      // Sets the checkbox from the stored state. The control must be the library CheckBox, because
      // the cast throws otherwise.
      if (control == null)
      {
        return;
      }
      ((Siemens.Automation.UI.Controls.CheckBox)control).Checked = m_FilterInputsCheckBoxChecked;
    }

    /// <summary>
    /// Raises the AddressMapItemsChanged callback.
    /// </summary>
    private static event EventHandler m_AddressMapItemsChanged;
    private void AddressMapGridChanged(object sender, EventArgs e)
    {
      UpdatePropertyView();
    }

    /// <summary>
    /// Updates the property view, if a wrapper is present.
    /// </summary>
    private void UpdatePropertyView()
    {
      // PvcWrapper must implement IPropertyViewUpdate; the direct cast throws otherwise.
      if (PvcWrapper != null)
      {
        ((IPropertyViewUpdate)PvcWrapper).UpdatePropertyView();
      }
    }

    /// <summary>
    /// Filter Inputs and Outputs checkbox call back for Filtering.
    /// </summary>
    private void FilterInputsOutputs()
    {
      // Uses the field rather than the TableController property, so the filters do nothing before
      // the table controller exists and never create it.
      if (m_TableController != null)
      {
        m_TableController.FilterTransferAreas(m_FilterInputsCheckBoxChecked, m_FilterOutputsCheckBoxChecked);
      }
    }

    /// <summary>
    /// True if online.
    /// </summary>
    /// <returns>True if online.</returns>
    private bool IsOnline()
    {
      return m_OnlineService != null && m_OnlineService.IsOnline;
    }

    /// <summary>
    /// Filter Outputs checkbox call back.
    /// </summary>
    /// <param name="control">The control.</param>
    public void FilterOutputsCallBack(Control control)
    {
      // Sets the checkbox from the stored state, with the same cast as the inputs filter.
      if (control == null)
      {
        return;
      }
      ((Siemens.Automation.UI.Controls.CheckBox)control).Checked = m_FilterOutputsCheckBoxChecked;
    }

    /// <summary>
    /// DxPartnerGraphicsContainer  Call Back
    /// </summary>
    /// <param name="control">The control.</param>
    public void DxPartnerGraphicsContainerControlCallBack(Control control)
    {
      if (control == null)
      {
        return;
      }
      ICoreObject interfaceSubmodule = null;
      // The partner image comes from the CPU of the partner virtual submodule. The container keeps
      // its old image when no partner or CPU is found.
      var currentSection = m_AcfIOCommunication.GetSectionObject();
      if (currentSection != null)
      {
        var partnerModule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(currentSection.CoreObject);
        if (partnerModule != null)
        {
          interfaceSubmodule = PnDxUtility.GetCpuFromVirtualModule(partnerModule);
        }
      }

      var container = control as Siemens.Automation.UI.Controls.GraphicsContainer;
      if (container != null && interfaceSubmodule != null)
      {
        IConfigBase target = currentSection.HwcnBasicsFacade.GetConfigObject(interfaceSubmodule);
        container.Image = GetImageToTarget(target);
      }
    }

    /// <summary>
    /// DxLocalGraphicsContainerControlCallBack
    /// </summary>
    /// <param name="control">The control.</param>
    public void DxLocalGraphicsContainerControlCallBack(Control control)
    {
      if (control == null)
      {
        return;
      }

      IConfigBase target = null;
      var currentSection = m_AcfIOCommunication.GetSectionObject();
      if (currentSection != null)
      {
        // The local image comes from the CPU that owns the current section's virtual submodule.
        ICoreObject interfaceSubmodule = PnDxUtility.GetCpuFromVirtualModule(currentSection.CoreObject);
        if (interfaceSubmodule != null)
        {
          target = interfaceSubmodule.GetConfigObject();
        }
      }

      var container = control as Siemens.Automation.UI.Controls.GraphicsContainer;
      if (container != null && target != null)
      {
        container.Image = GetImageToTarget(target);
      }
    }

    /// <summary>
    /// Disposing of TableController
    /// </summary>
    private void Dispose(bool disposing)
    {
      // Only the explicit Dispose call releases anything. Each owned object is disposed and its
      // field set to null, so a repeated call is harmless.
      if (!disposing)
      {
        return;
      }
      if (m_TableController != null)
      {
        m_TableController.Dispose();
        m_TableController = null;
      }

      if (m_DiagnosticController != null)
      {
        m_DiagnosticController.Dispose();
        m_DiagnosticController = null;
      }

      if (m_GoToMsRelationPictureBox != null)
      {
        m_GoToMsRelationPictureBox.Dispose();
        m_GoToMsRelationPictureBox = null;
      }

      if (m_ControlGoToMsRelationPictureContainer != null)
      {
        m_ControlGoToMsRelationPictureContainer.Dispose();
        m_ControlGoToMsRelationPictureContainer = null;
      }

      if (m_AddressMapItemsChanged != null)
      {
        // Detaches this instance from the static event. Without this, a destroyed dialog would
        // keep receiving updates and would not be released.
        m_AddressMapItemsChanged -= AddressMapGridChanged;
      }

      // After this point GetDescription falls back to its default texts, because it checks
      // m_AcfIOCommunication for null.
      m_AcfIOCommunication = null;
    }

    /// <summary>
    /// Releases the resources.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    /// <summary><c>true</c> None of Relation Name can be modified</summary>
    private object GetHandlerRelationName(PropertyAdapterBase info)
    {
      // The name field is locked while the partner side transfer area is missing. The state is
      // refreshed every time the value is read.
      info.ReadOnly = PartnerSideIsMissing;
      var currentSection = m_AcfIOCommunication.GetSectionObject();
      if (currentSection != null)
      {
        return currentSection.AttributeAccess.GetAnyAttribute<String>("Name", new AttributeAccessCode(), string.Empty);
      }
      return string.Empty;
    }

    /// <summary><c>true</c> None of Relation Name can be modified</summary>
    private void SetHandlerRelationName(PropertyAdapterBase info, object value)
    {
      // Null or empty input is ignored, so the name cannot be cleared from this field.
      if (value == null || string.IsNullOrEmpty(value.ToString()))
      {
        return;
      }
      var currentSection = m_AcfIOCommunication.GetSectionObject();
      if (currentSection != null)
      {
        ICoreObject partnerModule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(currentSection.CoreObject);
        // The new name is written to both sides, and only when a partner exists, so the two
        // transfer areas keep the same name.
        if (partnerModule != null)
        {
          currentSection.AttributeAccess.SetAnyAttribute<string>("Name", value.ToString());
          CoreAttributeAccess.SetAttribute(partnerModule, "Name", typeof(ICoreAttributes).FullName, value.ToString());
          UpdatePropertyView();
        }
      }
    }

    /// <summary> None of Type can be modified</summary>
    private object GetHandlerType(IPropertyAdapter info)
    {
      var currentSection = m_AcfIOCommunication.GetSectionObject();
      if (currentSection != null)
      {
        return PnDxUtility.GetCommunicationType(currentSection);
      }
      return string.Empty;
    }

    /// <summary>
    /// Retrieve the content of the partner side.
    /// </summary>
    /// <returns>Partner side information</returns>
    private object GetHandlerPartner()
    {
      // Produces the IO type, a space and the start address, for example "Input 256". Without a
      // partner it gives " -1".
      StringBuilder builder = new StringBuilder();
      builder.Append(GetPartnerAddressType());
      builder.Append(" ");
      builder.Append(GetPartnerAddress());
      return builder.ToString();
    }

    /// <summary> Device Name Partner </summary>
    private object GetHandlerDeviceNamePartner(IPropertyAdapter info)
    {
      var currentSelection = m_AcfIOCommunication.GetSectionObject();
      if (currentSelection != null)
      {
        // NumberOfPartner picks which partner of a one-to-N relation is shown.
        ICoreObject partnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmodule(currentSelection.CoreObject, m_AcfIOCommunication.NumberOfPartner);
        if (partnerVirtualSubmodule != null)
        {
          ICoreObject interfaceSubmodule = PnDxUtility.GetCpuFromVirtualModule(partnerVirtualSubmodule);
          if (interfaceSubmodule != null)
          {
            ICoreAttributes attribute = interfaceSubmodule.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            return attribute.Name;
          }
        }
      }
      return string.Empty;
    }

    /// <summary> Device Name Local </summary>
    private object GetHandlerDeviceNameLocal(IPropertyAdapter info)
    {
      var currentSection = m_AcfIOCommunication.GetSectionObject();
      if (currentSection != null)
      {
        ICoreObject interfaceSubmodule = PnDxUtility.GetCpuFromVirtualModule(currentSection.CoreObject);
        if (interfaceSubmodule != null)
        {
          ICoreAttributes attribute = interfaceSubmodule.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
          return attribute.Name;
        }
      }
      return string.Empty;
    }

    /// <summary> Address Type Local </summary>
    private object GetHandlerAddressTypeLocal(IPropertyAdapter info)
    {
      var currentSection = m_AcfIOCommunication.GetSectionObject();
      if (currentSection != null)
      {
        PnDxHelper helper = new PnDxHelper();
        IPropertyContainer container = helper.GetAddressObject(currentSection);
        if (container != null)
        {
          return container.GetIoType().ToString();
        }
      }
      return string.Empty;
    }

    /// <summary> Returns the string for the specific address.</summary>    
    private string GetIoTypeString(IConfigObject addressObject)
    {
      String ioType = string.Empty;
      if (null != addressObject)
      {
        Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping.IQCurrentMnemonicString pnDxCurrentMnemonicString = new Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping.IQCurrentMnemonicString(m_WorkingContext);
        // IoType 1 gives the input mnemonic and 2 the output mnemonic. Any other value, including
        // the default 0 for a missing attribute, gives an empty string.
        switch (addressObject.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0))
        {
          case 1:
            ioType = pnDxCurrentMnemonicString.Input.ToString();
            break;
          case 2:
            ioType = pnDxCurrentMnemonicString.Output.ToString();
            break;
        }
      }
      return ioType;
    }

    /// <summary> Address Type Partner </summary>
    private object GetHandlerAddressTypePartner(IPropertyAdapter info)
    {
      return GetPartnerAddressType();
    }

    /// <summary>
    /// Get the partner it's address type.
    /// </summary>
    /// <returns>a string with the partner its address type.</returns>
    private string GetPartnerAddressType()
    {
      var currentSection = m_AcfIOCommunication.GetSectionObject();
      if (currentSection != null)
      {
        ICoreObject partnerModule = PnDxUtility.GetPartnerVirtualSubmodule(currentSection.CoreObject, m_AcfIOCommunication.NumberOfPartner);
        if (partnerModule != null)
        {
          PnDxHelper helper = new PnDxHelper();
          IPropertyContainer container = helper.GetAddressObject(partnerModule);
          if (container != null)
          {
            return container.GetIoType().ToString();
          }
        }
      }
      return string.Empty;
    }

    /// <summary> Start Address Local </summary>
    private object GetHandlerAddressLocal(PropertyAdapterBase info)
    {
      // The field is locked while the partner side is missing. It shows -1 when the section has no
      // address object.
      info.ReadOnly = PartnerSideIsMissing;
      IPropertyContainer container = GetLocalAddressObject();
      if (container != null)
      {
        return container.GetStartAddress(0);
      }
      return -1;
    }

    /// <summary> Start Address Local </summary>
    private void SetHandlerAddressLocal(PropertyAdapterBase info, object value)
    {
      IConfigBase currentSelection = m_AcfIOCommunication.GetSectionObject();
      if (currentSelection != null)
      {
        // The adapter is typed int, so the value arrives as a boxed int.
        PnDxHelper.SetStartAddress(currentSelection, (int)value);
      }
    }

    /// <summary>
    /// Checks, if the localAddress is changeable.
    /// </summary>
    /// <param name="inputValue">the value, which is wanted.</param>
    /// <param name="typeContext">the typ.</param>
    /// <param name="cultureInfo">the cultureInfo.</param>
    /// <param name="errorInfo">the errorInfo.</param>
    /// <returns>true if localAddress can be changed.</returns>
    private bool ValidateValueAddressLocal(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      // Null or empty input and a missing section fail without setting error info.
      if (inputValue == null)
      {
        return false;
      }
      var address = inputValue.ToString();
      var virtualSubmodule = m_AcfIOCommunication.GetSectionObject();

      if (virtualSubmodule == null || string.IsNullOrEmpty(address))
      {
        return false;
      }

      // The range check runs first, so IsAddressFree only converts strings that ValidateAddress
      // has accepted.
      if (!IsAddressValid(virtualSubmodule, address))
      {
        errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_InvalidAddressValue;
        errorInfo.ErrorState = ErrorState.Error;
        return false;
      }

      var addressContainer = GetLocalAddressObject();
      // The occupancy check uses the local address object's length and IO type at the proposed
      // start address.
      if (!IsAddressFree(addressContainer, virtualSubmodule, address))
      {
        errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_AddressAlreadyInUse;
        errorInfo.ErrorState = ErrorState.Error;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Checks, if the PartnerAddress is changeable.
    /// </summary>
    /// <param name="inputValue">the value, which is wanted.</param>
    /// <param name="typeContext">the typ.</param>
    /// <param name="cultureInfo">the cultureInfo.</param>
    /// <param name="errorInfo">the errorInfo.</param>
    /// <returns>true if PartnerAddress can be changed.</returns>
    private bool ValidateValueAddressPartner(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      if (inputValue == null)
      {
        return false;
      }
      var address = inputValue.ToString();

      var currentSelection = m_AcfIOCommunication.GetSectionObject();
      if (currentSelection == null || string.IsNullOrEmpty(address))
      {
        return false;
      }

      // The partner is validated against its own virtual submodule and address object, not against
      // the local section.
      IPropertyContainer partnerpropertyContainer = GetPartnerAddressObject(currentSelection.CoreObject);
      ICoreObject partnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmodule(currentSelection.CoreObject, m_AcfIOCommunication.NumberOfPartner);
      if (partnerVirtualSubmodule == null)
      {
        return false;
      }

      IConfigBase virtualSubmodule = currentSelection.HwcnBasicsFacade.GetConfigObject(partnerVirtualSubmodule);
      if (virtualSubmodule == null)
      {
        return false;
      }
      if (!IsAddressValid(virtualSubmodule, address))
      {
        errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_InvalidAddressValue;
        errorInfo.ErrorState = ErrorState.Error;
        return false;
      }
      if (!IsAddressFree(partnerpropertyContainer, virtualSubmodule, address))
      {
        errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_AddressAlreadyInUse;
        errorInfo.ErrorState = ErrorState.Error;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Checks, if the Address is valid.
    /// </summary>
    /// <param name="virtualSubmodule">the virtualSubmodule.</param>
    /// <param name="address">the address.</param>
    /// <returns>true if address is valid.</returns>
    private bool IsAddressValid(IConfigBase virtualSubmodule, string address)
    {
      return virtualSubmodule != null &&
             !string.IsNullOrEmpty(address) &&
             PnDxUtility.ValidateAddress(address, virtualSubmodule);
    }

    /// <summary>
    /// Checks, if the Address is free.
    /// </summary>
    /// <param name="addressContainer">the addressContainer.</param>
    /// <param name="virtualSubmodule">the virtualSubmodule.</param>
    /// <param name="address">the address.</param>
    /// <returns>true if address is not used yet, false otherwise.</returns>
    private bool IsAddressFree(IPropertyContainer addressContainer, IConfigBase virtualSubmodule, string address)
    {
      // Tests the area from the proposed start with the current length and IO type of
      // addressContainer.
      if (AddressUtility.IsAddressFree(virtualSubmodule.CoreObject, System.Convert.ToInt32(address), addressContainer.GetLength(0), addressContainer.GetIoType()))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    private bool SecondLevelValidationPartner(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      // Passes any input while the partner exists. Otherwise it always fails with the
      // missing-partner message.
      if (!PartnerSideIsMissing)
      {
        return true;
      }

      errorInfo.ErrorState = ErrorState.Error;
      errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_MissingPartner;

      return false;
    }

    /// <summary>
    /// Get Property Container for Local Address
    /// </summary>
    /// <returns></returns>
    private IPropertyContainer GetLocalAddressObject()
    {
      var currentSelection = m_AcfIOCommunication.GetSectionObject();

      if (currentSelection != null)
      {
        PnDxHelper helper = new PnDxHelper();
        // The section's ConfigObject is passed, so the address object belongs to the local
        // transfer area.
        return helper.GetAddressObject(currentSelection.ConfigObject);
      }

      return null;
    }
    /// <summary>
    /// Get Property COntainer for Partner Address
    /// </summary>
    /// <param name="sectionObject"></param>
    /// <returns></returns>
    private IPropertyContainer GetPartnerAddressObject(ICoreObject sectionObject)
    {
      if (sectionObject != null)
      {
        ICoreObject partnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmodule(sectionObject, m_AcfIOCommunication.NumberOfPartner);
        PnDxHelper helper = new PnDxHelper();
        if (partnerVirtualSubmodule != null)
        {
          return helper.GetAddressObject(partnerVirtualSubmodule);
        }
      }
      return null;
    }

    /// <summary> Start Address Partner </summary>
    private object GetHandlerAddressPartner(IPropertyAdapter info)
    {
      ((PropertyAdapterBase)info).ReadOnly = PartnerSideIsMissing;
      return GetPartnerAddress();
    }

    /// <summary>
    /// Gets the Address for Partner
    /// </summary>
    /// <returns>Partner Address</returns>
    private int GetPartnerAddress()
    {
      var currentSelection = m_AcfIOCommunication.GetSectionObject();
      if (currentSelection != null)
      {
        IPropertyContainer partnerPropertyContainer = GetPartnerAddressObject(currentSelection.CoreObject);
        if (partnerPropertyContainer != null)
        {
          return partnerPropertyContainer.GetStartAddress(0);
        }
      }
      // -1 signals that the partner or its address object is missing.
      return -1;
    }

    /// <summary>
    /// Start Address Partner
    /// </summary>
    /// <param name="info"></param>
    /// <param name="value"></param>
    private void SetHandlerAddressPartner(IPropertyAdapter info, object value)
    {
      var currentSelection = m_AcfIOCommunication.GetSectionObject();
      if (currentSelection != null)
      {
        ICoreObject partnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmodule(currentSelection.CoreObject, m_AcfIOCommunication.NumberOfPartner);
        // When there is no partner virtual submodule, target is null and the address is left
        // unchanged.
        IConfigBase target = currentSelection.HwcnBasicsFacade.GetConfigObject(partnerVirtualSubmodule);
        if (target != null)
        {
          PnDxHelper.SetStartAddress(target, (int)value);
        }
      }
    }

    /// <summary>
    /// Get the value of FilterInputsCheckBox.
    /// </summary>
    /// <param name="info">The propertyAdapter.</param>
    /// <returns>the value of FilterInputsCheckBox.</returns>
    private object GetHandlerFilterInputs(IPropertyAdapter info)
    {
      return m_FilterInputsCheckBoxChecked;
    }

    /// <summary>
    /// Sets the value of FilterInputsCheckBox and filter the Inputs.
    /// </summary>
    /// <param name="info">The propertyAdapter.</param>
    /// <param name="value">The value to be set.</param>
    private void SetHandlerFilterInputs(IPropertyAdapter info, object value)
    {
      // Holds the previous value. The table is filtered again only when the checkbox actually
      // flips.
      bool changed = m_FilterInputsCheckBoxChecked;
      m_FilterInputsCheckBoxChecked = (bool)value;
      if (m_FilterInputsCheckBoxChecked != changed)
      {
        FilterInputsOutputs();
      }
    }

    /// <summary>
    /// Get the value of FilterOutputsCheckBox.
    /// </summary>
    /// <param name="info">The propertyAdapter.</param>
    /// <returns>the value of FilterOutputsCheckBox.</returns>
    private object GetHandlerFilterOutputs(IPropertyAdapter info)
    {
      return m_FilterOutputsCheckBoxChecked;
    }

    /// <summary>
    /// Sets the value of FilterOutputsCheckBox and filter the Outputs.
    /// </summary>
    /// <param name="info">The propertyAdapter.</param>
    /// <param name="value">The value to be set.</param>
    private void SetHandlerFilterOutputs(IPropertyAdapter info, object value)
    {
      // Holds the previous value, as in SetHandlerFilterInputs.
      bool changed = m_FilterOutputsCheckBoxChecked;

      m_FilterOutputsCheckBoxChecked = (bool)value;
      if (m_FilterOutputsCheckBoxChecked != changed)
      {
        FilterInputsOutputs();
      }
    }

    /// <summary>
    /// Get Consistency, whether it is set for UINT or Unit/Byte..
    /// </summary>
    /// <param name="info"> Property Adapter Base</param>
    /// <returns> UINT/Unit is for 7 Else 4 for Byte/Unit for DX Module Configuration</returns>
    private object GetHandlerConsistency(IPropertyAdapter info)
    {
      var currentSelection = m_AcfIOCommunication.GetSectionObject();
      // The default 7 applies when the attribute is missing, and it shows "DX_Both".
      const int nDefault = 7;
      var nConsistency = nDefault;
      if (currentSelection != null)
      {
        // Outputs read AddressRangeCodeOutput and everything else reads AddressRangeCodeInput.
        if (!PnDxUtility.IsOutput(currentSelection))
        {
          nConsistency = currentSelection.AttributeAccess.GetAnyAttribute<int>("AddressRangeCodeInput", new AttributeAccessCode(), nDefault);
        }
        else
        {
          nConsistency = currentSelection.AttributeAccess.GetAnyAttribute<int>("AddressRangeCodeOutput", new AttributeAccessCode(), nDefault);
        }
      }
      if (nConsistency == nDefault)
      {
        return (new MultiLanguageString("DX_Both", typeof(PnDxDetailDialogController)).ToString());
      }
      // Code 2 shows "DX_Unit". Any other code yields an empty string.
      if (nConsistency == 2)
      {
        return (new MultiLanguageString("DX_Unit", typeof(PnDxDetailDialogController)).ToString());
      }
      return String.Empty;
    }

    /// <summary>
    /// Get CommentPartner.
    /// </summary>
    /// <param name="info"> Property Adapter Base</param>
    /// <returns> Partner Comment.</returns>
    private object GetHandlerCommentPartner(IPropertyAdapter info)
    {
      IConfigBase currentSelection = m_AcfIOCommunication.GetSectionObject();
      ICoreTextDataAccess attribute = null;
      if (currentSelection != null)
      {
        var partnerModule = PnDxUtility.GetPartnerVirtualSubmodule(currentSelection.CoreObject, m_AcfIOCommunication.NumberOfPartner);
        var target = currentSelection.HwcnBasicsFacade.GetConfigObject(partnerModule);
        if (target != null)
        {
          attribute = target.AttributeAccess.GetAnyAttribute<ICoreTextDataAccess>("Comment", new AttributeAccessCode(), null);
          if (attribute != null)
          {
            // Only the text in the project's default language is shown.
            var partnerComment = attribute[target.CoreObject.Context.DefaultLanguage];
            return partnerComment;
          }
        }
      }
      return string.Empty;
    }

    /// <summary>Sets the value of the <c>Local Comment</c> property adapter.</summary>
    /// <param name="info">   The property adapter whose value has been changed.</param>
    /// <param name="value">  The new value.</param>
    private void SetHandlerCommentLocal(IPropertyAdapter info, object value)
    {
      // Null or empty input leaves the stored comment unchanged.
      if (value != null && !string.IsNullOrEmpty(value.ToString()))
      {
        IConfigBase currentSelection = m_AcfIOCommunication.GetSectionObject();
        if (currentSelection != null)
        {
          ICoreTextDataAccess commentAccess = CoreAttributeAccess.CreateComment(currentSelection.CoreObject);
          // Only the default language entry is set on the new comment before it is stored.
          commentAccess[currentSelection.CoreObject.Context.DefaultLanguage] = value.ToString();
          currentSelection.ConfigObject.AttributeAccess.SetAnyAttribute<ICoreTextDataAccess>("Comment", commentAccess);
        }
      }
    }

    /// <summary> Comment Local </summary>
    private object GetHandlerCommentLocal(IPropertyAdapter info)
    {
      IConfigBase currentSelection = m_AcfIOCommunication.GetSectionObject();
      ICoreTextDataAccess attribute = null;
      if (currentSelection != null)
      {
        attribute = currentSelection.AttributeAccess.GetAnyAttribute<ICoreTextDataAccess>("Comment", new AttributeAccessCode(), null);
        if (attribute != null)
        {
          // Refreshes the read-only state of the comment and length fields, but only when a
          // comment attribute exists.
          CheckLengthAndCommentReadOnly(currentSelection.CoreObject);
          return attribute[currentSelection.CoreObject.Context.DefaultLanguage];
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// Set CommentPartner.
    /// </summary>
    /// <param name="info"> Property Adapter Base</param>
    /// <param name="value"> Set Value</param>
    private void SetHandlerCommentPartner(IPropertyAdapter info, object value)
    {
      if (value != null && !string.IsNullOrEmpty(value.ToString()))
      {
        IConfigBase currentSelection = m_AcfIOCommunication.GetSectionObject();
        if (currentSelection != null)
        {
          var partnerModule = PnDxUtility.GetPartnerVirtualSubmodule(currentSelection.CoreObject, m_AcfIOCommunication.NumberOfPartner);
          var target = currentSelection.HwcnBasicsFacade.GetConfigObject(partnerModule);
          if (target != null)
          {
            ICoreTextDataAccess commentAccess = CoreAttributeAccess.CreateComment(target.CoreObject);
            commentAccess[target.CoreObject.Context.DefaultLanguage] = value.ToString();
            target.ConfigObject.AttributeAccess.SetAnyAttribute<ICoreTextDataAccess>("Comment", commentAccess);
          }
        }
      }
    }

    /// <summary>
    /// Get Diagnostic Address
    /// </summary>
    /// <param name="info"> Property Adapter Base</param>
    /// <returns> Diagnostic Address</returns>
    private object GetHandlerDiagnosticAddress(IPropertyAdapter info)
    {
      ((PropertyAdapterBase)(object)info).ReadOnly = PartnerSideIsMissing;
      IConfigBase currentSelection = m_AcfIOCommunication.GetSectionObject();
      if (currentSelection != null)
      {
        // The diagnostic virtual submodule is looked up from the grandparent of the current
        // transfer area.
        var diagnosticVirtualSubmodule = PnDxUtility.GetDiagnosticVirtualSubmodule(currentSelection.LinkAccess.ParentObject.LinkAccess.ParentObject.CoreObject);
        return PnDxHelper.GetStartAddress(currentSelection.HwcnBasicsFacade.GetConfigObject(diagnosticVirtualSubmodule)).ToString();
      }
      return string.Empty;
    }

    /// <summary>
    /// Set Diagnostic Address
    /// </summary>
    /// <param name="info"> Property Adapter Base</param>
    /// <param name="value"> Value to be set</param>
    private void SetHandlerDiagnosticAddress(IPropertyAdapter info, object value)
    {
      if (value != null && !string.IsNullOrEmpty(value.ToString()))
      {
        IConfigBase currentSelection = m_AcfIOCommunication.GetSectionObject();
        if (currentSelection != null)
        {
          int nAddress = -1;
          // Non-numeric or negative input is ignored, but the view is refreshed anyway.
          if (int.TryParse(value.ToString(), out nAddress) && nAddress >= 0)
          {
            var diagnosticVirtualSubmodule = PnDxUtility.GetDiagnosticVirtualSubmodule(currentSelection.LinkAccess.ParentObject.LinkAccess.ParentObject.CoreObject);
            IConfigBase target = currentSelection.HwcnBasicsFacade.GetConfigObject(diagnosticVirtualSubmodule);
            PnDxHelper.SetStartAddress(target, nAddress);
            if (target != null)
            {
              PnDxHelper.SetStartAddress(target, nAddress);
            }
          }
          UpdatePropertyView();
        }
      }
    }

    /// <summary>
    /// Get the data length of address owner.
    /// </summary>
    /// <param name="info">PropertyAdapter</param>
    /// <returns>The length the data length of the address owner.</returns>
    private object GetHandlerDataLength(IPropertyAdapter info)
    {
      IConfigBase currentSelection = m_AcfIOCommunication.GetSectionObject();
      if (currentSelection != null)
      {
        // Reading the length also refreshes whether the length and comment fields are read-only.
        CheckLengthAndCommentReadOnly(currentSelection.CoreObject);

        PnDxHelper helper = new PnDxHelper();
        string strlength = helper.GetAddressLength(currentSelection.CoreObject, false).ToString();

        int nUnit = 0;
        // A non-zero result for DXUnit doubles the stored length for display. For example, a
        // stored 8 is shown as "16".
        if (helper.GetInt32Attribute(currentSelection.ConfigObject, "DXUnit", ref nUnit) != 0)
        {
          //change inner datalength to outer datalength multiplied with 2
          int length;
          try
          {
            length = Convert.ToInt32(strlength);
            length *= 2;
            return length.ToString();
          }
          catch (FormatException)
          {
            // A length that is not numeric is shown as returned by the helper.
            return strlength;
          }
        }
        return strlength;
      }
      return string.Empty;
    }

    /// <summary>
    /// Set the data length of address owner.
    /// </summary>
    /// <param name="info">PropertyAdapter</param>
    /// <param name="value">The length of the data length to be set.</param>
    private void SetHandlerDataLength(IPropertyAdapter info, object value)
    {
      IConfigBase currentSelection = m_AcfIOCommunication.GetSectionObject();
      if (currentSelection != null)
      {
        var partnerModule = PnDxUtility.GetPartnerVirtualSubmodule(currentSelection.CoreObject, m_AcfIOCommunication.NumberOfPartner);

        var target = currentSelection.HwcnBasicsFacade.GetConfigObject(partnerModule);
        if (target != null)
        {
          var helper = new PnDxHelper();
          ICoreObjectCollection partners = null;
          IConfigBase source = null;
          // The output side is always the source. The collection holds its partners plus the
          // output module itself, whichever side is currently selected.
          if (PnDxUtility.IsOutput(currentSelection))
          {
            partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(currentSelection.CoreObject);
            partners.Add(currentSelection.CoreObject);
            source = currentSelection;
          }
          else
          {
            partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(target.CoreObject);
            partners.Add(target.CoreObject);
            source = target;
          }

          // Disposes the partner collection on every exit, including the early returns.
          using (partners)
          {
            var controlInt32 = -1;
            // Takes the first number in the entered text. -1 means no number was found, and
            // nothing is changed.
            controlInt32 = TableController.AddressMappingFactory.CreateAddressMapItemUtils(source).GetFirstNumberFromString(value);
            if (controlInt32 == -1)
            {
              return;
            }
            // A length that any member cannot take is dropped without a message;
            // ValidateValueLength reports the error.
            if (!helper.IsNewLengthSupported(source, partners, controlInt32))
            {
              return;
            }

            foreach (ICoreObject item in partners)
            {
              IConfigBase partner = target.HwcnBasicsFacade.GetConfigObject(item);
              // DXUnit is reset to 0 on every member, so the getter no longer doubles the new
              // length.
              helper.SetInt32Attribute(partner, "DXUnit", 0);
              // Recreates the virtual device and links for each member with the new length before
              // the length attribute is written.
              helper.CreateVirtualDeviceAndLinks(source, partner, controlInt32);
              //set new length of DDX transfer area
              helper.SetAddressLength(partner, value);
            }
            // A new length can overlap addresses in use, so the length and both start addresses
            // are validated again.
            ReValidatePropertyAdapter(m_DataLengthLocalTextBox);
            ReValidatePropertyAdapter(m_StartAddressLocalTextBox);
            ReValidatePropertyAdapter(m_StartAddressPartnerTextBox);
          }
        }
      }
    }

    /// <summary>
    /// Validates the LengthInp.
    /// </summary>
    /// <param name="inputValue">the length-value.</param>
    /// <param name="typeContext">the type.</param>
    /// <param name="cultureInfo">the cultureInfo.</param>
    /// <param name="errorInfo">the errorInfo.</param>
    /// <returns>true if length is valid.</returns>
    private bool ValidateValueLength(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      if (inputValue == null)
      {
        return false;
      }

      var helper = new PnDxHelper();
      var value = inputValue.ToString();
      if (!string.IsNullOrEmpty(value))
      {
        IConfigBase source = null;
        ICoreObjectCollection partners = null;

        var currentSelection = m_AcfIOCommunication.GetSectionObject();

        if (currentSelection != null)
        {
          var maxAddressRange = 0;
          // The maximum comes from the output side. int.MaxValue applies when the attribute is
          // missing, which sets no upper limit.
          if (PnDxUtility.IsOutput(currentSelection.ConfigObject))
          {
            maxAddressRange = currentSelection.ConfigObject.AttributeAccess.GetAnyAttribute<int>("DynamicMaxAddressRange", new AttributeAccessCode(), int.MaxValue);
            partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(currentSelection.CoreObject);

            if (partners != null)
            {
              partners.Add(currentSelection.CoreObject);
              source = currentSelection;
            }
          }
          else
          {
            var partnerModule = PnDxUtility.GetPartnerVirtualSubmodule(currentSelection.CoreObject, m_AcfIOCommunication.NumberOfPartner);
            var target = currentSelection.HwcnBasicsFacade.GetConfigObject(partnerModule);

            if (target != null)
            {
              maxAddressRange = target.AttributeAccess.GetAnyAttribute<int>("DynamicMaxAddressRange", new AttributeAccessCode(), int.MaxValue);
              partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(target.CoreObject);

              if (partners != null)
              {
                partners.Add(target.CoreObject);
                source = target;
              }
            }
          }

          bool validLength = true;
          // Check inner and outer length for ALL partners.
          if (PnDxUtility.ValidateLength(inputValue, true, maxAddressRange))
          {
            int[] conflictingAddresses;
            var lengthInp = Convert.ToInt32(value);

            // Get all wrapper in current configure context
            var wraperInfos = AddressUtility.GetAllAddressesChecked(currentSelection.CoreObject);
            // Checks the new length against every address collected in the current configuration
            // context.
            validLength = PnDxHelper.VerifyDDXAddress(currentSelection, null, lengthInp, null, null, wraperInfos, out conflictingAddresses);
          }

          if (validLength && helper.IsNewLengthSupported(source, partners, System.Convert.ToInt32(value)))
          {
            return true;
          }
        }
      }

      // All failures after the null check share the invalid-address message. Only a null input
      // returns without error info.
      errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_InvalidAddressValue;
      errorInfo.ErrorState = ErrorState.Error;
      return false;
    }

    /// <summary>
    /// Fills the AddressTypes ComboBox.
    /// </summary>
    private void FillAddressTypesComboBox()
    {
      List<NamedValue> types = new List<NamedValue>();
      MultiLanguageString input = (MultiLanguageString)new MultiLanguageString("DX_Input", typeof(PnDxDetailDialogController)).ToString();
      NamedValue nv = new NamedValue(input, input.ToString());
      types.Add(nv);
      MultiLanguageString output = (MultiLanguageString)new MultiLanguageString("DX_Output", typeof(PnDxDetailDialogController)).ToString();
      nv = new NamedValue(output, output.ToString());
      types.Add(nv);
      m_AddressTypes = types;
    }

    /// <summary>
    /// Re-Validate PropertyAdapter after change.
    /// </summary>
    /// <param name="propertyAdapterName">The name of PropertyAdapter.</param>
    private void ReValidatePropertyAdapter(string propertyAdapterName)
    {
      // Does nothing before CreatePropertyAdapters has run. Every adapter whose name matches is
      // validated again.
      if (m_PropertyAdapterList != null)
      {
        foreach (PropertyAdapterBase adapter in m_PropertyAdapterList)
        {
          if (adapter != null)
          {
            if (adapter.PropertyName == propertyAdapterName)
            {
              adapter.ReValidate();
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the image to target configObject.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns>the Image to target.</returns>
    private Image GetImageToTarget(IConfigBase target)
    {
      if (target != null)
      {
        // HMI systems use the "Preview" image section and all others "Simplified".
        string section = Subtype.IsSystemHMI(target) ? "Preview" : "Simplified";
        Image image = null;
        if (TableController.GetIImageProvider != null)
        {
          image = TableController.GetIImageProvider.GetConfigObjectImage(target.ConfigObjectType, section) as Image;
        }
        if (image == null)
        {
          // Falls back to the built-in image when no provider exists or it returns no image.
          image = (Image)new ResourceManager("Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDetailDialogController", typeof(PNFunctions).Assembly).GetObject("dx_partner_local");
        }
        return image;
      }

      return null;
    }

    /// <summary>
    /// Hands the property view wrapper over to the device interface ACF.
    /// </summary>
    private void SetPvcWrapper()
    {
      var virtualDeviceObject = ConfigObject.LinkAccess.ParentObject;
      if (virtualDeviceObject != null)
      {
        // The ACF is found on the parent virtual device by its type name. Without it the wrapper
        // is not passed on.
        var acf = virtualDeviceObject.AcfManager.GetAcfByName(typeof(AcfPnDxModeDeviceIfBase).Name) as AcfPnDxModeDeviceIfBase;
        if (acf != null)
        {
          acf.PvcWrapper = PvcWrapper;
        }
      }
    }

    /// <summary>
    /// Check if Comment or length of DXTAIn are readOnly.
    /// </summary>
    /// <param name="virtualSubmodule">The virtual submodule.</param>
    private void CheckLengthAndCommentReadOnly(ICoreObject virtualSubmodule)
    {
      if (virtualSubmodule == null)
      {
        return;
      }
      // Check if the current transfer area is DXTAIn and out of Diag-Body equipment.
      if (m_PropertyAdapterList != null)
      {
        foreach (PropertyAdapterBase item in m_PropertyAdapterList)
        {
          if (item != null)
          {
            if (item.PropertyName == m_CommentLocalTextBox || item.PropertyName == m_CommentPartnerTextBox || item.PropertyName == m_DataLengthLocalTextBox)
            {
              // Comment and length are locked for auto-created submodules and while the partner
              // side is missing. All other adapters are left as they are.
              item.ReadOnly = PnDxUtility.IsAutoCreated(virtualSubmodule) || PartnerSideIsMissing;
            }
          }
        }
      }
    }

    /// <summary>
    /// Publicly exposed method to create Propertyadapter for the Dx Dialog.
    /// </summary>
    /// <param name="propertyContainer">The property container.</param>
    public void CreateDxPropertyAdapters(ConfigPropertyContainer propertyContainer)
    {
      CreatePropertyAdapters(propertyContainer);
    }

    /// <summary>
    /// Calculate the address for treenode
    /// </summary>
    /// <param name="virtualSubmodule">Virtual Submodule Item</param>
    /// <param name="helper">Helper Instance</param>
    /// <returns>Address of the item</returns>
    private string GetAddress(IConfigBase virtualSubmodule, PnDxHelper helper)
    {
      if (virtualSubmodule != null)
      {
        IPropertyContainer addressContainer = helper.GetAddressObject(virtualSubmodule.CoreObject);
        if (addressContainer != null)
        {
          // An empty result when no address object exists turns a path into, for example,
          // "Area1_.0".
          return TableController.AddressMappingFactory.CreateAddressMapItemUtils(virtualSubmodule).GetAddressFormattedString(addressContainer);
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// The method used to display the descriptions for the undo/redo toolbar.
    /// </summary>
    /// <param name="propertyAdapter">The property adapter control doing the command execution.</param>
    /// <param name="command">The command which was executed.</param>
    /// <param name="simpleDescription">The one-liner for the undo/redo list.</param>
    /// <param name="detailedDescription">The detailed tooltip for the undo/redo list.</param>
    /// <param name="tooltipText">The direct tooltip shown for the undo/redo button.</param>
    private void GetDescription(
      IPropertyAdapter propertyAdapter,
      ICommand command,
      out MultiLanguageString simpleDescription,
      out MultiLanguageString detailedDescription,
      out MultiLanguageString tooltipText)
    {
      IConfigBase currentSelection = null;
      if (m_AcfIOCommunication != null)
      {
        currentSelection = m_AcfIOCommunication.GetSectionObject();
      }

      // Without a command or a current section, all three texts are "default".
      if (command == null || currentSelection == null)
      {
        simpleDescription = "default";
        detailedDescription = "default";
        tooltipText = "default";
      }
      else
      {
        switch (propertyAdapter.PropertyName)
        {
          case m_RelationNameTextBox:
            {
              // The rename entry shows the new name from the command's "Value" argument. The other
              // entries show the current section name.
              simpleDescription = new MultiLanguageString(
                "Undo_Rename",
                typeof(PNFunctions),
                new MultiLanguageString("TextTransferArea", typeof(PnDxDetailDialogController)).ToString(),
                command.Arguments["Value"]);
              detailedDescription = "ReturnDetailedDescription";
              tooltipText = "ReturnTooltipText";
              break;
            }

          case m_TypeComboBox:
            {
              simpleDescription = new MultiLanguageString(
                "Undo_Modify",
                typeof(PNFunctions),
                new MultiLanguageString("TextDXRelationType", typeof(PnDxDetailDialogController)).ToString(),
                PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                currentSelection.GetName());
              detailedDescription = "ReturnDetailedDescription";
              tooltipText = "ReturnTooltipText";
              break;
            }

          case m_StartAddressPartnerTextBox:
            {
              simpleDescription = new MultiLanguageString(
                "Undo_Modify",
                typeof(PNFunctions),
                new MultiLanguageString("Address", typeof(PnDxDetailDialogController)).ToString(),
                PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                currentSelection.GetName());
              detailedDescription = "ReturnDetailedDescription";
              tooltipText = "ReturnTooltipText";
              break;
            }

          case m_StartAddressLocalTextBox:
            {
              simpleDescription = new MultiLanguageString(
                "Undo_Modify",
                typeof(PNFunctions),
                new MultiLanguageString("Address", typeof(PnDxDetailDialogController)).ToString(),
                PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                currentSelection.GetName());
              detailedDescription = "ReturnDetailedDescription";
              tooltipText = "ReturnTooltipText";
              break;
            }

          case m_DataLengthLocalTextBox:
            {
              simpleDescription = new MultiLanguageString(
                "Undo_Modify",
                typeof(PNFunctions),
                new MultiLanguageString("TextLength", typeof(PnDxDetailDialogController)).ToString(),
                PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                currentSelection.GetName());
              detailedDescription = "ReturnDetailedDescription";
              tooltipText = "ReturnTooltipText";
              break;
            }

          // Both consistency fields share one undo text, as do both comment fields.
          case m_ConsistencyLocalTextBox:
          case m_ConsistencyPartnerTextBox:
            {
              simpleDescription = new MultiLanguageString(
                "Undo_Modify",
                typeof(PNFunctions),
                new MultiLanguageString("Consistency", typeof(PnDxDetailDialogController)).ToString(),
                PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                currentSelection.GetName());
              detailedDescription = "ReturnDetailedDescription";
              tooltipText = "ReturnTooltipText";
              break;
            }

          case m_CommentPartnerTextBox:
          case m_CommentLocalTextBox:
            {
              simpleDescription = new MultiLanguageString(
                "Undo_Modify",
                typeof(PNFunctions),
                new MultiLanguageString("TextComment", typeof(PnDxDetailDialogController)).ToString(),
                PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                currentSelection.GetName());
              detailedDescription = "ReturnDetailedDescription";
              tooltipText = "ReturnTooltipText";
              break;
            }

          case m_DiagnosticAddressTextBox:
            {
              simpleDescription = new MultiLanguageString(
                "Undo_Modify",
                typeof(PNFunctions),
                new MultiLanguageString("TextDiagnosticAddress", typeof(PnDxDetailDialogController)).ToString(),
                PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                currentSelection.GetName());
              detailedDescription = "ReturnDetailedDescription";
              tooltipText = "ReturnTooltipText";
              break;
            }

          // Fields such as the filters, the device names and the address types get the "default"
          // texts.
          default:
            {
              simpleDescription = "default";
              detailedDescription = "default";
              tooltipText = "default";
              break;
            }
        }
      }
    }

    /// <summary>
    /// Adds the Pip ObPicker UserControl to the UserControl placeholder.
    /// </summary>
    /// <param name="control">Designated UserControl placeholder.</param>
    /// <param name="attributeName">Attributename of Pip object</param>
    /// <param name="prefix">Prefix of Pip object</param>
    private void AddPipObPickerUserControl(Control control, string attributeName, string prefix)
    {
      // When the placeholder is not a CustomLayoutUserControl, the picker is built but not added.
      var placeholder = control as CustomLayoutUserControl;

      Siemens.Automation.UI.Controls.UserControl pipObPicker = CreatePipObPickerUserControl();
      if (pipObPicker == null)
      {
        return;
      }

      // Composes names such as "LocalObTagUI". The substring decides whether the local or the
      // partner address object is used.
      IPropertyContainer addressContainer = GetAddressObjectsByPropertyAdapterNamePC(prefix + attributeName);
      if (addressContainer == null)
      {
        return;
      }

      IConfigBase addressee = (IConfigBase)addressContainer.GetAddresseeConfigObject(true);
      IoType ioType = addressContainer.GetIoType();

      // An input IO type selects "Input" plus the attribute name, and every other type selects
      // "Output". For example, "InputObTagUI".
      string xddPropertyName = ioType == IoType.Input ? "Input" + attributeName : "Output" + attributeName;
      IPropertyAdapter propertyAdapter = m_Helper.GetXddPropertyAdapter(xddPropertyName, addressee);

      if (propertyAdapter == null)
      {
        return;
      }

      NameObjectCollection inputObjects = SetParametersOfObPicker(m_WorkingContext, addressee, PvcWrapper, ioType);

      // The picker sees only this one adapter.
      IPropertyContainer container = new ConfigPropertyContainer();
      (container as ConfigPropertyContainer).AddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);

      // The read-only state is passed on before Initialize, so the picker starts with the right
      // edit state.
      PropagateReadOnlyState(pipObPicker);
      (pipObPicker as ICustomControlInitialize).Initialize(container as IPropertyContainer, inputObjects);

      foreach (Control userControls in pipObPicker.Controls)
      {
        userControls.Dock = DockStyle.Fill;
      }

      placeholder?.Controls.Add(pipObPicker);
    }

    /// <summary>
    /// Create a new instance of PipObPickerUserControl
    /// </summary>
    private Siemens.Automation.UI.Controls.UserControl CreatePipObPickerUserControl()
    {
      Siemens.Automation.UI.Controls.UserControl pipPickerUoserControl = null;

      // The factory service ID comes from the metadata entry. When the entry or the factory is
      // missing, null is returned and no picker is added.
      IGenericInfo genericInfo = ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetGenericData("UserControls", "PipObPickerUserControl");

      if (genericInfo != null)
      {
        string factoryServiceId = genericInfo.GetValue("FactoryServiceId");

        var factory = ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load(factoryServiceId) as IUserControlFactory;

        if (factory != null)
        {
          pipPickerUoserControl = (Siemens.Automation.UI.Controls.UserControl)(object)factory.CreateUserControl("PipObPickerUserControl");
        }
      }

      return pipPickerUoserControl;
    }

    /// <summary>
    /// Gets the core object collection of the partner side
    /// </summary>
    /// <param name="workingContext">The working context.</param>
    /// <param name="addressee">The addressee.</param>
    /// <param name="pvcWrapper">The PropertyViewControlWrapper</param>
    /// <param name="ioType">The ioType.</param>
    private NameObjectCollection SetParametersOfObPicker(IWorkingContext workingContext, IConfigBase addressee, IPropertyViewControlWrapper pvcWrapper, IoType ioType)
    {
      NameObjectCollection objectCollection = new NameObjectCollection();
      objectCollection["WorkingContext"] = workingContext;
      objectCollection["ConfigObject"] = addressee;
      objectCollection["SectionChangeNotification"] = pvcWrapper;
      objectCollection["IoType"] = ioType;
      return objectCollection;
    }

    /// <summary>
    /// In case of readOnlyState -> pull environmental state to attributeViewControl.
    /// </summary>
    private void PropagateReadOnlyState(Siemens.Automation.UI.Controls.UserControl pipObPicker)
    {
      IEnvironmentalReadOnlyStatePropagator readOnlyPropagator = pipObPicker as IEnvironmentalReadOnlyStatePropagator;
      if (readOnlyPropagator != null)
      {
        readOnlyPropagator.IsEnvironmentalReadOnly = IsEnvironmentalReadOnly;
      }
    }

    /// <summary>
    /// Gets the property container by property adapter name.
    /// </summary>
    /// <param name="adapterName">Name of the adapter.</param>
    /// <returns></returns>
    private IPropertyContainer GetAddressObjectsByPropertyAdapterNamePC(string adapterName)
    {
      var currentSelection = m_AcfIOCommunication.GetSectionObject();
      if (currentSelection != null)
      {
        // "Local" is tested before "Remote". Names built in AddPipObPickerUserControl contain only
        // one of them.
        if (adapterName.Contains("Local"))
        {
          return m_Helper.GetAddressObject(currentSelection);
        }
        else if (adapterName.Contains("Remote"))
        {
          var partnerModule = PnDxUtility.GetPartnerVirtualSubmodule(currentSelection.CoreObject, m_AcfIOCommunication.NumberOfPartner);
          return m_Helper.GetAddressObject(partnerModule);
        }
      }
      return null;
    }

    private string GetControlNamePrefix(string controlName)
    {
      // "Remote" is tested before "Local". A name holding neither gives an empty prefix, and the
      // callback then stops.
      if (controlName.Contains("Remote"))
      {
        return "Remote";
      }
      else if (controlName.Contains("Local"))
      {
        return "Local";
      }
      return string.Empty;
    }

    private string GetAttributeName(string controlName)
    {
      // A name holding neither tag gives an empty string, and the callback then stops.
      if (controlName.Contains("ObTagUI"))
      {
        return "ObTagUI";
      }
      else if (controlName.Contains("ProcessImagePartTagUI"))
      {
        return "ProcessImagePartTagUI";
      }
      return string.Empty;
    }

    /// <summary>
    /// Gets the property adapters.
    /// </summary>
    /// <param name="propertyAdapterName">Name of the property adapter.</param>
    /// <returns>The PropertyAdapter Base</returns>
    public PropertyAdapterBase GetPropertyAdapter(string propertyAdapterName)
    {
      switch (propertyAdapterName)
      {
        case m_RelationNameTextBox:
          return GetPropertyAdapterRelationName();

        case m_TypeComboBox:
          return GetPropertyAdapterType();

        case m_DeviceLocalTextBox:
          return GetPropertyAdapterDeviceLocal();

        case m_DevicePartnerTextBox:
          return GetPropertyAdapterDevicePartner();

        case m_AddressTypeLocalTextBox:
          return GetPropertyAdapterAddressTypeLocal();

        case m_AddressTypePartnerTextBox:
          return GetPropertyAdapterAddressTypePartner();

        case m_StartAddressLocalTextBox:
          return GetPropertyAdapterStartAddressLocal();

        case m_StartAddressPartnerTextBox:
          return GetPropertyAdapterStartAddessPartner();

        case m_DataLengthLocalTextBox:
          return GetPropertyAdapterDataLength();

        case m_ConsistencyLocalTextBox:
          return GetPropertyAdapterConsistencyLocal();

        case m_ConsistencyPartnerTextBox:
          return GetPropertyAdapterConsistencyPartner();

        case m_CommentLocalTextBox:
          return GetPropertyAdapterCommentLocal();

        case m_CommentPartnerTextBox:
          return GetPropertyAdapterCommentPartner();

        case m_DiagnosticAddressTextBox:
          return GetPropertyAdapterDiagnosticAddress();

        case m_FilterInputsCheckBox:
          return GetPropertyAdapterFilterInputs();

        case m_FilterOutputsCheckBox:
          return GetPropertyAdapterFilterOutputs();
      }
      // Unknown names yield null.
      return null;
    }

    /// <summary> Gets the property adapter representing the <c>Consistency Local</c> property. </summary>
    /// <returns>The property adapter representing the <c>Consistency local</c> property.</returns>
    private PropertyAdapterBase GetPropertyAdapterConsistencyLocal()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_ConsistencyLocalTextBox, typeof(string), GetHandlerConsistency, null);
      propertyAdapter.DescriptionProvider = GetDescription;
      // The enabled state is fixed when the adapter is created, from the online state at that
      // moment.
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary> Gets the property adapter representing the <c>Consistency partner</c> property </summary>
    /// <returns>The property adapter representing the <c>Consistency partner</c> property.</returns>
    private PropertyAdapterBase GetPropertyAdapterConsistencyPartner()
    {
      // Validation fails with the missing-partner message whenever the partner side is absent.
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_ConsistencyPartnerTextBox, typeof(string), GetHandlerConsistency, null);
      propertyAdapter.DescriptionProvider = GetDescription;
      propertyAdapter.Enable = !IsOnline();
      ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = SecondLevelValidationPartner;

      return propertyAdapter;
    }

    /// <summary> Property adapter for the <c>Comment Partner</c> attribute.</summary>
    /// <returns> The Property adapter for the <c>Comment Partner</c> attribute. </returns>
    private PropertyAdapterBase GetPropertyAdapterCommentPartner()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_CommentPartnerTextBox, typeof(string), GetHandlerCommentPartner, SetHandlerCommentPartner);
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary> Property adapter for the <c>Comment Local</c> attribute.</summary>
    /// <returns> The Property adapter for the <c>Comment local</c> attribute. </returns>
    private PropertyAdapterBase GetPropertyAdapterCommentLocal()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_CommentLocalTextBox, typeof(string), GetHandlerCommentLocal, SetHandlerCommentLocal);
      propertyAdapter.DescriptionProvider = GetDescription;
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary> Property adapter for <c>Data Length</c> Attribute.</summary>
    /// <returns> The Property adapter for <c> Data Length</c> Attribute. </returns>
    private PropertyAdapterBase GetPropertyAdapterDataLength()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_DataLengthLocalTextBox, typeof(string), GetHandlerDataLength, SetHandlerDataLength);
      propertyAdapter.DescriptionProvider = GetDescription;
      ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = ValidateValueLength;
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary>
    /// Property adapter for <c>Diagnostic Address</c> Attribute.
    /// </summary>
    /// <returns> The Property adapter for <c> Diagnostic Address</c> Attribute. </returns>
    private PropertyAdapterBase GetPropertyAdapterDiagnosticAddress()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_DiagnosticAddressTextBox, typeof(string), GetHandlerDiagnosticAddress, SetHandlerDiagnosticAddress);
      propertyAdapter.DescriptionProvider = GetDescription;
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary>
    /// Property adapter for Start-Address of Partner
    /// </summary>
    /// <returns> The Property adapter for Start-Address of Partner </returns>
    private PropertyAdapterBase GetPropertyAdapterStartAddessPartner()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_StartAddressPartnerTextBox, typeof(int), GetHandlerAddressPartner, SetHandlerAddressPartner);
      propertyAdapter.DescriptionProvider = GetDescription;
      ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = ValidateValueAddressPartner;
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary>
    /// Property adapter for Start-Address of local.
    /// </summary>
    /// <returns> The Property adapter for Start-Address of local. </returns>
    private PropertyAdapterBase GetPropertyAdapterStartAddressLocal()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_StartAddressLocalTextBox, typeof(int), GetHandlerAddressLocal, SetHandlerAddressLocal);
      propertyAdapter.DescriptionProvider = GetDescription;
      ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = ValidateValueAddressLocal;
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary>
    /// Property adapter for the <c>Address Type Partner</c> property.
    /// </summary>
    /// <returns>The Property adapter for the <c>Address Type Partner</c> property. </returns>
    private PropertyAdapterBase GetPropertyAdapterAddressTypePartner()
    {
      // The named values are refreshed here, before this adapter takes them. Validation fails
      // while the partner is missing.
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_AddressTypePartnerTextBox, typeof(string), GetHandlerAddressTypePartner, null);
      FillAddressTypesComboBox();
      propertyAdapter.NamedValues = m_AddressTypes;
      ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = SecondLevelValidationPartner;

      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary>
    /// Property adapter for the <c>Address Type Local</c> property.
    /// </summary>
    /// <returns>The Property adapter for the <c>Address Type Local</c> property. </returns>
    private PropertyAdapterBase GetPropertyAdapterAddressTypeLocal()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_AddressTypeLocalTextBox, typeof(string), GetHandlerAddressTypeLocal, null);
      propertyAdapter.NamedValues = m_AddressTypes;
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary> Property adapter for <c>Device Partner</c> attribute.</summary>
    /// <returns>  The Property adapter for <c>Deivce Partner</c> attribute.</returns>
    private PropertyAdapterBase GetPropertyAdapterDevicePartner()
    {
      // Validation fails with the missing-partner message whenever the partner side is absent.
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_DevicePartnerTextBox, typeof(string), GetHandlerDeviceNamePartner, null);
      ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = SecondLevelValidationPartner;
      propertyAdapter.Enable = !IsOnline();

      return propertyAdapter;
    }

    /// <summary>
    /// Property adapter for <c>Device Name Local</c> attribute.
    /// </summary>
    /// <returns>Property adapter for <c>Device Name Local</c> attribute. </returns>
    private PropertyAdapterBase GetPropertyAdapterDeviceLocal()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_DeviceLocalTextBox, typeof(string), GetHandlerDeviceNameLocal, null);
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary>
    /// Property adapter for the <c>Type</c> property.
    /// </summary>
    /// <returns>The Property adapter for the <c>Type</c> property. </returns>
    private PropertyAdapterBase GetPropertyAdapterType()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_TypeComboBox, typeof(string), GetHandlerType, null);
      propertyAdapter.NamedValues = GetTypeList();
      propertyAdapter.DescriptionProvider = GetDescription;
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    private static List<NamedValue> GetTypeList()
    {
      // The relation type codes are only passed in for their display strings. Each entry's value
      // is its position, "0" to "2", not the code.
      List<string> strStates = new List<string> { PnDxAddressMapColumnSetup.GetRelationTypeString(2), PnDxAddressMapColumnSetup.GetRelationTypeString(32), PnDxAddressMapColumnSetup.GetRelationTypeString(12) };

      // State
      List<NamedValue> relationTypes = new List<NamedValue>();
      for (int i = 0; i < strStates.Count; ++i)
      {
        relationTypes.Add(new NamedValue((MultiLanguageString)strStates[i], i.ToString()));
      }
      return relationTypes;
    }

    /// <summary> Gets a property adapter for the <c>Relation Name</c> property.</summary>
    /// <returns>A property adapter for the <c>Relation Name</c> property.</returns>
    private PropertyAdapterBase GetPropertyAdapterRelationName()
    {
      // Name validation comes from the table controller's validator. Reading TableController here
      // creates it if needed.
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_RelationNameTextBox, typeof(string), GetHandlerRelationName, SetHandlerRelationName);
      propertyAdapter.DescriptionProvider = GetDescription;
      ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = TableController.AddressMappingValidator.ValidateRelationName;
      propertyAdapter.Enable = !IsOnline();
      return propertyAdapter;
    }

    /// <summary>
    /// Property adapter for Inputs checkbox
    /// </summary>
    /// <returns>The Property adapter for Inputs checkbox</returns>
    private PropertyAdapterBase GetPropertyAdapterFilterInputs()
    {
      // The filter adapters never set Enable, so the online state does not affect them.
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_FilterInputsCheckBox, typeof(bool), GetHandlerFilterInputs, SetHandlerFilterInputs);
      propertyAdapter.DescriptionProvider = GetDescription;
      return propertyAdapter;
    }

    /// <summary>
    /// Property adapter for Outputs checkbox
    /// </summary>
    /// <returns>The Property adapter for Outputs checkbox</returns>
    private PropertyAdapterBase GetPropertyAdapterFilterOutputs()
    {
      PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(m_FilterOutputsCheckBox, typeof(bool), GetHandlerFilterOutputs, SetHandlerFilterOutputs);
      propertyAdapter.DescriptionProvider = GetDescription;
      return propertyAdapter;
    }

    /// <summary>
    /// Evaluates if node is a valid tree node template.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns>True if valid tree node template.</returns>
    private bool IsNodeProperTreeNodeTemplate(XmlNode node)
    {
      if (node != null)
      {
        // The caller writes nodeID, text and linkPage on LastChild, so all three must already
        // exist.
        if (node.LastChild?.Attributes != null && node.LastChild.Attributes["nodeID"] != null && node.LastChild.Attributes["text"] != null)
        {
          return node.LastChild.Attributes["linkPage"] != null;
        }
      }
      return false;
    }
  }
}
