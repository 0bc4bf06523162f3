/*
 * Hosts the content of the failsafe address assignment dialog: a module grid, an online status
 * info grid, a selection board for the online connection and, for some configurations, a CPU combo
 * box. The dialog calls InitControl after construction; it counts the buttons, sets up their
 * tooltips, builds both grid data objects and creates the selection board for the target found
 * from the calling module. The user first runs Identification, which commits the board's
 * connection data and reads online data, then ticks confirm boxes and runs Assign address. Assign
 * takes each ticked module through timer start, a modal timer dialog, confirmation and
 * verification, and undoes any module that fails a step. Changing the CPU in the combo box
 * rebuilds the selection board for that CPU, and Dispose unhooks events and releases the service
 * and both grid data objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.DomainServices.Metadata.Runtime;
using Siemens.Automation.FrameApplication.ObjectContext;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.F_AL;
using Siemens.Welrator.Safety.Hwcn.UI.Interfaces;
using Siemens.Welrator.Safety.Hwcn.UI.Resources;
using Siemens.Welrator.Safety.Hwcn.UI.Services;
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment;
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.OnlineStateInfo;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.ModuleCountDialog;
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.TimerDialog;
using Button = Siemens.Automation.UI.Controls.Button;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using Label = Siemens.Automation.UI.Controls.Label;
using Panel = Siemens.Automation.UI.Controls.Panel;
using RadioButton = Siemens.Automation.UI.Controls.RadioButton;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls
{
	/// <summary>
	/// Usercontrol.
	/// </summary>
	public class AssignFAddressUserControl : Siemens.Automation.UI.Controls.UserControl,
        IAssignFAddressUserControl
	{
		/// <summary>
		/// Help file name used by SetCascadedToolTipForTheControl for the three button tooltips.
		/// </summary>
		private const string HelpFileNameTooltip = "CTProgFAIL";
		/// <summary>
		/// Help file name used with topic 1112 when the user asks for context help on the control.
		/// </summary>
		public const string HelpFileNameGlobal = "ProgFAIL";
		/// <summary>
		/// Prefix of each tooltip help ID: with the values passed for the Identification button the
		/// result is "oh-hlp:CTProgFAIL/2101".
		/// </summary>
		private const string CascadeInfo = "oh-hlp:";

		/// <summary>
		/// Created by InitSelectionBoardUi and replaced by a new instance on every
		/// RefreshSelectionBoard; it stays null until a selection board is built, which the
		/// Identification handler checks.
		/// </summary>
		private IAssignFAddressService m_AssignFAddressService;
		/// <summary>
		/// First element of the collection handed to InitControl;
		/// InitializeAndAddSelectionBoardControl casts it to IConfigObject, so it must implement
		/// that interface.
		/// </summary>
		private IConfigBase m_Caller;
		/// <summary>
		/// Built in InitializeUiDialog and set back to null by DestroyUserControl; the button
		/// handlers check it for null before they use it.
		/// </summary>
		private IAssignFAddressGridData m_ModuleListGridData;
		private IOnlineStateInfoGridData m_OnlineStateGridData;
		/// <summary>
		/// One entry per counted button; UpdateUiLanguageDialog writes into indexes 0, 1 and 2.
		/// </summary>
		private ToolTipInfo[] m_ToolTipInfo;
		private ITipInfoProvider m_TipHelpProvider;
		/// <summary>
		/// Window that hosts this control: closed by the Close button, source of the footer theme
		/// and switched to a wait cursor during identification; InitializeUiDialog reads its Theme
		/// without a null check.
		/// </summary>
		private IAssignFAddressDialogWindow m_ParentDialogWindow;
		private Siemens.Automation.UI.Controls.Grid.Grid m_ModuleListGrid;
		private Siemens.Automation.UI.Controls.Grid.Grid m_OnlineStateInfoGrid;
		/// <summary>
		/// Taken from the head module's connection target in InitializeAndAddSelectionBoardControl
		/// and replaced when the CPU combo box changes; passed to identification and to the
		/// selection board refresh.
		/// </summary>
		private IConfigBase m_CurrentSelectedTargetCpu;
		/// <summary>
		/// Number of Button controls found by CountNumberOfButtons; with the designer layout this
		/// is three (Identification, Assign address, Close).
		/// </summary>
		private int m_NumberOfButtons;
		/// <summary>
		/// Set to true only by IsProjectIntegratedSharedDeviceActivated and never reset; it decides
		/// which handler OnFCpuSelectionChanged runs.
		/// </summary>
		private bool m_IsProjectIntegratedSharedDeviceConfiguration;
		private System.ComponentModel.IContainer m_Components;
		private Label m_LabelOnlineAccess;
		private Label m_LabelOnlineStatusInfo;
		private Button m_ButtonAssignAddress;
		private Button m_ButtonIdentification;
		private Button m_ButtonClose;
		private Panel m_PanelMain;
		private Panel m_PanelFooter;
		private Label m_LabelAssignFailsafeAddress;
		private RadioButton m_RadioButtonLEDFlashing;
		private RadioButton m_RadioButtonSerialNumber;
		private Label m_LabelHints;
		private Panel m_PanelImage;
		private Label m_LabelSharedDeviceInfo;
		private GraphicsContainer m_GraphicsContainerSharedDeviceInfoIcon;
		private Label m_LabelFCpus;
		private ComboBox m_ComboBoxForMultiAssignedHeadModul;

		/// <summary>
		/// CPUs offered in the combo box, kept in the same order as its items; a selection is
		/// mapped back by name through Single, so the names in this list must be unique.
		/// </summary>
		private readonly List<IConfigBase> m_MultiAssignedCpuConfigBaseObjects = new List<IConfigBase>();

		private IServiceFactory ServiceFactory { get; }

		/// <summary>
		/// Resolved through the factory on every access, so each use asks ServiceFactory again.
		/// </summary>
		private IFailsafeNoDilService FailsafeNoDilService => ServiceFactory.GetFailsafeNoDilService();

		private IFUtilizer FUtilizer => ServiceFactory.GetFUtilizer();

		private ITimerDialogWindowFactory TimerDialogWindowFactory { get; }

		/// <summary>
		/// Constructor for the groep AssignFAddressUserControl
		/// </summary>
		public AssignFAddressUserControl(IServiceFactory serviceFactory)
        {
            // Layout stays suspended through DPI scaling and control creation and resumes at the
            // end of the constructor, so the controls get one layout pass with their final scaled
            // sizes.
            SuspendLayout();

            // anpassungen fürs dpi
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            // Stored first, because the FailsafeNoDilService and FUtilizer properties read it on
            // every access.
            ServiceFactory = serviceFactory;

			InitializeComponent();
            // Runs after InitializeComponent and sets the auto scale mode to None once more, after
            // the designer code has applied it.
            CustomizeComponent();

            TimerDialogWindowFactory = new TimerDialogWindowFactory();

            ResumeLayout();
        }

		/// <summary>
		/// Start initialization of the usercontrol
		/// </summary>
		/// <param name="objColl">ouput parameter, can be null</param>
		/// <param name="myWindow">parent dialog window</param>
		/// <param name="synchronizeJobId">Id of a synchronize job.</param>
		internal void InitControl(IConfigObjectCollection objColl,
								IAssignFAddressDialogWindow myWindow,
								int synchronizeJobId)
		{
			// objColl must contain at least one element; only element 0 is used.
			m_ParentDialogWindow	= myWindow;
			m_Caller				= objColl[0];

			// Buttons are counted before InitTooltips sizes the tooltip array from that count, and
			// both steps run before InitializeUiDialog, whose UpdateUiLanguageDialog fills the
			// array.
			CountNumberOfButtons();
			InitTooltips();

			InitializeUiDialog(synchronizeJobId);
		}

		/// <summary>
		/// Initializes object controls for the tooltips.
		/// </summary>
		private void InitTooltips()
		{
			// With zero counted buttons the array is empty and every later
			// SetCascadedToolTipForTheControl call returns early.
			m_ToolTipInfo = new ToolTipInfo[m_NumberOfButtons];
			m_TipHelpProvider = TipInfoProviderFactory.Create();
			for (var i = 0; i < m_ToolTipInfo.Length; i++)
			{
				m_ToolTipInfo[i] = new ToolTipInfo();
				// Each tooltip is registered with the provider before a control is attached to it
				// in SetCascadedToolTipForTheControl.
				m_TipHelpProvider.Register(m_ToolTipInfo[i]);
			}
		}
		/// <summary>
		/// Counts the forms buttons
		/// </summary>
		private void CountNumberOfButtons()
		{
			// Walks the whole control tree from the top-level children, so buttons inside
			// m_PanelMain and m_PanelFooter are found; the type match is exact, so subclasses of
			// Button are not counted.
			var wantedControls = new List<Control>();
			var wantedControlType = typeof(Button);
			foreach (Control ctrl in Controls)
			{
				FindSpecialControls(ctrl, wantedControlType, wantedControls);
			}
			m_NumberOfButtons = wantedControls.Count;
		}

        /// <summary>
        /// Called when help was requested for this control.
        /// </summary>
        /// <param name="hEvent"> The <see cref="HelpEventArgs"/> corresponding to the event. </param>
        protected override void OnHelpRequested(HelpEventArgs hEvent)
        {
            if (hEvent == null)
            {
                throw new ArgumentNullException(@"hEvent");
            }

            // Handled takes the result of ShowContextHelp, so the event can still go on to the
            // default handling when no help is shown.
            hEvent.Handled = HelpProviderManager.ShowContextHelp(new HelpTopicReference(HelpFileNameGlobal, 1112));
        }

        /// <summary>
        /// Event function of the executingwindow button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnButtonAssignFAddressClick(object sender, EventArgs e)
        {
            // The button is disabled before anything else, so it cannot start a second run while
            // this one waits for dialogs; nothing in this handler enables it again, and it stays
            // disabled on the early returns.
            DisableBtnAssignAddress();

            var itemsToAssign = m_ModuleListGridData;
            if (itemsToAssign == null)
            {
                return;
            }

            // Materialized once so the emptiness check and the later passes see the same set of
            // items; an empty set ends the handler.
            var moduleItemRoots = itemsToAssign.GetGridDataItemsToAssign().ToList();
            if (!moduleItemRoots.Any())
            {
                return;
            }

            var stateInfoGridData = m_OnlineStateGridData;

            if (stateInfoGridData == null)
            {
                return;
            }
            // Synchronous call of timer
            IEnumerable<IAssignFAddressGridDataItem> timerStartedModules = StartModuleTimers(moduleItemRoots);

            DialogResult timerShowResult;
            // The timer dialog is modal, and its single result decides whether every started
            // module is confirmed or undone.
            using (var timerDialog = TimerDialogWindowFactory.GeTimerDialogWindow())
            {
                timerShowResult = timerDialog.ShowDialog();
            }

            IList<IAssignFAddressGridDataItem> parentsToUpdate = new List<IAssignFAddressGridDataItem>();

            // The wait cursor covers only confirmation and verification, which run after the timer
            // dialog has closed.
            Cursor = Cursors.WaitCursor;

            // Returns the modules whose confirmation succeeded and adds the parent row of each
            // failed module to parentsToUpdate.
            var assignedModules = ConfirmModules(ref parentsToUpdate, timerStartedModules,
                                                 itemsToAssign, stateInfoGridData, timerShowResult);

            // Verification runs only after all confirmations are done and adds the parent of every
            // verified module to parentsToUpdate, so each parent's checkbox is evaluated once in
            // the next step.
            VerifyConfirmation(ref parentsToUpdate, itemsToAssign, stateInfoGridData, assignedModules);

            itemsToAssign.ReevaluateDeviceCheckboxesAfterConfirm(parentsToUpdate);

            // Identification stays enabled only while the grid still reports modules to identify.
            DeactivateIdentificationButtonIfNecessary(itemsToAssign);

            m_ModuleListGrid.Refresh();

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// If no more modules to identify are available the Identification button is disabled.
        /// </summary>
        private void DeactivateIdentificationButtonIfNecessary(IAssignFAddressGridData gridData)
        {
            // Enabling and disabling both go through helpers that change the button only when its
            // state differs.
            if (!gridData.HasModulesToIdentify())
            {
                DisableBtnIdentification();
                return;
            }

            EnableBtnIdentification();
        }

        /// <summary>
        /// The timer for those modules which are not yet confirmed is started.
        /// Those where the start of the timer is allowed are returned for further processings.
        /// </summary>
        private IEnumerable<IAssignFAddressGridDataItem> StartModuleTimers(IEnumerable<IAssignFAddressGridDataItem> gridDataItemList)
        {
            // Rows whose device is not an IFailsafeNoDilModule, or whose state is not Unassigned,
            // are skipped. A module whose timer does not start has its assignment cancelled and is
            // left out. A FailsafeNoDilBlException drops only that module, and the loop goes on
            // with the next row.
            IList<IAssignFAddressGridDataItem> startedGridDataItems = new List<IAssignFAddressGridDataItem>();

            foreach (var gridDataItem in gridDataItemList)
            {
                var failsafeNoDilModule = gridDataItem.FailsafeNoDilDevice as IFailsafeNoDilModule;

                if (failsafeNoDilModule == null || failsafeNoDilModule.AddressAssignmentState != ModuleStatus.Unassigned)
                {
                    continue;
                }

                try
                {
                    if (failsafeNoDilModule.StartTimer())
                    {
                        startedGridDataItems.Add(gridDataItem);
                    }
                    else
                    {
                        failsafeNoDilModule.CancelFAddressAssignment();
                    }
                }
                catch (FailsafeNoDilBlException)
                {
                }
            }

            return startedGridDataItems;
        }

        /// <summary>
        /// For DialogResult.Yes each module is confirmed: a success is only collected, while a
        /// failure is undone, its online fields are updated with the flag true and its parent is
        /// recorded. For any other dialog result every module is undone with the flag false.
        /// Example: modules A, B, C with result Yes and B failing gives {A, C} as the result and
        /// B's parent in parentsToUpdate. A business logic exception skips just that module.
        /// </summary>
        private IEnumerable<IAssignFAddressGridDataItem> ConfirmModules(ref IList<IAssignFAddressGridDataItem> parentsToUpdate,
                                                                        IEnumerable<IAssignFAddressGridDataItem> gridDataItemList,
                                                                        IAssignFAddressGridData gridData, IOnlineStateInfoGridData stateInfoData,
                                                                        DialogResult timerDialogResult)
        {
            IList<IAssignFAddressGridDataItem> assignedModules = new List<IAssignFAddressGridDataItem>();
            
            foreach (var gridDataItem in gridDataItemList)
            {
                try
                {
                    var failsafeNoDilModule = gridDataItem.FailsafeNoDilDevice as IFailsafeNoDilModule;

                    if (failsafeNoDilModule == null)
                    {
                        continue;
                    }

                    if (DialogResult.Yes == timerDialogResult)
                    {
                        // add address to definition list and perform online tests
                        if (failsafeNoDilModule.ConfirmAddressAssignment())
                        {
                            assignedModules.Add(gridDataItem);
                            // the checkbox and the grid is not updated at this point since the confirm process is seperated from the
                            // verify process which determines the right state after all confirmations of all modules are done
                        }
                        else
                        {
                            UndoModuleOperations(gridDataItem, failsafeNoDilModule, stateInfoData);
                            gridData.UpdateOnlineFieldsForDevice(failsafeNoDilModule, gridDataItem, true);
                            gridData.UpdateCheckboxesInUiForOneItem(gridDataItem);

                            var parent = gridDataItem.Parent;
                            if (!parentsToUpdate.Contains(parent))
                            {
                                parentsToUpdate.Add(parent);
                            }
                        }
                    }
                    else
                    {
                        UndoModuleOperations(gridDataItem, failsafeNoDilModule, stateInfoData);
                        gridData.UpdateOnlineFieldsForDevice(failsafeNoDilModule, gridDataItem, false);
                        gridData.UpdateCheckboxesInUiForOneItem(gridDataItem);

                        var parent = gridDataItem.Parent;
                        if (!parentsToUpdate.Contains(parent))
                        {
                            parentsToUpdate.Add(parent);
                        }
                    }
                }
                catch (FailsafeNoDilBlException)
                {
                }
            }

            return assignedModules;
        }

        /// <summary>
        /// Success needs both a true verification result and the state AssignedAtRuntime. A
        /// verified module gets a positive status message and its row is removed from view; any
        /// other module is undone. Either way the row's online fields and checkboxes are refreshed
        /// and its parent is recorded once. The flag passed to UpdateOnlineFieldsForDevice is the
        /// negated verification result alone.
        /// </summary>
        private void VerifyConfirmation(ref IList<IAssignFAddressGridDataItem> parentsToUpdate,
                                        IAssignFAddressGridData gridData, IOnlineStateInfoGridData stateInfoData, 
                                        IEnumerable<IAssignFAddressGridDataItem> confirmedModules)
        {
            foreach (var gridDataItem in confirmedModules)
            {
                try
                {
                    var failsafeNoDilModule = gridDataItem.FailsafeNoDilDevice as IFailsafeNoDilModule;

                    if (failsafeNoDilModule == null)
                    {
                        continue;
                    }
                    bool assignedSuccessfully = failsafeNoDilModule.VerifyAddressAssignmentConfirmation();
                    if (assignedSuccessfully && ModuleStatus.AssignedAtRuntime == failsafeNoDilModule.AddressAssignmentState)
                    {
                        stateInfoData.ShowOnlineStateInfoMsg(failsafeNoDilModule, true);

                        gridDataItem.DisableAndUncheckCheckboxesAndRemoveFromView();
                    }
                    else
                    {
                        UndoModuleOperations(gridDataItem, failsafeNoDilModule, stateInfoData);
                    }

                    gridData.UpdateOnlineFieldsForDevice(failsafeNoDilModule, gridDataItem, !assignedSuccessfully);
                    gridData.UpdateCheckboxesInUiForOneItem(gridDataItem);

                    var parent = gridDataItem.Parent;
                    if (!parentsToUpdate.Contains(parent))
                    {
                        parentsToUpdate.Add(parent);
                    }
                }
                catch (FailsafeNoDilBlException)
                {
                }
            }
        }

        /// <summary>
        /// Cancels the assignment in the business logic, writes a negative status message and
        /// unchecks and disables the confirm checkbox. It does not repaint the row; the callers
        /// call UpdateCheckboxesInUiForOneItem afterwards.
        /// </summary>
        private void UndoModuleOperations(IAssignFAddressGridDataItem gridDataItem, IFailsafeNoDilModule failsafeNoDilModule, IOnlineStateInfoGridData stateInfoData)
        {
            failsafeNoDilModule.CancelFAddressAssignment();
            stateInfoData.ShowOnlineStateInfoMsg(failsafeNoDilModule, false);

            gridDataItem.ConfirmCheckboxState = CheckState.Unchecked;
            gridDataItem.ConfirmCheckboxEnabled = false;
        }

        /// <summary>
        /// Event function of the executingwindow button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnButtonCloseClick(object sender, EventArgs e)
        {
            // Event function of the executingwindow button.

            if (m_ParentDialogWindow == null)
            {
                // Without a parent window the click does nothing.
                return;
            }

            // close the parent dialog
            m_ParentDialogWindow.Close();
        }

        /// <summary>
        /// Event function of the executingwindow button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnButtonIdentificationClick(object sender, EventArgs e)
        {
            // The handler returns without any effect unless the grid data, the address service
            // with its selection board and the serial number radio button are all present; the
            // radio button is null after disposal.
            var itemsToIdentify = m_ModuleListGridData;
            if (itemsToIdentify == null)
            {
                return;
            }

            if (m_AssignFAddressService == null || m_AssignFAddressService.SelectionBoard == null)
            {
                return;
            }

            if (m_RadioButtonSerialNumber == null)
            {
                return;
            }

            // The button is disabled and the parent shows a wait cursor while the synchronous
            // identification runs; both are restored at the end of the handler whatever the
            // outcome.
            DisableBtnIdentification();

            m_ParentDialogWindow.UseWaitCursor = true;

            // The board's current connection settings go to the grid data before the online read,
            // so identification uses what the user selected.
            CommitConnectionDataFromSelectionBoard(itemsToIdentify);

            if (itemsToIdentify.UpdateOnlineDataAndIdentify(IdentifyBySerialNumber, m_CurrentSelectedTargetCpu))
            {
                // After a successful identification the board's combo boxes are locked. This also
                // makes later calls of CommitConnectionDataFromSelectionBoard skip the flush, so
                // the connection cannot change between identification and assignment.
                m_AssignFAddressService.SelectionBoard.DisableAllComboBoxes = true;

                // The previous background image is disposed before the online picture replaces it.
                m_PanelImage.BackgroundImage?.Dispose();

                m_PanelImage.BackgroundImage = Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.GRA_PE_AssignFAddressOnline_Big;

                // update grid for all parent items
                foreach (var parentGridDataItem in itemsToIdentify.RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, AreaDescription.AllRows)).ContainedArea.RowIdentifiers.Cast<IAssignFAddressGridDataItem>())
                {
                    // Called for every row of the grid; UpdateGridAfterIdentification returns at
                    // once for rows that are not head modules.
                    UpdateGridAfterIdentification(parentGridDataItem, itemsToIdentify);
                }

                // Assign address becomes usable only when identification left at least one module
                // ready to assign.
                if (itemsToIdentify.HasModulesToAssign())
                {
                    EnableBtnAssignAddress();
                }
                else
                {
                    DisableBtnAssignAddress();
                }

                m_ModuleListGrid.Refresh();
            }
            else
            {
                // When identification fails, a not-connected message is written, but only if the
                // status grid's data is an IOnlineStateInfoGridData.
                if (m_OnlineStateInfoGrid != null && m_OnlineStateInfoGrid.Body != null)
                {
                    if (m_OnlineStateInfoGrid.Body.GridData is IOnlineStateInfoGridData stateInfoGridData)
                    {
                        stateInfoGridData.ShowOnlineStateNotConnectedInfoMsg();
                    }
                }
            }

            EnableBtnIdentification();

            m_ParentDialogWindow.UseWaitCursor = false;
        }

        /// <summary>
        /// Handles one head module row. It finds the modules selected for the current
        /// identification mode, checks them for module count discrepancies, resets every child's
        /// confirm checkbox, and updates checkboxes and status rows for the selected children. The
        /// parent's checkbox is then left unchecked. Any exception ends the processing of this row
        /// silently, and the caller's loop continues with the next row.
        /// </summary>
        private void UpdateGridAfterIdentification(IAssignFAddressGridDataItem parentGridDataItem, IAssignFAddressGridData gridData)
        {
            try
            {
                if (m_OnlineStateInfoGrid?.Body == null)
                {
                    return;
                }

                if (!(parentGridDataItem.FailsafeNoDilDevice is IFailsafeNoDilHeadModule headModule))
                {
                    return;
                }

                //identify the selected modules
                var selectedModules = gridData.GetSelectedFModules(parentGridDataItem.Children, IdentifyBySerialNumber);

                CheckModuleStatusForModuleCountDiscrepancies(parentGridDataItem.Children, selectedModules, headModule);

                // Shared across all children of this row, so the restart message box appears at
                // most once per head module.
                var restartMessageShown = false;

                // checkbox must be thrown out before re-evaluation
                foreach (var gridDataChild in parentGridDataItem.Children)
                {
                    // Every child is reset before the selected ones are evaluated, so checkboxes
                    // from an earlier identification do not carry over.
                    gridDataChild.InitializeConfirmCheckboxForModule();

                    if (gridDataChild.FailsafeNoDilDevice is IFailsafeNoDilModule childModule)
                    {
                        if (selectedModules.Contains(childModule))
                        {
                            UpdateCheckboxesOfModuleItemAndParent(parentGridDataItem, gridData, childModule, gridDataChild);

                            WriteOnlineStatusInformationOfModuleItem(childModule, ref restartMessageShown, m_OnlineStateGridData, childModule.AddressAssignmentState);
                        }
                    }
                }

                parentGridDataItem.ConfirmCheckboxState = CheckState.Unchecked;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A child's confirm checkbox is enabled only when the module is failsafe capable, its
        /// state is Unassigned and its online text equals the Unassigned resource text. The parent
        /// is enabled and repainted only on the first such child, while the child is repainted
        /// every time, whether or not it was enabled.
        /// </summary>
        private static void UpdateCheckboxesOfModuleItemAndParent(IAssignFAddressGridDataItem parentGridDataItem, IAssignFAddressGridData gridData, IFailsafeNoDilModule childModule,
                                                           IAssignFAddressGridDataItem childAddressGridDataItem)
        {
            // check confirm box and enable parent if needed
            if (childModule.IsFailsafeCapableModule && childModule.AddressAssignmentState == ModuleStatus.Unassigned &&
                childAddressGridDataItem.ModuleOnlineStateText == Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.AddressAssignmentStateUnassigned)
            {
                childAddressGridDataItem.ConfirmCheckboxEnabled = true;

                if (!parentGridDataItem.ConfirmCheckboxEnabled)
                {
                    parentGridDataItem.ConfirmCheckboxEnabled = true;
                    gridData.UpdateCheckboxesInUiForOneItem(parentGridDataItem);
                }
            }

            gridData.UpdateCheckboxesInUiForOneItem(childAddressGridDataItem);
        }

        /// <summary>
        /// Returns at once when there is no status grid data. Module count problems are reported
        /// first, whatever the module's state. Difference warnings follow only when online and
        /// offline data differ and the state is Unconfirmed or AssignedAtRuntime; for example an
        /// Unassigned module with differences gets no warning. One module can then get up to three
        /// warning rows: general, CRC and geographic address.
        /// </summary>
        private void WriteOnlineStatusInformationOfModuleItem(IFailsafeNoDilModule childModule, ref bool restartMessageShown,
                                                              IOnlineStateInfoGridData stateInfoData, ModuleStatus moduleStatus)
        {
            if (stateInfoData == null)
            {
                return;
            }
            // Information is written only for candidates with actually read data of module info.
            var onlineOfflineAddressesComparison = childModule.OnlineOfflineAddressComparison;

            restartMessageShown = UpdateInfoGridOnModuleCountMismatch(onlineOfflineAddressesComparison, stateInfoData, childModule, restartMessageShown);

            // For modules that support an F base ID, that comparison must match as well before the
            // module counts as fully equal.
            var hasEqualityOnlineOffline = childModule.IsFailsafeBaseIdCapableModule
                    ? OnlineOfflineCompareResultEvaluator.HasFullOnlineOfflineEquality(childModule.OnlineOfflineAddressComparison, childModule.OnlineOfflineFBaseIdComparison)
                    : OnlineOfflineCompareResultEvaluator.HasFullOnlineOfflineEquality(childModule.OnlineOfflineAddressComparison);

            if (hasEqualityOnlineOffline || ((ModuleStatus.Unconfirmed != moduleStatus) && (ModuleStatus.AssignedAtRuntime != moduleStatus)))
            {
                return;
            }

            if (!hasEqualityOnlineOffline)
            {
                stateInfoData.ShowOnlineStateOnlineOfflineDifferencesInfoMsg(childModule, Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.WarnOnlineOfflineAddressDifferences);
            }

            if (!onlineOfflineAddressesComparison.CrcAreEqual)
            {
                stateInfoData.ShowOnlineStateOnlineOfflineDifferencesInfoMsg(childModule, Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.WarnOnlineOfflineCrcDifferences);
            }

            if (!onlineOfflineAddressesComparison.GeoAddressesAreEqual)
            {
                stateInfoData.ShowOnlineStateOnlineOfflineDifferencesInfoMsg(childModule, Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.WarnOnlineOfflineGeoAddressDifferences);
            }
        }

        /// <summary>
        /// PlusLess writes a count mismatch error; RestartRequired writes a restart error and shows
        /// the message box if it has not been shown yet. The returned flag is the caller's flag,
        /// set to true once a restart was reported.
        /// </summary>
        private bool UpdateInfoGridOnModuleCountMismatch(IFailsafeNoDilOnlineOfflineAddressCompareResult onlineOfflineAddressesComparison,
                                                         IOnlineStateInfoGridData stateInfoData, IFailsafeNoDilModule childModule, bool restartMessageShown)
        {
            if (onlineOfflineAddressesComparison.OnlineModuleCountCompare == ModuleCountResult.PlusLess)
            {
                stateInfoData.ShowErrorMessage(childModule, Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.ErrorOnlineModuleCountMissmatch);
            }

            //An updated online information requires a restart of the configured devices.
            if (onlineOfflineAddressesComparison.OnlineModuleCountCompare == ModuleCountResult.RestartRequired)
            {
                stateInfoData.ShowErrorMessage(childModule, Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.RestartOnlineInformation);

                restartMessageShown = ShowRestartMessageBoxIfNecessary(restartMessageShown);
            }

            return restartMessageShown;
        }

        /// <summary>
        /// Shows the box only while the flag is false and always returns true, so after the first
        /// RestartRequired module the caller's flag stays set.
        /// </summary>
        private bool ShowRestartMessageBoxIfNecessary(bool restartMessageShown)
        {
            if (!restartMessageShown)
            {
                Siemens.Automation.UI.Controls.MessageBox.Show(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.RestartText, Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.RestartHelp,
                    Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.RestartRequired, Siemens.Automation.UI.Controls.MessageBoxButtons.OK, Siemens.Automation.UI.Controls.MessageBoxIcon.Information);
            }

            return true;
        }

        /// <summary>
        /// When at least one selected module is in state ModulTooMuch, a modal ModuleCountDialog
        /// gets all selected modules and the head module. Afterwards the online fields are
        /// refreshed for every table entry whose module is among the selected ones. When no module
        /// has that state, the method returns without a dialog or refresh.
        /// </summary>
        private void CheckModuleStatusForModuleCountDiscrepancies(IEnumerable<IAssignFAddressGridDataItem> tableEntries,
                                                                  IEnumerable<IFailsafeNoDilModule> selectedModules, IFailsafeNoDilHeadModule headModule)
        {
            var anyModuleOfHeadModuleHasModuleCountDiscrepancie = false;

            // Materialized once so the state scan, the dialog and the Contains checks all work on
            // the same list.
            var failsafeNoDilModules = selectedModules.ToList();
            foreach (var failsafeNoDilModule in failsafeNoDilModules)
            {
                if (failsafeNoDilModule.AddressAssignmentState == ModuleStatus.ModulTooMuch)
                {
                    anyModuleOfHeadModuleHasModuleCountDiscrepancie = true;
                    break;
                }
            }

            if (!anyModuleOfHeadModuleHasModuleCountDiscrepancie)
            {
                return;
            }

            using (var moduleCountDialog = new ModuleCountDialog.ModuleCountDialog(failsafeNoDilModules, headModule))
            {
                moduleCountDialog.ShowDialog();
            }

            foreach (var gridDataChild in tableEntries) // refresh needed //  Icons for ModulStateXXX
            {
                var failsafeNoDilModule = gridDataChild.FailsafeNoDilDevice as IFailsafeNoDilModule;

                if (failsafeNoDilModule != null && failsafeNoDilModules.Contains(failsafeNoDilModule))
                {
                    m_ModuleListGridData.UpdateOnlineFieldsForDevice(gridDataChild.FailsafeNoDilDevice, gridDataChild, false);
                }
            }
        }

        /// <summary>
        /// Runs only while the board's combo boxes are unlocked, that is before the first
        /// successful identification. Settings are flushed before the connection type and target
        /// info are read, and a null target info leaves the grid's connection data as it was.
        /// </summary>
        private void CommitConnectionDataFromSelectionBoard(IAssignFAddressGridData gridData)
        {
            if (!m_AssignFAddressService.SelectionBoard.DisableAllComboBoxes)
            {
                m_AssignFAddressService.SelectionBoard.FlushConnectionInfoSettings();

                var connectionType = m_AssignFAddressService.SelectionBoard.ConnectionType;
                var targetConnectionInfo = m_AssignFAddressService.SelectionBoard.GetRecentTargetConnectionInfo();
                if (targetConnectionInfo != null)
                {
                    gridData.SetConnectionDataForDlc(connectionType, targetConnectionInfo);
                }
            }
        }

        private void CustomizeComponent()
        {
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.None);
        }

        /// <summary>
        /// Texts are set and both action buttons disabled before the grids are built. The module
        /// grid data gets an online handler and the synchronize job ID, and its two events are
        /// subscribed here and unsubscribed in DestroyUserControl. The status grid starts from an
        /// empty list. The selection board is built last, after the footer theme has been applied.
        /// </summary>
        private void InitializeUiDialog(int synchronizeJobId)
        {
            UpdateUiLanguageDialog();

            // first: disable all controls to initialize the ui without error
            DisableAllControls();

            m_ModuleListGridData = new AssignFAddressGridData(m_ModuleListGrid, m_Caller, new AssignFAddressGridDataOnlineHandler(FailsafeNoDilService), FailsafeNoDilService, synchronizeJobId);
            m_ModuleListGridData.AutomatedTerminationRequest += TerminateDialogBySystemRequest;
            m_ModuleListGridData.SerialNumberInvalidMessageInfo += SerialNumberInvalidErrorMessage;
            m_ModuleListGridData.CreateGrid();

            // Empty list backing the status grid; messages are added later through
            // IOnlineStateInfoGridData.
            var stateInfoList = new ArrayList();
            m_OnlineStateGridData = new OnlineStateInfoGridData(m_OnlineStateInfoGrid, stateInfoList);
            m_OnlineStateGridData.CreateGrid();

            // for some reason the close button is not initially visible on some machines
            m_ButtonClose.Show();

            // set dialog colors and font, they are independent of the size of the dialog
            m_PanelFooter.BackColor = m_ParentDialogWindow.Theme.Color.DialogDark;
            m_PanelFooter.Font = m_ParentDialogWindow.Theme.Font.Default;

            // Also sets m_CurrentSelectedTargetCpu, which the following RefreshSelectionBoard call
            // uses.
            InitializeAndAddSelectionBoardControl();

            // For connection types other than PROFINET, removes and rebuilds the selection board
            // that was just created, now bound to the current target CPU. For PROFINET the board
            // keeps the head module as its target. This does nothing if no board was created.
            if (FailsafeNoDilService?.GetConnectionType() != "Pnio")
            {
                RefreshSelectionBoard(m_CurrentSelectedTargetCpu);
            }
        }

		/// <summary>
		/// Returns without a target CPU or a board when there is no failsafe service. The target
		/// CPU is the connection target of the caller's redundant primary head module. A combo box
		/// appears when the CPU is in a project-integrated shared device configuration, checked
		/// first, or else when the CPU is redundant. RefreshSelectionBoard does nothing until the
		/// board below exists.
		/// </summary>
		private void InitializeAndAddSelectionBoardControl()
		{
			if (FailsafeNoDilService == null)
			{
				return;
			}

			var callerConfigObject = ((IConfigObject)m_Caller).ConfigObject;

			var connectionType = FailsafeNoDilService.GetConnectionType();

			m_CurrentSelectedTargetCpu = GetCpuAssignedToHeadModule(callerConfigObject.CoreObject).GetConfigObject();

			if (IsProjectIntegratedSharedDeviceActivated())
			{
                InitPisdCpuComboBox();
            }
			else if (m_CurrentSelectedTargetCpu.CoreObject.IsRedundant())
			{
				InitHfCpuComboBox();
			}

			// For the "Pnio" connection type the board targets the head module found for the
			// caller, and for any other type it targets the CPU.
			var designatedTarget = connectionType == "Pnio"
					? FailsafeNoDilService.GetHeadModuleForFaaFromModule(callerConfigObject).CoreObject
					: GetCpuAssignedToHeadModule(callerConfigObject.CoreObject);

			InitSelectionBoardUi(designatedTarget);

			// Resolves the primary head module of a redundant pair first and then asks the service
			// for its connection target.
			ICoreObject GetCpuAssignedToHeadModule(ICoreObject callerConfigCoreObject)
			{
				return FailsafeNoDilService.GetConnectionTarget(FUtilizer.Navigation.GetRedundantPrimaryHeadmodule(callerConfigCoreObject).GetConfigObject());
			}
		}

		/// <summary>
		/// Adds exactly two entries, the current CPU and then its redundant partner, with item
		/// names in the same order, and preselects the current CPU.
		/// </summary>
		private void InitHfCpuComboBox()
		{
			m_MultiAssignedCpuConfigBaseObjects.Add(m_CurrentSelectedTargetCpu);
			m_MultiAssignedCpuConfigBaseObjects.Add(m_CurrentSelectedTargetCpu.CoreObject.GetRedundantPartner().GetConfigObject());

			m_MultiAssignedCpuConfigBaseObjects.ForEach(t =>
			{
                m_ComboBoxForMultiAssignedHeadModul.Items.Add(t.CoreObject.GetName());
            });

			m_ComboBoxForMultiAssignedHeadModul.SelectedItem = m_CurrentSelectedTargetCpu.CoreObject.GetName();
			m_ComboBoxForMultiAssignedHeadModul.Visible = true;
			m_LabelFCpus.Visible = true;
		}

		/// <summary>
		/// Lists every controller of the caller's head module that is in safety mode. The selection
		/// falls back to the first entry when the current CPU's name is not among them.
		/// </summary>
		private void InitPisdCpuComboBox()
		{
			if (FailsafeNoDilService != null)
			{
				var coreObject = FailsafeNoDilService.GetHeadModuleForFaaFromModule(m_Caller).CoreObject;
				FUtilizer.Navigation.GetAllControllersOfHeadModule(coreObject).Select(co => co.GetConfigObject())
						 .Where(controler => FUtilizer.Base.IsCpuInSafetyMode((IConfigObject)controler))
						 .Cast<IConfigObject>()
						 .ForEach(controller => m_MultiAssignedCpuConfigBaseObjects.Add(controller.ConfigObject));

				m_MultiAssignedCpuConfigBaseObjects.ForEach(controller =>
				{
					m_ComboBoxForMultiAssignedHeadModul.Items.Add(controller.CoreObject.GetName());
				});

				SetInitialSelectedItem();
				m_ComboBoxForMultiAssignedHeadModul.Visible = true;
				m_LabelFCpus.Visible = true;
			}
		}

		private void SetInitialSelectedItem()
		{
			m_ComboBoxForMultiAssignedHeadModul.SelectedItem = m_CurrentSelectedTargetCpu.CoreObject.GetName();

			// Setting SelectedItem to a name that is not in the list leaves the selection null,
			// which triggers the fallback.
			if (m_ComboBoxForMultiAssignedHeadModul.SelectedItem == null)
			{
				m_ComboBoxForMultiAssignedHeadModul.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Adds the selection board control to the dialog UI.
		/// </summary>
		private void AddSelectionBoardToUi()
		{
            // Only a board that is a Control is placed in the main panel, at a DPI-scaled
            // position.
            if (m_AssignFAddressService.SelectionBoard is Control controlAssignFAddressService)
            {
                // selection board control will be destroyed by UI dispose
                m_PanelMain.Controls.Add(controlAssignFAddressService);
                controlAssignFAddressService.Location = DpiAwarenessHelper.GetScaledPoint(new Point(471, 30));
            }
        }

		/// <summary>
		/// Initializes the selection board and related UI.
		/// </summary>
		/// <param name="designatedTarget">The target CPU of this selection board.</param>
		private void InitSelectionBoardUi(ICoreObject designatedTarget)
		{
			// Each call creates a new address service and configures its board before InitControl.
			// Lifelist mode is used when the service reports no gateway support, and the address
			// entry line is hidden for "Pnio". Without gateway support the shared device hint and
			// its icon are shown. The board is added to the panel only when its InitControl
			// returns true; otherwise the service is kept but nothing is shown.
			var gatewaySupport = FailsafeNoDilService.GetGatewaySupport();
			var connectionType = FailsafeNoDilService.GetConnectionType();

			m_AssignFAddressService = ServiceFactory.CreateAssignFAddressService();
			m_AssignFAddressService.SelectionBoard.DisableAllComboBoxes = false;
			m_AssignFAddressService.SelectionBoard.IsUsedInLifelistMode = !gatewaySupport;
			m_AssignFAddressService.SelectionBoard.ConnectionType = connectionType;
			m_AssignFAddressService.SelectionBoard.IsUsedInModalDialog = true;
			m_AssignFAddressService.SelectionBoard.ShowEnterAddressLine = connectionType != "Pnio";

			if (!gatewaySupport)
			{
				m_GraphicsContainerSharedDeviceInfoIcon.Show();
				m_LabelSharedDeviceInfo.Show();
			}

			// modification of ui takes place afterwards because there AssignFAddressService needs to be set
			if (m_AssignFAddressService.SelectionBoard.InitControl(designatedTarget))
			{
				// Adds the selection board control to the dialog UI.
				AddSelectionBoardToUi();
			}
        }
        /// <summary>
        /// Builds the board for the core object of the given CPU.
        /// </summary>
        private void CreateNewSelectionBoard(IConfigBase targetCpu)
		{
			InitSelectionBoardUi(targetCpu.CoreObject);
		}

		/// <summary>
		/// Does nothing unless a board already exists as a Control. The old board is taken out of
		/// the panel before its controller is disposed, and then a new one is built for the given
		/// CPU.
		/// </summary>
		private void RefreshSelectionBoard(IConfigBase currentSelectedTargetCpu)
		{
			if (m_AssignFAddressService?.SelectionBoard is Control controlAssignFAddressService)
			{
				m_PanelMain.Controls.Remove(controlAssignFAddressService);
				m_AssignFAddressService.DisposeController();
				CreateNewSelectionBoard(currentSelectedTargetCpu);
			}
		}

		/// <summary>
		/// Returns true on the first assigned head module that is a project-integrated shared
		/// device configuration and sets the flag as a side effect; when none is found, the flag
		/// keeps its previous value.
		/// </summary>
		private bool IsProjectIntegratedSharedDeviceActivated()
		{
			foreach (var headModule in FUtilizer.Navigation.GetAssignedHeadModules(m_CurrentSelectedTargetCpu.CoreObject))
			{
				if (FUtilizer.Base.IsPisdConfiguration(headModule))
				{
					m_IsProjectIntegratedSharedDeviceConfiguration = true;
					return true;
				}
			}

			return false;
		}

		private void OnFCpuSelectionChanged(object sender, EventArgs e)
		{
			// The flag was set during initialization, so one combo box serves both the shared
			// device and the redundant CPU cases.
			if (m_IsProjectIntegratedSharedDeviceConfiguration)
			{
				OnPISDCpuSelectionChanged();
			}
			else
			{
				OnHfCpuSelectionChanged();
			}
		}

		private void OnHfCpuSelectionChanged()
		{
			// Single throws when no entry, or more than one, has the combo box text as its name.
			m_CurrentSelectedTargetCpu = m_MultiAssignedCpuConfigBaseObjects.Single(t => t.CoreObject.GetName().Equals(m_ComboBoxForMultiAssignedHeadModul.Text));

			RefreshSelectionBoard(m_CurrentSelectedTargetCpu);
		}

		private void OnPISDCpuSelectionChanged()
		{
			// The order matters: pending assignments of the head module are cancelled before the
			// grid switches to the new CPU, and the UI and board are rebuilt only after the
			// switch.
			ActionBeforePisdCpuComboBoxChange();
			ActionForPisdCpuComboBoxChange();
			ActionAfterPisdCpuComboBoxChange();
		}

		private void ActionBeforePisdCpuComboBoxChange()
		{
			FailsafeNoDilService.CancelAllAssignableModulesOfHeadModule();
		}

		private void ActionForPisdCpuComboBoxChange()
		{
			m_CurrentSelectedTargetCpu = m_MultiAssignedCpuConfigBaseObjects
					.Single(t => t.CoreObject.GetName().Equals(m_ComboBoxForMultiAssignedHeadModul.Text));

			m_ModuleListGridData.ChangeTargetCpuForConnection(m_CurrentSelectedTargetCpu);
		}

		private void ActionAfterPisdCpuComboBoxChange()
		{
			m_ModuleListGridData.UpdateUiAfterPlcChange();
			RefreshSelectionBoard(m_CurrentSelectedTargetCpu);
		}

		private void OnRadioButtonSerialNumberCheckedChanged(object sender, EventArgs e)
		{
			// Registered only on the serial number radio button; its Checked value tells which
			// identification mode is active.
			var radioButtonSerialNumber = (RadioButton)sender;

			// The grid learns the new mode from the argument before IdentifyBySerialNumber is
			// updated.
			m_ModuleListGridData.AdaptUiToChangedIdentificationMode(radioButtonSerialNumber.Checked);

			IdentifyBySerialNumber = radioButtonSerialNumber.Checked;
			// Any change of mode makes Identification available again.
			EnableBtnIdentification();
		}

		/// <summary>
		/// Initialize ui.
		/// </summary>
		private void UpdateUiLanguageDialog()
		{
			// Resource texts replace the placeholder texts set in InitializeComponent.
			m_LabelOnlineAccess.Text						= new MultiLanguageString("Label_OnlineAccess", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))								.ToString();
			m_LabelOnlineStatusInfo.Text					= new MultiLanguageString("Label_OnlineStatusInfo", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))							.ToString();
			m_LabelAssignFailsafeAddress.Text				= new MultiLanguageString("Label_AssignFailsafeAddress", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))						.ToString();
			m_LabelFCpus.Text								= new MultiLanguageString("Label_CpuSelection", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))								.ToString();
			m_ButtonAssignAddress.Text						= new MultiLanguageString("Label_AFA_btnAssign", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))							.ToString();
			m_RadioButtonLEDFlashing.Text					= new MultiLanguageString("RadioButton_LEDFlashing", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))						.ToString();
			m_RadioButtonSerialNumber.Text					= new MultiLanguageString("RadioButton_SerialNumber", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))						.ToString();
			m_LabelHints.Text								= new MultiLanguageString("Label_Hints", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))									.ToString();
			m_LabelSharedDeviceInfo.Text					= new MultiLanguageString("Label_SharedDeviceInfo", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))						.ToString();

			// Buttons
			m_ButtonIdentification.Text						= new MultiLanguageString("Label_Identification", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))							.ToString();
			m_ButtonClose.Text								= new MultiLanguageString("Label_Close", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources))									.ToString();

            // Tooltip indexes 0, 1 and 2 line up with the three counted buttons; an index at or
            // above the count is ignored.
            SetCascadedToolTipForTheControl(m_ButtonIdentification, 2101, "AssgnFAdrrIdentificationToolTip", HelpFileNameTooltip, 0);
			SetCascadedToolTipForTheControl(m_ButtonAssignAddress, 2102, "AssgnFAdrrAssignToolTip", HelpFileNameTooltip, 1);
			SetCascadedToolTipForTheControl(m_ButtonClose, 2103, "AssgnCloseToolTip", HelpFileNameTooltip, 2);
		}

		/// <summary>
		/// Release unmanaged resources.
		/// </summary>
		/// <param name="disposing">true if managed resourses should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Releases in order: the component container, then the address service and grid data,
			// with their events unhooked, then the control event handlers. The child controls
			// themselves are disposed by base.Dispose as children of this control.
			if (disposing)
			{
                m_Components?.Dispose();
                m_Components = null;

				DestroyUserControl();
				DisposeComponents();

				m_LabelOnlineAccess			    = null;
				m_LabelOnlineStatusInfo			= null;
				m_ModuleListGrid			    = null;
                m_OnlineStateInfoGrid		    = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each part is released only if present and then set to null, so a second call finds
		/// nothing left to release.
		/// </summary>
		private void DestroyUserControl()
		{
			if (m_AssignFAddressService != null)
			{
				m_AssignFAddressService.DisposeController();
				m_AssignFAddressService = null;
			}

			if (m_ModuleListGridData != null)
			{
				m_ModuleListGridData.AutomatedTerminationRequest -= TerminateDialogBySystemRequest;
				m_ModuleListGridData.SerialNumberInvalidMessageInfo -= SerialNumberInvalidErrorMessage;
				m_ModuleListGridData.Dispose();
				m_ModuleListGridData = null;
			}

			if (m_OnlineStateGridData != null)
			{
				m_OnlineStateGridData.Dispose();
				m_OnlineStateGridData = null;
			}
		}

		/// <summary>
		/// Switches between options LedFlashing and the serial number
		/// Indicates if the connetcted devices have to identified by serial number.
		/// </summary>
		private bool IdentifyBySerialNumber { get; set; }

		/// <summary>
		/// Disables all controls.
		/// </summary>
		private void DisableAllControls()
		{
			// Only the two action buttons are disabled; Close stays usable.
			m_ButtonAssignAddress.Enabled = false;
			m_ButtonIdentification.Enabled = false;
		}

		/// <summary>
		/// Enables button "Identification" if it is not enabled.
		/// </summary>
		public void EnableBtnIdentification()
		{
			// The button is refreshed right away because the handlers that change it go on with
			// synchronous work on the UI thread before the next paint.
			if (!m_ButtonIdentification.Enabled)
			{
				m_ButtonIdentification.Enabled = true;
				m_ButtonIdentification.Refresh();
			}
		}

		/// <summary>
		/// Disables button "Identification" if it is enabled.
		/// </summary>
		public void DisableBtnIdentification()
		{
			if (m_ButtonIdentification.Enabled)
			{
				m_ButtonIdentification.Enabled = false;
				m_ButtonIdentification.Refresh();
			}
		}

		/// <summary>
		/// Enables button "Assign address" if it is not enabled.
		/// </summary>
		public void EnableBtnAssignAddress()
		{
			if (!m_ButtonAssignAddress.Enabled)
			{
				m_ButtonAssignAddress.Enabled = true;
				m_ButtonAssignAddress.Refresh();
			}
		}

		/// <summary>
		/// Disables button "Assign address".
		/// </summary>
		public void DisableBtnAssignAddress()
		{
			if (m_ButtonAssignAddress.Enabled)
			{
				m_ButtonAssignAddress.Enabled = false;
				m_ButtonAssignAddress.Refresh();
			}
		}

		/// <summary>
		/// Disables the serial number radio button if available.
		/// </summary>
		public void DisableAndUncheckRbSerialNumber()
		{
			// Unchecking is done before disabling, and each step runs only when needed. When the
			// control raises CheckedChanged for this change,
			// OnRadioButtonSerialNumberCheckedChanged switches the grid back to LED identification
			// and enables Identification.
			if (m_RadioButtonSerialNumber.Checked)
			{
				m_RadioButtonSerialNumber.Checked = false;
				m_RadioButtonSerialNumber.Refresh();
			}
			if (m_RadioButtonSerialNumber.Enabled)
			{
				m_RadioButtonSerialNumber.Enabled = false;
				m_RadioButtonSerialNumber.Refresh();
			}
		}

		private void SetCascadedToolTipForTheControl(Control ctrl, int helpId, string toolTipId, string helpFileName, int nToolTipIndex)
		{
			// An index outside the counted buttons is ignored; this also covers the case of no
			// buttons at all.
			if (nToolTipIndex >= m_NumberOfButtons || m_NumberOfButtons == 0)
			{
				return;
			}

			// text
			m_ToolTipInfo[nToolTipIndex].ToolTipStandardText =
					new MultiLanguageString(toolTipId, typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources));

			// help
			if (!string.IsNullOrEmpty(helpFileName))
			{
				// A help link is attached only when a help file name is given; the tooltip text is
				// set either way.
				m_ToolTipInfo[nToolTipIndex].HelpID = CascadeInfo + helpFileName + "/" + helpId;
			}

			// tooltip and format
			m_ToolTipInfo[nToolTipIndex].SetToolTip(ctrl);
		}

		/// <summary>
		/// This function will close the dialog window if the system sends this request.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The EventArgs.</param>
		private void TerminateDialogBySystemRequest(object sender, EventArgs e)
		{
			// The handler removes itself first, so a repeated termination request does not close
			// the window twice; the close then follows the Close button path.
			m_ModuleListGridData.AutomatedTerminationRequest -= TerminateDialogBySystemRequest;
			OnButtonCloseClick(sender, e);
		}

		private void SerialNumberInvalidErrorMessage(object sender, EventArgs e)
		{
			// Shown as a modal standard error box with the localized text and caption.
			var errorMessageSerialNumberInvalid = new MultiLanguageString("ErrorMessageSerialNumberInvalid", typeof(Resources.Resources)).ToString();
			var errorMessageSerialNumberInvalidMsgBoxCaption = new MultiLanguageString("ErrorMessageSerialNumberInvalidMsgBoxCaption", typeof(Resources.Resources)).ToString();

			System.Windows.Forms.MessageBox.Show(errorMessageSerialNumberInvalid, errorMessageSerialNumberInvalidMsgBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
		}

		/// <summary>
		/// Collect whished objects from all controls.
		/// </summary>
		private void FindSpecialControls(Control currentControl, Type controlType, List<Control> allControls)
		{
			// Recursion goes into any control that has children, and such a container is never
			// matched itself; only leaf controls of exactly the given type are collected, each
			// once.
			if (currentControl.Controls.Count > 0)
			{
				foreach (Control ctrl in currentControl.Controls)
				{
					FindSpecialControls(ctrl, controlType, allControls);
				}
			}
			else
			{
				if (currentControl.GetType() == controlType)	// match
				{
					if (!allControls.Contains(currentControl))
					{
						allControls.Add(currentControl);
					}
				}
			}
		}

		#region Windows Form Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignFAddressUserControl));
			m_PanelMain = new Panel();
			m_PanelImage = new Panel();
			m_LabelHints = new Label();
			m_RadioButtonSerialNumber = new RadioButton();
			m_RadioButtonLEDFlashing = new RadioButton();
			m_LabelAssignFailsafeAddress = new Label();
			m_LabelFCpus = new Label();
			m_ComboBoxForMultiAssignedHeadModul = new ComboBox();
			m_LabelOnlineAccess = new Label();
			m_LabelOnlineStatusInfo = new Label();
			m_ButtonAssignAddress = new Button();
			m_ButtonIdentification = new Button();
			m_ModuleListGrid = new Siemens.Automation.UI.Controls.Grid.Grid();
			m_OnlineStateInfoGrid = new Siemens.Automation.UI.Controls.Grid.Grid();
			m_PanelFooter = new Panel();
			m_ButtonClose = new Button();
			m_LabelSharedDeviceInfo = new Label();
			m_GraphicsContainerSharedDeviceInfoIcon = new GraphicsContainer();
			m_PanelMain.SuspendLayout();
			m_PanelFooter.SuspendLayout();
			SuspendLayout();
			// 
			// m_PanelMain
			// 
			m_PanelMain.Controls.Add(m_PanelImage);
			m_PanelMain.Controls.Add(m_LabelHints);
			m_PanelMain.Controls.Add(m_RadioButtonSerialNumber);
			m_PanelMain.Controls.Add(m_RadioButtonLEDFlashing);
			m_PanelMain.Controls.Add(m_LabelAssignFailsafeAddress);
			m_PanelMain.Controls.Add(m_LabelFCpus);
			m_PanelMain.Controls.Add(m_ComboBoxForMultiAssignedHeadModul);
			m_PanelMain.Controls.Add(m_LabelOnlineAccess);
			m_PanelMain.Controls.Add(m_LabelOnlineStatusInfo);
			m_PanelMain.Controls.Add(m_ButtonAssignAddress);
			m_PanelMain.Controls.Add(m_ButtonIdentification);
			m_PanelMain.Controls.Add(m_ModuleListGrid);
			m_PanelMain.Controls.Add(m_OnlineStateInfoGrid);
			m_PanelMain.Controls.Add(m_LabelSharedDeviceInfo);
			m_PanelMain.Controls.Add(m_GraphicsContainerSharedDeviceInfoIcon);
			m_PanelMain.Location = new Point(16, 3);
			m_PanelMain.Name = "m_PanelMain";
			m_PanelMain.Size = new Size(1124, 767);
			m_PanelMain.TabIndex = 17;
			// 
			// m_PanelImage
			// 
			m_PanelImage.BackgroundImage = resources.GetObject("m_PanelImage.BackgroundImage") as Image;
			m_PanelImage.BackgroundImageLayout = ImageLayout.Center;
			m_PanelImage.Location = new Point(10, 70);
			m_PanelImage.Name = "m_PanelImage";
			m_PanelImage.Size = new Size(376, 84);
			m_PanelImage.TabIndex = 20;
			// 
			// m_GraphicsContainerSharedDeviceInfoIcon
			// 
			m_GraphicsContainerSharedDeviceInfoIcon.CanDrawFocusLine = false;
			m_GraphicsContainerSharedDeviceInfoIcon.Location = new Point(11, 170);
			m_GraphicsContainerSharedDeviceInfoIcon.Name = "m_GraphicsContainerSharedDeviceInfoIcon";
			m_GraphicsContainerSharedDeviceInfoIcon.ResizeMode = GraphicsContainerResizeModes.None;
			m_GraphicsContainerSharedDeviceInfoIcon.Size = new Size(16, 16);
			m_GraphicsContainerSharedDeviceInfoIcon.TabIndex = 26;
			using (var infoWarningIcon = new System.Drawing.Icon(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources.ICO_PE_InfoWarning, 16, 16))
			using (var scaledInfoWarningIcon = DpiAwarenessHelper.GetIconFromImageResource(infoWarningIcon))
			{
				m_GraphicsContainerSharedDeviceInfoIcon.Image = scaledInfoWarningIcon.ToBitmap();
			}
			m_GraphicsContainerSharedDeviceInfoIcon.Hide();

			// 
			// m_LabelSharedDeviceInfo
			// 
			m_LabelSharedDeviceInfo.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Single;
			m_LabelSharedDeviceInfo.Location = new Point(30, 170);
			m_LabelSharedDeviceInfo.Name = "m_LabelSharedDeviceInfo";
			m_LabelSharedDeviceInfo.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Auto;
			m_LabelSharedDeviceInfo.Size = new Size(229, 21);
			m_LabelSharedDeviceInfo.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
			m_LabelSharedDeviceInfo.TabIndex = 25;
			m_LabelSharedDeviceInfo.Text = "";
			m_LabelSharedDeviceInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			m_LabelSharedDeviceInfo.Hide();
			// 
			// m_LabelHints
			// 
			m_LabelHints.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Double;
			m_LabelHints.Location = new Point(11, 291);
			m_LabelHints.Margin = new Padding(0);
			m_LabelHints.Name = "m_LabelHints";
			m_LabelHints.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Auto;
			m_LabelHints.Size = new Size(848, 55);
			m_LabelHints.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
			m_LabelHints.TabIndex = 19;
			m_LabelHints.Text = "Please check first the module to be identified and press \"identification\".\r\nThen confirm the module response in the table and finally assign the failsafe address by pressing \"Assign address\".";
			m_LabelHints.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_RadioButtonSerialNumber
			// 
			m_RadioButtonSerialNumber.AreaRectangle = new Rectangle(0, 0, 209, 18);
			m_RadioButtonSerialNumber.AutoSize = true;
			m_RadioButtonSerialNumber.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Double;
			m_RadioButtonSerialNumber.Location = new Point(770, 226);
			m_RadioButtonSerialNumber.Name = "m_RadioButtonSerialNumber";
			m_RadioButtonSerialNumber.Size = new Size(190, 18);
			m_RadioButtonSerialNumber.TabIndex = 18;
			m_RadioButtonSerialNumber.TabStop = true;
			m_RadioButtonSerialNumber.Text = "Identification by serial number";
			m_RadioButtonSerialNumber.UseVisualStyleBackColor = true;
			m_RadioButtonSerialNumber.CheckedChanged += OnRadioButtonSerialNumberCheckedChanged;
			// 
			// m_RadioButtonLEDFlashing
			// 
			m_RadioButtonLEDFlashing.AreaRectangle = new Rectangle(0, 0, 200, 18);
			m_RadioButtonLEDFlashing.AutoSize = true;
			m_RadioButtonLEDFlashing.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Double;
			m_RadioButtonLEDFlashing.Location = new Point(770, 204);
			m_RadioButtonLEDFlashing.Name = "m_RadioButtonLEDFlashing";
			m_RadioButtonLEDFlashing.Size = new Size(181, 18);
			m_RadioButtonLEDFlashing.TabIndex = 17;
			m_RadioButtonLEDFlashing.TabStop = true;
			m_RadioButtonLEDFlashing.Text = "Identification by LED flashing";
			m_RadioButtonLEDFlashing.UseVisualStyleBackColor = true;
			m_RadioButtonLEDFlashing.Checked = true;
			// 
			// m_LabelAssignFailsafeAddress
			// 
			m_LabelAssignFailsafeAddress.Font = new Font("Siemens IxsaLor Basic", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
			m_LabelAssignFailsafeAddress.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Double;
			m_LabelAssignFailsafeAddress.Location = new Point(710, 180);
			m_LabelAssignFailsafeAddress.Name = "m_LabelAssignFailsafeAddress";
			m_LabelAssignFailsafeAddress.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Auto;
			m_LabelAssignFailsafeAddress.Size = new Size(229, 21);
			m_LabelAssignFailsafeAddress.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
			m_LabelAssignFailsafeAddress.TabIndex = 16;
			m_LabelAssignFailsafeAddress.Text = "Assign failsafe address via:";
			m_LabelAssignFailsafeAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_LabelOnlineAccess
			// 
			m_LabelOnlineAccess.Font = new Font("Siemens IxsaLor Basic", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
			m_LabelOnlineAccess.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Double;
			m_LabelOnlineAccess.Location = new Point(710, 10);
			m_LabelOnlineAccess.Name = "m_LabelOnlineAccess";
			m_LabelOnlineAccess.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Auto;
			m_LabelOnlineAccess.Size = new Size(229, 21);
			m_LabelOnlineAccess.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
			m_LabelOnlineAccess.TabIndex = 15;
			m_LabelOnlineAccess.Text = "Online access";
			m_LabelOnlineAccess.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_LabelOnlineStatusInfo
			// 
			m_LabelOnlineStatusInfo.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Double;
			m_LabelOnlineStatusInfo.Location = new Point(11, 673);
			m_LabelOnlineStatusInfo.Name = "m_LabelOnlineStatusInfo";
			m_LabelOnlineStatusInfo.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Auto;
			m_LabelOnlineStatusInfo.Size = new Size(229, 21);
			m_LabelOnlineStatusInfo.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
			m_LabelOnlineStatusInfo.TabIndex = 20;
			m_LabelOnlineStatusInfo.Text = "Online status information:";
			m_LabelOnlineStatusInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_ButtonAssignAddress
			// 
			m_ButtonAssignAddress.IconDisabled = resources.GetObject("m_ButtonAssignAddress.IconDisabled") as Bitmap;
			m_ButtonAssignAddress.IconDown = resources.GetObject("m_ButtonAssignAddress.IconDown") as Bitmap;
			m_ButtonAssignAddress.IconNormal = resources.GetObject("m_ButtonAssignAddress.IconNormal") as Bitmap;
			m_ButtonAssignAddress.IconOver = resources.GetObject("m_ButtonAssignAddress.IconOver") as Bitmap;
			m_ButtonAssignAddress.Location = new Point(962, 651);
			m_ButtonAssignAddress.Name = "m_ButtonAssignAddress";
			m_ButtonAssignAddress.Size = new Size(157, 18);
			m_ButtonAssignAddress.TabIndex = 9;
			m_ButtonAssignAddress.Text = "assign address";
			m_ButtonAssignAddress.UseVisualStyleBackColor = true;
			m_ButtonAssignAddress.Click += OnButtonAssignFAddressClick;
			// 
			// m_ButtonIdentification
			// 
			m_ButtonIdentification.IconDisabled = resources.GetObject("m_ButtonIdentification.IconDisabled") as Bitmap;
			m_ButtonIdentification.IconDown = resources.GetObject("m_ButtonIdentification.IconDown") as Bitmap;
			m_ButtonIdentification.IconNormal = resources.GetObject("m_ButtonIdentification.IconNormal") as Bitmap;
			m_ButtonIdentification.IconOver = resources.GetObject("m_ButtonIdentification.IconOver") as Bitmap;
			m_ButtonIdentification.Location = new Point(813, 651);
			m_ButtonIdentification.Name = "m_ButtonIdentification";
			m_ButtonIdentification.Size = new Size(130, 18);
			m_ButtonIdentification.TabIndex = 8;
			m_ButtonIdentification.Text = "Identification";
			m_ButtonIdentification.UseVisualStyleBackColor = true;
			m_ButtonIdentification.Click += OnButtonIdentificationClick;
			// 
			// m_ModuleListGrid
			// 
			m_ModuleListGrid.Active = true;
			m_ModuleListGrid.AllowAutoFillout = true;
			m_ModuleListGrid.AllowColumnResizingForBodyGrid = true;
			m_ModuleListGrid.AllowDrag = true;
			m_ModuleListGrid.AllowRowHide = false;
			m_ModuleListGrid.AllowSelection = true;
			m_ModuleListGrid.AutoFillOut = null;
			m_ModuleListGrid.BorderColor = System.Drawing.Color.FromArgb(211, 211, 211);
			m_ModuleListGrid.BorderWidth = 1;
			m_ModuleListGrid.CategoryEditor = null;
			m_ModuleListGrid.ColumnWidth = 50;
			m_ModuleListGrid.DefaultInputRow = false;
			m_ModuleListGrid.DefaultInputRowText = "Show Text";
			m_ModuleListGrid.DelayRefresh = false;
			m_ModuleListGrid.DisplayCategoryExpansionSymbol = true;
			m_ModuleListGrid.DisplayContextMenu = false;
			m_ModuleListGrid.DisplayIndentations = false;
			m_ModuleListGrid.DragStyle = Siemens.Automation.UI.Controls.Grid.DragStyles.All;
			m_ModuleListGrid.EditButtonMode = Siemens.Automation.UI.Controls.Grid.EditButtonModes.Available;
			m_ModuleListGrid.EditRectangle = new Rectangle(0, 0, 0, 0);
			m_ModuleListGrid.EnableSilentMode = false;
			m_ModuleListGrid.FrozenColumnBorderColor = System.Drawing.Color.Empty;
			m_ModuleListGrid.FrozenRowBorderColor = System.Drawing.Color.Empty;
			m_ModuleListGrid.GridCutCopyPaste = null;
			m_ModuleListGrid.GridData = null;
			m_ModuleListGrid.GridFindReplace = null;
			m_ModuleListGrid.GridViewMode = Siemens.Automation.UI.Controls.Grid.ViewMode.Normal;
			m_ModuleListGrid.HandleTabKey = true;
			m_ModuleListGrid.HeaderBlockGrid = true;
			m_ModuleListGrid.LeaveGridOnLastCellTabKey = false;
			m_ModuleListGrid.Location = new Point(11, 352);
			m_ModuleListGrid.LockedColumnsBorderColor = System.Drawing.Color.Empty;
			m_ModuleListGrid.MarginColor = System.Drawing.Color.FromArgb(235, 235, 245);
			m_ModuleListGrid.MarginColorFollowsNeighbor = false;
			m_ModuleListGrid.MarginGrid = true;
			m_ModuleListGrid.MarginImage = null;
			m_ModuleListGrid.MaxNumberOfAutoFillOutInsertedRows = 100;
			m_ModuleListGrid.MinimumResizeRowWidth = 24;
			m_ModuleListGrid.Name = "m_ModuleListGrid";
			m_ModuleListGrid.PersistencyManager = null;
			m_ModuleListGrid.ReferenceCell = null;
			m_ModuleListGrid.ResourceHandler = null;
			m_ModuleListGrid.RightMouseButtonSelect = true;
			m_ModuleListGrid.RowHeight = 20;
			m_ModuleListGrid.ScrollerThickness = 0;
			m_ModuleListGrid.ScrollMode = Siemens.Automation.UI.Controls.Grid.ScrollMode.All;
			m_ModuleListGrid.SelectionAfterEditMode = Siemens.Automation.UI.Controls.Grid.SelectionAfterEditMode.KeepCell;
			m_ModuleListGrid.SelectionInProgressColor = System.Drawing.Color.FromArgb(100, 0, 0, 255);
			m_ModuleListGrid.SelectionMode = Siemens.Automation.UI.Controls.Grid.SelectionMode.MultiRow;
			m_ModuleListGrid.SeparateRowSelection = true;
			m_ModuleListGrid.ShowDefaultErrorText = false;
			m_ModuleListGrid.ShowTextinDefaultInputRow = true;
			m_ModuleListGrid.Size = new Size(1108, 285);
			m_ModuleListGrid.StockLayout = Siemens.Automation.UI.Controls.Grid.StockLayout.Custom;
			m_ModuleListGrid.StockLayoutManagerObj = null;
			m_ModuleListGrid.TabIndex = 7;
			// 
			// m_OnlineStateInfoGrid
			// 
			m_OnlineStateInfoGrid.Active = true;
			m_OnlineStateInfoGrid.AllowAutoFillout = true;
			m_OnlineStateInfoGrid.AllowColumnResizingForBodyGrid = true;
			m_OnlineStateInfoGrid.AllowDrag = true;
			m_OnlineStateInfoGrid.AllowRowHide = false;
			m_OnlineStateInfoGrid.AllowSelection = true;
			m_OnlineStateInfoGrid.AutoFillOut = null;
			m_OnlineStateInfoGrid.BorderColor = System.Drawing.Color.FromArgb(211, 211, 211);
			m_OnlineStateInfoGrid.BorderWidth = 1;
			m_OnlineStateInfoGrid.CategoryEditor = null;
			m_OnlineStateInfoGrid.ColumnWidth = 50;
			m_OnlineStateInfoGrid.DefaultInputRow = false;
			m_OnlineStateInfoGrid.DefaultInputRowText = "Show Text";
			m_OnlineStateInfoGrid.DelayRefresh = false;
			m_OnlineStateInfoGrid.DisplayCategoryExpansionSymbol = false;
			m_OnlineStateInfoGrid.DisplayContextMenu = false;
			m_OnlineStateInfoGrid.DisplayIndentations = false;
			m_OnlineStateInfoGrid.DragStyle = Siemens.Automation.UI.Controls.Grid.DragStyles.All;
			m_OnlineStateInfoGrid.EditButtonMode = Siemens.Automation.UI.Controls.Grid.EditButtonModes.Available;
			m_OnlineStateInfoGrid.EditRectangle = new Rectangle(0, 0, 0, 0);
			m_OnlineStateInfoGrid.EnableSilentMode = false;
			m_OnlineStateInfoGrid.FrozenColumnBorderColor = System.Drawing.Color.Empty;
			m_OnlineStateInfoGrid.FrozenRowBorderColor = System.Drawing.Color.Empty;
			m_OnlineStateInfoGrid.GridCutCopyPaste = null;
			m_OnlineStateInfoGrid.GridData = null;
			m_OnlineStateInfoGrid.GridFindReplace = null;
			m_OnlineStateInfoGrid.GridViewMode = Siemens.Automation.UI.Controls.Grid.ViewMode.ColumnOnlyEditText;
			m_OnlineStateInfoGrid.HandleTabKey = true;
			m_OnlineStateInfoGrid.HeaderBlockGrid = true;
			m_OnlineStateInfoGrid.LeaveGridOnLastCellTabKey = false;
			m_OnlineStateInfoGrid.Location = new Point(11, 701);
			m_OnlineStateInfoGrid.LockedColumnsBorderColor = System.Drawing.Color.Empty;
			m_OnlineStateInfoGrid.MarginColor = System.Drawing.Color.FromArgb(235, 235, 245);
			m_OnlineStateInfoGrid.MarginColorFollowsNeighbor = false;
			m_OnlineStateInfoGrid.MarginGrid = true;
			m_OnlineStateInfoGrid.MarginImage = null;
			m_OnlineStateInfoGrid.MaxNumberOfAutoFillOutInsertedRows = 100;
			m_OnlineStateInfoGrid.MinimumResizeRowWidth = 24;
			m_OnlineStateInfoGrid.Name = "m_OnlineStateInfoGrid";
			m_OnlineStateInfoGrid.PersistencyManager = null;
			m_OnlineStateInfoGrid.ReferenceCell = null;
			m_OnlineStateInfoGrid.ResourceHandler = null;
			m_OnlineStateInfoGrid.RightMouseButtonSelect = true;
			m_OnlineStateInfoGrid.RowHeight = 20;
			m_OnlineStateInfoGrid.ScrollerThickness = 0;
			m_OnlineStateInfoGrid.ScrollMode = Siemens.Automation.UI.Controls.Grid.ScrollMode.All;
			m_OnlineStateInfoGrid.SelectionAfterEditMode = Siemens.Automation.UI.Controls.Grid.SelectionAfterEditMode.KeepCell;
			m_OnlineStateInfoGrid.SelectionInProgressColor = System.Drawing.Color.FromArgb(100, 0, 0, 255);
			m_OnlineStateInfoGrid.SelectionMode = Siemens.Automation.UI.Controls.Grid.SelectionMode.MultiRow;
			m_OnlineStateInfoGrid.SeparateRowSelection = true;
			m_OnlineStateInfoGrid.ShowDefaultErrorText = false;
			m_OnlineStateInfoGrid.ShowTextinDefaultInputRow = true;
			m_OnlineStateInfoGrid.Size = new Size(1108, 58);
			m_OnlineStateInfoGrid.StockLayout = Siemens.Automation.UI.Controls.Grid.StockLayout.Custom;
			m_OnlineStateInfoGrid.StockLayoutManagerObj = null;
			m_OnlineStateInfoGrid.TabIndex = 22;
			// 
			// m_PanelFooter
			// 
			m_PanelFooter.Controls.Add(m_ButtonClose);
			m_PanelFooter.Location = new Point(0, 773);
			m_PanelFooter.Name = "m_PanelFooter";
			m_PanelFooter.Size = new Size(1158, 42);
			m_PanelFooter.TabIndex = 16;
			// 
			// m_ButtonClose
			// 
			m_ButtonClose.DialogResult = DialogResult.OK;
			m_ButtonClose.IconDisabled = resources.GetObject("m_ButtonClose.IconDisabled") as Bitmap;
			m_ButtonClose.IconDown = resources.GetObject("m_ButtonClose.IconDown") as Bitmap;
			m_ButtonClose.IconNormal = resources.GetObject("m_ButtonClose.IconNormal") as Bitmap;
			m_ButtonClose.IconOver = resources.GetObject("m_ButtonClose.IconOver") as Bitmap;
			m_ButtonClose.Location = new Point(1003, 14);
			m_ButtonClose.Name = "m_ButtonClose";
			m_ButtonClose.Size = new Size(132, 18);
			m_ButtonClose.TabIndex = 10;
			m_ButtonClose.Text = "Schließen";
			m_ButtonClose.UseVisualStyleBackColor = true;
			m_ButtonClose.Click += OnButtonCloseClick;
			// 
			// AssignFAddressDialog
			// 
			DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.None);
			DpiAwarenessHelper.ApplyAutoScaleDimension(this);

			Controls.Add(m_PanelFooter);
			Controls.Add(m_PanelMain);
			Name = "AssignFAddressDialog";
			Size = new Size(1158, 816);
			// 
			// m_LabelFCpus
			// 
			m_LabelFCpus.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Double;
			m_LabelFCpus.Location = new Point(555, 150);
			m_LabelFCpus.Name = "m_LabelFCpus";
			m_LabelFCpus.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Auto;
			m_LabelFCpus.Size = new Size(190, 21);
			m_LabelFCpus.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
			m_LabelFCpus.TabIndex = 16;
			m_LabelFCpus.Text = "Select primary CPU of HF-System:";
			m_LabelFCpus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			m_LabelFCpus.Visible = false;

			// 
			// m_ComboBoxForMultiAssignedHeadModul
			// 
			m_ComboBoxForMultiAssignedHeadModul.Location = new Point(761, 150);
			m_ComboBoxForMultiAssignedHeadModul.Name = "m_ComboBoxForMultiAssignedHeadModul";
			m_ComboBoxForMultiAssignedHeadModul.ItemHeight = 12;
			m_ComboBoxForMultiAssignedHeadModul.Size = new Size(186, 21);
			m_ComboBoxForMultiAssignedHeadModul.TabIndex = 41;
			m_ComboBoxForMultiAssignedHeadModul.ComoBoxDropDownListWidth = Siemens.Automation.UI.Controls.ComboBoxDropDownListWidth.Auto;
			m_ComboBoxForMultiAssignedHeadModul.DisplayContextMenu = true;
			m_ComboBoxForMultiAssignedHeadModul.DisplayIcons = false;
			m_ComboBoxForMultiAssignedHeadModul.FormattingEnabled = true;
			m_ComboBoxForMultiAssignedHeadModul.ShowPromptText = false;
			m_ComboBoxForMultiAssignedHeadModul.ShowUnitText = false;
			m_ComboBoxForMultiAssignedHeadModul.Visible = false;
			m_ComboBoxForMultiAssignedHeadModul.SelectedValueChanged += OnFCpuSelectionChanged;
			m_ComboBoxForMultiAssignedHeadModul.DropDownStyle = ComboBoxStyle.DropDownList;

			m_PanelMain.ResumeLayout(false);
			m_PanelMain.PerformLayout();
			m_PanelFooter.ResumeLayout(false);
			ResumeLayout(false);
        }

		/// <summary>
		/// Unhooks the handlers wired in InitializeComponent and drops the field references; the
		/// LED radio button has no handler and is not touched here.
		/// </summary>
		private void DisposeComponents()
		{
			if (m_RadioButtonSerialNumber != null)
			{
				m_RadioButtonSerialNumber.CheckedChanged -= OnRadioButtonSerialNumberCheckedChanged;
				m_RadioButtonSerialNumber = null;
			}

			if (m_ButtonAssignAddress != null)
			{
				m_ButtonAssignAddress.Click -= OnButtonAssignFAddressClick;
				m_ButtonAssignAddress = null;
			}

			if (m_ButtonIdentification != null)
			{
				m_ButtonIdentification.Click -= OnButtonIdentificationClick;
				m_ButtonIdentification = null;
			}

			if (m_ButtonClose != null)
			{
				m_ButtonClose.Click -= OnButtonCloseClick;
				m_ButtonClose = null;
			}

			if (m_ComboBoxForMultiAssignedHeadModul != null)
			{
				m_ComboBoxForMultiAssignedHeadModul.SelectedValueChanged -= OnFCpuSelectionChanged;
				m_ComboBoxForMultiAssignedHeadModul = null;
			}
		}

		#endregion

		/// <summary>
		/// Indicates if the component is disposed.
		/// </summary>
		bool IAssignFAddressUserControl.IsDisposed
		{
			// Forwards to the IsDisposed state of the underlying control.
			get { return IsDisposed; }
		}
	}
}
