/*
 * Keeps the property view of one synchronization domain in step with the configuration model and
 * drives its two grids: an IO system grid listing the domain's IO controller interfaces and a
 * participants grid for the IO system currently selected. Model events (domain attribute changes
 * made during undo, link changes and the sync master's send clock factor) feed into control
 * refreshes, recalculation of the bandwidth figures and reloads of the IO system grid.
 * RegisterEvents attaches these handlers and UnregisterEvents detaches them again.
 * UpdateSyncMaster moves the send clock subscription whenever the sync master changes.
 * AssignControlIds must run before any handler uses the m_Id… control ids.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.Basics.ProgressInterfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Automation.UI.Controls.Grid.Contracts;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Interface;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// Net dialog controller for synchronization domain.
    /// </summary>
    internal sealed partial class NetDialogControllerSyncDomain : PropertyViewControllerBase, IDisposable
    {
        #region EventHandler

        /// <summary>
        /// PnIoSendClockFactorChanged event call back function
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments e</param>
        private void OnPnIoSendClockFactorChanged(object sender, ConfigObjectEventArgs e)
        {
            // Events can arrive before the controller is bound to a config object, or after it has
            // been released, so the handler does nothing then.
            if (ConfigObject == null)
            {
                return;
            }
            IHwcnBasicsFacade facade = ConfigObject.HwcnBasicsFacade;
            if (facade == null)
            {
                return;
            }
            // The transient copies are only written when the change comes from undo or while the
            // engineering system is still initializing; in any other state this handler ignores
            // the change.
            if (e.CreatedDuringUndo || facade.EngineeringSystemState.Is(EngineeringSystemStates.Initializing))
            {
                // Reads the new factor from the controller that raised the event, not from this
                // domain, falling back to 0 if the attribute cannot be read.
                long sendClockFactor = e.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", new AttributeAccessCode(), 0);
                // Every controller submodule of the domain gets the same transient send clock
                // factor, so all of them show the value the sync master now has.
                foreach (IConfigBase configBase in this.m_AcfSyncDomain.AllControllerSubmodulesInDomain)
                {
                    AttributeUtilities.SetTransientPnSendClockFactor(configBase, sendClockFactor);
                }
                // Marks the send clock as changed, then refreshes the combo box and redraws the
                // bandwidth picture so both show the new factor.
                m_SendClockModified = true;
                RefreshControl(m_IdSyncDomainSendClockComboBox);
                SyncDomainBandwidthImage.Draw(ConfigObject, m_SyncDomainBandwidthPictureBox);
            }
        }

        /// <summary>
        /// Event handler for the event when the request to sort a grid column is received.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnSyncDomainParticipantsGridSortColumnRequested(object sender, SortEventArgs e)
        {
            // Each header click moves the column one step round the cycle Unsorted → Ascending →
            // Descending → Unsorted; any other value is left unchanged.
            switch (e.SortColumn.SortOrder)
            {
                case ColumnSortOrder.Unsorted:
                    e.SortColumn.SortOrder = ColumnSortOrder.Ascending;
                    break;
                case ColumnSortOrder.Ascending:
                    e.SortColumn.SortOrder = ColumnSortOrder.Descending;
                    break;
                case ColumnSortOrder.Descending:
                    e.SortColumn.SortOrder = ColumnSortOrder.Unsorted;
                    break;
                default:
                    break;
            }

            // The view data keeps the new order and sorts its rows; the body rebuild afterwards
            // makes the grid show the sorted rows.
            m_SyncDomainParticipantsViewData.SortOrder = e.SortColumn.SortOrder;
            m_SyncDomainParticipantsViewData.SortGrid(e.SortColumn, e.SortColumn.SortOrder);

            ((IGridOperation)this.m_SyncDomainParticipantsGrid.Bodies[0]).Rebuild();
        }

        /// <summary>
        /// Interface Submodule Links Attribute Changed event call back function
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">EventArgs</param>
        private void OnInterfaceSubmoduleLinksChanged(object sender, ConfigObjectEventArgs args)
        {
            if (ConfigObject == null)
            {
                return;
            }
            IHwcnBasicsFacade facade = ConfigObject.HwcnBasicsFacade;
            if (facade == null)
            {
                return;
            }

            // Outside initialization a link change does not reload the grid here.
            if (facade.EngineeringSystemState.Is(EngineeringSystemStates.Initializing))
            {
                // Passing null lets the reload select the first row rather than a particular IO
                // system.
                ReloadSyncDomainIoSystems(null);
            }
        }

        /// <summary>
        /// Event handler for SyncDomain ObjectChanged.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The EventArgs of the event.</param>
        private void OnSyncDomainObjectChanged(object sender, ConfigObjectEventArgs args)
        {
            // Only changes created during undo are mirrored into the controls. The cast below
            // requires the arguments to be ObjectChangedEventArgs and throws InvalidCastException
            // otherwise. Attributes that none of the cases name are ignored.
            if (args.CreatedDuringUndo)
            {
                switch (((ObjectChangedEventArgs)args).Attribute)
                {
                    case "Name":
                        {
                            // A new name also changes the domain's node in the domain management
                            // tree, so the tree is refreshed as well.
                            RefreshControl(m_IdSyncDomainNameTextBox);
                            m_AcfDomainManagement.RefreshTree();
                            break;
                        }
                    case "PnIsDefaultDomain":
                        {
                            RefreshControl(m_IdDefaultSyncDomainCheckBox);
                            break;
                        }
                    case "PnResSyncCyclicRatio":
                        {
                            if (m_AcfSyncDomain != null)
                            {
                                // The counters of the address containers are increased before the
                                // sequence runs, with the same two arguments as in the bandwidth
                                // level case. The sequence is skipped if no domain logic is
                                // attached, but the text boxes are refreshed either way.
                                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(this.ConfigObject);
                                m_AcfSyncDomain.ExecuteCytatoAndSlcSequence(String.Empty, (byte)0x1F);
                            }
                            // A changed cyclic ratio affects every figure in the bandwidth
                            // section, so all of its absolute and percentage text boxes are
                            // refreshed and the bandwidth picture is redrawn.
                            RefreshControl(m_IdMaximumCyclicBandwidthTextBox);
                            RefreshControl(m_IdReservedIrtBandwidthTextBox);
                            RefreshControl(m_IdReservedIrtBandwidthRatioTextBox);
                            RefreshControl(m_IdCalculatedPartIrtTextBox);
                            RefreshControl(m_IdCalculatedPartRtTextBox);
                            RefreshControl(m_IdNotUsedPartTextBox);
                            RefreshControl(m_IdCalcBandwidthForCyclicTextBox);
                            RefreshControl(m_IdCalculatedPartIrtPercentageTextBox);
                            RefreshControl(m_IdCalculatedPartRtPercentageTextBox);
                            RefreshControl(m_IdNotUsedPartPercentageTextBox);
                            RefreshControl(m_IdCalcBandwidthForCyclicPercentageTextBox);
                            SyncDomainBandwidthImage.Draw(this.ConfigObject, m_SyncDomainBandwidthPictureBox);
                            break;
                        }
                    case "PnIrtMrpdDiagnosis":
                        {
                            RefreshControl(m_IdActivateMrtDiagnosticsCheckBox);
                            break;
                        }
                    case "PnIrtSyncDomainExpertMode":
                        {
                            RefreshControl(m_IdActivateExpertModeCheckBox);
                            // Expert mode decides whether the bandwidth level selection is shown
                            // and which send clocks are offered, so both combo boxes are rebuilt,
                            // not just refreshed.
                            InitializeBandwidthLevelComboBox();
                            InitializeSendClockComboBox();
                            break;
                        }
                    case "PnIrtSyncDomainFFW":
                        {
                            RefreshControl(m_IdPermitUsageOfFastForwardingCheckBox);
                            break;
                        }
                    case "PnIrtBandwidthLevel":
                        {
                            // Same recalculation as for the cyclic ratio: the counters are
                            // increased, then the sequence runs, and only when domain logic is
                            // attached.
                            if (m_AcfSyncDomain != null)
                            {
                                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(this.ConfigObject);
                                m_AcfSyncDomain.ExecuteCytatoAndSlcSequence(String.Empty, (byte)0x1F);
                            }
                            RefreshControl(m_IdSyncDomainBandwidthLevelComboBox);
                            RefreshControl(m_IdMaximumCyclicBandwidthTextBox);
                            RefreshControl(m_IdMaximumCyclicBandwidthTextBox);
                            RefreshControl(m_IdReservedIrtBandwidthTextBox);
                            RefreshControl(m_IdReservedIrtBandwidthRatioTextBox);
                            RefreshControl(m_IdCalculatedPartIrtTextBox);
                            RefreshControl(m_IdCalculatedPartRtTextBox);
                            RefreshControl(m_IdNotUsedPartTextBox);
                            RefreshControl(m_IdCalcBandwidthForCyclicTextBox);
                            RefreshControl(m_IdCalculatedPartIrtPercentageTextBox);
                            RefreshControl(m_IdCalculatedPartRtPercentageTextBox);
                            RefreshControl(m_IdNotUsedPartPercentageTextBox);
                            RefreshControl(m_IdCalcBandwidthForCyclicPercentageTextBox);
                            SyncDomainBandwidthImage.Draw(this.ConfigObject, m_SyncDomainBandwidthPictureBox);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Event handler for after the standard text and the help ID of the ToolTip has been calculated.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">GridToolTipInfoEventArgs (argument of the event).</param>
        private void OnToolTipInfoRequestGridBody(object sender, GridToolTipInfoEventArgs args)
        {
            // Handles tooltips for the cells of the IO system grid body. Only a sync master cell
            // whose restriction is Invalid gets a help id and text.
            string columnIdentifier = args.Cell.ColumnIdentifier;
            ToolTipInfo toolTipInfo = new ToolTipInfo();

            Cell cell = this.m_SyncDomainIoSystemsGrid.Body.Cells[args.Cell.ColumnIdentifier, args.Cell.RowIdentifier];
            if (columnIdentifier == s_IsSyncMaster.ToString())
            {
                if (cell.CellData.CellRestriction == CellRestrictions.Invalid)
                {
                    toolTipInfo.HelpID = "oh-hlp:CTHWC/8012";
                    toolTipInfo.ToolTipStandardText = PNFunctions.Tooltip_Invalid_SyncMaster;
                }
            }
            // This runs for every cell, so cells without a special tooltip get the fresh
            // ToolTipInfo's default values written into the arguments.
            args.HelpID = toolTipInfo.HelpID;
            args.OriginalToolTipText = toolTipInfo.ToolTipStandardText;
        }

        /// <summary>
        /// Called when a tool tip should be displayed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">GridToolTipInfoEventArgs (argument of the event).</param>
        private void OnToolTipInfoRequest(object sender, GridToolTipInfoEventArgs args)
        {
            // Gives each known column header a standard text and a cascaded tip resolved from a
            // help id. The result of TryResolve is not checked, so the cascaded tip is whatever
            // the out parameter holds.
            string columnIdentifier = args.Cell.ColumnIdentifier;
            ToolTipInfo toolTip = new ToolTipInfo();

            if (columnIdentifier == s_IoSystemName.ToString())
            {
                toolTip.ToolTipStandardText = PNFunctions.Tooltip_Station_IoSystems;
                TipInfoProvider.TryResolve("oh-hlp:CTHWC/8006", null, out TipInfo tipInfo);
                toolTip.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == s_IsSyncMaster.ToString())
            {
                toolTip.ToolTipStandardText = PNFunctions.Tooltip_SyncMaster;
                TipInfoProvider.TryResolve("oh-hlp:CTHWC/8007", null, out TipInfo tipInfo);
                toolTip.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == s_DeviceName.ToString())
            {
                toolTip.ToolTipStandardText = PNFunctions.Tooltip_Station_DeviceNames;
                TipInfoProvider.TryResolve("oh-hlp:CTHWC/8008", null, out TipInfo tipInfo);
                toolTip.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == s_RtClass.ToString())
            {
                toolTip.ToolTipStandardText = PNFunctions.Tooltip_RtClasses;
                TipInfoProvider.TryResolve("oh-hlp:CTHWC/8009", null, out TipInfo tipInfo);
                toolTip.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == s_SyncRole.ToString())
            {
                toolTip.ToolTipStandardText = PNFunctions.Tooltip_SyncType;
                TipInfoProvider.TryResolve("oh-hlp:CTHWC/8010", null, out TipInfo tipInfo);
                toolTip.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == s_RedundancyLevel.ToString())
            {
                toolTip.ToolTipStandardText = PNFunctions.Tooltip_RedundancyLevel;
                TipInfoProvider.TryResolve("oh-hlp:CTHWC/8018", null, out TipInfo tipInfo);
                toolTip.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == s_DfpGroup.ToString())
            {
                toolTip.ToolTipStandardText = PNFunctions.Tooltip_DfpGroup;
                TipInfoProvider.TryResolve("oh-hlp:CTHWC/8021", null, out TipInfo tipInfo);
                toolTip.CascadedTipInfo = tipInfo;
            }
            else
            {
                // An unknown column leaves the event arguments exactly as they came in.
                return;
            }

            args.ToolTipText = toolTip.ToolTipStandardText;
            args.FixedFormattedTipInfo = toolTip.CascadedTipInfo;
        }

        /// <summary>
        /// Called when the io system participants changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">a <see cref="Siemens.Welrator.HwConfiguration.Basics.Basics.ConfigObjectEventArgs" /> that contains the event data.</param>
        private void OnIoSystemParticipantsChanged(object sender, ConfigObjectEventArgs e)
        {
            // The sender must be an IO system grid item, since this handler is attached only to
            // those items during a reload; any other sender makes the cast throw.
            NetDialogControllerSyncDomain.SyncDomainIoSystemsGridItem syncDomainIoSystemsGridItem = (NetDialogControllerSyncDomain.SyncDomainIoSystemsGridItem)sender;
            // The grid is reloaded only when the changed item is the IO system the participants
            // grid currently shows. Passing its core object keeps that IO system selected after
            // the reload.
            if (m_SyncDomainParticipantsViewData.Source == syncDomainIoSystemsGridItem.IoSystem)
            {
                ReloadSyncDomainIoSystems(m_SyncDomainParticipantsViewData.Source.CoreObject);
            }
        }
        #endregion

        #region Assign ControlIds
        /// <summary>
        /// Assigns the control ids.
        /// </summary>
        internal void AssignControlIds()
        {
            // All ids share a prefix built from the domain's number. For example, domain number 2
            // gives ids such as "secSync_2.SyncDomainNameTextBox", so domains with different
            // numbers get different control ids.
            int domainNumber = DomainManagementUtility.GetNumberOfDomain(m_AcfSyncDomain.ConfigObject, m_AcfSyncDomain.DomainName);
            string controlIdPrefix = "secSync_" + domainNumber.ToString() + ".";
            m_IdSyncDomainNameTextBox = controlIdPrefix + "SyncDomainNameTextBox";
            m_IdSyncDomainConvertedNameTextBox = controlIdPrefix + "SyncDomainDnsNameTextBox";
            m_IdSyncDomainSendClockComboBox = controlIdPrefix + "SyncDomainSendClockComboBox";
            m_IdDefaultSyncDomainCheckBox = controlIdPrefix + "DefaultSyncDomainCheckBox";
            m_IdActivateMrtDiagnosticsCheckBox = controlIdPrefix + "ActivateMrtDiagnosticsCheckBox";
            m_IdActivateExpertModeCheckBox = controlIdPrefix + "ActivateExpertModeCheckBox";
            m_IdPermitUsageOfFastForwardingCheckBox = controlIdPrefix + "PermitUsageOfFastForwardingCheckBox";
            m_IdSyncDomainBandwidthLevelComboBox = controlIdPrefix + "SyncDomainBandwidthLevelComboBox";
            m_IdMaximumCyclicBandwidthTextBox = controlIdPrefix + "MaximumCyclicBandwidthTextBox";
            m_IdReservedIrtBandwidthTextBox = controlIdPrefix + "ReservedIrtBandwidthTextBox";
            m_IdReservedIrtBandwidthRatioTextBox = controlIdPrefix + "ReservedIrtBandwidthRatioTextBox";
            m_IdCalculatedPartIrtTextBox = controlIdPrefix + "CalculatedPartIrtTextBox";
            m_IdCalculatedPartRtTextBox = controlIdPrefix + "CalculatedPartRtTextBox";
            m_IdNotUsedPartTextBox = controlIdPrefix + "NotUsedPartTextBox";
            m_IdCalcBandwidthForCyclicTextBox = controlIdPrefix + "CalcBandwidthForCyclicTextBox";
            m_IdCalculatedPartIrtPercentageTextBox = controlIdPrefix + "CalculatedPartIrtPercentageTextBox";
            m_IdCalculatedPartRtPercentageTextBox = controlIdPrefix + "CalculatedPartRtPercentageTextBox";
            m_IdNotUsedPartPercentageTextBox = controlIdPrefix + "NotUsedPartPercentageTextBox";
            m_IdCalcBandwidthForCyclicPercentageTextBox = controlIdPrefix + "CalcBandwidthForCyclicPercentageTextBox";
        }

        /// <summary>
        /// Reloads the synchronization domain io systems.
        /// </summary>
        /// <param name="ioSystemToSelect">The io system to select.</param>
        private void ReloadSyncDomainIoSystems(ICoreObject ioSystemToSelect)
        {
            // Without a created grid there is nothing to fill, so the reload is skipped.
            if (this.m_SyncDomainIoSystemsGrid == null || this.m_SyncDomainIoSystemsGrid.Bodies == null)
            {
                return;
            }

            // The sync master is refreshed first, so the send clock subscription and the send
            // clock combo box match the domain before the rows are rebuilt.
            UpdateSyncMaster();

            // The old rows are disposed before the data source is cleared, so they stop handling
            // events once they leave the grid.
            foreach (NetDialogControllerSyncDomain.SyncDomainIoSystemsGridItem synDomainItem in this.m_SyncDomainIoSystemsViewData.DataSource)
            {
                synDomainItem.Dispose();
            }

            this.m_SyncDomainIoSystemsViewData.DataSource.Clear();
            NetDialogControllerSyncDomain.SyncDomainIoSystemsGridItem ioSystemToSelectItem = null;
            // Builds one row for each IO controller interface of the domain, resolving its
            // interface module, its IO system and the config objects of all three.
            foreach (ICoreObject interfaceSubmodule in this.m_AcfSyncDomain.IOControllerInterfaces)
            {
                ICoreObject ifModule = interfaceSubmodule.GetLinkedObject(DeviceItemData.Container);
                ICoreObject ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule);
                string itemName = DomainManagementUtility.GetItemNameForIOSystemGrid(interfaceSubmodule, ifModule, ioSystem);
                IConfigBase coreIoSystem = this.ConfigObject.HwcnBasicsFacade.GetConfigObject(ioSystem);
                IConfigBase controllerInterfaceSubmodule = this.ConfigObject.HwcnBasicsFacade.GetConfigObject(interfaceSubmodule);
                IConfigBase ifModuleConfigObject = this.ConfigObject.HwcnBasicsFacade.GetConfigObject(ifModule);
                NetDialogControllerSyncDomain.SyncDomainIoSystemsGridItem syncDomainGridCol = new NetDialogControllerSyncDomain.SyncDomainIoSystemsGridItem(coreIoSystem, ifModuleConfigObject, controllerInterfaceSubmodule, itemName, false, null);
                // A controller without an IO system still gets a row, but it raises no participant
                // events here and can never be the row that gets selected.
                if (ioSystem != null)
                {
                    syncDomainGridCol.IoSystemParticipantsChanged += this.OnIoSystemParticipantsChanged;
                    if (ioSystemToSelect != null && ioSystemToSelect == ioSystem)
                    {
                        ioSystemToSelectItem = syncDomainGridCol;
                    }
                }
                this.m_SyncDomainIoSystemsViewData.DataSource.Add(syncDomainGridCol);
            }

            // The add row is offered only if the view is editable and the subnet has a PROFINET
            // controller interface that is not yet a participant of this domain.
            var interfaceSubmodulesOfNetwork = NavigationUtilities.GetInterfacesOfSubnet(this.m_AcfDomainManagement.ConfigObject);
            var interfaceSubmodulesOfDomain = m_AcfSyncDomain.Participants;
            bool IsMoreIoSystemAvailable = false;
            if (!m_IsReadOnly)
            {
                IsMoreIoSystemAvailable = IsMoreIOSystemAvailable(interfaceSubmodulesOfDomain, interfaceSubmodulesOfNetwork);
            }

            m_SyncDomainIoSystemsViewData.UpdateView(CreateObjectPickerPropertyAdapter(PNFunctions.Heading_AddIoSystem), IsMoreIoSystemAvailable);
            ((IGridOperation)this.m_SyncDomainIoSystemsGrid.Bodies[0]).Rebuild();

            if (this.m_SyncDomainIoSystemsViewData.DataSource.Count > 0)
            {
                // Selects the requested IO system's row if one was found, otherwise the first row.
                // Either choice updates the participants grid through the selection handler.
                object[] selectedObject = (ioSystemToSelectItem == null) ? new object[] { this.m_SyncDomainIoSystemsViewData.DataSource[0] } : new object[] { ioSystemToSelectItem };
                this.m_SyncDomainIoSystemsGrid.Bodies[0].SelectionManager.CreateSelection(new string[] { PNFunctions.Heading_Station_IoSystems, PNFunctions.Heading_SyncMaster }, selectedObject, true);
            }
            else
            {
                // With no rows left, the participants are cleared, and their events are
                // unregistered first so the removed items no longer react to the model.
                foreach (NetDialogControllerSyncDomain.SyncDomainParticipantsGridItem sdParticipantsItem in m_SyncDomainParticipantsViewData.Items)
                {
                    sdParticipantsItem.UnregisterEvents();
                }
                m_SyncDomainParticipantsViewData.Items.Clear();
                m_SyncDomainParticipantsViewData.UpdateView();
            }

            // The participants grid is rebuilt only if it exists and its control has not been
            // disposed.
            if (this.m_SyncDomainParticipantsGrid != null && !this.m_SyncDomainParticipantsGrid.BaseControl.IsDisposed)
            {
                ((IGridOperation)this.m_SyncDomainParticipantsGrid.Bodies[0]).Rebuild();
            }
        }

        /// <summary>
        /// Checks whether More IOSystem is available to add in the domain.
        /// </summary>
        /// <param name="interfaceSubmodulesOfDomain">The interface submodules of domain.</param>
        /// <param name="allinterfaceSubmodulesOfSubnet">The allinterface submodules of subnet.</param>
        /// <returns>True/False.</returns>
        private bool IsMoreIOSystemAvailable(IBaseConfigObjectCollection interfaceSubmodulesOfDomain, IBaseConfigObjectCollection allinterfaceSubmodulesOfSubnet)
        {
            // Returns true at the first PROFINET controller interface submodule of the subnet that
            // is missing from the domain; an empty subnet collection gives false.
            foreach (IConfigBase ifsmOfSubnet in allinterfaceSubmodulesOfSubnet)
            {
                if (Common.Utility.IsProfinetControllerInterfaceSubmodule(ifsmOfSubnet))
                {
                    if (!interfaceSubmodulesOfDomain.Contains(ifsmOfSubnet))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Registers the events.
        /// </summary>
        private void RegisterEvents()
        {
            // UpdateSyncMaster attaches the send clock handler to the current sync master's
            // controller, and the block below attaches it again.
            ConfigObject.Events.ObjectChanged += OnSyncDomainObjectChanged;
            UpdateSyncMaster();
            if (m_SyncMaster != null)
            {
                // A device interface counts through its controller; any other sync master is used
                // directly. If no controller is found, the function returns here and the link
                // handlers below are not attached.
                IConfigBase controller = Common.Utility.IsProfinetDeviceInterfaceSubmodule(m_SyncMaster) ? NavigationUtilities.GetControllerOfDevice(m_SyncMaster) : m_SyncMaster;
                if (controller == null)
                {
                    return;
                }
                // Removing the handler before adding it keeps it from being attached twice to the
                // controller UpdateSyncMaster may already have registered it on.
                controller.ConfigObject.Events.UnregisterAttributeChanged("PnIoSendClockFactor", OnPnIoSendClockFactorChanged);
                controller.ConfigObject.Events.RegisterAttributeChanged("PnIoSendClockFactor", OnPnIoSendClockFactorChanged);
            }

            ConfigObject.Events.LinkCreated += OnInterfaceSubmoduleLinksChanged;
            ConfigObject.Events.LinkDeleted += OnInterfaceSubmoduleLinksChanged;
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        private void UnregisterEvents()
        {
            // The handlers on the domain itself are removed first, so they are detached even if
            // there is no sync master or its controller cannot be found.
            ConfigObject.Events.ObjectChanged -= OnSyncDomainObjectChanged;
            ConfigObject.Events.LinkCreated -= OnInterfaceSubmoduleLinksChanged;
            ConfigObject.Events.LinkDeleted -= OnInterfaceSubmoduleLinksChanged;
            if (m_SyncMaster == null)
            {
                return;
            }
            // Resolves the controller the same way RegisterEvents does, so the subscription that
            // method added is the one removed.
            IConfigBase controller = Common.Utility.IsProfinetDeviceInterfaceSubmodule(m_SyncMaster) ? NavigationUtilities.GetControllerOfDevice(m_SyncMaster) : m_SyncMaster;
            if (controller == null)
            {
                return;
            }
            controller.ConfigObject.Events.UnregisterAttributeChanged("PnIoSendClockFactor", OnPnIoSendClockFactorChanged);
        }

        /// <summary>
        /// Updates the sync master.
        /// </summary>
        private void UpdateSyncMaster()
        {
            // Unregister events for old sync master.
            if (m_SyncMaster != null)
            {
                // A controller interface is its own controller; for anything else the controller
                // of the device is looked up.
                IConfigBase controller = Common.Utility.IsProfinetControllerInterfaceSubmodule(m_SyncMaster) ? m_SyncMaster : NavigationUtilities.GetControllerOfDevice(m_SyncMaster);
                if (controller != null)
                {
                    controller.ConfigObject.Events.UnregisterAttributeChanged("PnIoSendClockFactor", OnPnIoSendClockFactorChanged);
                }
            }

            // Takes the sync master the domain logic now reports; it may be null, and then no send
            // clock subscription is made.
            m_SyncMaster = m_AcfSyncDomain.SyncMaster;
            // Register events for new sync master
            if (m_SyncMaster != null)
            {
                IConfigBase controller = Common.Utility.IsProfinetControllerInterfaceSubmodule(m_SyncMaster) ? m_SyncMaster : NavigationUtilities.GetControllerOfDevice(m_SyncMaster);
                if (controller != null)
                {
                    controller.ConfigObject.Events.RegisterAttributeChanged("PnIoSendClockFactor", OnPnIoSendClockFactorChanged);
                }
            }
            // Runs on every call, including when there is no sync master, because the send clocks
            // offered depend on the domain's current participants.
            InitializeSendClockComboBox();
        }

        /// <summary>
        /// Removes io system from sync domain
        /// </summary>
        /// <param name="adapter">Adapter</param>
        /// <param name="value">Object</param>
        private void RemoveIoSystem(PropertyAdapterBase adapter, object value)
        {
            // Removing means moving the IO system, or a controller without one, into the default
            // network domain. Items that are neither an IO system nor a controller are ignored.
            NetDialogControllerSyncDomain.SyncDomainIoSystemsGridItem iosystemItem = value as NetDialogControllerSyncDomain.SyncDomainIoSystemsGridItem;
            if (iosystemItem == null || (iosystemItem.IoSystem == null && iosystemItem.Controller == null))
            {
                return;
            }
            IConfigBase defaultsyncDomain = m_AcfDomainManagement.GetDefaultDomain(BusinessLogic.Constants.AttributeValues.PnDomainType.PnNetwork);
            if (defaultsyncDomain == null)
            {
                return;
            }
            // Nothing can be moved out of the default domain itself. The error box is shown only
            // when the engineering state ANDed with 127 is zero, so in other states the request is
            // dropped silently.
            if (defaultsyncDomain.Equals(ConfigObject))
            {
                if (((int)ConfigObject.HwcnBasicsFacade.EngineeringSystemState & 127) == 0)
                {
                    Siemens.Automation.UI.Controls.MessageBox.Show(PNFunctions.Msg_ValidationErrorDomainRemoveFromDefault, null, null, Siemens.Automation.UI.Controls.MessageBoxButtons.OK, Siemens.Automation.UI.Controls.MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, null);
                }
            }
            else
            {
                // Adding the IO system, or the interface submodule of a controller without one, to
                // the default domain is what takes it out of this domain. The grid and tree are
                // reloaded only when the default domain's logic is found.
                IAcfDomain domainacf = defaultsyncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfDomain;
                if (domainacf != null)
                {
                    if (iosystemItem.IoSystem != null)
                    {
                        domainacf.AddIoSystem(iosystemItem.IoSystem);
                    }
                    else if (iosystemItem.Controller != null)
                    {
                        domainacf.AddInterfaceSubmodule(iosystemItem.InterfaceSubmodule);
                    }

                    ReloadSyncDomainIoSystems(null);
                    m_AcfDomainManagement.RefreshTree();
                }
            }
        }

        /// <summary>
        /// Creates Calculated Part Rt Textbox PropertyAdapter.
        /// </summary>
        /// <returns>PropertyAdapter.</returns>
        internal PropertyAdapterBase CreateAdapterCalculatedPartRtTextBox()
        {
            // The text box is bound as a string through a thin adapter, and the decimal converter
            // parses and formats the value as an unsigned number.
            PropertyAdapterBase adapter = this.CreateThinPropertyAdapter(m_IdCalculatedPartRtTextBox, typeof(string), GetHandlerCalculatedPartRtTextBox);
            adapter.TypeConverter = new DecimalTypeConverter(InputType.Unsigned, true);
            return adapter;
        }

        /// <summary>
        /// Creates Calculated Part Irt Textbox PropertyAdapter.
        /// </summary>
        /// <returns>PropertyAdapter.</returns>
        internal PropertyAdapterBase CreateAdapterCalculatedPartIrtTextBox()
        {
            PropertyAdapterBase adapter = this.CreateThinPropertyAdapter(m_IdCalculatedPartIrtTextBox, typeof(string), GetHandlerCalculatedPartIrtTextBox);
            adapter.TypeConverter = new DecimalTypeConverter(InputType.Unsigned, true);
            return adapter;
        }
        #endregion

        #region Combo boxes, participants grid, IO system selection

        /// <summary>
        /// The send clocks the domain's participants can all run at (factors of 31.25 us), shortest first, as texts in ms.
        /// </summary>
        private void InitializeSendClockComboBox()
        {
            PropertyAdapterBase adapter = this[m_IdSyncDomainSendClockComboBox];
            if (adapter == null || m_AcfSyncDomain == null)
            {
                return;
            }
            // Duplicate factors are removed and the rest sorted ascending. Each factor times
            // 0.03125 gives milliseconds, for example 8 → 0.25 and 32 → 1.0, and the formatted
            // text is used both as display name and as value.
            adapter.NamedValues = m_AcfSyncDomain.PossibleSendClockFactors
                .Distinct()
                .OrderBy(factor => factor)
                .Select(factor => AttributeUtilities.GetUpdateTimeFormatted(System.Convert.ToSingle(factor) * 0.03125f))
                .Select(text => new NamedValue(text, text))
                .ToList();
            // The refresh makes the combo box take up the new list of named values.
            adapter.Refresh(PropertyChangedReason.NamedValuesChanged, true);
        }

        /// <summary>
        /// The bandwidth levels up to the highest all controllers of the domain support; shown only in expert mode or when a
        /// controller supports more than the standard levels.
        /// </summary>
        private void InitializeBandwidthLevelComboBox()
        {
            PropertyAdapterBase adapter = this[m_IdSyncDomainBandwidthLevelComboBox];
            if (adapter == null || m_AcfSyncDomain == null)
            {
                return;
            }
            // Every enum level except Professional is offered, up to the domain's maximum, and
            // each level's integer value is stored as the named value.
            PnIrtBandwidthLevel maximum = m_AcfSyncDomain.GetMaxAvailableBandwidthLevel();
            adapter.NamedValues = Enum.GetValues(typeof(PnIrtBandwidthLevel)).Cast<PnIrtBandwidthLevel>()
                .Where(level => level != PnIrtBandwidthLevel.Professional && level <= maximum)
                .Select(level => new NamedValue(GetBandwidthLevelString(level), (int)level))
                .ToList();
            // Whether the combo box is visible is decided by the domain logic.
            adapter.Browsable = m_AcfSyncDomain.IsExpertModeAndBwSelectionVisible();
            adapter.Refresh(PropertyChangedReason.NamedValuesChanged, true);
        }

        /// <summary>Fast forwarding can be permitted only where expert mode and fast forwarding are offered.</summary>
        private void InitializeFFWCheckBox()
        {
            PropertyAdapterBase adapter = this[m_IdPermitUsageOfFastForwardingCheckBox];
            if (adapter == null || m_AcfSyncDomain == null)
            {
                return;
            }
            // Visibility is decided by the domain logic and the check box is then refreshed in
            // full.
            adapter.Browsable = m_AcfSyncDomain.IsExpertModeAndFFWVisible();
            adapter.Refresh(PropertyChangedReason.All, true);
        }

        /// <summary>The text a bandwidth level is shown as (its name, words apart).</summary>
        private static string GetBandwidthLevelString(PnIrtBandwidthLevel level)
        {
            // Only the underscores are changed, so for example a name "A_B" is shown as "A B".
            return level.ToString().Replace('_', ' ');
        }

        /// <summary>
        /// The grid of the participants of the IO system selected: names and redundancy levels shown, RT class and sync role
        /// picked from a drop-down; the header sorts.
        /// </summary>
        private void CreateSyncDomainParticipantsGrid()
        {
            // A grid left from an earlier call is disposed before it is replaced; one whose
            // control is already disposed is simply dropped.
            if ((m_SyncDomainParticipantsGrid != null) && !(m_SyncDomainParticipantsGrid.BaseControl.IsDisposed))
            {
                m_SyncDomainParticipantsGrid.Dispose();
                m_SyncDomainParticipantsGrid = null;
            }

            m_SyncDomainParticipantsGrid = new Siemens.Automation.UI.Controls.Grid.Grid();
            m_SyncDomainParticipantsGrid.Create();
            m_SyncDomainParticipantsGrid.Body.GridData = m_SyncDomainParticipantsViewData;

            // Columns are added in display order: device names, RT class, sync type, redundancy
            // level, DFP group. Only the RT class and sync type columns have editors, using combo
            // box painters created with different flags.
            m_SyncDomainParticipantsGrid.AddColumn(PNFunctions.Heading_Station_DeviceNames).Painter = new ParticipantsStringCellPainter();
            Column rtClass = m_SyncDomainParticipantsGrid.AddColumn(PNFunctions.Heading_RtClasses);
            rtClass.Painter = new ParticipantsComboBoxCellPainter(false);
            rtClass.Editor = new ComboBoxCellEditor();
            Column syncType = m_SyncDomainParticipantsGrid.AddColumn(PNFunctions.Heading_SyncType);
            syncType.Painter = new ParticipantsComboBoxCellPainter(true);
            syncType.Editor = new ComboBoxCellEditor();
            m_SyncDomainParticipantsGrid.AddColumn(PNFunctions.Heading_RedundancyLevel).Painter = new ParticipantsStringCellPainter();
            m_SyncDomainParticipantsGrid.AddColumn(PNFunctions.Heading_DfpGroup).Painter = new ParticipantsStringCellPainter();

            m_SyncDomainParticipantsGrid.Bodies[0].SelectionManager.SelectionMode = Siemens.Automation.UI.Controls.Grid.SelectionMode.Single;
            // Header sorting goes through OnSyncDomainParticipantsGridSortColumnRequested, and
            // header tooltips through OnToolTipInfoRequest.
            m_SyncDomainParticipantsGrid.ColumnHeader.Sorting = true;
            m_SyncDomainParticipantsGrid.ColumnHeader.SortRequested += this.OnSyncDomainParticipantsGridSortColumnRequested;
            m_SyncDomainParticipantsGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += this.OnToolTipInfoRequest;

            // Runs only after all columns and handlers are configured.
            m_SyncDomainParticipantsGrid.DoOperation();
        }

        /// <summary>The participants grid shows the participants of the IO system selected (none for the add row).</summary>
        private void OnSyncDomainSelectedIoSystemChanged(object sender, SelectEventArgs e)
        {
            // Uses the first IO system grid item found in the selection. A null argument or an
            // empty selection gives null.
            SyncDomainIoSystemsGridItem selected = e?.SelectedAreas?.Areas
                .SelectMany(area => area.RowIdentifiers)
                .OfType<SyncDomainIoSystemsGridItem>()
                .FirstOrDefault();

            // Only a row with an IO system becomes the participants source. The add row and
            // controllers without an IO system clear the participants, after unregistering the
            // events of each item.
            if (selected?.IoSystem != null)
            {
                m_SyncDomainParticipantsViewData.Source = selected.IoSystem;
            }
            else
            {
                foreach (SyncDomainParticipantsGridItem item in m_SyncDomainParticipantsViewData.Items)
                {
                    item.UnregisterEvents();
                }
                m_SyncDomainParticipantsViewData.Items.Clear();
                m_SyncDomainParticipantsViewData.UpdateView();
            }

            // Rebuilt only if the participants grid still has a live control.
            if (m_SyncDomainParticipantsGrid != null && !m_SyncDomainParticipantsGrid.BaseControl.IsDisposed)
            {
                ((IGridOperation)m_SyncDomainParticipantsGrid.Bodies[0]).Rebuild();
            }
        }

        /// <summary>Deleting IO systems of the grid moves each selected one to the default domain.</summary>
        private void OnSyncDomainIoSystemDeleteRequested(object sender, ConfigObjectEventArgs args)
        {
            // The grid must exist before its selection can be read.
            if (m_SyncDomainIoSystemsGrid == null || m_SyncDomainIoSystemsGrid.Bodies == null)
            {
                return;
            }
            // The selected rows are copied into a list, with duplicates from overlapping areas
            // removed, before any are moved. Each RemoveIoSystem call reloads the grid and clears
            // its data source.
            foreach (SyncDomainIoSystemsGridItem item in m_SyncDomainIoSystemsGrid.Bodies[0].SelectionManager.Selection.Areas
                .SelectMany(area => area.RowIdentifiers)
                .OfType<SyncDomainIoSystemsGridItem>()
                .Distinct()
                .ToList())
            {
                RemoveIoSystem(null, item);
            }
        }

        /// <summary>The adapter of the add row: an object picker over the project navigator's IO systems.</summary>
        private ObjectPickerPropertyAdapter CreateObjectPickerPropertyAdapter(string propertyName)
        {
            // With no view context the working context is null, and the picker context is built
            // with null.
            var workingContext = (IWorkingContext)m_ViewContext?.GetService(typeof(IWorkingContext));
            // The picker is read-only whenever the view is read-only.
            return new ObjectPickerPropertyAdapter(propertyName, this, new IoSystemsObjectPickerContext(workingContext)) { ReadOnly = m_IsReadOnly };
        }

        #endregion
    }
}
