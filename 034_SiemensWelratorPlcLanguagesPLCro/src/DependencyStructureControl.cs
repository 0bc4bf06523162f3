/*
 * A Windows Forms control that shows a dependency-structure grid for a target program and serves
 * as the command target for that view's commands. Assigning View wires it up: stored view options
 * are read into a DependencyStructureFilter and the Collapsed flag, the header caption is set, and
 * the domain grid is built with that filter. Execute treats most options as toggles, in which the
 * stored value is read, its inverse is written back, the filter is passed to the grid and the data
 * is refreshed. UpdateCommandUI reports enabled and checked states and caches the UI objects of
 * two toggle buttons, which Execute later flips. Grid selection changes are forwarded to the
 * view's local selection provider, and disposal stores the grid layout back into the settings.
 */
using System;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Theming;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.PlcLanguages.PLCrossRef.BasicImplementation;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using IO = System.IO;
using Siemens.Welrator.Lang.PLInterface;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal sealed class DependencyStructureControl : ControlBase, ICommandTarget, ICrossRefGridControl
    {
        /// <summary>
        /// Assigned only through the View setter, and only when the new value is non-null.
        /// </summary>
        private CrossRefView m_View;
        /// <summary>
        /// Hosts the grid's base control, which LoadDomainGrid docks to fill it.
        /// </summary>
        private Siemens.Automation.UI.Controls.Panel m_Panel;
        /// <summary>
        /// Header strip above the grid. CreateFrameTitleCaption puts the target name into its
        /// caption.
        /// </summary>
        internal Palette m_Palette;
        /// <summary>
        /// Path for Dependency Structure View xml description file.
        /// </summary>
        private const string s_DependencyStructureDesciptionFileName = "Welrator-Lang-DependencyStructureGridLayout.xml";
        /// <summary>
        /// The cs service id
        /// </summary>
        private const string s_CsServiceId = "Siemens.Welrator.PlcLanguages.PLCrossRef.DependencyFactory";
        /// <summary>
        /// Folder of the grid description files
        /// </summary>
        private const string s_GridDescriptionPath = @"\DomainGrid\";
        /// <summary>
        /// Policy of Dependency Structure view grid
        /// </summary>
        private const string s_DependencyStructurePolicy = "DependencyStructure";
        /// <summary>
        /// Its text matches the prefix of the setting keys that LoadViewOptionsSettings and
        /// SaveViewSetting write out in full.
        /// </summary>
        internal const string s_ViewOptionsSettingsPath = "PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/";

        /// <summary>
        /// Dependency Structure header resource name
        /// </summary>
        private const string s_DependencyStructureHeader = "DependencyStructureHeader";

        public DependencyStructureControl()
        {
            // These defaults hold only until View is assigned. The setter then reloads Collapsed
            // from the settings and sets Policy to the dependency-structure policy.
            Collapsed = true;
            Policy = string.Empty;
            InitializeComponent();
        }

        /// <summary>
        /// Close runs before base.Dispose, while View and the grid can still store the
        /// layout.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && View != null && DependencyDomainGrid != null)
            {
                // Close reads View.LocalSelectionProvider and the grid's layout, so it runs only
                // when both View and the grid exist.
                Close();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The header height is scaled for DPI from 21 pixels. The panel takes its layout from the
        /// resources, and layout is suspended until both controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            Theme theme = ThemeManager.Instance.GetTheme();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DependencyStructureControl));
            m_Palette = new Palette();
            m_Panel = new Siemens.Automation.UI.Controls.Panel();
            SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            // 
            // m_Palette
            // 
            m_Palette.AutoScrollMinSize = new Size(0, 0);
            m_Palette.Caption = "";
            m_Palette.ChildContainer = null;
            m_Palette.Collapsible = false;
            m_Palette.ContainerHeight = 0;
            m_Palette.Dock = DockStyle.Top;
            m_Palette.ExtraControl = null;
            m_Palette.FloatControl = null;
            m_Palette.Theme = theme;
            m_Palette.HeaderHeight = DpiAwarenessHelper.GetScaledValue(21);
            m_Palette.HeaderHotSpot = true;
            m_Palette.Location = new Point(0, 0);
            m_Palette.Name = "m_Palette";
            m_Palette.Selectable = false;
            m_Palette.Size = new Size(952, 21);
            m_Palette.StatusIcon = null;
            m_Palette.StatusText = "";
            m_Palette.TabIndex = 5;
            // 
            // m_Panel
            // 
            resources.ApplyResources(m_Panel, "m_Panel");
            m_Panel.Name = "m_Panel";
            // 
            // DependencyStructureControl
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(m_Panel);
            Controls.Add(m_Palette);
            Name = "DependencyStructureControl";
            ResumeLayout(false);
        }

        /// <summary>
        /// Gets or sets the stored grid layout.
        /// </summary>
        private string CachedColumnSettings { get; set; }

        /// <summary>
        /// Captured by UpdateCommandUI for the show-only-conflicts command. Execute reads its
        /// Checked state and flips it.
        /// </summary>
        internal ICommandUIUpdate ShowOnlyConfilctsUiUpdate { get; set; }

        /// <summary>
        /// Gets the Stored selected Domain Grid Object
        /// </summary>
        internal ICoreObjectCollection SelectedDomainGridObject { get; set; }

        /// <summary>
        /// Gets or sets the Resource manager.
        /// </summary>
        /// <value>The Resource manager.</value>
        internal ResourceManager ResourceManager { get; set; }

        /// <summary>
        /// Gets or sets the Collapsed
        /// </summary>
        /// <value>Whether the grid rows are collapsed.</value>
        internal bool Collapsed { get; set; }

        internal ICommandUIUpdate CollapseButtonUiUpdate { get; set; }

        /// <summary>
        /// Captured by UpdateCommandUI for the check-consistency command. Execute uses it without a
        /// null check, so the UI must have been updated for that command before it is executed.
        /// </summary>
        internal ICommandUIUpdate ConsistencyButtonUiUpdate { get; set; }

        /// <summary>
        /// Gets or sets the Dependency filter
        /// </summary>
        /// <value>The filter.</value>
        internal DependencyStructureFilter DependencyFilter { get; set; }

        /// <summary>
        /// Gets or sets the Dependency Factory
        /// </summary>
        /// <value>The Factory.</value>
        internal DependencyFactory DependencyFactory { get; set; }

        /// <summary>
        /// Gets or sets the Policy
        /// </summary>
        /// <value>The Policy.</value>
        internal string Policy { get; set; }

        /// <summary>
        /// Gets or sets the Dependency DomainGrid
        /// </summary>
        /// <value>The DomainGrid.</value>
        internal IDomainGrid DependencyDomainGrid { get; set; }

        /// <summary>
        /// Forward the selection to the grid
        /// </summary>
        /// <param name="sender">Object pass a view</param>
        /// <param name="e">An empty event argument.</param>
        public void GridSelectionProvider_DelayedSelectionChanged(object sender, EventArgs e)
        {
            // LoadDomainGrid subscribes this handler to the grid's own selection provider. Any
            // sender that is not a selection provider is ignored.
            ILocalSelectionProvider selectionProvider = sender as ILocalSelectionProvider;

            if (selectionProvider == null)
            {
                return;
            }

            // Both values start as null, so a primary selection that is not a usable tree item
            // clears the view's selection instead of keeping the old one.
            object newselection = null;
            ICoreObjectCollection newSelectedComponents = null;
            if (selectionProvider.PrimarySelection is DependencyTreeItem item)
            {
                // A row whose IsDeleted attribute state has the On bit set leaves the selection
                // null.
                if ((item.GetAttributeState("IsDeleted") & AttributeState.On) == 0)
                {
                    newselection = item.CoreIecplObject;
                    if (newselection != null)
                    {
                        // A core object that is being deleted, is deleted or is a TRef is not
                        // selected. A value that is not an ICoreObject skips this test and goes to
                        // the next branch.
                        ICoreObject coreObject = newselection as ICoreObject;
                        if (coreObject != null &&
                            (coreObject.IsDeleting ||
                            coreObject.IsDeleted ||
                            coreObject.IsTRef))
                        {
                            newselection = null;
                        }
                        else if (item.CoreIecplObject.Context != null && item.CoreIecplObject.Context.Persistence != null)
                        {
                            // The one-element components collection is built only when the object
                            // has a context with persistence. Otherwise the object becomes the
                            // primary selection with no components list.
                            newSelectedComponents = item.CoreIecplObject.Context.Persistence.CreateCoreObjectCollection();
                            newSelectedComponents.Add(item.CoreIecplObject);
                        }
                    }
                    else
                    {
                        // A tree item without an underlying core object is selected as itself.
                        newselection = item;
                    }
                }
            }
            // The grid provider's worked-on object is passed on in every case, including when the
            // selection is cleared.
            SelectionProvider_SetSelection(newselection, selectionProvider.WorkedOnObject, newSelectedComponents);

        }

        /// <summary>
        /// Invalidate primarySelection when object were deleted
        /// </summary>
        /// <param name="sender">Object pass a content view</param>
        /// <param name="e">An empty event argument.</param>
        public void GridItem_ObjectDeletedEvent(object sender, EventArgs e)
        {
            // The selection is cleared only while the view frame is visible. Clearing it also
            // removes this handler from the deleted object through SelectionProvider_SetSelection.
            if (View.ViewFrame.Visible)
            {
                SelectionProvider_SetSelection(null, null, null);
            }
        }

        /// <summary>
        /// Creates the macro.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>macro text</returns>
        public string CreateMacro(ICommand command)
        {
            // No macro text is produced for any command.
            return string.Empty;
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The result of the command execution</returns>
        public CommandResult Execute(ICommand command)
        {
            // The handled cases return this default value. Only the default branch returns the
            // result of a real execution, and a null command also returns the default.
            var cmdExecutionResult = default(CommandResult);
            if (command != null)
            {
                switch (command.CommandID)
                {
                    case "IECPL.CheckConsistencyDs":
                        // The current Collapsed flag is copied into the filter before the filter
                        // is handed to the grid.
                        DependencyFilter.IsGridCollapsed = Collapsed;
                        // This Load and Save pair is a toggle. Load reads the stored flag into the
                        // filter, and Save writes the inverse and sets the filter flag to match.
                        // For example, a stored true gives value true, so false is stored and
                        // CheckConsistency becomes false.
                        bool value = LoadViewOptionsSettings(command.CommandID);
                        SaveViewSetting(command.CommandID, value);
                        // value true means consistency checking was on and is now off. If the
                        // show-only-conflicts button is checked, that option is also switched off,
                        // because passing true makes SaveViewSetting store false.
                        if (ShowOnlyConfilctsUiUpdate != null && value && ShowOnlyConfilctsUiUpdate.Checked)
                        {
                            SaveViewSetting("IECPL.ShowOnlyConflictsDs", true);
                        }
                        // CallPath is reset to false before every filter hand-off in these toggle
                        // cases.
                        DependencyFilter.CallPath = false;
                        // The filter must be set before RefreshData so that the refresh uses the
                        // new flags.
                        DependencyDomainGrid.SetFilterCondition(s_CsServiceId, DependencyFilter);
                        DependencyDomainGrid.RefreshData(s_CsServiceId);
                        // The button state is flipped in place rather than reread from the
                        // settings.
                        ConsistencyButtonUiUpdate.Checked = !ConsistencyButtonUiUpdate.Checked;

                        break;
                    case "IECPL.ShowOnlyConflictsDs":
                        DependencyFilter.IsGridCollapsed = Collapsed;
                        value = LoadViewOptionsSettings(command.CommandID);
                        SaveViewSetting(command.CommandID, value);
                        // value false means show-only-conflicts was off and is now on. If
                        // consistency checking is unchecked, it is forced on as well: the filter
                        // flag is set, SaveViewSetting is given false so it stores true, and the
                        // button is checked.
                        if (!value)
                        {
                            if (!ConsistencyButtonUiUpdate.Checked)
                            {
                                DependencyFilter.CheckConsistency = true;
                                SaveViewSetting("IECPL.CheckConsistencyDs", false);
                                ConsistencyButtonUiUpdate.Checked = true;
                            }
                        }
                        DependencyFilter.CallPath = false;
                        DependencyDomainGrid.SetFilterCondition(s_CsServiceId, DependencyFilter);
                        DependencyDomainGrid.RefreshData(s_CsServiceId);
                        // This flips the cached button. ShowOnlyConfilctsUiUpdate must already
                        // have been captured by UpdateCommandUI.
                        ShowOnlyConfilctsUiUpdate.Checked = !ShowOnlyConfilctsUiUpdate.Checked;
                        break;
                    case "IECPL.ShowDoubleAccessDs":
                        // This toggles the double-access option without syncing IsGridCollapsed or
                        // touching any button. UpdateCommandUI returns false for this command.
                        value = LoadViewOptionsSettings(command.CommandID);
                        SaveViewSetting(command.CommandID, value);
                        DependencyDomainGrid.SetFilterCondition(s_CsServiceId, DependencyFilter);
                        DependencyDomainGrid.RefreshData(s_CsServiceId);
                        break;
                    // Both command IDs share the ShowMultipleAccess setting and the
                    // CombineMultipleCalls flag.
                    case "DependencyStructureGrid.CallTimes":
                    case "IECPL.ShowMultipleAccessDs":
                        value = LoadViewOptionsSettings(command.CommandID);
                        SaveViewSetting(command.CommandID, value);
                        DependencyFilter.IsGridCollapsed = Collapsed;
                        DependencyDomainGrid.SetFilterCondition(s_CsServiceId, DependencyFilter);
                        // The column is first shown in every case, and the branch then sets its
                        // final state. value true means combining was on and is now off, so
                        // CallTimes is hidden and disabled. value false means combining is now on,
                        // so the column is enabled and shown, the same mapping LoadDomainGrid
                        // uses.
                        DependencyDomainGrid.ShowColumn("CallTimes");
                        if (value)
                        {
                            DependencyDomainGrid.HideColumn("CallTimes");
                            DependencyDomainGrid.InvokeGridAction("DisableColumnCallTimes");
                        }
                        else
                        {
                            DependencyDomainGrid.InvokeGridAction("EnableColumnCallTimes");
                            DependencyDomainGrid.ShowColumn("CallTimes");
                        }
                        DependencyDomainGrid.RefreshData(s_CsServiceId);

                        break;
                    case "IECPL.CloseAllDs":
                        // Close-all and open-all change Collapsed and the filter and fold the rows
                        // directly, without a data refresh. They write no setting, so the next
                        // View assignment reloads Collapsed from the stored Collapsed value.
                        Collapsed = true;
                        DependencyFilter.IsGridCollapsed = Collapsed;
                        // If the base control is not a Grid, only the flags change.
                        Grid grid = DependencyDomainGrid.GetBaseControl() as Grid;
                        if (grid != null)
                        {
                            grid.Body.CollapseAllRows();
                        }
                        break;
                    case "IECPL.OpenAllDs":
                        Collapsed = false;
                        DependencyFilter.IsGridCollapsed = Collapsed;
                        grid = DependencyDomainGrid.GetBaseControl() as Grid;
                        if (grid != null)
                        {
                            grid.Body.ExpandAllRows();
                        }
                        break;
                    case "IECPL.GoTo":
                        // The factory is looked up from the grid's services only when a local
                        // selection provider is also present, and it is kept in DependencyFactory.
                        // The location value is taken from the argument at index 1, so the command
                        // must carry at least two arguments.
                        IServiceProvider serviceProvider = DependencyDomainGrid as IServiceProvider;
                        if (serviceProvider != null)
                        {
                            ILocalSelectionProvider localSelectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
                            if (localSelectionProvider != null)
                            {
                                DependencyFactory = serviceProvider.GetService<IDomainGridObjectFactory>() as DependencyFactory;
                                if (DependencyFactory != null)
                                {
                                    DependencyFactory.GoToLocation(string.Empty, string.Empty, command.Arguments[1].Value);
                                }
                            }
                        }
                        break;
                    default:
                        // Commands that IsResponsible accepts but this switch does not name, such
                        // as OpenEditor or Compile, go to the shared executor. It receives the
                        // service id, the grid, the working context and the factory name.
                        cmdExecutionResult = View.FrameInformation.PieuiBasics.ExecuteCommand(View.FrameInformation, command, s_CsServiceId, DependencyDomainGrid, m_WorkingContext, "DependencyFactory");
                        break;
                }
            }
            return cmdExecutionResult;
        }



        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // The out parameters start empty, so any command not listed below gets empty texts.
            simpleDescription = new MultiLanguageString(string.Empty);
            detailedDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);
            if (command != null)
            {
                switch (command.CommandID)
                {
                    case "IECPL.UpdateDependencyStructure":
                        simpleDescription = new MultiLanguageString("Update the data from the dependencystructure.");
                        detailedDescription = new MultiLanguageString("Update the data from the dependencystructure.");
                        tooltipText = new MultiLanguageString("CallStructureUpdate");
                        break;
                    case "IECPL.Make":
                        simpleDescription = new MultiLanguageString("Make objects consistent.");
                        detailedDescription = new MultiLanguageString("Make objects consistent.");
                        tooltipText = new MultiLanguageString("Make");
                        break;
                    case "IECPL.FilterButton":
                        simpleDescription = new MultiLanguageString("User can made filter settings.");
                        detailedDescription = new MultiLanguageString("User can made filter settings.");
                        tooltipText = new MultiLanguageString("Filter");

                        break;
                }
            }
        }

        /// <summary>
        /// Gets the undo behavior.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>Returns the undo behavior</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Every command reports the Ignores undo behavior.
            return TargetUndoBehavior.Ignores;
        }

        /// <summary>
        /// Determines whether the target is responsible for the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// 	<c>true</c> if the specified command is responsible; otherwise, <c>false</c>.
        /// </returns>
        public bool IsResponsible(ICommand command)
        {
            // This list decides which commands reach Execute and UpdateCommandUI here. A null or
            // unlisted command returns false.
            if (command != null)
            {
                switch (command.CommandID)
                {
                    case "IECPL.FilterButton":
                    case "IECPL.GoToLocation":
                    case "IECPL.LoadToDevice":
                    case "IECPL.GoTo":
                    case "IECPL.Make":
                    case "IECPL.Compile":
                    case "Application.Delete":
                    case "Common.Delete":
                    case "Common.Copy":
                    case "Common.Cut":
                    case "IECPL.UpdateDependencyStructure":
                    case "DependencyStructureGrid.Address":
                    case "DependencyStructureGrid.Details":
                    case "IECPL.CheckConsistencyDs":
                    case "IECPL.ShowDoubleAccessDs":
                    case "IECPL.ShowOnlyConflictsDs":
                    case "IECPL.ShowMultipleAccessDs":
                    case "IECPL.CloseAllDs":
                    case "IECPL.OpenEditor":
                    case "IECPL.Properties":
                    case "IECPL.OpenAllDs":
                    case "IECPL.ShowUsage":
                    case "IECPL.CrossReferences":
                    case "IECPL.ShowHideColumns":
                    case "DependencyStructureGrid.IconColumn":
                    case "DependencyStructureGrid.CallTimes":
                    case "DomainGrid.OptimizeAllColumnWidth":
                    case "IECPL.ShowAllColumns":
                    case "DomainGrid.OptimizeColumnWidth":
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Update the command ui representation.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="updateUi">The ui update object.</param>
        /// <returns>
        /// 	True if the command is implemented by the update callee.
        /// </returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null && updateUi == null)
            {
                return false;
            }
            switch (command.CommandID)
            {
                // Delete, copy and cut are claimed but always disabled in this view.
                case "Application.Delete":
                case "Common.Delete":
                case "Common.Copy":
                case "Common.Cut":
                    updateUi.Enabled = false;
                    return true;
                case "IECPL.Make":
                case "IECPL.CloseAllDs":
                case "IECPL.OpenAllDs":
                    updateUi.Enabled = true;
                    return true;
                case "IECPL.FilterButton":
                case "IECPL.UpdateDependencyStructure":
                    updateUi.Enabled = true;
                    updateUi.Visible = true;
                    return true;
                case "IECPL.CheckConsistencyDs":
                    // Checked comes from the stored setting, and LoadViewOptionsSettings also
                    // refreshes the matching filter flag. The UI object is cached so that Execute
                    // can flip it later.
                    updateUi.Checked = LoadViewOptionsSettings(command.CommandID);
                    updateUi.Enabled = true;
                    updateUi.Visible = true;
                    ConsistencyButtonUiUpdate = updateUi;
                    return true;
                case "IECPL.ShowOnlyConflictsDs":
                    updateUi.Checked = LoadViewOptionsSettings(command.CommandID);
                    updateUi.Enabled = true;
                    updateUi.Visible = true;
                    ShowOnlyConfilctsUiUpdate = updateUi;
                    return true;
                case "IECPL.ShowDoubleAccessDs":
                    // Returning false reports that this target does not handle the UI update for
                    // this command.
                    return false;
                case "IECPL.ShowMultipleAccessDs":
                    updateUi.Checked = LoadViewOptionsSettings(command.CommandID);
                    updateUi.Enabled = true;
                    updateUi.Visible = true;
                    return true;
                case "IECPL.OpenEditor":
                    // The validity check runs first, and the && short-circuit keeps
                    // SelectedDomainGridObject[0] from being read when it fails.
                    updateUi.Enabled = IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject) &&
                        View.FrameInformation.PieuiBasics.EnableContextCommandForOpenEditor(SelectedDomainGridObject[0]);
                    return true;
                case "IECPL.GoToLocation":
                    // When the first selected object is valid, the command is enabled and made
                    // visible. Otherwise it is only disabled and Visible is left as it was. The
                    // method returns true either way.
                    if (IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject))
                    {
                        updateUi.Enabled = true;
                        updateUi.Visible = true;
                        return true;
                    }
                    else
                    {
                        updateUi.Enabled = false;
                        return true;
                    }
                case "IECPL.GoTo":
                case "IECPL.Properties":
                case "IECPL.ShowUsage":
                case "IECPL.CrossReferences":
                    updateUi.Enabled = IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject);
                    return true;
                case "IECPL.Compile":
                    // Compile needs a valid first object that is not a system block according to
                    // CheckSystemBlock and is not read-only.
                    updateUi.Enabled = IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject) &&
                        !View.FrameInformation.PieBasics.CheckSystemBlock(SelectedDomainGridObject[0]) &&
                        !SelectedDomainGridObject[0].IsReadOnly;
                    return true;
                case "IECPL.LoadToDevice":
                    // On top of the Compile conditions, LoadToDevice also excludes objects of the
                    // user data type, which are matched by full type name.
                    updateUi.Enabled = IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject) &&
                        !SelectedDomainGridObject[0].IsReadOnly &&
                        !SelectedDomainGridObject[0].IsTypeOf(typeof(Siemens.Welrator.Lang.Model.Blocks.UserTypeData).FullName) &&
                        !View.FrameInformation.PieBasics.CheckSystemBlock(SelectedDomainGridObject[0]);
                    return true;
                case "IECPL.ShowAllColumns":
                    updateUi.Enabled = true;
                    return false;
                case "DomainGrid.OptimizeColumnWidth":
                case "DomainGrid.OptimizeAllColumnWidth":
                    // These commands are forwarded to the grid's own command target, and its
                    // answer is returned.
                    return ((ICommandTarget)DependencyDomainGrid).UpdateCommandUI(command, updateUi);
                case "DependencyStructureGrid.IconColumn":
                    updateUi.Enabled = true;
                    // The check mark mirrors the column's live visibility in the grid.
                    updateUi.Checked = DependencyDomainGrid.IsColumnVisible("IconColumn");
                    return true;
                case "DependencyStructureGrid.Address":
                    updateUi.Enabled = true;
                    updateUi.Checked = DependencyDomainGrid.IsColumnVisible("Address");
                    return true;
                case "DependencyStructureGrid.Details":
                    updateUi.Enabled = true;
                    updateUi.Checked = DependencyDomainGrid.IsColumnVisible("Details");
                    return true;
                case "DependencyStructureGrid.CallTimes":
                    updateUi.Enabled = true;
                    updateUi.Checked = DependencyDomainGrid.IsColumnVisible("CallTimes");
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        /// <value>The view.</value>
        public CrossRefView View
        {
            get
            {
                return m_View;
            }
            set
            {
                // Assigning null is ignored, so View keeps its previous value.
                if (value != null)
                {
                    // The order matters here. m_View and the new filter are set before
                    // LoadViewOptionsSettings, which reads through View.FrameInformation and
                    // writes into DependencyFilter. The "All" load also fills CachedColumnSettings
                    // and Collapsed, which LoadDomainGrid needs.
                    m_WorkingContext = value.WorkingContext;
                    m_View = value;
                    // Each assignment creates a fresh filter with CallPath set to false. Its other
                    // flags come from the settings load that follows.
                    DependencyFilter = new DependencyStructureFilter
                    {
                        CallPath = false
                    };
                    ResourceManager = IconManager.ProgramStructureResourceManager;
                    LoadViewOptionsSettings("All");
                    Policy = s_DependencyStructurePolicy;

                    //Update the frame title caption
                    if (View.FrameInformation.TargetProgram != null)
                    {
                        this.CreateFrameTitleCaption(View.FrameInformation.TargetProgram);
                    }

                    // if grid is not created create it
                    if (DependencyDomainGrid == null)
                    {
                        // The grid is built once. Later View assignments keep the existing grid.
                        this.LoadDomainGrid(Policy);
                    }

                }
            }
        }

        /// <summary>
        /// Gets the domain grid.
        /// </summary>
        /// <value>The domain grid.</value>
        public IDomainGrid DomainGrid
        {
            get
            {
                // Returns the same instance as DependencyDomainGrid, for callers that use the
                // grid-control interface.
                return DependencyDomainGrid;
            }
        }

        /// <summary>
        /// Loads the domain grid.
        /// </summary>
        /// <param name="collectionPolicy">The collection policy.</param>
        private void LoadDomainGrid(string collectionPolicy)
        {
            string configPath = string.Empty;
            // The description path stays empty unless the policy is the dependency-structure
            // policy and the meta directory exists. For a meta directory M, the path is M followed
            // by \DomainGrid\ and the layout file name.
            if (collectionPolicy == s_DependencyStructurePolicy && IO.Directory.Exists(Siemens.Automation.Basics.PlatformEnvironment.MetaDirectory))
            {
                string metadirectory = Siemens.Automation.Basics.PlatformEnvironment.MetaDirectory + s_GridDescriptionPath;
                configPath = metadirectory +
                    s_DependencyStructureDesciptionFileName;
            }

            if (DependencyDomainGrid != null)
            {
                DependencyDomainGrid.RecreateGrid(configPath);
            }

            // A new grid instance replaces whatever DependencyDomainGrid held before.
            DependencyDomainGrid = new Siemens.Automation.DomainServices.DomainGrid.DomainGrid();
            DependencyFilter.IsGridCollapsed = Collapsed;
            // A grid layout stored in the settings, read by LoadViewOptionsSettings, is applied
            // when present. Otherwise only the description file configures the grid.
            if (!string.IsNullOrEmpty(CachedColumnSettings))
            {
                DependencyDomainGrid.ConfigureGrid(configPath,CachedColumnSettings);
            }
            else
            {
                DependencyDomainGrid.ConfigureGrid(configPath);
            }
            // All configuration calls come before CreateGrid, which builds the control using icons
            // from the resource manager.
            DependencyDomainGrid.SetWorkingContext(m_WorkingContext);
            DependencyDomainGrid.SetCollectionPolicy(s_CsServiceId, s_DependencyStructurePolicy);
            DependencyDomainGrid.SetContextObject(View.FrameInformation);
            DependencyDomainGrid.SetFilterCondition(s_CsServiceId, DependencyFilter);
            DependencyDomainGrid.SetViewFrame(View.ViewFrame);

            DependencyDomainGrid.CreateGrid(ResourceManager);
            DependencyDomainGrid.GetBaseControl().Dock = DockStyle.Fill;
            Grid grid = DependencyDomainGrid.GetBaseControl() as Grid;
            // The base control is docked to fill the panel below the header.
            m_Panel.Controls.Add(grid);


            // The handler attached here is the one Close removes, looked up through the same
            // service path.
            IServiceProvider serviceProvider = DependencyDomainGrid as IServiceProvider;
            if (serviceProvider != null)
            {
                ILocalSelectionProvider localSelectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
                if (localSelectionProvider != null)
                {
                    (localSelectionProvider as ILocalSelectionProvider).DelayedSelectionChanged += GridSelectionProvider_DelayedSelectionChanged;
                }
            }

            // DoOperation runs only after the grid is configured, created and hosted.
            DependencyDomainGrid.DoOperation();


            if (grid != null)
            {
                // IconGap is enabled with a size of 2. The rows then start collapsed or expanded
                // according to the Collapsed value loaded from the settings.
                grid.Body.GridLayout.IconGap = true;
                grid.Body.GridLayout.IconGapSize = 2;

                if (Collapsed)
                {
                    grid.Body.CollapseAllRows();
                }
                else
                {
                    grid.Body.ExpandAllRows();
                }
            }
            // The CallTimes column follows CombineMultipleCalls. When it is true the column is
            // enabled and shown, and when it is false the column is hidden and disabled.
            if (DependencyFilter.CombineMultipleCalls)
            {
                DependencyDomainGrid.InvokeGridAction("EnableColumnCallTimes");
                DependencyDomainGrid.ShowColumn("CallTimes");
            }
            else
            {
                DependencyDomainGrid.HideColumn("CallTimes");
                DependencyDomainGrid.InvokeGridAction("DisableColumnCallTimes");
            }
        }

        private bool LoadViewOptionsSettings(string viewOption)
        {
            // Every call, whatever the option, rereads the stored grid layout into
            // CachedColumnSettings if that setting exists.
            if (View.FrameInformation.PieuiBasics.SettingsService.SettingExists("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/GridLayout"))
            {
                CachedColumnSettings = View.FrameInformation.PieuiBasics.SettingsService.GetValue<string>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/GridLayout");
            }

            // A single option writes its stored flag into the filter, or into Collapsed, and
            // returns it. "All" loads all five values and returns false, as does any unknown
            // option.
            switch (viewOption)
            {
                case "IECPL.CheckConsistencyDs":
                    DependencyFilter.CheckConsistency = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/CheckConsistency");
                    return DependencyFilter.CheckConsistency;
                case "IECPL.ShowOnlyConflictsDs":
                    DependencyFilter.ShowOnlyConflicts = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/ShowOnlyConflicts");
                    return DependencyFilter.ShowOnlyConflicts;
                case "IECPL.ShowDoubleAccessDs":
                    DependencyFilter.ShowDoubleCalls = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/ShowDoubleAccess");
                    return DependencyFilter.ShowDoubleCalls;
                // Both IDs read the same ShowMultipleAccess setting.
                case "DependencyStructureGrid.CallTimes":
                case "IECPL.ShowMultipleAccessDs":
                    DependencyFilter.CombineMultipleCalls = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/ShowMultipleAccess");
                    return DependencyFilter.CombineMultipleCalls;
                // The collapse option is stored in the Collapsed property, not in the filter.
                case "IECPL.CollapseDs":
                    Collapsed = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/Collapsed");
                    return Collapsed;
                case "All":
                    DependencyFilter.CheckConsistency = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/CheckConsistency");
                    DependencyFilter.ShowOnlyConflicts = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/ShowOnlyConflicts");
                    DependencyFilter.ShowDoubleCalls = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/ShowDoubleAccess");
                    DependencyFilter.CombineMultipleCalls = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/ShowMultipleAccess");
                    Collapsed = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/Collapsed");
                    break;
            }

            return false;
        }

        private void SaveViewSetting(string viewOption, bool settingValue)
        {
            // Each case stores the inverse of settingValue and sets the matching filter flag to
            // the stored value. Callers pass the currently stored value, which makes this a
            // toggle. For example, false passed in stores true and sets CheckConsistency to true.
            switch (viewOption)
            {
                case "IECPL.CheckConsistencyDs":
                    if (settingValue)
                    {
                        settingValue = false;
                        DependencyFilter.CheckConsistency = false;
                    }
                    else
                    {
                        settingValue = true;
                        DependencyFilter.CheckConsistency = true;
                    }
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/CheckConsistency", settingValue);
                    break;
                case "IECPL.ShowOnlyConflictsDs":
                    if (settingValue)
                    {
                        settingValue = false;
                        DependencyFilter.ShowOnlyConflicts = false;
                    }
                    else
                    {
                        settingValue = true;
                        DependencyFilter.ShowOnlyConflicts = true;
                    }
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/ShowOnlyConflicts", settingValue);
                    break;
                case "IECPL.ShowDoubleAccessDs":
                    if (settingValue)
                    {
                        settingValue = false;
                        DependencyFilter.ShowDoubleCalls = false;
                    }
                    else
                    {
                        settingValue = true;
                        DependencyFilter.ShowDoubleCalls = true;
                    }
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/ShowDoubleAccess", settingValue);
                    break;
                // Both IDs write the same ShowMultipleAccess setting.
                case "DependencyStructureGrid.CallTimes":
                case "IECPL.ShowMultipleAccessDs":
                    if (settingValue)
                    {
                        settingValue = false;
                        DependencyFilter.CombineMultipleCalls = false;
                    }
                    else
                    {
                        settingValue = true;
                        DependencyFilter.CombineMultipleCalls = true;
                    }
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/ShowMultipleAccess", settingValue);
                    break;
                // The collapse option's inverse is stored, but neither Collapsed nor the filter is
                // changed here.
                case "IECPL.CollapseDs":
                    if (settingValue)
                    {
                        settingValue = false;
                    }
                    else
                    {
                        settingValue = true;
                    }
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/Collapsed", settingValue);

                    break;
            }
        }

        /// <summary>
        /// Creates the frame title caption for the content view
        /// </summary>
        /// <param name="targetCPU"> The target CPU </param>
        private void CreateFrameTitleCaption(ICoreObject targetCPU)
        {
            // A null target or a missing attribute set leaves the header caption unchanged.
            if (targetCPU != null)
            {
                ICoreAttributes attributes = targetCPU.GetAttributeSet<ICoreAttributes>(true);
                if (attributes != null)
                {
                    string cpuName = attributes.Name;

                    object[] para = new object[] { cpuName };
                    // The header resource is formatted with the CPU name as its only parameter.
                    var caption = new MultiLanguageString(s_DependencyStructureHeader, typeof(ProgramStructureView.ProgramStructureGridResource), para);
                    m_Palette.MultiLanguageCaption = caption;
                }
            }
        }

        /// <summary>
        /// Sets the selection with deleted event.
        /// </summary>
        /// <param name="newPrimarySelection">ICoreObject or IDomainGridObject</param>
        /// <param name="workedOnObject">IFbd object</param>
        /// <param name="newSelectedComponents">List with selected components</param>
        private void SelectionProvider_SetSelection(object newPrimarySelection, object workedOnObject, ICollection newSelectedComponents)
        {
            // remove the delete event handler
            var existingPrimarySelction = View.LocalSelectionProvider.PrimarySelection;
            var existingSelectedComponent = View.LocalSelectionProvider.GetSelectedComponents();
            // The deleted-event handler moves from the previous primary selection to the new one,
            // so it follows the current selection. A selection that does not raise core object
            // events gets no handler.
            ICoreObjectEvents existingCorePrimarySelction = existingPrimarySelction as ICoreObjectEvents;
            if (existingCorePrimarySelction != null)
            {
                existingCorePrimarySelction.ObjectDeletedEvent -= GridItem_ObjectDeletedEvent;
            }

            ICoreObjectEvents newCoreObject = newPrimarySelection as ICoreObjectEvents;
            if (newCoreObject != null)
            {
                // select the new object and add deleted event handler to router it
                newCoreObject.ObjectDeletedEvent += GridItem_ObjectDeletedEvent;
            }
            // The selection is forwarded only after the handler has been moved.
            View.LocalSelectionProvider.SetSelection(newPrimarySelection, workedOnObject, newSelectedComponents);
        }

        /// <summary>
        /// Remove event handler when close it down
        /// </summary>
        private void Close()
        {
            // This clears the primary selection and the components but keeps the worked-on object.
            // It also detaches the deleted-event handler from the current selection.
            if (View.LocalSelectionProvider != null)
            {
                SelectionProvider_SetSelection(null, View.LocalSelectionProvider.WorkedOnObject, null);
            }

            if (DependencyDomainGrid != null)
            {
                // This mirrors the subscription made in LoadDomainGrid.
                IServiceProvider serviceProvider = DependencyDomainGrid as IServiceProvider;
                if (serviceProvider != null)
                {
                    ILocalSelectionProvider localSelectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
                    if (localSelectionProvider != null)
                    {
                        (localSelectionProvider as ILocalSelectionProvider).DelayedSelectionChanged -= this.GridSelectionProvider_DelayedSelectionChanged;
                    }
                }
            }
            // The layout is written to the GridLayout key under the view's settings path.
            // LoadViewOptionsSettings reads the GridLayout key back into CachedColumnSettings for
            // the next ConfigureGrid.
            string gridLayoutValue = DomainGrid.StoreLayout();
            string settingspath = View.ViewOptionsSettingsPath + "GridLayout";
            View.FrameInformation.PieuiBasics.SettingsService.SetValue<string>(settingspath, gridLayoutValue);
        }
    }
}
