/*
 * Builds an abstract grid view of text objects with one column per language plus a
 * referencing-object column, a two-item check list (unique grouping and empty texts), a refresh
 * button and import/export links. DoInitializeUtahComponent creates the controls.
 * DoConnectViewData then reads the check states, asks the subclass for a LanguageColumnProvider
 * and a default sorter, builds a member selector, and wraps the fetched collection in a
 * TextViewData bound to the grid body. HookEvents and DoGridSetup use the adapter and grid data
 * created there, so they must run after it. Toggling a check item swaps the member selector and
 * rebuilds the grid, and context menus are added or removed as rows appear or vanish. The class
 * also answers help queries by hit-testing the grid, and posts text import and export to the main
 * frame so they run after the click handler returns.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.UIHelper;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text.CommonUtils;
using Siemens.Welrator.Hmi.Utah.Text.TextImportExport;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Base class for the texts view implementation.
    /// </summary>
    public abstract class BaseTextView : GridViewBase, IHmiHelpObjectSupport
    {
        #region Implementation

        #region Fields

        /// <summary>
        /// Produced by the subclass in DoConnectViewData. DoOperation and OnCultureChanged call
        /// into it directly, so they expect a non-null provider by then.
        /// </summary>
        protected LanguageColumnProvider languageColumnProvider;

        /// <summary>
        /// Holds exactly two items in a fixed order: index 0 is the grouping item and index 1 is
        /// the empty-text item. OnSortConditionChangeEventHandler addresses the grouping item by
        /// index 0.
        /// </summary>
        Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckedListBox checkedListBox;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button refreshButton;
        /// <summary>
        /// Starts checked, so the view opens in grouping mode. clbItemDisplayEmpty starts
        /// unchecked, so empty texts are hidden at first.
        /// </summary>
        private CheckListItem clbItemGrouping;
        private CheckListItem clbItemDisplayEmpty;
        /// <summary>
        /// Backing field for the lazily created BaseResourceManager. Dispose releases it.
        /// </summary>
        private SafeResourceManager baseResourceManager;
        /// <summary>
        /// Caches grid.Bodies[0] the first time GridBody is read.
        /// </summary>
        private IGrid gridBody;
        private INortaVelDictionaryService dictionaryService;
        private HyperlinkLabelControl importTextLabel;
        private HyperlinkLabelControl exportTextLabel;
        #endregion
        /// <summary>
        /// Set only when DoConnectViewData gets a non-null collection. Grouping, DisplayEmpty,
        /// CreateMemberSelector() and RefreshGrid all dereference it.
        /// </summary>
        protected TextViewData textViewData;
        /// <summary>
        /// Both dictionary managers are looked up lazily in managerHost and cleared again in
        /// Dispose.
        /// </summary>
        private IBaseDictionaryManager userDictionaryManager;
        private IBaseDictionaryManager systemDictionaryManager;
        private IResourceManager iResourceManager;
        private ITextExportImportService textExportImportService;
        private ITextManager textManager;
        /// <summary>
        /// Copied from the check items in DoConnectViewData and later changed only through the
        /// Grouping and DisplayEmpty setters. CreateMemberSelector reads both fields.
        /// </summary>
        private bool grouping;
        private bool displayEmpty;
        /// <summary>
        /// Created once per view and handed to every TextImExportClient, so import and export
        /// settings held in it carry over between operations.
        /// </summary>
        private ExpImpHelper expImpParameters;

        /// <summary>
        /// Handed to the grid adapter constructor in DoConnectViewData.
        /// </summary>
        protected abstract string AutoTestId { get; }

        /// <summary>
        /// hmiType is later used to build help keys, to create the grouping member selector and to
        /// tag texts copied to the dictionary.
        /// </summary>
        public BaseTextView(Type hmiType)
        {
            this.hmiType = hmiType;
            showHeadline = false;
            this.expImpParameters = new ExpImpHelper();
        }

        /// <summary>
        /// Column identifier and member name of the referencing-object column. GetHelpKey and
        /// GetHelpString compare against it, and sorting by it turns grouping off.
        /// </summary>
        internal const string ReferenceBy = "ReferenceHost";

        /// <summary>
        /// Resource keys for help strings. HelpString_ReferencedBy is looked up with
        /// HelpStringDefault_ReferencedBy as the fallback, and HelpString_TextFor is used as a
        /// format key with the culture's display name.
        /// </summary>
        private const string HelpString_ReferencedBy = "Referenced By";
        private const string HelpStringDefault_ReferencedBy = "The object referring to the text object.";
        private const string HelpString_TextFor = "Text For";

        #endregion Implementation
        #region Overrides

        /// <summary>
        /// Creates and adds every child control while layout is suspended. It sets no final
        /// positions; SetBoundsCore places the grid, the check list and the button once all handles
        /// exist.
        /// </summary>
        protected override void DoInitializeUtahComponent()
        {
            SuspendLayout();

            grid = new Grid();
            grid.StockLayout = StockLayout.RowHeader;
            grid.BorderWidth = 1;
            grid.StockLayout = StockLayout.Body;
            ((IGridLayout)grid.Bodies[0]).BackColor = System.Drawing.Color.White;
            grid.BaseControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;

            // GridBody caches grid.Bodies[0] on first use, so it can only be read after the grid
            // has been created just above.
            GridBody.BaseControl.TabIndex = 0;

            Controls.Add(grid.BaseControl);

            checkedListBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckedListBox();
            ((System.Windows.Forms.ListBox)checkedListBox).BorderStyle = BorderStyle.None;
            checkedListBox.CheckOnClick = true;
            checkedListBox.TabStop = false;
            checkedListBox.SetAutotestId("D2B6CD64-A12F-4076-ADA2-FCB1C7C954ED");

            // The grouping text is also set as the check list's autotest info.
            // OnItemCheckEventHandler later replaces that info with the text of whichever item was
            // toggled.
            string group = BaseResourceManager.GetString("ShowUnique", "Display Unique Text Objects");
            clbItemGrouping = new CheckListItem(group, CheckState.Checked);
            checkedListBox.SetAutotestInfo(group);
            clbItemDisplayEmpty = new CheckListItem(BaseResourceManager.GetString("ShowEmpty", "Display Empty Text Objects"), CheckState.Unchecked);

            // Items are added in this order so that index 0 is grouping and index 1 is empty-text,
            // which the sort handler relies on.
            checkedListBox.Items.Add(clbItemGrouping, clbItemGrouping.State);
            checkedListBox.Items.Add(clbItemDisplayEmpty, clbItemDisplayEmpty.State);
            Controls.Add(checkedListBox);

            refreshButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            refreshButton.Text = BaseResourceManager.GetString("RefreshButtonText", "Refresh");
            refreshButton.SetAutotestId("EA04F350-10B2-4598-8994-9448E82F112D");
            refreshButton.SetAutotestInfo(refreshButton.Text);
            refreshButton.TabStop = false;
            Controls.Add(refreshButton);

            importTextLabel = new HyperlinkLabelControl();
            importTextLabel.Name = "importTextLabel";
            importTextLabel.Tag = "Text.Import";
            importTextLabel.ShowToolTips = false;
            importTextLabel.AutoSize = true;
            // The two links sit at fixed points (10,10) and (120,10), inside the 40-pixel band
            // that SetBoundsCore keeps above the grid.
            importTextLabel.Location = new System.Drawing.Point(10, 10);
            importTextLabel.Click += new EventHandler(ImportTextLabel_Click);
            importTextLabel.Appearance.Font = new Font(FontMetrics.DefaultFont.FontFamily, 11);
            importTextLabel.Appearance.Options.UseFont = true;
            importTextLabel.Text = BaseResourceManager.GetString("ImportTexts", "Import texts...");
            Controls.Add(importTextLabel);

            exportTextLabel = new HyperlinkLabelControl();
            exportTextLabel.Name = "exportTextLabel";
            exportTextLabel.Tag = "ExportTexts";
            exportTextLabel.ShowToolTips = false;
            exportTextLabel.AutoSize = true;
            exportTextLabel.Location = new System.Drawing.Point(120, 10);
            exportTextLabel.Click += new EventHandler(ExportTextLabel_Click);
            exportTextLabel.Appearance.Font = new Font(FontMetrics.DefaultFont.FontFamily, 11);
            exportTextLabel.Appearance.Options.UseFont = true;
            exportTextLabel.Text = BaseResourceManager.GetString("ExportTexts", "Export texts...");
            Controls.Add(exportTextLabel);

            // The base initialization runs after this view's own controls have been added.
            base.DoInitializeUtahComponent();

            this.BackColor = Colors.WindowDefault;
            // Sizes the list to exactly two item rows so both options are visible. SetBoundsCore
            // subtracts this height from the grid's height.
            checkedListBox.Height = checkedListBox.ItemHeight * 2;

            ResumeLayout(false);
        }

        /// <summary>
        /// Runs after DoInitializeUtahComponent, because it reads the check items created there. It
        /// builds the data source and the grid adapter that HookEvents, DoGridSetup and DoOperation
        /// use later.
        /// </summary>
        protected override void DoConnectViewData(IHmiObjectMemberSelector memberSelector)
        {
            base.DoConnectViewData(memberSelector);

            // Takes the view's starting mode from the current check states. The refresh button is
            // enabled only while grouping is on, a rule the Grouping setter keeps as well.
            grouping = clbItemGrouping.Checked;
            displayEmpty = clbItemDisplayEmpty.Checked;
            refreshButton.Enabled = grouping;

            // When the subclass returns null, nothing below runs, so no TextViewData or adapter is
            // created here.
            languageColumnProvider = InitLanguageColumnProvider();

            if (languageColumnProvider != null)
            {
                // The subclass's default sorter is used only for this first selector.
                // CreateMemberSelector() later reuses the collection's current sorter, so a
                // user-chosen sort survives filter toggles.
                string sorter = GetDefaultSorterString();
                MemberSelector textsMemberSelector = CreateMemberSelector(sorter);
                IHmiObjectCollection textsCollection = baseManager.GetHmiObjectCollection(null, textsMemberSelector);

                if (textsCollection != null)
                {
                    // TextViewData receives the collection, the language columns, the text
                    // manager, the grid body and the initial grouping flag, and becomes the grid
                    // body's data source.
                    textViewData = new TextViewData(textsCollection, languageColumnProvider.CreateLanguageColumns(), TextManager, GridBody, grouping);
                    GridBody.GridData = textViewData;

                    // Turns off the default input row and fixes rows at 20 pixels.
                    GridBody.DefaultInputRow = false;
                    GridBody.RowHeight = 20;

                    // The adapter's column descriptions are derived from the column identifiers
                    // that TextViewData exposes, so columns and data stay in step.
                    gridAdapter = new UtahGridAdapter(context, languageColumnProvider.CreateColumnDescriptions(textViewData.ColumnIdentifiers), AutoTestId);
                    gridAdapter.DeviceDependent = false;
                    // The expand/collapse menu items follow the grouping mode.
                    // OnItemCheckEventHandler updates this after every toggle.
                    gridAdapter.ExpandCollapseMenuItems = Grouping;
                    gridAdapter.Sortable = true;
                    GridBody.AllowAutoFillout = true;
                    // Auto fill-out is allowed, but its limit on inserted rows is set to zero.
                    GridBody.MaxNumberOfAutoFillOutInsertedRows = 0;
                    gridAdapter.Persistency = true;
                    gridAdapter.ColumnHiding = true;

                    gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Standard;
                }
            }
        }

        /// <summary>
        /// Setting emptyColumnHeaderContextMenu forces CheckAddContextMenus to prepare the column
        /// header menu. The menus are built only if the grid already has rows; otherwise the
        /// matrix-changed handler adds them later.
        /// </summary>
        protected override void DoGridSetup()
        {
            emptyColumnHeaderContextMenu = true;
            CheckAddContextMenus();
            base.DoGridSetup();

            // Wraps the copy/paste support that base.DoGridSetup installed, so this must follow
            // the base call. DisableObjectCreation is then set on the wrapper.
            gridAdapter.ReproductionSupport = new TextViewCopyPasteSupport(gridAdapter.ReproductionSupport);
            gridAdapter.ReproductionSupport.DisableObjectCreation = true;
        }

        /// <summary>
        /// Expects DoConnectViewData to have set GridData and gridAdapter, since both are
        /// dereferenced without checks.
        /// </summary>
        protected override void HookEvents()
        {
            base.HookEvents();
            GridBody.GridData.MatrixChangedEvent += new MatrixChangedEventHandler(OnGridMatrixChanged);
            checkedListBox.ItemCheck += new ItemCheckEventHandler(OnItemCheckEventHandler);
            refreshButton.Click += new EventHandler(OnRefreshButtonClicked);
            gridAdapter.SortConditionChangeEvent += new SortConditionChangeEventHandler(OnSortConditionChangeEventHandler);
        }

        /// <summary>
        /// Each unsubscription is guarded because this can run when DoConnectViewData never created
        /// the data or adapter. Removal with a new delegate works because delegates with the same
        /// target and method compare equal.
        /// </summary>
        protected override void UnHookEvents()
        {
            base.UnHookEvents();

            if (GridBody != null && GridBody.GridData != null)
            {
                GridBody.GridData.MatrixChangedEvent -= new MatrixChangedEventHandler(OnGridMatrixChanged);
            }

            if (checkedListBox != null)
            {
                checkedListBox.ItemCheck -= new ItemCheckEventHandler(OnItemCheckEventHandler);
            }

            if (refreshButton != null)
            {
                refreshButton.Click -= new EventHandler(OnRefreshButtonClicked);
            }

            if (gridAdapter != null)
            {
                gridAdapter.SortConditionChangeEvent -= new SortConditionChangeEventHandler(OnSortConditionChangeEventHandler);
            }
        }

        /// <summary>
        /// Manager events are suspended while columns, row header data and selection are set up.
        /// The finally block resumes them whether setup succeeds or throws.
        /// </summary>
        protected override void DoOperation()
        {
            IHmiObjectManagerEvents hmiObjectManagerEvents = baseManager as IHmiObjectManagerEvents;

            try
            {
                // The first argument is true only when persistency is on and stored layout data
                // exists. The referencing column caption comes from the ReferenceHostColumnCaption
                // resource.
                languageColumnProvider.SetLanguageColumns(gridAdapter.Persistency && gridAdapter.PersistencySupport.PersistentDataExists, BaseResourceManager.GetString("ReferenceHostColumnCaption"), true);
                if (hmiObjectManagerEvents != null)
                {
                    hmiObjectManagerEvents.SuspendEvents();
                }
                // The row header shares the body's data source. It is assigned only once, so later
                // DoOperation calls keep the existing link.
                if (grid.RowHeaders[0].GridData == null)
                {
                    grid.RowHeaders[0].GridData = GridBody.GridData;
                }

                // All rows start collapsed before the base operation runs.
                GridBody.CollapseAllRows();

                base.DoOperation();

                IHmiHelp hlp = HelpIDResolver.GetInstance().IHelp;
                if (hlp != null)
                {
                    // Removes any earlier help registration for the grid control before
                    // registering this view. This view is also made the column header help
                    // provider.
                    hlp.UnregisterHelp(this.GridBody.BaseControl);
                    hlp.RegisterHelpInterface(this, this.GridBody.BaseControl);
                    this.gridAdapter.HelpSupportColumnHeader = this;
                }

                // Selects the top row of the first column so the grid opens with a focused cell.
                // The selection is skipped when either value is null.
                string ident = this.GridBody.Columns[0].Identifier;
                object row = AreaDescription.TopRow;

                if (row != null && ident != null)
                {
                    this.GridBody.CreateSelection(new string[] { ident }, new object[] { row });
                }
            }
            catch (SystemException excp)
            {
                // Only SystemException is caught and logged here. Other exceptions propagate, but
                // the finally block still resumes events.
                TextSnapInDebug.LogException(this, excp);
            }
            finally
            {
                if (hmiObjectManagerEvents != null)
                {
                    hmiObjectManagerEvents.ResumeEvents();
                }
            }
        }

        /// <summary>
        /// Re-applies the language columns with the same persistency rule as DoOperation, then
        /// relabels every fixed control text in the new culture.
        /// </summary>
        protected override void OnCultureChanged(object sender, HmiObjectEventArgs args)
        {
            base.OnCultureChanged(sender, args);

            languageColumnProvider.SetLanguageColumns(gridAdapter.Persistency && gridAdapter.PersistencySupport.PersistentDataExists, BaseResourceManager.GetString("ReferenceHostColumnCaption"), true);

            refreshButton.Text = BaseResourceManager.GetString("RefreshButtonText", "Refresh");
            clbItemDisplayEmpty.Text = BaseResourceManager.GetString("ShowEmpty", "Display Empty Text Objects");
            clbItemGrouping.Text = BaseResourceManager.GetString("ShowUnique", "Display Unique Text Objects");
            this.importTextLabel.Text = BaseResourceManager.GetString("ImportTexts", "Import texts...");
            this.exportTextLabel.Text = BaseResourceManager.GetString("ExportTexts", "Export texts...");
            // The item texts were changed on the CheckListItem objects directly, so the list is
            // redrawn to show them.
            checkedListBox.Refresh();

            // Walks the body, row header and column header menus and matches each item by
            // CommandID against the descriptor tables. Matched items get their text again from
            // BaseResourceManager; the edit items come from the resource service and are left as
            // they are.
            MenuItemDescriptor menuItemDescriptor = null;
            IContextMenuResource contextMenuResource = gridAdapter.BodyContextMenu;
            if (contextMenuResource != null && contextMenuResource.ListOfItems != null)
            {
                foreach (IMenuItemResource menuItemResource in contextMenuResource.ListOfItems)
                {
                    // Reset for each item so that an unmatched item is not relabeled with the
                    // previous item's resource.
                    menuItemDescriptor = null;
                    if (menuItemResource.CommandID == BodyHeaderMenuItems.GoToObject.CommandID)
                    {
                        menuItemDescriptor = BodyHeaderMenuItems.GoToObject;
                    }
                    else if (menuItemResource.CommandID == BodyHeaderMenuItems.AutoTranslate.CommandID)
                    {
                        menuItemDescriptor = BodyHeaderMenuItems.AutoTranslate;
                    }
                    else if (menuItemResource.CommandID == BodyHeaderMenuItems.AcceptAutoTranslation.CommandID)
                    {
                        menuItemDescriptor = BodyHeaderMenuItems.AcceptAutoTranslation;
                    }
                    else if (menuItemResource.CommandID == BodyHeaderMenuItems.ExportTexts.CommandID)
                    {
                        menuItemDescriptor = BodyHeaderMenuItems.ExportTexts;
                    }
                    else if (menuItemResource.CommandID == BodyHeaderMenuItems.ImportTexts.CommandID)
                    {
                        menuItemDescriptor = BodyHeaderMenuItems.ImportTexts;
                    }

                    if (menuItemDescriptor != null)
                    {
                        menuItemResource.Text = BaseResourceManager.GetString(menuItemDescriptor.ResourceID);
                    }
                }
            }

            contextMenuResource = gridAdapter.RowHeaderContextMenu;
            if (contextMenuResource != null && contextMenuResource.ListOfItems != null)
            {
                foreach (IMenuItemResource menuItemResource in contextMenuResource.ListOfItems)
                {
                    menuItemDescriptor = null;
                    if (menuItemResource.CommandID == RowHeaderMenuItems.GoToObject.CommandID)
                    {
                        menuItemDescriptor = RowHeaderMenuItems.GoToObject;
                    }
                    else if (menuItemResource.CommandID == RowHeaderMenuItems.CopyToDictionary.CommandID)
                    {
                        menuItemDescriptor = RowHeaderMenuItems.CopyToDictionary;
                    }

                    if (menuItemDescriptor != null)
                    {
                        menuItemResource.Text = BaseResourceManager.GetString(menuItemDescriptor.ResourceID);
                    }
                }
            }

            contextMenuResource = gridAdapter.ColumnHeaderContextMenu;
            if (contextMenuResource != null && contextMenuResource.ListOfItems != null)
            {
                foreach (IMenuItemResource menuItemResource in contextMenuResource.ListOfItems)
                {
                    menuItemDescriptor = null;
                    if (menuItemResource.CommandID == ColumnHeaderMenuItems.AutoTranslate.CommandID)
                    {
                        menuItemDescriptor = ColumnHeaderMenuItems.AutoTranslate;
                    }
                    else if (menuItemResource.CommandID == ColumnHeaderMenuItems.AcceptAutoTranslation.CommandID)
                    {
                        menuItemDescriptor = ColumnHeaderMenuItems.AcceptAutoTranslation;
                    }

                    if (menuItemDescriptor != null)
                    {
                        menuItemResource.Text = BaseResourceManager.GetString(menuItemDescriptor.ResourceID);
                    }
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Release the objects able to send events to avoid some ref count issues.
            base.Dispose(disposing);
            // Only managed references are released. textViewData and the resource manager are
            // disposed, and the cached service references are dropped so they are not held after
            // disposal.
            if (disposing)
            {
                if (textViewData != null)
                {
                    textViewData.Dispose();
                    textViewData = null;
                }
                if (baseResourceManager != null)
                {
                    baseResourceManager.Dispose();
                    baseResourceManager = null;
                }
                languageColumnProvider = null;
                gridBody = null;
                dictionaryService = null;
                userDictionaryManager = null;
                iResourceManager = null;
                systemDictionaryManager = null;
            }
        }

        /// <summary>
        /// Lays out children only after this control and all three children have handles. Example:
        /// a 800x600 view with a 32-pixel list gives a grid at top 40 with height 600-32-40=528,
        /// the list at top 568 with width 400, and the button at left 410, top 570.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);

            if (this.IsHandleCreated && checkedListBox.IsHandleCreated &&
                refreshButton.IsHandleCreated && grid.BaseControl.IsHandleCreated)
            {
                this.grid.BaseControl.Top = 40;
                this.grid.BaseControl.Left = 0;
                this.grid.BaseControl.Width = this.Width;
                this.grid.BaseControl.Height = this.Height - this.checkedListBox.Height - this.grid.BaseControl.Top;

                this.checkedListBox.Top = this.grid.BaseControl.Bottom;
                this.checkedListBox.Left = 0;
                this.checkedListBox.Width = this.Width / 2;

                this.refreshButton.Top = this.checkedListBox.Top + 2;
                this.refreshButton.Left = this.checkedListBox.Right + 10;
            }
        }

        #endregion Overrides
        #region Properties

        /// <summary>
        /// Created with typeof(BaseTextView) rather than the runtime type, so every subclass reads
        /// the same base resources.
        /// </summary>
        protected SafeResourceManager BaseResourceManager
        {
            get
            {
                if (baseResourceManager == null)
                {
                    baseResourceManager = new SafeResourceManager(typeof(Text.BaseTextView));
                }
                return baseResourceManager;
            }
        }

        protected abstract LanguageColumnProvider InitLanguageColumnProvider();

        protected abstract string GetDefaultSorterString();

        /// <summary>
        /// The 'as' cast yields null when the entry is missing or of another type. The field then
        /// stays null and the lookup is retried on the next read.
        /// </summary>
        private IBaseDictionaryManager UserDictionaryManager
        {
            get
            {
                if (userDictionaryManager == null)
                {
                    userDictionaryManager = managerHost[TypeResolver.TextUserDictionary] as IBaseDictionaryManager;
                } return userDictionaryManager;
            }
        }

        private IBaseDictionaryManager SystemDictionaryManager
        {
            get
            {
                if (systemDictionaryManager == null)
                {
                    systemDictionaryManager = managerHost[TypeResolver.TextSystemDictionary] as IBaseDictionaryManager;
                }
                return systemDictionaryManager;
            }
        }

        /// <summary>
        /// Reuses the sorter of the collection currently shown, so it needs textViewData to exist.
        /// </summary>
        protected MemberSelector CreateMemberSelector()
        {
            return this.CreateMemberSelector(textViewData.Collection.MemberSelector.SorterString);
        }

        /// <summary>
        /// Grouping mode refreshes text hash codes first and returns a GroupLeaderMemberSelector
        /// that itself takes displayEmpty. Otherwise two filters are combined: the ExcludeFilter
        /// plus NonHiddenTextObjectFilter when empty texts are shown, or NonEmptyTextObjectFilter
        /// over all project languages when they are not.
        /// </summary>
        private MemberSelector CreateMemberSelector(string sorterString)
        {
            if (Grouping)
            {
                TextManager.UpdateHashcodes();
                return new GroupLeaderMemberSelector(hmiType, LanguageManager.GetLanguages(), displayEmpty, sorterString);
            }

            IMemberSelectorFilter[] filters = null;

            if (displayEmpty)
            {
                filters = new IMemberSelectorFilter[] { new ExcludeFilter(true, true, true), new NonHiddenTextObjectFilter() };
            }
            else
            {
                filters = new IMemberSelectorFilter[] { new ExcludeFilter(true, true, true), new NonEmptyTextObjectFilter(LanguageManager.GetLanguages()) };
            }
            return new TextMemberSelector(LanguageManager.GetLanguages(), filters, sorterString);
        }


        #endregion Properties
        #region Utilities

        // Helper class
        internal class MenuItemDescriptor
        {
            /// <summary>
            /// Immutable description of one context menu entry. Position is the insertion index for
            /// AddItem, ResourceID is the text resource key, CommandID is matched in
            /// OnCultureChanged, and BeginGroup starts a separator group.
            /// </summary>
            internal MenuItemDescriptor(int position, string resourceID, string commandID, bool beginGroup)
            {
                this.position = position;
                this.resourceID = resourceID;
                this.commandID = commandID;
                this.beginGroup = beginGroup;
            }

            private int position;
            private bool beginGroup;
            private string commandID = string.Empty;
            private string resourceID = string.Empty;

            internal int Position
            {
                get
                {
                    return position;
                }
            }

            internal string CommandID
            {
                get
                {
                    return commandID;
                }
            }

            internal string ResourceID
            {
                get
                {
                    return resourceID;
                }
            }

            internal bool BeginGroup
            {
                get
                {
                    return beginGroup;
                }
            }
        }

        #endregion
        #region menu descriptors

        /// <summary>
        /// The row header and body tables share the GoToObject resource and command id, so both
        /// menus relabel it the same way.
        /// </summary>
        internal class RowHeaderMenuItems
        {
            static internal readonly MenuItemDescriptor CopyToDictionary = new MenuItemDescriptor(0, "CopyToDictionary", "BaseTextView_CopyToDictionary_CommandID", false);
            static internal readonly MenuItemDescriptor GoToObject = new MenuItemDescriptor(1, "GoToObject", "BaseTextView_GoToObject_CommandID", false);
        }

        internal class ColumnHeaderMenuItems
        {
            static internal readonly MenuItemDescriptor AutoTranslate = new MenuItemDescriptor(0, "AutoTranslate", "BaseTextView_AutoTranslate_CommandID", false);
            static internal readonly MenuItemDescriptor AcceptAutoTranslation = new MenuItemDescriptor(1, "AcceptAutoTranslation", "BaseTextView_AcceptAutoTranslation_CommandID", false);
        }

        internal class BodyHeaderMenuItems
        {
            static internal readonly MenuItemDescriptor GoToObject = new MenuItemDescriptor(0, "GoToObject", "BaseTextView_GoToObject_CommandID", false);
            /// <summary>
            /// Cut, Copy, Paste and Delete use edit command ids and are added through the
            /// IResourceManager service by resource ID, not by text from BaseResourceManager.
            /// </summary>
            static internal readonly MenuItemDescriptor Cut = new MenuItemDescriptor(1, "Cut", "Edit.Cut", true);
            static internal readonly MenuItemDescriptor Copy = new MenuItemDescriptor(2, "Copy", "Edit.Copy", false);
            static internal readonly MenuItemDescriptor Paste = new MenuItemDescriptor(3, "Paste", "Edit.Paste", false);
            static internal readonly MenuItemDescriptor Delete = new MenuItemDescriptor(4, "Delete", "Edit.Delete", false);

            static internal readonly MenuItemDescriptor ExpandAll = new MenuItemDescriptor(5, "ExpandAll", "ExpandAll", true);
            static internal readonly MenuItemDescriptor CollapseAll = new MenuItemDescriptor(6, "CollapseAll", "CollapseAll", false);
            static internal readonly MenuItemDescriptor AutoTranslate = new MenuItemDescriptor(7, "AutoTranslate", "BaseTextView_AutoTranslate_CommandID", true);
            static internal readonly MenuItemDescriptor AcceptAutoTranslation = new MenuItemDescriptor(8, "AcceptAutoTranslation", "BaseTextView_AcceptAutoTranslation_CommandID", false);
            static internal readonly MenuItemDescriptor ExportTexts = new MenuItemDescriptor(9, "ExportTexts", "BaseTextView_ExportTexts_CommandID", true);
            static internal readonly MenuItemDescriptor ImportTexts = new MenuItemDescriptor(10, "ImportTexts", "BaseTextView_ImportTexts_CommandID", false);
            static internal readonly MenuItemDescriptor AddLanguage = new MenuItemDescriptor(11, "AddLanguage", "AddLanguage", true);
        }

        #endregion
        #region Properties
        /// <summary>
        /// Column identifier of the first column in the last selection area.
        /// </summary>
        private string ColumnIdent
        {
            get
            {
                return this.GridBody.Selection.Last.ColumnIdentifiers[0];
            }
        }

        /// <summary>
        /// Needs the grid from DoInitializeUtahComponent; the first call fixes the cached body.
        /// </summary>
        protected IGrid GridBody
        {
            get
            {
                if (gridBody == null)
                {
                    gridBody = grid.Bodies[0];
                }
                return gridBody;
            }
        }

        /// <summary>
        /// Each service property resolves its service from the context once and caches it. A
        /// missing service yields null and is looked up again on the next read.
        /// </summary>
        private IResourceManager UtahResourceManager
        {
            get
            {
                if (iResourceManager == null)
                {
                    iResourceManager = this.context.GetService(typeof(IResourceManager)) as IResourceManager;
                }
                return iResourceManager;
            }
        }

        private INortaVelDictionaryService DictionaryService
        {
            get
            {
                if (dictionaryService == null)
                {
                    dictionaryService = this.context.GetService(typeof(INortaVelDictionaryService)) as INortaVelDictionaryService;
                }
                return dictionaryService;
            }
        }

        private ITextExportImportService TextExportImportService
        {
            get
            {
                if (textExportImportService == null)
                {
                    textExportImportService = this.context.GetService(typeof(ITextExportImportService)) as ITextExportImportService;
                }
                return textExportImportService;
            }
        }

        /// <summary>
        /// Requires baseManager to implement ITextManager. LanguageManager and CreateMemberSelector
        /// dereference the result directly.
        /// </summary>
        protected ITextManager TextManager
        {
            get
            {
                if (textManager == null)
                {
                    textManager = baseManager as ITextManager;
                }
                return textManager;
            }
        }

        protected ILanguageManager LanguageManager
        {
            get
            {
                return TextManager.LanguageManager;
            }
        }

        /// <summary>
        /// The setter does nothing when the value is unchanged. The field is assigned before
        /// CreateMemberSelector runs, because that method reads Grouping to choose the selector
        /// type. Every column's sort condition is then re-applied, since the sortable columns
        /// differ between modes.
        /// </summary>
        public bool Grouping
        {
            get
            {
                return grouping;
            }
            set
            {
                if (grouping != value)
                {
                    grouping = value;
                    textViewData.Grouping = value;
                    refreshButton.Enabled = grouping;
                    textViewData.SetMemberSelectorFilter(CreateMemberSelector());

                    for (int i = 0; i < gridAdapter.ColumnCount; i++)
                    {
                        languageColumnProvider.SetSortCondition(gridAdapter[i]);
                    }
                }
            }
        }

        /// <summary>
        /// The field is assigned before CreateMemberSelector runs, because the filters chosen there
        /// depend on displayEmpty.
        /// </summary>
        public bool DisplayEmpty
        {
            get
            {
                return displayEmpty;
            }
            set
            {
                if (displayEmpty != value)
                {
                    displayEmpty = value;
                    textViewData.SetMemberSelectorFilter(CreateMemberSelector());
                }
            }
        }

        #endregion Properties
        #region Operations

        /// <summary>
        /// Requests a fresh collection from the manager using the member selector already held by
        /// textViewData.
        /// </summary>
        protected virtual IHmiObjectCollection GetHmiObjectCollection(bool grouping)
        {
            IHmiObjectMemberSelector memberSelector = textViewData.Collection.MemberSelector;
            return baseManager.GetHmiObjectCollection(null, memberSelector);
        }

        #endregion Operations

        #region ContextMenu

        /// <summary>
        /// Switches the row header to interface mode and adds GoToObject and CopyToDictionary with
        /// text from this class's resources.
        /// </summary>
        protected virtual void PrepareRowHeaderContextMenu()
        {
            // GoToObject
            // CopyToDictionary
            gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.ContextMenuInterface;
            AddMenuItem(gridAdapter.RowHeaderContextMenu, RowHeaderMenuItems.GoToObject, false);
            AddMenuItem(gridAdapter.RowHeaderContextMenu, RowHeaderMenuItems.CopyToDictionary, false);
        }

        /// <summary>
        /// GoToObject, the translation items and the import/export items take their text from
        /// BaseResourceManager. The four edit items are fetched as ready-made resources by passing
        /// true.
        /// </summary>
        protected virtual void PrepareBodyContextMenu()
        {
            gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.ContextMenuInterface;
            AddMenuItem(gridAdapter.BodyContextMenu, BodyHeaderMenuItems.GoToObject, false);
            AddMenuItem(gridAdapter.BodyContextMenu, BodyHeaderMenuItems.Cut, true);
            AddMenuItem(gridAdapter.BodyContextMenu, BodyHeaderMenuItems.Copy, true);
            AddMenuItem(gridAdapter.BodyContextMenu, BodyHeaderMenuItems.Paste, true);
            AddMenuItem(gridAdapter.BodyContextMenu, BodyHeaderMenuItems.Delete, true);
            AddMenuItem(gridAdapter.BodyContextMenu, BodyHeaderMenuItems.AutoTranslate, false);
            AddMenuItem(gridAdapter.BodyContextMenu, BodyHeaderMenuItems.AcceptAutoTranslation, false);
            AddMenuItem(gridAdapter.BodyContextMenu, BodyHeaderMenuItems.ExportTexts, false);
            AddMenuItem(gridAdapter.BodyContextMenu, BodyHeaderMenuItems.ImportTexts, false);
        }

        /// <summary>
        /// Switches the column header to interface mode and adds the two translation entries.
        /// </summary>
        protected virtual void PrepareColumnHeaderContextMenu()
        {
            //1.	AutoTranslate
            //2.	Accept AutoTranslation

            gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.ContextMenuInterface;
            AddMenuItem(gridAdapter.ColumnHeaderContextMenu, ColumnHeaderMenuItems.AutoTranslate, false);
            AddMenuItem(gridAdapter.ColumnHeaderContextMenu, ColumnHeaderMenuItems.AcceptAutoTranslation, false);
        }

        /// <summary>
        /// True means the column header menu still needs populating. CheckAddContextMenus clears it
        /// after preparing the menu, and CheckRemoveContextMenus sets it again when the grid
        /// empties.
        /// </summary>
        private bool emptyColumnHeaderContextMenu = true;

        /// <summary>
        /// Returns true only when an item was inserted. With utahResource false, an empty resource
        /// text skips the item. With utahResource true, the resource is inserted into the body
        /// context menu whatever menu was passed; only PrepareBodyContextMenu passes true.
        /// </summary>
        private bool AddMenuItem(IContextMenuResource menu, MenuItemDescriptor menuItemDescriptor, bool utahResource)
        {
            bool added = false;
            if (menu != null)
            {
                if (!utahResource)
                {
                    string text = BaseResourceManager.GetString(menuItemDescriptor.ResourceID);
                    if (text != String.Empty)
                    {
                        IMenuItemResource itemResource = base.ResourceManager.CreateResource(text, "", "", menuItemDescriptor.CommandID, null, ResourceType.MenuItem, null, false, menuItemDescriptor.BeginGroup, context) as IMenuItemResource;
                        menu.AddItem(itemResource, menuItemDescriptor.Position);
                        added = true;
                    }
                }
                else
                {
                    IMenuItemResource itemResource = UtahResourceManager.GetResource(menuItemDescriptor.ResourceID, null) as IMenuItemResource;
                    if (itemResource != null)
                    {
                        this.gridAdapter.BodyContextMenu.AddItem(itemResource, menuItemDescriptor.Position);
                        added = true;
                    }
                }
            }
            return added;
        }

        #endregion ContextMenu

        #region Eventhandling

        /// <summary>
        /// Only Changed notifications matter here. A positive element count selects the add check
        /// and zero selects the remove check, and both re-read the real row count before acting.
        /// </summary>
        private void OnGridMatrixChanged(MatrixChangeEventArgs args)
        {
            if (args.EventType == MatrixChangeEventArgs.MatrixChangeType.Changed)
            {
                if (args.NumOfElements > 0)
                {
                    this.CheckAddContextMenus();
                }
                else
                {
                    this.CheckRemoveContextMenus();
                }
            }
        }

        /// <summary>
        /// ItemCheck is raised before the list updates its own checked state, so e.NewValue is
        /// copied into the item first and item.Checked then reflects the new value.
        /// </summary>
        private void OnItemCheckEventHandler(object sender, ItemCheckEventArgs e)
        {
            CheckListItem item = this.checkedListBox.Items[e.Index] as CheckListItem;

            if (item != null)
            {
                this.checkedListBox.SetAutotestInfo(item.Text);
                item.State = e.NewValue;

                if (item == clbItemGrouping)
                {
                    this.Grouping = item.Checked;

                    // Grouping and sorting by the referencing column are not combined. When
                    // grouping is switched on while that sort is active, sorting moves to the
                    // reference language column in ascending order.
                    if (this.Grouping && this.sortColumnIdentifier == ReferenceBy)
                    {
                        this.gridAdapter[this.LanguageManager.ReferenceLanguage.Name].SortOrder = Column.ColumnSortOrder.Ascending;
                        this.gridAdapter.SetSortOrderForColumn(this.grid.Bodies[0].Columns[this.LanguageManager.ReferenceLanguage.Name]);
                    }   
                }
                else if (item == clbItemDisplayEmpty)
                {
                    DisplayEmpty = item.Checked;
                }

                // The grid is rebuilt after either toggle, and the expand/collapse items are
                // re-synced to the grouping mode.
                GridBody.Rebuild();
                this.gridAdapter.ExpandCollapseMenuItems = Grouping;
            }

            // Fix leftover focus
            ((System.Windows.Forms.Control)this.GridBody.BaseControl).Focus();
        }

        private void OnRefreshButtonClicked(object sender, EventArgs args)
        {
            // Passing false keeps the current primary selection while the collection reloads.
            RefreshGrid(false);
        }

        private void ExportTextLabel_Click(object sender, EventArgs e)
        {
            this.OnDoExport();
        }

        private void ImportTextLabel_Click(object sender, EventArgs e)
        {
            this.OnDoImport();
        }

        private string sortColumnIdentifier = string.Empty;

        /// <summary>
        /// Records the last sorted column for OnItemCheckEventHandler. Sorting by the referencing
        /// column unchecks the grouping item at index 0, which is the reverse of the rule applied
        /// when grouping is switched on.
        /// </summary>
        private void OnSortConditionChangeEventHandler(object sender, SortConditionChangeEventArgs args)
        {
            this.sortColumnIdentifier = args.SortColumn.Identifier;

            if (this.gridAdapter[args.SortColumn.Identifier] != null && this.sortColumnIdentifier == ReferenceBy)
            {
                CheckListItem item = this.checkedListBox.Items[0] as CheckListItem;
                if (item != null && item.Checked)
                {
                    this.checkedListBox.SetItemChecked(0, false);
                }
            }
        }

        #endregion Eventhandling

        /// <summary>
        /// Returns false when there is no language manager or no language, so such columns count as
        /// non-reference.
        /// </summary>
        private bool IsReferenceLanguage(string language)
        {
            if (LanguageManager != null
                && language != null && language == LanguageManager.ReferenceLanguageName)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// From a column header menu, every text in the view is returned: the collection itself,
        /// not a copy. Otherwise the first selection area is used, and the referring object in its
        /// first column is taken for each row. Example: an area of three rows where one cell has no
        /// object gives two entries.
        /// </summary>
        private IList GetSelectedTexts()
        {
            IList textsToTranslate = new ArrayList();
            if (this.gridAdapter.ContextMenuGrid is IGridColumnHeader)
            {
                if (this.textViewData != null)
                {
                    IList objectsToTranslate = this.textViewData.Collection;
                    if (objectsToTranslate != null)
                    {
                        textsToTranslate = objectsToTranslate;
                    }
                }
            }
            else if (this.GridBody != null && this.GridBody.Selection != null && this.GridBody.Selection.Count > 0)
            {
                IAreaData area = this.GridBody.GridData.RetrieveAreaData(this.GridBody.Selection[0]);
                if (area != null)
                {
                    int rowCount = (((object[])area.ContainedArea.RowIdentifiers).GetLength(0));
                    for (int rowAreaIndex = 0; rowAreaIndex < rowCount; rowAreaIndex++)
                    {
                        CellDescription rowHeader = area[area.ContainedArea.ColumnIdentifiers[0], ((object[])area.ContainedArea.RowIdentifiers)[rowAreaIndex]];
                        if (rowHeader != null)
                        {
                            object o = rowHeader.Content.ReferringObject;
                            if (o != null)
                            {
                                textsToTranslate.Add(o);
                            }
                        }
                    }
                }
            }
            return textsToTranslate;
        }


        /// <summary>
        /// From a column header menu, only the clicked column counts, and only if its identifier is
        /// a culture name. Otherwise every culture-named column of the first selection area is
        /// returned, which drops the referencing column; this path expects at least one selection
        /// area.
        /// </summary>
        private IList GetSelectedLanguages()
        {
            IList languagesToTranslate = new ArrayList();
            if (this.gridAdapter.ContextMenuGrid is IGridColumnHeader)
            {
                // Math.Max(32, 20) evaluates to 32, the list's starting capacity.
                languagesToTranslate = new ArrayList(Math.Max(32, 20));
                if (this.DictionaryService != null && this.gridAdapter != null && this.gridAdapter.ContextMenuCellArea != null &&
                    this.gridAdapter.ContextMenuCellArea.Last != null && this.gridAdapter.ContextMenuCellArea.Last.ColumnIdentifiers != null &&
                    (this.gridAdapter.ContextMenuCellArea.Last.ColumnIdentifiers).Length > 0)
                {
                    string lan = this.gridAdapter.ContextMenuCellArea.Last.ColumnIdentifiers[0];
                    if (CultureInfoX.IsCultureName(lan))
                    {
                        languagesToTranslate.Add(lan);
                    }
                }
            }
            else
            {
                IAreaData area = this.GridBody.GridData.RetrieveAreaData(this.GridBody.Selection[0]);
                if (area != null)
                {
                    foreach (string lan in area.ContainedArea.ColumnIdentifiers)
                    {
                        if (CultureInfoX.IsCultureName(lan))
                        {
                            languagesToTranslate.Add(lan);
                        }
                    }
                }
            }
            return languagesToTranslate;
        }

        /// <summary>
        /// True when, for any non-reference language, some selected text has an empty translation
        /// list. Example: languages en-US (reference) and de-DE with one text whose de-DE list is
        /// empty gives true. The break leaves only the inner loop, but the result stays true.
        /// </summary>
        private bool IsAutoTranslatePossible()
        {
            bool possible = false;
            IList texts = this.GetSelectedTexts();
            IList languages = this.GetSelectedLanguages();
            foreach (string selectedLanguageColumn in languages)
            {
                if (!IsReferenceLanguage(selectedLanguageColumn))
                {
                    foreach (ITextTranslation text in texts)
                    {
                        if (text != null)
                        {
                            IList<string> translation = text[selectedLanguageColumn];
                            // A null translation list does not count; only an existing list with
                            // zero entries does.
                            if (translation != null && translation.Count == 0)
                            {
                                possible = true;
                                break;
                            }
                        }
                    }
                }
            }
            return possible;
        }

        /// <summary>
        /// True when any selected text has the TranslationAvailable status in any selected
        /// non-reference language.
        /// </summary>
        private bool IsAcceptAutoTranslationPossible()
        {
            bool possible = false;
            IList texts = this.GetSelectedTexts();
            IList languages = this.GetSelectedLanguages();
            foreach (string selectedLanguageColumn in languages)
            {
                if (!IsReferenceLanguage(selectedLanguageColumn))
                {
                    foreach (ITextTranslation text in texts)
                    {
                        if (text != null && text.GetTextTranslationStatus(selectedLanguageColumn) == TextTranslationStatus.TranslationAvailable)
                        {
                            possible = true;
                            break;
                        }
                    }
                }
            }
            return possible;
        }

        /// <summary>
        /// Selected object has to be the owner of the text. 
        /// 3 cases are to be considered here. Either the singleton is selected, 
        /// the text of a singleton inside an object or the object itself.
        /// Example: I select text of "country" for the Alarm "MeinAlarm1". In this case the object setting 
        /// dialog for the object "MeinAlarm1" has to be opened. In the same example, if the text is being directly selected without opening 
        /// MeinAlarm1, in that case the singleton text has to be opened and if the text is inside MeinAlarm1, it should directly get opened.
        /// </summary>
        private bool EditObject()
        {
            // Only the first row and first column of the first selection area decide which object
            // is edited.
            IGrid gridBody = this.GridBody;
            if (gridBody != null && gridBody.Selection != null && gridBody.Selection.Count > 0)
            {
                IAreaData area = gridBody.GridData.RetrieveAreaData(gridBody.Selection[0]);
                CellDescription rowHeader = area[area.ContainedArea.ColumnIdentifiers[0], ((object[])area.ContainedArea.RowIdentifiers)[0]];
                object referringObject = null;
                try
                {
                    if (rowHeader != null && rowHeader.Content != null && rowHeader.Content.ReferringObject != null)
                    {
                        referringObject = rowHeader.Content.ReferringObject;
                    }
                }
                catch (SystemException excp)
                {
                    TextSnapInDebug.LogException(this, excp);
                }
                if (referringObject != null)
                {
                    IHmiObject parent = referringObject as IHmiObject;
                    if (parent != null)
                    {
                        // The edit target is the text's parent, resolved through the context.
                        parent = parent.Parent.GetHmiObject(context);
                        if (parent != null)
                        {
                            // For a screen navigation parent, the target becomes the device's
                            // system folder named "NavControlSettingsFolder" when the navigation
                            // settings manager provides one. Otherwise the parent itself is kept.
                            if (parent.SubType == Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.ScreenNavObject)
                            {
                                ISnapInHost snapInHost = this.context.GetService(typeof(ISnapInHost)) as ISnapInHost;
                                if (snapInHost != null)
                                {
                                    ISnapIn navSnapIn = snapInHost[TypeResolver.ScreenNavObject] as ISnapIn;
                                    IHmiObjects locations = parent.ManagerHost[".ScreenNavigation.NavControlSettings"] as IHmiObjects;
                                    if (locations != null)
                                    {
                                        foreach (IHmiFolder systemFolder in locations.GetSystemFolders(parent.Device))
                                        {
                                            if (systemFolder.FolderIdentifier.FolderName == "NavControlSettingsFolder")
                                            {
                                                parent = systemFolder;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            ObjectEditCommandArgs objectEditArgs = new ObjectEditCommandArgs("Project.ObjectEdit", parent, null);
                            ICommandRouter commandRouter = (ICommandRouter)this.context.GetService(typeof(ICommandRouter));
                            if (commandRouter != null)
                            {
                                // Returns the router's dispatch result. Every earlier exit returns
                                // false.
                                return commandRouter.DispatchCommand(this, objectEditArgs);
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Acts only when the grid has no rows. The row header and body menus are dropped, and the
        /// column header is reset and flagged so the next add pass rebuilds it.
        /// </summary>
        private void CheckRemoveContextMenus()
        {
            if (this.GridBody.GridData.GetRowCount() <= 0)
            {
                if (this.gridAdapter.RowHeaderContextMenu != null)
                {
                    this.gridAdapter.RowHeaderContextMenu = null;
                }
                if (this.gridAdapter.BodyContextMenu != null)
                {
                    this.gridAdapter.BodyContextMenu = null;
                }
                if (!emptyColumnHeaderContextMenu)
                {
                    this.gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.ContextMenuInterface;
                    emptyColumnHeaderContextMenu = true;
                }
            }
        }

        /// <summary>
        /// Acts only when rows exist, and prepares only the menus that are currently missing or
        /// flagged as empty.
        /// </summary>
        private void CheckAddContextMenus()
        {
            if (this.GridBody.GridData.GetRowCount() > 0)
            {
                if (this.gridAdapter.RowHeaderContextMenu == null)
                {
                    PrepareRowHeaderContextMenu();
                }
                if (this.gridAdapter.BodyContextMenu == null)
                {
                    PrepareBodyContextMenu();
                }
                if (emptyColumnHeaderContextMenu || this.gridAdapter.ColumnHeaderContextMenu == null)
                {
                    PrepareColumnHeaderContextMenu();
                    emptyColumnHeaderContextMenu = false;
                }
            }
        }

        /// <summary>
        /// Optionally clears the primary selection, then reloads the collection with its current
        /// member selector and rebuilds the grid.
        /// </summary>
        internal void RefreshGrid(bool resetSelection)
        {
            if (resetSelection)
            {
                localSelectionService.SetPrimarySelection(null);
            }
            textViewData.RefreshCollection();
            GridBody.Rebuild();
        }

        #region IHmiHelpObjectSupport Members

        public HelpSupportType GetSupportType()
        {
            return HelpSupportType.Server;
        }

        /// <summary>
        /// Hit-tests the grid at the mouse point. Column header cells map to hmiType plus
        /// "_ReferenceHost" for the referencing column and "_ITEM" for every other column. Body
        /// cells use the member name instead. Example: if hmiType prints as N.TextList, a language
        /// column gives "N.TextList_ITEM". The result is null when no cell is hit or an exception
        /// is logged.
        /// </summary>
        public string GetHelpKey(object sender, System.Drawing.Point ptMouse)
        {
            string HelpId = null;

            try
            {
                IGrid grid = sender as IGrid;
                if (grid != null)
                {
                    // we must convert screen pointer to control pointer
                    System.Drawing.Point p = grid.BaseControl.PointToClient(ptMouse);

                    Cell c = grid.HitTest(p);

                    if (c != null)
                    {
                        if (c.AssociatedColumn != null)
                        {
                            if (CultureInfoX.IsCultureName(c.AssociatedColumn.Identifier))
                            {
                                HelpId = this.hmiType + "_ITEM";
                            }
                            else if (c.AssociatedColumn.Identifier == BaseTextView.ReferenceBy)
                            {
                                HelpId = this.hmiType + "_ReferenceHost";
                            }
                            else
                            {
                                HelpId = this.hmiType + "_ITEM";
                            }
                        }
                        else
                        {
                            CellDescription cc = c.CellData;
                            if (cc != null)
                            {
                                ObjectAttribute ocname = cc.Content;

                                if (ocname != null)
                                {
                                    string name = ocname.MemberName;

                                    if (name == BaseTextView.ReferenceBy)
                                    {
                                        HelpId = this.hmiType + "_" + name;
                                    }
                                    else
                                    {
                                        HelpId = this.hmiType + "_ITEM";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                ErrorService.AddMessageToLogFile(this, excp);
            }

            return HelpId;
        }

        /// <summary>
        /// Language columns give the "Text For" format filled with the culture's display name, and
        /// the referencing column gives its resource text. Any other column returns its raw
        /// identifier.
        /// </summary>
        public string GetHelpString(object sender, System.Drawing.Point ptMouse)
        {
            string helpString = null;

            try
            {
                IGrid grid = sender as IGrid;
                if (grid != null)
                {
                    System.Drawing.Point p = grid.BaseControl.PointToClient(ptMouse);
                    Cell c = grid.HitTest(p);

                    if (c != null && c.AssociatedColumn != null)
                    {
                        helpString = c.AssociatedColumn.Identifier;
                        if (CultureInfoX.IsCultureName(helpString))
                        {
                            helpString = BaseResourceManager.GetFormatString(HelpString_TextFor, CultureInfoX.CreateCulture(helpString).DisplayName);
                        }
                        else if (helpString == BaseTextView.ReferenceBy)
                        {
                            helpString = BaseResourceManager.GetString(HelpString_ReferencedBy, HelpStringDefault_ReferencedBy);
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                ErrorService.AddMessageToLogFile(this, excp);
            }

            return helpString;
        }

        public string HelpFile(object sender)
        {
            return null;
        }

        public string GetActualValue(object sender, string key)
        {
            return null;
        }

        /// <summary>
        /// Works only for a single-cell selection and uses the first cell found; both breaks stop
        /// after one pass. A width or height of -1 falls back to the grid default. Example: XOffset
        /// 120, width -1 with default 100, YOffset 40, height 20 gives (120,40,100,20).
        /// Rectangle.Empty is returned otherwise.
        /// </summary>
        public System.Drawing.Rectangle GetHelpObjectRectangle(object sender)
        {
            System.Drawing.Rectangle size = Rectangle.Empty;

            if (this.GridBody != null)
            {
                Selection selection = this.GridBody.Selection;

                if (selection != null && selection.IsSingleCellSelectionArea)
                {
                    AreaDescription area = selection.Last;

                    if (area != null)
                    {
                        IAreaData ia = this.GridBody.GridData.RetrieveAreaData(area);

                        if (ia != null)
                        {
                            string[] col = area.ColumnIdentifiers;

                            foreach (string colValue in col)
                            {
                                object[] row = area.RowIdentifiers;

                                foreach (object rowValue in row)
                                {
                                    CellDescription cc = ia[colValue, rowValue];
                                    // here we should compute the size of the object
                                    Column column = this.GridBody.VisibleColumns[colValue];

                                    if (column != null)
                                    {
                                        int xOffset = column.XOffset;
                                        int width = column.Width;

                                        Row r = this.GridBody.Rows[rowValue];

                                        if (r != null)
                                        {
                                            int yOffset = r.YOffset;
                                            int height = r.Height;

                                            if (width == -1)
                                            {
                                                width = this.GridBody.ColumnWidth;
                                            }

                                            if (height == -1)
                                            {
                                                height = this.GridBody.RowHeight;
                                            }

                                            size = new Rectangle(xOffset, yOffset, width, height);
                                        }
                                    }

                                    break;
                                }

                                break;
                            }
                        }
                    }
                }
            }

            return size;
        }

        #endregion

        #region Import / Export

        /// <summary>
        /// Signature used to post TemporizeExportImport through BeginInvoke with the cursor to
        /// restore.
        /// </summary>
        private delegate void TemporizeExportImportDelegate(IList textsToExportImport, bool export, Cursor oldCursor);

        #endregion

        #region Actions implement

        #region Helper

        /// <summary>
        /// Moves every selected text from TranslationAvailable to TranslationAccepted in each
        /// selected language; other statuses are left alone. The grid is then invalidated so the
        /// new states are repainted.
        /// </summary>
        private void OnDoAcceptAutoTranslation()
        {
            IList texts = this.GetSelectedTexts();
            IList Languages = this.GetSelectedLanguages();

            if (texts.Count > 0 && Languages.Count > 0)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                foreach (ITextTranslation text in texts)
                {
                    if (text != null)
                    {
                        foreach (string selectedLanguageColumn in Languages)
                        {
                            if (text.GetTextTranslationStatus(selectedLanguageColumn) == TextTranslationStatus.TranslationAvailable)
                            {
                                text.SetTextTranslationStatus(selectedLanguageColumn, TextTranslationStatus.TranslationAccepted);
                            }
                        }
                    }
                }
                this.GridBody.BaseControl.Invalidate();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Keeps only IBaseText items and copies them into a new list. In the column header case
        /// the live collection is therefore not passed on.
        /// </summary>
        private void OnDoExport()
        {
            ArrayList texts = new ArrayList();
            foreach (object obj in GetSelectedTexts())
            {
                IBaseText text = obj as IBaseText;
                if (text != null)
                {
                    texts.Add(text);
                }
            }

            this.OnExportImport(texts, true);
        }

        private void OnDoImport()
        {
            ArrayList texts = new ArrayList();
            foreach (object obj in GetSelectedTexts())
            {
                IBaseText text = obj as IBaseText;
                if (text != null)
                {
                    texts.Add(text);
                }
            }

            this.OnExportImport(texts, false);
        }

        /// <summary>
        /// Does nothing for an empty list or a missing main frame. The work is posted with
        /// BeginInvoke and runs after this handler returns, so the wait cursor set next is visible
        /// until TemporizeExportImport restores the cursor captured here.
        /// </summary>
        private void OnExportImport(IList textsToExportImport, bool export)
        {
            if (textsToExportImport != null && textsToExportImport.Count > 0)
            {
                IWorkbenchFrame wb = this.context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                if (wb != null && wb.MainFrame != null)
                {
                    wb.MainFrame.BeginInvoke(new TemporizeExportImportDelegate(TemporizeExportImport), textsToExportImport, export, Cursor.Current);
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                }
            }
        }

        /// <summary>
        /// Restores the cursor captured before the wait cursor was set, then runs one client per
        /// call; all clients share expImpParameters.
        /// </summary>
        private void TemporizeExportImport(IList textsToExportImport, bool export, Cursor oldCursor)
        {
            if (oldCursor != null)
            {
                Cursor.Current = oldCursor;
            }

            if (this.TextExportImportService != null)
            {
                TextImExportClient client = new TextImExportClient(this.expImpParameters, this.context, this.TextExportImportService);
                if (export)
                {
                    client.DoExport(textsToExportImport, this.TextManager);
                }
                else
                {
                    client.DoImport(textsToExportImport, this.TextManager);
                }
            }
        }

        /// <summary>
        /// Requires DictionaryService to be available once texts and languages are selected. The
        /// message is built from the returned count: 1 gives "1 " plus the singular resource, 5
        /// gives "5 " plus the plural one, and 0 gives the no-match text. It is shown only when
        /// both services resolve.
        /// </summary>
        private void OnDoAutoTranslate()
        {
            IList texts = this.GetSelectedTexts();
            IList Languages = this.GetSelectedLanguages();

            if (texts.Count > 0 && Languages.Count > 0)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                long matchingTextsCount = this.DictionaryService.AutoTranslate(texts, Languages);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                string title = BaseResourceManager.GetString("AutoTranslate", "Auto translate");
                string value = matchingTextsCount > 0 ? matchingTextsCount.ToString()
                         + " " + BaseResourceManager.GetString(matchingTextsCount == 1 ? "AutoTranslationFoundOne" : "AutoTranslationFound", "texts have been translated")
                         : BaseResourceManager.GetString("NoMatch", "No matching texts found in user and system dictionaries");
                IUIErrorService iUIErrorService = snapIn.Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
                IWorkbenchFrame wbFrame = snapIn.Context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                if (iUIErrorService != null && wbFrame != null)
                {
                    iUIErrorService.DisplayErrorMessage(wbFrame.MainFrame, MessageBoxButtons.OK, UIErrorServiceLevel.Severity, title, value);
                }
            }
        }

        /// <summary>
        /// Unlike GetSelectedTexts, this walks every selection area. The referring object in each
        /// row's first column is collected without de-duplication, and the service is called only
        /// when at least one object was found.
        /// </summary>
        private void OnCopyTextToDictionary()
        {
            if (this.DictionaryService != null && this.GridBody.Selection != null && this.GridBody.Selection.Count > 0)
            {
                ArrayList texts = new ArrayList();
                for (int i = 0; i < this.GridBody.Selection.Count; i++)
                {
                    IAreaData area = this.GridBody.GridData.RetrieveAreaData(this.GridBody.Selection[i]);
                    if (area != null && area.ContainedArea != null && (object[])area.ContainedArea.RowIdentifiers != null)
                    {
                        for (int j = 0; j < (((object[])area.ContainedArea.RowIdentifiers).GetLength(0)); j++)
                        {
                            CellDescription rowHeader = area[area.ContainedArea.ColumnIdentifiers[0], ((object[])area.ContainedArea.RowIdentifiers)[j]];
                            if (rowHeader != null && rowHeader.Content.ReferringObject != null)
                            {
                                texts.Add(rowHeader.Content.ReferringObject);
                            }
                        }
                    }
                }
                if (texts.Count > 0)
                {
                    this.DictionaryService.CopyTextsToDictionary(this.hmiType, texts);
                }
            }
        }

        #endregion Helper

        #endregion Actions implement
    }
}
