/*
 * Shows and edits the partner ports of an IO port in the port interconnection part of its property
 * view. Depending on the port's PnIsMultipleConnectionEnabled attribute, it uses either the base
 * class's single partner drop-down or a grid with one row per linked partner port plus an
 * add-partner row. For multiply connectable ports, a boolean check box adapter toggles that
 * attribute. Its setter also adjusts leading-port flags and raises
 * ShowAlternativePartnersChangedEvent, which clears the selected partner and rebuilds the property
 * view. The dialog XML is pruned so that only the matching partner section appears. Selecting a
 * grid row sets SelectedPartnerPort, and a routed application delete resets the selected row
 * through a nested command target; handlers registered at construction or page creation are undone
 * in OnDialogDestroy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic;

using Siemens.Automation.FrameApplication.Workbench.ViewConfigurationKit;
using Siemens.Automation.ObjectFrame.Grid;

using PNFunctions = Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Topology;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNIO
{
    public class PnIOPortInterconnectionPVC : PnBasicPortInterconnectionPVC
    {
        /// <summary>
        /// Command ID registered with the command router and matched in the nested target's
        /// GetDescription; IsResponsible compares against its own copy of the same literal, so both
        /// must change together.
        /// </summary>
        private const string m_DeleteCommand = @"Application.Delete";
        /// <summary>
        /// Colon-joined key passed as the last argument of the trailing add-partner grid row, where
        /// rows for linked ports instead pass the port's Name attribute, a colon and the name
        /// heading.
        /// </summary>
        private const string s_Heading_AnyPort
            = "Siemens.Welrator.Hwcn.PNFunctions" + ":" + "Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions" + ":"
              + "Heading_AnyPort" + ":" + "Name";

        /// <summary>
        /// Control ID of the alternative-partners check box, built from CoreId in the constructor.
        /// It serves as the adapter's property name, as the key into this class's indexer, and as
        /// the controlId searched for in the dialog XML. Example: CoreId "P1" gives
        /// "P1ShowAlternativePartnersCheckBox".
        /// </summary>
        private string m_IdShowAlternativePartnersCheckBox;
        /// <summary>
        /// Loaded lazily in RegisterCommandTarget and cleared by UnregisterCommandTarget, so each
        /// registration after an unregistration loads the router again.
        /// </summary>
        private ICommandRouter m_CommandRouter;

        /// <summary>
        /// Claims the delete command for the grid; created in RegisterCommandTarget with
        /// IsActiveControl as its activity test.
        /// </summary>
        private PnPortGridCommandTarget m_CommandTarget;
        /// <summary>
        /// Exists only in multiple-connection mode after CreateGrid; IsActiveControl, the delete
        /// handler and InitializeGridData test it for null before use.
        /// </summary>
        private IGrid m_Grid;
        /// <summary>
        /// Row source bound to the grid body; created once in the constructor and refilled on every
        /// InitializeGridData call.
        /// </summary>
        private PnPortViewData m_ViewData;
        /// <summary>
        /// Container handed to AddPartnerPortControl; kept so Dispose can dispose it.
        /// </summary>
        private Control m_PartnerPortContainer;
        /// <summary>
        /// Backing field used by SelectedPartnerPort; the getter returns it only while it is still
        /// linked.
        /// </summary>
        private IConfigBase m_SelectedPartnerPort;

        protected override IConfigBase SelectedPartnerPort 
        { 
            get 
            {
                // In multiple-connection mode the stored partner is returned only while some port
                // linked through PortToPorts has the same core object Id. A partner that is no
                // longer linked, for example after an undo, yields null without clearing the
                // field. In single mode the base selection applies.
                IConfigBase returnValue;
                if (ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled"))
                {
                    int portToTiaPortMapping = (int)DeviceItemData.PortToPorts;
                    var tiaPorts = ConfigObject.LinkAccess.GetLinkedObjects(portToTiaPortMapping);
                    if (null != m_SelectedPartnerPort)
                    {
                        foreach (IConfigBase tiaPort in tiaPorts)
                        {
                            if (tiaPort.CoreObject.Id == m_SelectedPartnerPort.CoreObject.Id)
                            {
                                return m_SelectedPartnerPort;
                            }
                        }
                        
                    }

                    return null;
                }
                
                else
                    return base.SelectedPartnerPort;
            }
            set
            {
                // Same-reference assignments are ignored; otherwise the base change registration
                // moves from the old partner to the new one in the order unregister, store,
                // register, so no partner keeps a stale registration.
                if (m_SelectedPartnerPort != value)
                {
                    UnregisterChangesForPartnerPort();
                    m_SelectedPartnerPort = value;
                    RegisterChangesForPartnerPort();
                }
            }
        }

        /// <summary>
        /// Raised at the end of SetHandlerShowAlternativePartnersCheckBox; the constructor
        /// subscribes the reload handler only for multiply connectable ports, so for other ports
        /// raising it does nothing.
        /// </summary>
        public event EventHandler ShowAlternativePartnersChangedEvent;

        #region construction/destruction

        public PnIOPortInterconnectionPVC(IServiceProvider viewContext,
                IConfigBase configObject,
                string coreId,
                IList<String> treeAnchors)
            :
                base(viewContext, configObject, coreId, treeAnchors)
        {
            // This check runs after the base constructor, which has already been given the same
            // object.
            if (configObject == null)
            {
                throw new System.ArgumentNullException("configObject");
            }


            m_IdShowAlternativePartnersCheckBox = string.Format("{0}ShowAlternativePartnersCheckBox", CoreId);

            // Only multiply connectable ports show the check box, so only they need a reload when
            // it changes.
            if (configObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectable"))
            {
                
                ShowAlternativePartnersChangedEvent += ShowAlternativePartnersChangedEventHandler;
            }

            m_ViewData = new PnPortViewData();

            // Registered for every port, multiply connectable or not, and removed in
            // OnDialogDestroy; the handler acts only on changes replayed during undo.
            configObject.Events.RegisterAttributeChanged("PnIsMultipleConnectionEnabled", OnAlternativPartnerCheckBoxChanged);
        }
        /// <summary>
        /// Adapters are built only for page IDs containing one of the two section names, so a null
        /// or empty ID builds none. Example: "xsec_ToolChangerHeader" returns true, "sec_General"
        /// returns false.
        /// </summary>
        protected override bool CreatePropertyAdaptersOrNot(string selectedNodeId)
        {
            if (string.IsNullOrEmpty(selectedNodeId))
                return false;
            return selectedNodeId.Contains("sec_PortInterconnectionHeader") ||
                   selectedNodeId.Contains("sec_ToolChangerHeader");
        }
        public override bool InitPartnerPortSelFromLocalCableGet
        {
            get { return false; }
        }

        /// <summary>
        /// Passed as a delegate to the command target, so delete is claimed only while the grid
        /// exists and one of its child controls is active; the cast assumes the concrete Grid built
        /// in CreateGrid.
        /// </summary>
        public bool IsActiveControl()
        {
            if (null != m_Grid && ((Grid)m_Grid).ActiveControl != null)
            {
                return true;
            }

            return false;
        }

        protected override String PortInterconnectionSection
        {
            get { return "sec_PortInterconnectionHeader"; }
        }

        /// <summary>
        /// Prunes the base dialog XML. The check box unit is removed when the port is not multiply
        /// connectable. Exactly one partner section is removed: the drop-down section when multiple
        /// connection is enabled, the alternative section otherwise. Nodes that are not found are
        /// skipped.
        /// </summary>
        protected override XmlNode ConstructXmlDialogContainingNode(String pageName)
        {
            XmlNode propertyDialogNode = base.ConstructXmlDialogContainingNode(pageName);

            if (!ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectable"))
            {
                // remove ShowAlternativePartnersCheckBox
                XmlNode showAlternativePartnersCheckBoxNode = propertyDialogNode.SelectSingleNode(
                    String.Format(@"descendant::Section//ControlUnit//Control[@controlId='{0}']",
                    m_IdShowAlternativePartnersCheckBox));
                if (null != showAlternativePartnersCheckBoxNode)
                {
                    // The check box's parent element is removed from its own parent, so the whole
                    // surrounding control unit disappears, not just the control.
                    showAlternativePartnersCheckBoxNode.ParentNode.ParentNode.RemoveChild(showAlternativePartnersCheckBoxNode.ParentNode);
                }
            }

            if (ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled"))
            {
                // remove DropDownCtrl_PartnerPort
                XmlNode partnerPortNode = propertyDialogNode.SelectSingleNode(
                    String.Format(@"descendant::Section[@name='{0}']", CoreId + "sec_PartnerPort"));
                if (null != partnerPortNode)
                {
                    partnerPortNode.ParentNode.RemoveChild(partnerPortNode);
                }
            }
            else

            {
                // remove Alternativ Partner Port
                XmlNode alternativ_partner_port_node = propertyDialogNode.SelectSingleNode(
                    String.Format(@"descendant::Section[@name='{0}']", CoreId + "sec_AlternativPartnerPort"));
                if (null != alternativ_partner_port_node)
                {
                    alternativ_partner_port_node.ParentNode.RemoveChild(alternativ_partner_port_node);
                }
                
            }

            return propertyDialogNode;
        }

        /// <summary>
        /// A null container is ignored. Otherwise the container is kept, and in multiple-connection
        /// mode a new grid is built, filled and added once instead of the base drop-down.
        /// </summary>
        protected override void AddPartnerPortControl(Control userCtrl)
        {
            if (null == userCtrl)
            {
                return;
            }

            m_PartnerPortContainer = userCtrl;

            if (ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled"))
            {
                CreateGrid();

                // Must follow CreateGrid, because InitializeGridData does nothing while m_Grid is
                // null.
                InitializePartnerPortSelection(true);

                Control baseControl = m_Grid as Control;
                baseControl.AccessibleName = "PartnerPort_Grid";

                // Guards against adding the same grid control twice when the view is set up again.
                if (!userCtrl.Controls.Contains(baseControl))
                {
                    userCtrl.Controls.Add(baseControl);
                }
            }
            else
            {
                base.AddPartnerPortControl(userCtrl);
            }
        }
        /// <summary>
        /// Base adapters are created first. For the interconnection or tool-changer pages, the
        /// delete command target is registered again and the check box adapter is added.
        /// </summary>
        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer,
                                                          String nodeId, String pageId)
        {
            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);

            if (CreatePropertyAdaptersOrNot(pageId))
            {
                RegisterCommandTarget();

                CreatePropertyAdaptersIOPortInterconnection(propertyContainer);
            }

        }

        /// <summary>
        /// Undoes the event, attribute-changed and command registrations and removes the grid
        /// before the base cleanup runs.
        /// </summary>
        protected override void OnDialogDestroy()
        {
            if (ShowAlternativePartnersChangedEvent != null)
            {
                ShowAlternativePartnersChangedEvent -= ShowAlternativePartnersChangedEventHandler;
            }

            
            if (null != ConfigObject)
            {
                ConfigObject.Events.UnregisterAttributeChanged("PnIsMultipleConnectionEnabled", OnAlternativPartnerCheckBoxChanged);
            }
            

            RemoveGrid();

            UnregisterCommandTarget();

            base.OnDialogDestroy();
        }
        #endregion


        /// <summary>
        /// Base calls always take the overload that also refills the grid.
        /// </summary>
        protected override void InitializePartnerPortSelection()
        {
            InitializePartnerPortSelection(true);
        }

        #region grid

        /// <summary>
        /// Only undo in multiple-connection mode is handled here. The interconnection image is
        /// updated, and if a grid exists the whole property view is rebuilt so the rows match the
        /// restored links. Every other case goes to the base class.
        /// </summary>
        protected override void ProcessPortLinkChangeAction(bool isActionDuringUndo)
        {
            if (isActionDuringUndo)
            {
                if (ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled"))
                {
                    UpdateInterconnectionImage();
                    if (null != m_Grid)
                    {
                        ((IPropertyViewUpdate)PvcWrapper).UpdatePropertyView();
                    }
                }
                else
                {
                    base.ProcessPortLinkChangeAction(isActionDuringUndo);
                }
            }
            else
            {
                base.ProcessPortLinkChangeAction(isActionDuringUndo);
            }
        }

        /// <summary>
        /// Reacts only to flag changes replayed during undo. Direct edits through the check box
        /// reload the view through ShowAlternativePartnersChangedEvent instead.
        /// </summary>
        private void OnAlternativPartnerCheckBoxChanged(object sender, ConfigObjectEventArgs args)
        {
            if (args.CreatedDuringUndo)
            {
                if (PvcWrapper != null)
                {
                    ((IPropertyViewUpdate)PvcWrapper).UpdatePropertyView();
                }
            }
        }

        /// <summary>
        /// Base disposal runs first. Managed members are released only when disposing is true,
        /// after which every field and the event are set to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }

            if (null != m_Grid)
            {
                m_Grid.Dispose();
            }

            if (null != m_ViewData)
            {
                m_ViewData.Dispose();
            }

            if (null != m_PartnerPortContainer)
            {
                m_PartnerPortContainer.Dispose();
            }

            ShowAlternativePartnersChangedEvent = null;
            m_CommandRouter = null;
            m_CommandTarget = null;
            m_Grid = null;
            m_IdShowAlternativePartnersCheckBox = null;
            m_PartnerPortContainer = null;
            m_SelectedPartnerPort = null;
            m_ViewData = null;
        }

        #endregion

        #region PropertyAdapter

        /// <summary>
        /// Builds the check box adapter only for multiply connectable ports whose container is also
        /// an IPropertyContainer. It reads and writes PnIsMultipleConnectionEnabled through the
        /// handlers below. The adapter is disabled when programmable peer is enabled, or when
        /// exactly one port is connected and the selected partner's interface is a controller
        /// interface submodule. InitializePartnerPortSelection repeats these rules later.
        /// </summary>
        internal void CreatePropertyAdaptersIOPortInterconnection(IConfigPropertyContainer propertyContainer)
        {
            if (ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectable"))
            {
                if (!(propertyContainer is IPropertyContainer))
                {
                    return;
                }

                var propertyAdapter =
                    new EnableSharedThinPropertyAdapter(this, ConfigObject.CoreObject);
                
                propertyAdapter.PropertyName = m_IdShowAlternativePartnersCheckBox;
                propertyAdapter.PropertyType = typeof(bool);
                propertyAdapter.TypeConverter = TypeDescriptor.GetConverter(propertyAdapter.PropertyType);

                propertyAdapter.GetHandler = GetHandlerShowAlternativePartnersCheckBox;
                propertyAdapter.SetHandler = SetHandlerShowAlternativePartnersCheckBox;

                propertyAdapter.DescriptionProvider = PnIOPortInterconnectionDescriptionProvider;

                if (IsProgrammablePeerEnabled)
                {
                    propertyAdapter.Enable = false;
                }
                if (ToolChangerUtility.NumberOfConnectedPorts(ConfigObject) == 1 && null != SelectedPartnerPort && Utility.IsProfinetControllerInterfaceSubmodule(NavigationUtilities.GetInterfaceOfPort(SelectedPartnerPort)))
                {
                    propertyAdapter.Enable = false;
                }

                // Stored under its ID so that InitializePartnerPortSelection can change Enable
                // later, and also offered to the container.
                this[m_IdShowAlternativePartnersCheckBox] = propertyAdapter;
                propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
            }
        }

        #endregion

        #region gridcontrol
        /// <summary>
        /// Runs when the routed delete command executes. The first selected row of body 0 gets the
        /// add-new-partner value on its adapter. The selection is then cleared, the grid is
        /// refilled and the controls are refreshed. Nothing happens without a grid, a selection or
        /// an adapter.
        /// </summary>
        void OnGridDeleteRequested(object sender, ConfigObjectEventArgs args)
        {
            if (null == m_Grid)
                return;

            Selection selectedGridAreas = ((IGridStructure)m_Grid).Bodies[0].SelectionManager.Selection;
            if(null != selectedGridAreas && selectedGridAreas.Count > 0)
            {
                PnPortGridItem myActiveRow = GetSelectedRowFromSelection(selectedGridAreas);
                if(null != myActiveRow)
                {
                    if(null != myActiveRow.Adapter)
                    {
                        myActiveRow.Adapter.PropertyValue = TopologyObjectPickerPropertyAdapter.AddNewPartner;
                        SelectedPartnerPort = null;
                        InitializePartnerPortSelection(true);
                        UpdatePartnerPortControls(true);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the selected row to a partner. The add-partner row clears the selection. Any other
        /// row selects the linked port whose core object Id equals the row adapter's value; if none
        /// matches, SelectedPartnerPort keeps its previous value. Controls are refreshed for every
        /// non-empty selection.
        /// </summary>
        void OnGridStartSelectionEventHandler(object sender, SelectEventArgs args)
        {
            Selection selectedGridAreas = args.SelectedAreas;
            if ((null != selectedGridAreas)
                && (selectedGridAreas.Count > 0))
            {
                PnPortGridItem myActiveRow = GetSelectedRowFromSelection(selectedGridAreas);

                if (null != myActiveRow)
                {
                    if (myActiveRow.Name == PNFunctions.Heading_AddPartnerRow)
                    {
                        SelectedPartnerPort = null;
                    }
                    else
                    {
                        int portToTiaPortMapping = (int)DeviceItemData.PortToPorts;
                        var tiaPorts = ConfigObject.LinkAccess.GetLinkedObjects(portToTiaPortMapping);
                        var coreobject = myActiveRow.Adapter.PropertyValue as Automation.ObjectFrame.ICoreObject;

                        foreach (IConfigBase tiaPort in tiaPorts)
                        {
                            if (tiaPort.CoreObject.Id == coreobject.Id)
                            {
                                SelectedPartnerPort = tiaPort;
                                break;
                            }
                        }
                    }
                }
                UpdatePartnerPortControls(true);
            }
        }

        /// <summary>
        /// Takes the first row identifier of the first selection area. Callers check that the
        /// selection holds at least one area first.
        /// </summary>
        private static PnPortGridItem GetSelectedRowFromSelection(Selection gridSelection)
        {

            return (PnPortGridItem)((object[])((AreaDescription)gridSelection.SelectionAreaList[0]).RowIdentifiers)[0];
        }

        /// <summary>
        /// Reload triggered by the check box setter.
        /// </summary>
        private void ShowAlternativePartnersChangedEventHandler(object sender, EventArgs e)
        {
            ReloadPVC();
        }

        /// <summary>
        /// Clearing the partner first also drops its change registration through the setter, before
        /// the whole property view is rebuilt.
        /// </summary>
        private void ReloadPVC()
        {
            SelectedPartnerPort = null;
            ((IPropertyViewUpdate)PvcWrapper).UpdatePropertyView();
        }

        /// <summary>
        /// In multiple mode the grid is refilled only when initGrid is true. In single mode the
        /// drop-down text shows the programmable-peer heading or the partner's port name. For
        /// multiply connectable ports the check box's Enable state is then recomputed.
        /// </summary>
        private void InitializePartnerPortSelection(bool initGrid)
        {
            if (ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled"))
            {
                if (initGrid)
                {
                    InitializeGridData();
                }
            }
            else // not multiple connection
            {
                if (null != DropDownDlg)
                {
                    DropDownDlg.Text = IsProgrammablePeerEnabled ? PNFunctions.Heading_PnIoProgrammablePeer : PortUtility.GetPortName(SelectedPartnerPort);
                }
            }

            // set enable-behaviour of "ShowAlternativePartnersCheckbox"
            if (!ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectable"))
            {
                return;
            }

            // The check box stays enabled unless a rule below applies. Example: two linked ports
            // give false; one linked port whose own PnIsMultipleConnectionEnabled is true also
            // gives false; one linked port without it gives true unless the tool-changer or
            // programmable-peer rules apply.
            bool enable = true;

            int portToTIAPortMapping = (int)DeviceItemData.PortToPorts;
            IConfigObjectCollection linkedObjs = ConfigObject.LinkAccess.GetLinkedObjects(portToTIAPortMapping);
            if (linkedObjs.Count > 1)
            {
                enable = false;
            }
            else if (linkedObjs.Count == 1 &&
                     linkedObjs[0].AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled"))
            {
                enable = false;
            }
            if(ToolChangerUtility.NumberOfConnectedPorts(ConfigObject) == 1 && null != SelectedPartnerPort && Utility.IsProfinetControllerInterfaceSubmodule(NavigationUtilities.GetInterfaceOfPort(SelectedPartnerPort)))
            {
                enable = false;
            }
            if (IsProgrammablePeerEnabled)
            {
                enable = false;
            }
            // Set enable behaviour
            if (null != this[m_IdShowAlternativePartnersCheckBox])
            {
                this[m_IdShowAlternativePartnersCheckBox].Enable = enable;
            }

        }

        /// <summary>
        /// Builds a fresh grid with row headers and multiple-cell selection. It has a read-only
        /// Active column drawn with a check box painter and no editor, and a Name column 270 pixels
        /// wide, sorted ascending. Tooltips come from the column header request and from
        /// ToolTipInfo, whose links open help.
        /// </summary>
        private void CreateGrid()
        {
            RemoveGrid();    
            m_Grid = new Grid();
            var toolTipInfo = new ToolTipInfo();
            toolTipInfo.AutoConnect(m_Grid as Control);
            toolTipInfo.LinkClicked += ToolTip_LinkClicked;

            m_Grid.Create(null);
            ((IGrid)((IGridStructure)m_Grid).ColumnHeader).ToolTipManager.ToolTipInfoRequest += ToolTip_ToolTipInfoRequest;
            ((IGridStructure)m_Grid).Bodies[0].GridData = m_ViewData;
            ((IGridStructure)m_Grid).RowHeader.RowHeaderVisible = true;

            var bittymaskColumn = m_Grid.AddColumn(PNFunctions.Heading_Active, null);
            var hexaString = m_Grid.AddColumn(PNFunctions.Heading_Name, bittymaskColumn);

            hexaString.Width = 270;
            hexaString.SortOrder = ColumnSortOrder.Ascending;

            var hexaStringCellPainter = new StringCellPainter();
            hexaString.Painter = hexaStringCellPainter;

            bittymaskColumn.Editor = null;

            var checkBoxCellPainter = new PnPortCheckBoxCellPainter();
            checkBoxCellPainter.Editable = Editable.Transfer;
            bittymaskColumn.Painter = checkBoxCellPainter;

            ((IGridStructure)m_Grid).Bodies[0].Columns[PNFunctions.Heading_Active].ReadOnly = true;

            ((IGridStructure)m_Grid).Bodies[0].SelectionManager.SelectionMode = Siemens.Automation.UI.Controls.Grid.SelectionMode.MultipleCells;
            // Applies the column setup before the selection handler is attached and the Name
            // column's editor and painter are replaced.
            m_Grid.DoOperation(); // update grid

            ((IGridStructure)m_Grid).Bodies[0].SelectionManager.StartSelection += OnGridStartSelectionEventHandler;

            // The editor receives InitializeGridData as a delegate, so it holds a way to refill
            // the rows.
            var portNameCellEditor = new PnDropDownCellEditor(ServiceContainer, InitializeGridData);
            ((IGridStructure)m_Grid).Bodies[0].Columns[PNFunctions.Heading_Name].Editor = portNameCellEditor;
            ((IGridStructure)m_Grid).Bodies[0].Columns[PNFunctions.Heading_Name].Painter = new PnDropDownCellPainter();
        }

        /// <summary>
        /// The tooltip text is looked up by the hovered cell's column identifier; senders that are
        /// not a Grid are ignored.
        /// </summary>
        private void ToolTip_ToolTipInfoRequest(object sender, GridToolTipInfoEventArgs e)
        {
            var gridSender = sender as Grid;
            if (null != gridSender)
            {
                ToolTipInfo tipInfo = PortUtility.GetPartnerPortToolTipInfo(e.Cell.ColumnIdentifier);
                e.ToolTipText = tipInfo.ToolTipStandardText;
                e.FixedFormattedTipInfo = tipInfo.CascadedTipInfo;
            }
        }

        private void ToolTip_LinkClicked(object sender, Siemens.Automation.UI.Controls.LinkClickedEventArgs e)
        {
            Siemens.Welrator.HwConfiguration.PNFunctions.Common.PortUtility.ShowTooltipHelpLink(e.LinkText);
        }

        /// <summary>
        /// Disposes and clears the grid only while its control is alive; a grid whose control is
        /// already disposed stays referenced.
        /// </summary>
        private void RemoveGrid()
        {
            if ((null != m_Grid) && !m_Grid.BaseControl.IsDisposed)
            {
                m_Grid.Dispose();
                m_Grid = null;
            }
        }

        /// <summary>
        /// Refills in two batched phases. First it adds one row per linked port, named by
        /// PortUtility, and sorts by Name ascending. Then it appends the add-partner row so that it
        /// stays last after sorting. Example: linked ports B and A give rows A, B, then
        /// add-partner. The width rebuild at the end runs whenever the grid is alive.
        /// </summary>
        private void InitializeGridData()
        {
            if ((null != m_Grid) && !m_Grid.BaseControl.IsDisposed)
            {
                m_Grid.BaseControl.SuspendLayout();
                m_Grid.BeginUpdate();

                // get TIAports which belongs to this interconnection
                int portToTIAPortMapping = (int)DeviceItemData.PortToPorts;
                IConfigObjectCollection tiaPorts = ConfigObject.LinkAccess.GetLinkedObjects(portToTIAPortMapping);

                //fill the grid
                m_ViewData.DataSource.Clear();
                foreach (IConfigBase partnerTIAPort in tiaPorts)
                {
                    string portname = PortUtility.GetPortName(partnerTIAPort);
                    System.Text.StringBuilder builder = new System.Text.StringBuilder(partnerTIAPort.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty));
                    builder.Append(":");
                    builder.Append(PNFunctions.Heading_Name);
                    PnPortGridItem newItem = new PnPortGridItem(portname, false, CreateObjectPickerPropertyAdapter(partnerTIAPort, IsReadOnly), builder.ToString());
                    m_ViewData.DataSource.Add(newItem);
                }

                m_ViewData.UpdateView();
                m_Grid.EndUpdate();
                m_Grid.BaseControl.ResumeLayout();
                // The second phase runs only while the control is still alive.
                if (!m_Grid.BaseControl.IsDisposed)
                {
                    m_Grid.BaseControl.SuspendLayout();
                    m_ViewData.SortGrid(((IGridStructure)m_Grid).Bodies[0].Columns[PNFunctions.Heading_Name], ColumnSortOrder.Ascending);

                    m_Grid.BeginUpdate();

                    PnPortGridItem newItem = new PnPortGridItem(PNFunctions.Heading_AddPartnerRow, false, CreateObjectPickerPropertyAdapter(null, IsReadOnly), s_Heading_AnyPort);
                    m_ViewData.DataSource.Add(newItem);
                    m_ViewData.UpdateView();

                    m_Grid.EndUpdate();
                    m_Grid.BaseControl.ResumeLayout();

                }

                ((IGridStructure)m_Grid).Bodies[0].Rebuild(RebuildModes.RecalculateWidth);
            }
        }


        #endregion

        #region command

        /// <summary>
        /// Unregisters first, so at most one target is registered. The router is loaded through the
        /// DLC manager only when the facade is an IDlc. Registration is skipped if no router was
        /// found; the target is still created and kept for the next call.
        /// </summary>
        private void RegisterCommandTarget()
        {
            UnregisterCommandTarget();

            IDlc dlc = ConfigObject.HwcnBasicsFacade as IDlc;
            if (null == m_CommandRouter && null != dlc)
            {
                m_CommandRouter = dlc.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
            }

            if (null == m_CommandTarget)
            {
                m_CommandTarget = new PnPortGridCommandTarget(IsActiveControl);
                m_CommandTarget.DeleteRequested += OnGridDeleteRequested;
            }

            string[] commandIds = new string[] { m_DeleteCommand };
            if (null != m_CommandRouter)
            {
                m_CommandRouter.RegisterCommandTarget((CommandRoutingLevel)400, m_CommandTarget, commandIds);
            }
        }

        /// <summary>
        /// Acts only when both router and target are set: it detaches the delete handler,
        /// unregisters, and clears both fields.
        /// </summary>
        private void UnregisterCommandTarget()
        {
            if (null != m_CommandRouter && null != m_CommandTarget)
            {
                m_CommandTarget.DeleteRequested -= OnGridDeleteRequested;
                m_CommandRouter.UnregisterCommandTarget(m_CommandTarget);
                m_CommandTarget = null;
                m_CommandRouter = null;
            }
        }

        /// <summary>
        /// Claims the application delete command only while the grid is active, and only when the
        /// first command object's runtime type name equals the marker name. Execute raises
        /// DeleteRequested with null arguments and reports Handled if anyone subscribed, otherwise
        /// Ok.
        /// </summary>
        internal class PnPortGridCommandTarget : ICommandTarget
        {
            public event ConfigObjectEventHandler DeleteRequested;

            const string m_DeleteCommandObjectType = "PropertyViewDummySelection";
            Func<bool> m_IsActive;

            public PnPortGridCommandTarget(Func<bool> isActive)
            {
                m_IsActive = isActive;
            }

            /// <summary>
            /// Example: Application.Delete whose first command object is of a type named
            /// PropertyViewDummySelection, while the grid is active, gives true. An inactive grid,
            /// another command, or no command objects give false.
            /// </summary>
            public bool IsResponsible(ICommand command)
            {
                if (!m_IsActive()) return false;

                bool isResponsible = false;
                if (null != command)
                {
                    if (command.CommandID == "Application.Delete")
                    {
                        if (null != command.CommandObjects)
                        {
                            if (command.CommandObjects.Count > 0)
                            {
                                if (command.CommandObjects[0].GetType().Name == m_DeleteCommandObjectType)
                                {
                                    isResponsible = true;
                                }
                            }
                        }
                    }
                }

                return isResponsible;
            }

            /// <summary>
            /// Makes the command UI visible and enabled only when this target is responsible, and
            /// hides and disables it otherwise; a null command or UI just returns the result.
            /// </summary>
            public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
            {
                bool isResponsible = IsResponsible(command);
                if (null == command)
                {
                    return isResponsible;
                }
                
                if (null == updateUI)
                {
                    return isResponsible;
                }

                if (isResponsible)
                {
                    updateUI.Visible = true;
                    updateUI.Enabled = true;
                }
                else
                {
                    updateUI.Visible = false;
                    updateUI.Enabled = false;
                }

                return isResponsible;
            }

            public CommandResult Execute(ICommand command)
            {
                CommandResult cresult = new CommandResult(CommandReturnCodes.Ok, null);
                if (null != DeleteRequested)
                {
                    DeleteRequested(this, null);
                    cresult.ReturnCode = CommandReturnCodes.Handled;

                }
                return cresult;
            }

            /// <summary>
            /// No undo refresh is requested.
            /// </summary>
            public TargetUndoBehavior GetUndoBehavior(ICommand command)
            {
                return TargetUndoBehavior.NoUpdateNeeded;
            }

            public string CreateMacro(ICommand command)
            {
                return null;
            }

            /// <summary>
            /// Returns "default" for a null or unknown command; the delete command gets its own ID
            /// for all three texts.
            /// </summary>
            public void GetDescription(ICommand command,
                out MultiLanguageString simpleDescription,
                out MultiLanguageString detailedDescription,
                out MultiLanguageString tooltipText)
            {
                if (null == command)
                {
                    simpleDescription = "default";
                    detailedDescription = "default";
                    tooltipText = "default";
                    return;
                }

                if (command.CommandID == m_DeleteCommand)
                {
                    simpleDescription = m_DeleteCommand;
                    detailedDescription = m_DeleteCommand;
                    tooltipText = m_DeleteCommand;
                    return;
                }

                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
            }
        }
        #endregion

        #region handler

        /// <summary>
        /// Reads the attribute directly, so the check box always reflects the current flag,
        /// including after undo.
        /// </summary>
        private object GetHandlerShowAlternativePartnersCheckBox(PropertyAdapterBase info)
        {
            return ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled");

        }

        /// <summary>
        /// Writes the flag. When enabling with exactly one linked partner while this port is not
        /// leading, the leading flag moves from the partner to this port. With exactly one partner,
        /// tool-changer inconsistencies are then removed on disable or checked on enable. Finally
        /// the event triggers a view reload. Example: enable, one partner, PnIsLeadingPort false
        /// gives partner false, this port true, then the check.
        /// </summary>
        private void SetHandlerShowAlternativePartnersCheckBox(PropertyAdapterBase info, Object value)
        {
            bool activateAlternativePartner = Convert.ToBoolean(value);
            ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnIsMultipleConnectionEnabled", activateAlternativePartner);

            bool isLeadingPortAttributeSetToTrue = ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsLeadingPort");
            IConfigObjectCollection tiaPorts = ConfigObject.LinkAccess.GetObjectCollection((int)DeviceItemData.PortToPorts);

            if (activateAlternativePartner && !isLeadingPortAttributeSetToTrue && tiaPorts.Count == 1)
            {
                tiaPorts[0].AttributeAccess.SetAnyAttribute<bool>("PnIsLeadingPort", false);
                ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnIsLeadingPort", true);
            }
            if (tiaPorts.Count == 1)
            {
                if (!activateAlternativePartner)
                {
                    ToolChangerUtility.TryRemoveWWInconsistency(ConfigObject, tiaPorts[0]);
                }
                else
                {
                    ToolChangerUtility.CheckWWInconsistenciesAtConnectPort(ConfigObject, tiaPorts[0]);
                }
            }

            if (ShowAlternativePartnersChangedEvent != null)
            {
                ShowAlternativePartnersChangedEvent(this, new EventArgs());
            }
        }
        #endregion

        #region DescriptionProvider
        /// <summary>
        /// Supplies undo descriptions. Only the check box adapter gets a real one: Undo_Modify
        /// filled with the Heading_Add text, the Undo_Port resource and the port's name. Other
        /// adapters and a null command get "default" texts.
        /// </summary>
        private void PnIOPortInterconnectionDescriptionProvider(IPropertyAdapter propertyAdapter,
            ICommand command, 
            out MultiLanguageString simpleDescription, 
            out MultiLanguageString detailedDescription, 
            out MultiLanguageString tooltipText)
        {
            if (null == command)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }

            // The first slot is a placeholder filled below with the action text.
            var descriptionParameterHolder = new object[] { string.Empty, 
                new MultiLanguageString("Undo_Port", typeof(PNFunctions)), 
                AttributeUtilities.GetName(ConfigObject) };

            if (propertyAdapter.PropertyName == m_IdShowAlternativePartnersCheckBox)
            {
                descriptionParameterHolder[0] = Utility.GetResourceString("Heading_Add");
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), descriptionParameterHolder);

                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
                return;
            }

            simpleDescription = "default";
            detailedDescription = "default";
            tooltipText = "default";
        }
        #endregion

    }
}
