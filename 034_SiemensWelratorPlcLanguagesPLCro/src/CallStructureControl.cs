/*
 * Hosts a call-structure grid inside a WinForms control and connects it to the surrounding command
 * and selection services. Setting View creates the filter, loads the stored view options into it,
 * sets the header caption and builds the domain grid, then scrolls to an object passed in the
 * start command. Toolbar and menu commands pass through IsResponsible, UpdateCommandUI and
 * Execute. Toggle commands read the stored flag and write its inverse into both CallFilter and the
 * user settings, then reapply the filter and refresh the grid. Grid selection changes are
 * forwarded to the view's selection provider. On disposal the selection is cleared, the handlers
 * are removed and the grid layout is saved.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ProgramStructureView;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Siemens.Automation.DomainServices.StructureProvider;
using Grid = Siemens.Automation.UI.Controls.Grid.Grid;
using Siemens.Welrator.PlcLanguages.PLCrossRef.BasicImplementation;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// The control owns one CallStructureFilter, one domain grid and the current Collapsed state.
    /// Every command that changes the filter calls SetFilterCondition before RefreshData, so the
    /// refreshed rows use the new flags. Most members dereference View, so View must be set before
    /// any command, selection or disposal path runs.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")] 
    /// <summary>
    /// Provides the user interface for the call structure analysis.
    /// </summary>
    internal sealed class CallStructureControl : ControlBase, ICommandTarget, ICrossRefGridControl
    {
        #region members

        /// <summary>
        /// Backing field for CommandProcessor; it stays null until that property is first read.
        /// </summary>
        private ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// Variable for View.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private CrossRefView m_View;

        /// <summary>
        /// The panel hosting the grid.
        /// </summary>
        private Siemens.Automation.UI.Controls.Panel m_Panel;

        /// <summary>
        /// The palette showing the tool header.
        /// </summary>
        internal Siemens.Automation.UI.Controls.Palette m_Palette;

        /// <summary>
        /// The Path to the tool settings from the view options
        /// </summary>
        internal const string s_ViewOptionsSettingsPath = "PlcLanguages/PLCrossRef/CallStructure/ViewOptions/";

        /// <summary>
        /// Expression of the resource of the description file
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes"), SuppressMessage("Microsoft.Maintainability", "CA1502"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string"), SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "s")]
        private const string s_CallStructureDescriptionFileName = "Welrator-Lang-CallStructureGridLayout.xml";
        /// <summary>
        /// Key passed to the grid for the collection policy, the filter condition and each refresh,
        /// and to the shared command executor, so all these calls address the same data source of
        /// the grid.
        /// </summary>
        private const string s_CsServiceId = "Siemens.Welrator.PlcLanguages.PLCrossRef.CallFactory";

        /// <summary>
        /// Expression of the resource of the grid info path
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private const string s_GridDescriptionPath = "\\DomainGrid\\";
        /// <summary>
        /// Policy value that makes LoadDomainGrid use the bundled layout file; it is also the value
        /// passed to SetCollectionPolicy.
        /// </summary>
        private const string s_CallStructurePolicy = "CallStructure";
        /// <summary>
        /// Resource key of the palette caption format, filled with the target CPU name in
        /// CreateFrameTitleCaption.
        /// </summary>
        private const string s_CallStructureHeader = "CallStructureHeader";
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CallStructureControl()
        {
            // Policy stays empty until the View setter assigns the call-structure policy.
            Policy = string.Empty;
            // This call is needed for the Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Close runs only on explicit disposal and before base.Dispose, while View and the grid
        /// can still store the layout.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The check keeps Close from running when View was never set or the grid was never
            // built, since Close reads both of them.
            if (disposing && View != null && CallDomainGrid != null)
            {
                Close();
            }
            // Base disposal always runs, and it runs after Close, so the grid inside m_Panel still
            // exists while its layout is stored.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout: creates the header palette and the panel that later receives the
        /// grid, and applies theme and DPI scaling. Panel and control sizes come from the resource
        /// file. The palette starts with an empty caption that CreateFrameTitleCaption fills later.
        /// Layout is suspended until ResumeLayout so the property assignments don't trigger
        /// intermediate layout passes.
        /// </summary>
        private void InitializeComponent()
        {Siemens.Automation.UI.Theming.Theme theme;
System.ComponentModel.ComponentResourceManager resources;
theme = Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme();resources = new System.ComponentModel.ComponentResourceManager(typeof(CallStructureControl));
            m_Palette = new Siemens.Automation.UI.Controls.Palette();
            m_Panel = new Siemens.Automation.UI.Controls.Panel();
            SuspendLayout();Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            m_Palette.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            m_Palette.Caption = "";
            m_Palette.ChildContainer = null;
            m_Palette.Collapsible = false;
            m_Palette.ContainerHeight = 0;
            m_Palette.Dock = System.Windows.Forms.DockStyle.Top;
            m_Palette.ExtraControl = null;
            m_Palette.FloatControl = null;
            m_Palette.Theme = theme;
            m_Palette.HeaderHeight = Siemens.Automation.UI.Dpi.DpiAwarenessHelper.GetScaledValue(21);
            m_Palette.HeaderHotSpot = true;
            m_Palette.Location = new System.Drawing.Point(0, 0);
            m_Palette.Name = "m_Palette";
            m_Palette.Selectable = false;
            m_Palette.Size = new System.Drawing.Size(952, 21);m_Palette.StatusIcon = null;
            m_Palette.StatusText = "";
            m_Palette.TabIndex = 5;
            // 
            // m_Panel
            // 
            resources.ApplyResources(m_Panel, "m_Panel");
            m_Panel.Name = "m_Panel";
            // 
            // CallStructureControl
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(m_Panel);
            Controls.Add(m_Palette);
            Name = "CallStructureControl";
            ResumeLayout(false);

        }

        #endregion

        #region Properties

        /// <summary>
        /// Cached column settings.
        /// This settings will be assigned after closing the tool or when select another
        /// object in the project tree and navigate back to the tool.
        /// </summary>
        /// <value>The cached column settings.</value>
        private string CachedColumnSettings { get; set; }

        /// <summary>
        /// Provides access to the command processor.
        ///
        /// If necessary the command processor will be created before doing so.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            // Loaded once through the working context's DLC manager and then reused.
            // SetGridSelection is the only reader shown, and it runs after the View setter has
            // assigned the working context.
            get
            {
                if (m_CommandProcessor == null)
                {
                    m_CommandProcessor = (ICommandProcessor)m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
                }

                return m_CommandProcessor;
            }
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Provides the grid control.
        /// </summary>
        public IDomainGrid DomainGrid
        {
            // Returns the same grid instance as CallDomainGrid; Close stores the layout through
            // this property.
            get
            {
                return CallDomainGrid;
            }
        }

        /// <summary>
        /// The selected domain grid objects
        /// </summary>
        internal ICoreObjectCollection SelectedDomainGridObject { get; set; }

        /// <summary>
        /// If the tool is collapsed.
        /// </summary>
        /// <value><c>true</c> if collapsed; otherwise, <c>false</c>.</value>
        internal bool Collapsed { get; set; }

        /// <summary>
        /// CommandUI objects for the checkboxes of check consistency button.
        /// </summary>
        /// <value>The consistency button UI update.</value>
        internal ICommandUIUpdate ConsistencyButtonUiUpdate
        {
            // Set by UpdateCommandUI when the consistency command's UI is refreshed. Execute reads
            // and flips its Checked state without a null check, so that UI update must happen
            // before the command runs.
            get;
            set;
        }

        /// <summary>
        /// UI updater of the show-only-conflicts button, stored by UpdateCommandUI. It stays null
        /// until the framework has queried that command's UI once, so the consistency branch of
        /// Execute checks it for null before reading Checked.
        /// </summary>
        internal ICommandUIUpdate ShowOnlyConfilctsUiUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the call factory.
        /// </summary>
        /// <value>
        /// The call factory.
        /// </value>
        internal CallFactory CallFactory { get; set; }

        /// <summary>
        /// Gets or sets the collection policy.
        /// </summary>
        /// <value>
        /// The collection policy.
        /// </value>
        internal string Policy { get; set; }

        /// <summary>
        /// Variable for GridControl.
        /// </summary>
        internal IDomainGrid CallDomainGrid { get; set; }

        /// <summary>
        /// Variable for CallFilter.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        internal CallStructureFilter CallFilter { get; set; }

        /// <summary>
        /// Variable for ResourceManager.
        /// </summary>
        internal System.Resources.ResourceManager ResourceManager { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// Handler hooked to the grid's delayed selection event in LoadDomainGrid and removed in
        /// Close. It turns the grid's primary selection into the object published to the view. A
        /// deleted tree item publishes null. An item without a core object publishes the item
        /// itself. A core object that is being deleted, is deleted or is a TRef publishes null. Any
        /// other core object is published, with a browsable collection only when its context has a
        /// persistence.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", MessageId = "0"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public void GridSelectionProvider_DelayedSelectionChanged(object sender, EventArgs e)
        {
            // Events from any other sender type are ignored, and the view selection is left
            // unchanged.
            ILocalSelectionProvider sp = sender as ILocalSelectionProvider;
            if (sp == null)
            {
                return;
            }

            object primarySelection = null;
            BrowsableCollection browsable = null;

            CallTreeItem newPrimarySelection = sp.PrimarySelection as CallTreeItem;
            // Only items whose IsDeleted attribute state lacks the Readable flag are taken. For
            // every other item primarySelection stays null, and the view selection is cleared
            // below.
            if (newPrimarySelection != null
                && (newPrimarySelection.GetAttributeState("IsDeleted") & AttributeState.Readable) == 0)
            {
                primarySelection = newPrimarySelection.CoreIecplObject;
                if (primarySelection == null)
                {
                    // Tree items without a core object are published as they are, without a
                    // browsable collection.
                    primarySelection = newPrimarySelection;
                }
                else
                {
                    ICoreObject primarySelections = primarySelection as ICoreObject;
                    if (primarySelections != null
                        && (primarySelections.IsDeleting || primarySelections.IsDeleted || primarySelections.IsTRef))
                    {
                        // Objects in deletion and TRef objects do not become the view selection;
                        // publishing null clears it instead.
                        primarySelection = null;
                    }
                    else if (newPrimarySelection.CoreIecplObject.Context != null
                        && newPrimarySelection.CoreIecplObject.Context.Persistence != null)
                    {
                        // Browsable targets are built only for core objects whose context has a
                        // persistence. Otherwise the object is published with a null component
                        // collection.
                        browsable = GetBrowsableFromTreeItem(newPrimarySelection);
                    }
                }
            }

            // Runs for every event that passes the sender check. Deselecting an item or choosing a
            // deleted one therefore also replaces the previous selection and moves the deletion
            // subscription.
            SelectionProvider_SetSelection(primarySelection, sp.WorkedOnObject, browsable);
        }

        /// <summary>
        /// Subscribed to the current primary selection by SelectionProvider_SetSelection. When that
        /// object is deleted while the view frame is visible, the selection is cleared. Clearing
        /// goes through the same method, so the subscription on the deleted object is removed too.
        /// </summary>
        public void GridItem_ObjectDeletedEvent(object sender, EventArgs e)
        {
            if (View.ViewFrame.Visible == true)
            {
                SelectionProvider_SetSelection(null, null, null);
            }
        }

        /// <summary>
        /// Gets a <see cref="BrowsableCollection"/> from a tree item in the Grid.
        /// </summary>
        /// <param name="item">The CallTreeItem wich hold the declaration to the database object.</param>
        /// <returns>a browsable with one item in it</returns>
        public static BrowsableCollection GetBrowsableFromTreeItem(CallTreeItem item)
        {
            // The collection starts with the item's core object and gets at most one more entry,
            // chosen by the block type. An instance DB item adds its instance DB. A multi-instance
            // item adds the browsable service of its interface member. An interface item without
            // an ident adds the structure item found under the parent by its location name. The
            // result therefore holds one or two entries.
            BrowsableCollection browsable = new BrowsableCollection() { item.CoreIecplObject };

            IBrowsable b = null;

            // The instance DB is only added when the block type says InstanceDB; an InstanceDB
            // value alone is not enough.
            if (item.InstanceDB != null && item.XRefBlockType == PSConstants.XRefCallBlockType.InstanceDB)
            {
                b = item.InstanceDB;
            }
            else if (item.Ident != null
                && item.Ident.IsDeleted == false
                && item.XRefBlockType == PSConstants.XRefCallBlockType.MultiInstanceDB
                && !item.Ident.IdentManager.IsDisposed)
            {
                // Reading the member needs a read-only registration on the ident manager, and the
                // using block releases it as soon as the member has been read. The deleted and
                // disposed checks above skip the registration for unusable idents.
                using (item.Ident.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ReadOnly))
                {
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess access = item.Ident as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
                    if (access != null)
                    {
                        Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member = access.GetMember();
                        if (member != null)
                        {
                            b = member.GetService<IBrowsable>();
                        }
                    }
                }
            }
            else if (item.Ident == null
                && item.XRefBlockType == PSConstants.XRefCallBlockType.Interface)
            {
                // Interface items require a parent tree item that has a core object. The
                // null-conditional call leaves structureItem null when the parent offers no
                // structure root.
                ICoreObject parentCoreObject = item.Parent.CoreIecplObject.AccessService<ICoreObject>();
                IStructureRoot structureRoot = parentCoreObject.GetService<IStructureRoot>();
                IStructureItem structureItem = structureRoot?.TryFindStructureItem(item.XRefLocationInfo.Name);
                b = DlcExtensions.GetService<IBrowsable>(structureItem);
            }

            if (b != null)
            {
                browsable.Add(b);
            }

            return browsable;
        }



        #region ICommandTarget Members

        /// <summary>
        /// No macro text is produced for any command.
        /// </summary>
        public string CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public CommandResult Execute(ICommand command)
        {
            // The default result is Success. It is returned unchanged when the command is null or
            // the frame has no start command, so no command runs in that state.
            CommandResult result = new CommandResult() { ReturnCode = CommandReturnCodes.Success };

            if (command != null
                && View.FrameInformation != null
                && View.FrameInformation.StartCommand != null)
            {
                bool viewOptionSaveValue;

                switch (command.CommandID)
                {
                    // The filter button needs no work here and reports plain Success instead of
                    // ExecutionCompleted.
                    case "IECPL.FilterButton": // filter button
                        return result;
                    // The view options share a toggle pattern. LoadViewOptionsSettings returns the
                    // stored value, and SaveViewSetting writes its inverse into CallFilter and the
                    // settings. Example: stored false is loaded as false, then saved as true, so
                    // the consistency check turns on. Collapsed is copied into the filter first so
                    // the refresh uses the current collapse state.
                    case "IECPL.CheckConsistency":
                        // save collapse value
                        CallFilter.IsGridCollapsed = Collapsed;

                        // load settings from user settings
                        viewOptionSaveValue = LoadViewOptionsSettings(command.CommandID);

                        // save new setting
                        SaveViewSetting(command.CommandID, viewOptionSaveValue);

                        // Turning consistency off while show-only-conflicts is checked turns that
                        // option off as well. Here the previous consistency value is true, and
                        // passing true makes SaveViewSetting store false for show-only-conflicts.
                        if (ShowOnlyConfilctsUiUpdate != null && viewOptionSaveValue && ShowOnlyConfilctsUiUpdate.Checked)
                        {
                            SaveViewSetting("IECPL.ShowOnlyConflicts", true);
                        }

                        // The filter is reapplied before RefreshData so the refreshed rows reflect
                        // the flags just toggled. The other filter branches below keep the same
                        // order.
                        CallDomainGrid.SetFilterCondition(s_CsServiceId, CallFilter);
                        CallDomainGrid.RefreshData(s_CsServiceId);

                        // update checkbox
                        if (ConsistencyButtonUiUpdate.Checked)
                        {
                            ConsistencyButtonUiUpdate.Checked = false;
                        }
                        else
                        {
                            ConsistencyButtonUiUpdate.Checked = true;
                        }

                        // ExecutionCompleted tells the caller that this control ran the command
                        // itself.
                        result.ReturnCode = CommandReturnCodes.ExecutionCompleted;
                        return result;

                    // Show-only-conflicts uses the same load-then-invert toggle as the consistency
                    // branch, followed by the same filter reapply and refresh.
                    case "IECPL.ShowOnlyConflicts":
                        // save collapse value
                        CallFilter.IsGridCollapsed = Collapsed;

                        // load settings from user settings
                        viewOptionSaveValue = LoadViewOptionsSettings(command.CommandID);

                        // save new setting
                        SaveViewSetting(command.CommandID, viewOptionSaveValue);

                        // Turning conflicts on while the consistency button is unchecked also
                        // switches the consistency check on. Here the previous value is false, and
                        // passing false makes SaveViewSetting store true for consistency.
                        if (!viewOptionSaveValue && !ConsistencyButtonUiUpdate.Checked)
                        {
                            SaveViewSetting("IECPL.CheckConsistency", false);
                        }

                        CallDomainGrid.SetFilterCondition(s_CsServiceId, CallFilter);
                        CallDomainGrid.RefreshData(s_CsServiceId);

                        // update checkbox
                        ShowOnlyConfilctsUiUpdate.Checked = !ShowOnlyConfilctsUiUpdate.Checked;

                        result.ReturnCode = CommandReturnCodes.ExecutionCompleted;
                        return result;

                    // Toggles the maximal-local-data flag. Unlike the consistency branches, this
                    // branch does not copy Collapsed into the filter before the refresh.
                    case "IECPL.ShowMaxMemory":
                        // load settings from user settings
                        viewOptionSaveValue = LoadViewOptionsSettings(command.CommandID);

                        // save new setting
                        SaveViewSetting(command.CommandID, viewOptionSaveValue);

                        CallDomainGrid.SetFilterCondition(s_CsServiceId, CallFilter);
                        CallDomainGrid.RefreshData(s_CsServiceId);
                        result.ReturnCode = CommandReturnCodes.ExecutionCompleted;

                        return result;
                    // Toggles ShowDoubleCalls with the same pattern and without touching the
                    // collapse state.
                    case "IECPL.ShowDoubleAccess": // show double accesss command
                        // load settings from user settings
                        viewOptionSaveValue = LoadViewOptionsSettings(command.CommandID);

                        // save new setting
                        SaveViewSetting(command.CommandID, viewOptionSaveValue);

                        CallDomainGrid.SetFilterCondition(s_CsServiceId, CallFilter);
                        CallDomainGrid.RefreshData(s_CsServiceId);
                        result.ReturnCode = CommandReturnCodes.ExecutionCompleted;

                        return result;
                    // Both IDs toggle the same stored flag, so the CallTimes column entry and the
                    // multiple-access button always change together.
                    case "CallStructureGrid.CallTimes":
                    case "IECPL.ShowMultipleAccess": // show multiple accesss command
                        // save collapse value
                        CallFilter.IsGridCollapsed = Collapsed;

                        // load settings from user settings
                        viewOptionSaveValue = LoadViewOptionsSettings(command.CommandID);

                        // save new setting
                        SaveViewSetting(command.CommandID, viewOptionSaveValue);

                        CallDomainGrid.SetFilterCondition(s_CsServiceId, CallFilter);

                        // viewOptionSaveValue holds the value before the toggle. True means
                        // combining was on and is now off, so the CallTimes column is hidden and
                        // then disabled. False means combining is now on, so the column is enabled
                        // and then shown. LoadDomainGrid applies the same rule at start-up.
                        if (viewOptionSaveValue == true)
                        {
                            CallDomainGrid.HideColumn("CallTimes");
                            CallDomainGrid.InvokeGridAction("DisableColumnCallTimes");
                        }
                        else
                        {
                            CallDomainGrid.InvokeGridAction("EnableColumnCallTimes");
                            CallDomainGrid.ShowColumn("CallTimes");
                        }

                        CallDomainGrid.RefreshData(s_CsServiceId);
                        result.ReturnCode = CommandReturnCodes.ExecutionCompleted;

                        return result;

                    // The collapse state is kept in Collapsed and in the filter, so later filter
                    // refreshes follow it. This command does not write it to the settings.
                    case "IECPL.CloseAll": // close all command
                        Collapsed = true;
                        CallFilter.IsGridCollapsed = Collapsed;
                        // Rows are collapsed only when the grid's base control is the expected
                        // Grid type; otherwise only the flags change.
                        Grid grid = CallDomainGrid.GetBaseControl() as Grid;
                        if(grid != null)
                        {
                            grid.Body.CollapseAllRows();
                        }

                        result.ReturnCode = CommandReturnCodes.ExecutionCompleted;

                        return result;
                    // Mirror of CloseAll: the flags are cleared and all rows are expanded.
                    case "IECPL.OpenAll": // expand all command
                        Collapsed = false;
                        CallFilter.IsGridCollapsed = Collapsed;

                        Grid grid2 = CallDomainGrid.GetBaseControl() as Grid;
                        if (grid2 != null)
                        {
                            grid2.Body.ExpandAllRows();
                        }

                        result.ReturnCode = CommandReturnCodes.ExecutionCompleted;

                        return result;
                    // GoTo uses the current CallFactory as a service provider. It replaces
                    // CallFactory with that provider's grid object factory and navigates to the
                    // value of the command's second argument, so the command must carry at least
                    // two arguments. If CallFactory has not yet been set by SetGridSelection or an
                    // earlier GoTo, the cast gives null and no navigation happens.
                    case "IECPL.GoTo":
                        IServiceProvider serviceProvider = CallFactory as IServiceProvider;
                        if (serviceProvider != null)
                        {
                            ILocalSelectionProvider localSelectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
                            if (localSelectionProvider != null)
                            {
                                CallFactory = serviceProvider.GetService<IDomainGridObjectFactory>() as CallFactory;
                                if (CallFactory != null)
                                {
                                    CallFactory.GoToLocation(string.Empty, string.Empty, command.Arguments[1].Value);
                                }
                            }

                            result.ReturnCode = CommandReturnCodes.ExecutionCompleted;
                        }
                        result.ReturnCode = CommandReturnCodes.Success;

                        return result;

                    default:
                        // Every other command goes to the shared executor together with the grid,
                        // the service id and the working context. This includes the IDs that
                        // IsResponsible claims without a case in this switch.
                        result = View.FrameInformation.PieuiBasics.ExecuteCommand(View.FrameInformation, command, s_CsServiceId, CallDomainGrid, m_WorkingContext, "CallFactory");
                        return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the description for a specified command.
        /// </summary>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // All three texts start empty, so commands not listed below get empty descriptions.
            simpleDescription = new MultiLanguageString(string.Empty);
            detailedDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);

            if (command != null)
            {
                switch (command.CommandID)
                {
                    case "IECPL.UpdateCallStructure":
                        simpleDescription = "Update the date from the callstructure.";
                        detailedDescription = "Update the date from the callstructure.";
                        tooltipText = "CallStructureUpdate";
                        break;

                    case "IECPL.Make":
                        simpleDescription = "Make objects consistent.";
                        detailedDescription = "Make objects consistent.";
                        tooltipText = "Make";
                        break;

                    case "IECPL.FilterButton":
                        simpleDescription = "User can made filter settings.";
                        detailedDescription = "User can made filter settings.";
                        tooltipText = "Filter";
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the undo behaviour for a specified command.
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // No command of this control takes part in undo.
            return TargetUndoBehavior.Impossible;
        }

        /// <summary>
        /// Decides whether the object is responsible for a specified command.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            // Listed IDs are claimed by this control whatever the current selection;
            // UpdateCommandUI decides separately whether each one is enabled. Unlisted IDs are
            // answered by the shared helper, and a null command gets false.
            if (command != null)
            {
                switch (command.CommandID)
                {
                    case "Application.Delete":
                    case "IECPL.FilterButton":
                    case "IECPL.GoToLocation":
                    case "IECPL.LoadToDevice":
                    case "Common.Copy":
                    case "Common.Cut":
                    case "IECPL.Make":
                    case "IECPL.GoTo":
                    case "Common.Delete":
                    case "IECPL.OpenAll":
                    case "IECPL.Compile":
                    case "IECPL.UpdateCallStructure":
                    case "CallStructureGrid.Address":
                    case "CallStructureGrid.Details":
                    case "IECPL.CheckConsistency":
                    case "IECPL.ShowDoubleAccess":
                    case "IECPL.ShowOnlyConflicts":
                    case "IECPL.ShowMaxMemory":
                    case "IECPL.ShowMultipleAccess":
                    case "IECPL.CloseAll":
                    case "IECPL.OpenEditor":
                    case "IECPL.Properties":
                    case "IECPL.CrossReferences":
                    case "IECPL.ShowHideColumns":
                    case "IECPL.ShowAllColumns":
                    case "DomainGrid.OptimizeColumnWidth":
                    case "DomainGrid.OptimizeAllColumnWidth":
                    case "CallStructureGrid.LocalDataObject":
                    case "IECPL.ShowUsage":
                    case "CallStructureGrid.IconColumn":
                    case "CallStructureGrid.LocalDataPath":
                    case "CallStructureGrid.CallTimes":
                        return true;

                    default:
                        return View.FrameInformation.PieuiBasics.IsResponsible(command);
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the UI representation of a specified command, which is responsible for displaying the state of the command.
        /// </summary>
        /// <param name="command">Specified command</param>
        /// <param name="updateUi">Command user interface update</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            // The return value reports whether this method set the command's UI state. A null
            // command or updater is never handled.
            if (command == null || updateUi == null)
            {
                return false;
            }

            switch (command.CommandID)
            {
                // Clipboard and delete commands are disabled in every case.
                case "Application.Delete":
                case "Common.Delete":
                case "Common.Copy":
                case "Common.Cut":
                    updateUi.Enabled = false;
                    return true;

                case "IECPL.OpenAll":
                case "IECPL.Make":
                case "IECPL.CloseAll":
                    updateUi.Enabled = true;
                    return true;

                case "IECPL.FilterButton":
                case "IECPL.UpdateCallStructure":
                    updateUi.Enabled = true;
                    updateUi.Visible = true;
                    return true;

                // Checked mirrors the stored setting. The updater is kept so Execute can flip the
                // checkbox after a toggle.
                case "IECPL.CheckConsistency":
                    updateUi.Checked = LoadViewOptionsSettings(command.CommandID);
                    updateUi.Enabled = true;
                    updateUi.Visible = true;
                    ConsistencyButtonUiUpdate = updateUi;
                    return true;

                // Same handling as the consistency case; the updater kept here is the one the
                // consistency branch of Execute checks for null.
                case "IECPL.ShowOnlyConflicts":
                    updateUi.Checked = LoadViewOptionsSettings(command.CommandID);
                    updateUi.Enabled = true;
                    updateUi.Visible = true;
                    ShowOnlyConfilctsUiUpdate = updateUi;
                    return true;
                // These two return false without touching updateUi, even though IsResponsible
                // claims them.
                case "IECPL.ShowDoubleAccess":
                case "IECPL.ShowMaxMemory":
                    return false;

                // Only Checked and Enabled are set here; Visible keeps its previous value.
                case "IECPL.ShowMultipleAccess":
                    updateUi.Checked = LoadViewOptionsSettings(command.CommandID);
                    updateUi.Enabled = true;
                    return true;

                // The && chain stops at the first false check, so SelectedDomainGridObject[0] is
                // only passed to the helper after the first-object check has succeeded.
                case "IECPL.OpenEditor":
                    updateUi.Enabled =
                        IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject) &&
                        View.FrameInformation.PieuiBasics.EnableContextCommandForOpenEditor(SelectedDomainGridObject[0]);
                    return true;

                // Enabled whenever the command carries command objects. When it has none, only
                // Enabled is cleared and Visible keeps its previous value.
                case "IECPL.GoToLocation":
                    if (command.CommandObjects != null)
                    {
                        updateUi.Enabled = true;
                        updateUi.Visible = true;
                    }
                    else
                    {
                        updateUi.Enabled = false;
                    }
                    return true;

                case "IECPL.CrossReferences":
                case "IECPL.ShowUsage":
                    updateUi.Enabled = IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject);
                    return true;

                case "IECPL.GoTo":
                    updateUi.Enabled = command.CommandObjects != null;
                    return true;

                // Compile and download need a valid first selection that the helper accepts, that
                // is not a system block and is not read-only. The && chain stops at the first
                // failing check, so the later checks only read a first object that passed the
                // earlier ones.
                case "IECPL.LoadToDevice":
                case "IECPL.Compile":
                    updateUi.Enabled =
                        IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject) &&
                        View.FrameInformation.PieuiBasics.EnableContextCommand(SelectedDomainGridObject) &&
                        !View.FrameInformation.PieBasics.CheckSystemBlock(SelectedDomainGridObject[0]) &&
                        !SelectedDomainGridObject[0].IsReadOnly;
                    return true;

                case "IECPL.Properties":
                    updateUi.Enabled = IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject)
                        && View.FrameInformation.PieuiBasics.EnableContextCommand(SelectedDomainGridObject);
                    return true;

                // Enabled is set, but the method returns false for this command.
                case "IECPL.ShowAllColumns":
                    updateUi.Enabled = true;
                    return false;

                // Column-width commands are answered by the grid itself. The grid must implement
                // ICommandTarget for this cast to succeed.
                case "DomainGrid.OptimizeColumnWidth":
                case "DomainGrid.OptimizeAllColumnWidth":
                    return ((ICommandTarget)CallDomainGrid).UpdateCommandUI(command, updateUi);

                // Each column entry shows as checked exactly when the named column is visible in
                // the grid at the time of the update.
                case "CallStructureGrid.IconColumn":
                    updateUi.Checked = CallDomainGrid.IsColumnVisible("IconColumn");
                    updateUi.Enabled = true;
                    return true;

                case "CallStructureGrid.Address":
                    updateUi.Checked = CallDomainGrid.IsColumnVisible("Address");
                    updateUi.Enabled = true;
                    return true;

                case "CallStructureGrid.Details":
                    updateUi.Checked = CallDomainGrid.IsColumnVisible("Details");
                    updateUi.Enabled = true;
                    return true;

                case "CallStructureGrid.LocalDataPath":
                    updateUi.Checked = CallDomainGrid.IsColumnVisible("LocalDataPath");
                    updateUi.Enabled = true;
                    return true;

                case "CallStructureGrid.LocalDataObject":
                    updateUi.Checked = CallDomainGrid.IsColumnVisible("LocalDataObject");
                    updateUi.Enabled = true;
                    return true;

                case "CallStructureGrid.CallTimes":
                    updateUi.Checked = CallDomainGrid.IsColumnVisible("CallTimes");
                    updateUi.Enabled = true;
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets or sets the View.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502"), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public CrossRefView View
        {
            get { return m_View; }

            set
            {
                // A null value is ignored and the previous view stays in place.
                if (value == null)
                {
                    return;
                }

                // The steps run in a fixed order. The view and working context come first, then a
                // fresh filter. LoadViewOptionsSettings("All") fills the filter together with
                // Collapsed and the cached layout. The caption is set next, and only then the
                // grid, which needs all of these.
                m_View = value;

                m_WorkingContext = ((IDlc)value).WorkingContext;

                ResourceManager = IconManager.ProgramStructureResourceManager;
                // Instance for the GridFilter.
                CallFilter = new CallStructureFilter();
                // The return value is ignored here; the "All" case only fills the filter,
                // Collapsed and CachedColumnSettings.
                LoadViewOptionsSettings("All");
                Policy = s_CallStructurePolicy;

                // Set new header next to the tool icon.
                if (View.FrameInformation.TargetProgram != null)
                {
                    CreateFrameTitleCaption(View.FrameInformation.TargetProgram);
                }

                // The grid is built, and the start selection applied, only while no grid exists
                // yet.
                if (CallDomainGrid == null)
                {
                    LoadDomainGrid(Policy);
                    SetGridSelection(View.FrameInformation);
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Loads the and shows the GridView.
        /// </summary>
        private void LoadDomainGrid(string collectionPolicy)
        {
            // col holds the layout path passed to ConfigureGrid. With the call-structure policy it
            // stays empty when MetaDirectory does not exist.
            string col = string.Empty;

            // For the call-structure policy the layout comes from the bundled file, e.g.
            // MetaDirectory + "\DomainGrid\Welrator-Lang-CallStructureGridLayout.xml". Any other
            // policy is used as the path itself.
            if (collectionPolicy == s_CallStructurePolicy)
            {
                //Check is directory available 
                if (Directory.Exists(PlatformEnvironment.MetaDirectory))
                {
                    string s = PlatformEnvironment.MetaDirectory + s_GridDescriptionPath;
                    col = s + s_CallStructureDescriptionFileName;
                }
            }
            else
            {
                col = collectionPolicy;
            }

            // An existing grid is recreated with the new layout before the field is replaced by a
            // fresh grid. The View setter calls this method only while no grid exists.
            if (CallDomainGrid != null)
            {
                CallDomainGrid.RecreateGrid(col);
            }

            CallDomainGrid = new Siemens.Automation.DomainServices.DomainGrid.DomainGrid();

            // Collapsed is copied into the filter before the filter is handed to the grid below.
            CallFilter.IsGridCollapsed = Collapsed;

            bool isConfigured;

            // A layout string read from the settings by LoadViewOptionsSettings takes precedence
            // over the layout file alone. A null or empty cached string configures from the file
            // only.
            if (!string.IsNullOrEmpty(CachedColumnSettings))
            {
                isConfigured = CallDomainGrid.ConfigureGrid(col, CachedColumnSettings);
            }
            else
            {
                isConfigured = CallDomainGrid.ConfigureGrid(col);
            }

            // If configuration fails, nothing further happens: no control is added to the panel
            // and no selection handler is attached. The field still holds the new grid.
            if (isConfigured)
            {
                // Context, policy, view frame, context object and filter are all set before
                // CreateGrid, which receives the icon resources.
                CallDomainGrid.SetWorkingContext(m_WorkingContext);
                CallDomainGrid.SetCollectionPolicy(s_CsServiceId, s_CallStructurePolicy);
                CallDomainGrid.SetViewFrame(View.ViewFrame);
                CallDomainGrid.SetContextObject(View.FrameInformation);
                CallDomainGrid.SetFilterCondition(s_CsServiceId, CallFilter);
                CallDomainGrid.CreateGrid(ResourceManager);
                CallDomainGrid.GetBaseControl().Dock = System.Windows.Forms.DockStyle.Fill;
                // The base control is docked to fill m_Panel. When the cast to Grid gives null,
                // the styling and the expand or collapse step below are skipped.
                Grid gridControl = CallDomainGrid.GetBaseControl() as Grid;
                m_Panel.Controls.Add(gridControl);

                IServiceProvider serviceProvider = CallDomainGrid as IServiceProvider;
                if (serviceProvider != null)
                {
                    ILocalSelectionProvider localSelectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
                    if (localSelectionProvider != null)
                    {
                        // Lets the view selection follow the grid; Close removes this handler
                        // again.
                        localSelectionProvider.DelayedSelectionChanged += GridSelectionProvider_DelayedSelectionChanged;
                    }
                }
                CallDomainGrid.DoOperation();

                if (gridControl != null)
                {
                    gridControl.Body.GridLayout.IconGap = true;
                    gridControl.Body.GridLayout.IconGapSize = 2;

                    // Rows are collapsed or expanded after DoOperation, following the Collapsed
                    // value loaded from the settings.
                    if (Collapsed)
                    {
                        gridControl.Body.CollapseAllRows();
                    }
                    else
                    {
                        gridControl.Body.ExpandAllRows();
                    }
                }

                //conditional column call times visible/hide
                if (CallFilter.CombineMultipleCalls)
                {
                    CallDomainGrid.InvokeGridAction("EnableColumnCallTimes");
                    CallDomainGrid.ShowColumn("CallTimes");
                }
                else
                {
                    CallDomainGrid.HideColumn("CallTimes");
                    CallDomainGrid.InvokeGridAction("DisableColumnCallTimes");
                }
            }
        }

        /// <summary>
        /// Save the current options to the settings.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private void SaveViewSetting(string viewOption, bool settingValue)
        {
            // Each branch stores the inverse of settingValue in both the matching filter flag and
            // the settings key, so callers pass the value that is currently stored. Example:
            // settingValue true for ShowDoubleAccess sets ShowDoubleCalls to false and saves
            // ShowDoubleAccess as false. Unknown IDs store nothing.
            switch (viewOption)
            {
                case "IECPL.CheckConsistency": // consistency
                    if (settingValue)
                    {
                        settingValue = false;
                        CallFilter.CheckConsistency = false;
                    }
                    else
                    {
                        settingValue = true;
                        CallFilter.CheckConsistency = true;
                    }

                    // the user settings value
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>(s_ViewOptionsSettingsPath + "CheckConsistency", settingValue);

                    break;

                case "IECPL.ShowOnlyConflicts": // bus confilcts
                    if (settingValue)
                    {
                        settingValue = false;
                        CallFilter.ShowOnlyConflicts = false;
                    }
                    else
                    {
                        settingValue = true;
                        CallFilter.ShowOnlyConflicts = true;
                    }

                    // the user settings value
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>(s_ViewOptionsSettingsPath + "ShowOnlyConflicts", settingValue);

                    break;

                case "IECPL.ShowDoubleAccess": // double access
                    if (settingValue)
                    {
                        settingValue = false;
                        CallFilter.ShowDoubleCalls = false;
                    }
                    else
                    {
                        settingValue = true;
                        CallFilter.ShowDoubleCalls = true;
                    }

                    // the user settings value
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>(s_ViewOptionsSettingsPath + "ShowDoubleAccess", settingValue);

                    break;

                // Both IDs write the ShowMultipleAccess key, so the column entry and the button
                // share one setting.
                case "CallStructureGrid.CallTimes": // multiple access
                case "IECPL.ShowMultipleAccess": // multiple access
                    if (settingValue)
                    {
                        settingValue = false;
                        CallFilter.CombineMultipleCalls = false;
                    }
                    else
                    {
                        settingValue = true;
                        CallFilter.CombineMultipleCalls = true;
                    }

                    // the user settings value
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>(s_ViewOptionsSettingsPath + "ShowMultipleAccess", settingValue);

                    break;

                // The settings key for this command is ShowWithMaxLocMem, not the command's own
                // name.
                case "IECPL.ShowMaxMemory": // show with max local mem
                    if (settingValue)
                    {
                        settingValue = false;
                        CallFilter.MaximalLocalData = false;
                    }
                    else
                    {
                        settingValue = true;
                        CallFilter.MaximalLocalData = true;
                    }

                    // the user settings value
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>(s_ViewOptionsSettingsPath + "ShowWithMaxLocMem", settingValue);

                    break;

                // Only the stored value is flipped here; the Collapsed property and the filter are
                // left unchanged.
                case "IECPL.Collapse": // collapse all
                    if (settingValue)
                    {
                        settingValue = false;
                    }
                    else
                    {
                        settingValue = true;
                    }

                    // the user settings value
                    View.FrameInformation.PieuiBasics.SettingsService.SetValue<bool>(s_ViewOptionsSettingsPath + "Collapsed", settingValue);

                    break;
            }
        }

        /// <summary>
        /// Creates the frame title caption.
        /// </summary>
        /// <param name="targetCPU">This is the target CPU.
        /// The name of such object is displayed in the tools name.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        private void CreateFrameTitleCaption(ICoreObject targetCPU)
        {
            // The caption is set only when the target has a readable attribute set; otherwise the
            // palette keeps its empty caption.
            if (targetCPU != null)
            {
                ICoreAttributes attributes = targetCPU.GetAttributeSet<ICoreAttributes>(true);
                if (attributes != null)
                {
                    string targetCPUName = attributes.Name;
                    object[] formatArguments = { targetCPUName };
                    // The header is a resource format from ProgramStructureGridResource, with the
                    // CPU name as its only format argument.
                    MultiLanguageString newToolHeaderName =
                        new MultiLanguageString(
                            s_CallStructureHeader,
                            typeof(ProgramStructureGridResource),
                            formatArguments);

                    m_Palette.MultiLanguageCaption = newToolHeaderName;
                }
            }
        }

        /// <summary>
        /// Set the start position of the grid
        /// </summary>
        /// <param name="frameInformation">the FrameInformation</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        internal void SetGridSelection(FrameInformation frameInformation)
        {
            // The start command is searched only when it carries arguments and command objects,
            // and only its "Duplicates" argument is used. The grid scrolls to that core object in
            // the call-structure tree column and selects it. Scrolling is done by a command
            // executed through the command processor with the grid as target.
            if (frameInformation.StartCommand != null
                && frameInformation.StartCommand.Arguments != null
                && frameInformation.StartCommand.Arguments.AllValues.Length > 0
                && frameInformation.StartCommand.CommandObjects != null)
            {
                foreach (string argument in frameInformation.StartCommand.Arguments.AllKeys)
                {
                    if (argument != "Duplicates")
                    {
                        continue;
                    }

                    ICoreObject coreObject = frameInformation.StartCommand.Arguments.GetValue<ICoreObject>(argument);

                    if (coreObject != null)
                    {
                        IServiceProvider serviceProvider = CallDomainGrid as IServiceProvider;
                        if (serviceProvider != null)
                        {
                            ILocalSelectionProvider localSelectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
                            if (localSelectionProvider != null)
                            {
                                // As a side effect CallFactory is taken from the grid here; the
                                // GoTo command uses it later.
                                CallFactory = serviceProvider.GetService<IDomainGridObjectFactory>() as CallFactory;
                                if (CallFactory != null)
                                {
                                    ICommand command = CommandProcessor.CreateCommand("DomainGrid.ScrollToGridItem");

                                    command.CommandTarget = CallDomainGrid as ICommandTarget;
                                    command.Arguments["GridItem"] = coreObject;
                                    command.Arguments["GridColumn"] = "CallStructureTree";
                                    command.Arguments["SetSelection"] = "true";
                                    command.CommandObjects = new System.Collections.ArrayList
                                    {
                                        coreObject,
                                    };

                                    CommandProcessor.Execute(command);
                                    // Returns after the first scroll command has run, so any
                                    // further arguments are not looked at.
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the view options settings from the settings service.
        /// </summary>
        /// <param name="viewOption">The current view option.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502"), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private bool LoadViewOptionsSettings(string viewOption)
        {
            //cached column settings (last selected objects column settings)
            if (View.FrameInformation.PieuiBasics.SettingsService.SettingExists(s_ViewOptionsSettingsPath + "GridLayout"))
            {
                // Every call refreshes CachedColumnSettings from the stored layout first, whatever
                // option is asked for. This way LoadDomainGrid sees the stored layout once the
                // View setter has loaded "All".
                CachedColumnSettings = View.FrameInformation.PieuiBasics.SettingsService
                    .GetValue<string>(s_ViewOptionsSettingsPath + "GridLayout");
            }

            // Each single-option case copies the stored flag into CallFilter, or into Collapsed,
            // and returns it. That returned value is what Execute passes to SaveViewSetting for
            // inversion. "All" fills every flag and returns false; unknown IDs change nothing and
            // return false.
            switch (viewOption)
            {
                case "IECPL.CheckConsistency": // consistency
                    CallFilter.CheckConsistency = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "CheckConsistency");
                    return CallFilter.CheckConsistency;

                case "IECPL.ShowOnlyConflicts": // show only conflicts
                    CallFilter.ShowOnlyConflicts = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "ShowOnlyConflicts");
                    return CallFilter.ShowOnlyConflicts;

                case "IECPL.ShowDoubleAccess": // double access
                    CallFilter.ShowDoubleCalls = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "ShowDoubleAccess");
                    return CallFilter.ShowDoubleCalls;

                case "CallStructureGrid.CallTimes": // multiple access
                case "IECPL.ShowMultipleAccess": // multiple access
                    CallFilter.CombineMultipleCalls = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "ShowMultipleAccess");
                    return CallFilter.CombineMultipleCalls;

                case "IECPL.ShowMaxMemory": // show with max local mem
                    CallFilter.MaximalLocalData = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "ShowWithMaxLocMem");
                    return CallFilter.MaximalLocalData;

                // Reads only the collapse flag; the filter's IsGridCollapsed is updated later by
                // the callers that copy Collapsed into it.
                case "IECPL.Collapse": // collapse all
                    Collapsed = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "Collapsed");
                    return Collapsed;

                case "All":
                    CallFilter.CheckConsistency = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "CheckConsistency");
                    CallFilter.ShowOnlyConflicts = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "ShowOnlyConflicts");
                    CallFilter.ShowDoubleCalls = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "ShowDoubleAccess");
                    CallFilter.CombineMultipleCalls = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "ShowMultipleAccess");
                    CallFilter.MaximalLocalData = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "ShowWithMaxLocMem");
                    Collapsed = View.FrameInformation.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "Collapsed");
                    break;

                default:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Set a new GridItem
        /// </summary>
        /// <param name="newPrimarySelection">the new Primary Selection</param>
        /// <param name="workedOnObject">the current Edit Object</param>
        /// <param name="newSelectedComponents">the new Selected Components</param>
        private void SelectionProvider_SetSelection(object newPrimarySelection, object workedOnObject, System.Collections.ICollection newSelectedComponents)
        {
            // The deletion subscription moves from the previous primary selection to the new one
            // before the selection is published. As long as every change goes through this method,
            // GridItem_ObjectDeletedEvent listens only on the published object. Null values and
            // objects without core events get no subscription.
            object oldPrimarySelection = View.LocalSelectionProvider.PrimarySelection;
            System.Collections.ICollection oldSelectedComponents = View.LocalSelectionProvider.GetSelectedComponents();

            ICoreObjectEvents oldEvents = oldPrimarySelection as ICoreObjectEvents;
            if (oldEvents != null)
            {
                oldEvents.ObjectDeletedEvent -= GridItem_ObjectDeletedEvent;
            }

            ICoreObjectEvents newEvents = newPrimarySelection as ICoreObjectEvents;
            if (newEvents != null)
            {
                newEvents.ObjectDeletedEvent += GridItem_ObjectDeletedEvent;
            }

            // The worked-on object and component collection are passed through unchanged with the
            // new primary selection.
            View.LocalSelectionProvider.SetSelection(newPrimarySelection, workedOnObject, newSelectedComponents);
        }

        /// <summary>
        /// Close the Tool
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void Close()
        {
            // Clearing the primary selection also removes the deletion subscription; the worked-on
            // object is kept.
            if (View.LocalSelectionProvider != null)
            {
                SelectionProvider_SetSelection(null, View.LocalSelectionProvider.WorkedOnObject, null);
            }

            if (CallDomainGrid != null)
            {
                IServiceProvider serviceProvider = CallDomainGrid as IServiceProvider;
                if (serviceProvider != null)
                {
                    ILocalSelectionProvider localSelectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
                    if (localSelectionProvider != null)
                    {
                        localSelectionProvider.DelayedSelectionChanged -= GridSelectionProvider_DelayedSelectionChanged;
                    }
                }
            }

            // The grid still exists here because Dispose calls Close before base disposal. The
            // layout string is written under the view's settings path with the key GridLayout.
            string layoutString = DomainGrid.StoreLayout();
            string settingPath = View.ViewOptionsSettingsPath + "GridLayout";
            View.FrameInformation.PieuiBasics.SettingsService.SetValue(settingPath, layoutString);
        }
        #endregion
    }
    #endregion
}
