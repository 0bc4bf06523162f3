/*
 * Implements a dialog for editing the named filters of the cross-reference assignment list. It has
 * an editable combo box of filter names, buttons to add and delete filters, and a PropertyView
 * whose property adapters hold one filter's text and check-box values. Each filter is stored in
 * the settings service as keys under s_FilterSettingsPath plus the filter name, and a filter
 * counts as stored when its InputValue key exists. Adapter edits are written straight to the
 * settings by CacheFilter. OK publishes FilterNames to the FilterManager and selects the filter in
 * the toolbar; Cancel deletes filters created in this session and writes the values cached at
 * opening back. SetCurrentFilterValues turns the adapter values into an AssignmentFilterObject for
 * the owning control.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FileService;
using Siemens.Automation.Basics.Messaging;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.PieuiServices;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.InfoText;
using Siemens.Welrator.PlcLanguages.PLCrossRef.PLCrossRefFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Panel = Siemens.Automation.UI.Controls.Panel;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using Button = Siemens.Automation.UI.Controls.Button;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;
using MessageBox = Siemens.Automation.UI.Controls.MessageBox;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
	/// <summary>
    /// Dialog for data entry
    /// </summary>
    internal sealed class FilterDialog : DialogWindow  
    {
        #region private member variables
        #region UI
        /// <summary>
        /// Owning control. It supplies the FilterManager, the settings service reached through
        /// View.FrameInformations.PieuiBasics, the toolbar combo box and the timer/counter flag
        /// that picks the property page file.
        /// </summary>
        private XRefAssignmentControl m_AssignmentListControl;

        /// <summary>
        /// Working context taken from the assignment control in the constructor; the dialog only
        /// stores it and exposes it.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Top strip that holds the filter combo box and the new and delete buttons.
        /// </summary>
        private Panel m_FilterControlPanel;

        /// <summary>
        /// Provides the 16x16 icons for the new and delete buttons. It is disposed in Dispose when
        /// disposing is true.
        /// </summary>
        private global::Siemens.Welrator.PlcLanguages.Utilities.Resource.ImageResourceManager m_ImageResourceManager = new global::Siemens.Welrator.PlcLanguages.Utilities.Resource.ImageResourceManager();

        /// <summary>
        /// Deletes the settings node of the filter whose name is in the combo box text.
        /// </summary>
        private IconicButton m_DeleteFilterButton;

        /// <summary>
        /// Generates a new unsaved filter name and selects it.
        /// </summary>
        private IconicButton m_NewFilterButton;

        /// <summary>
        /// Editable list of filter names. Its Text is the name the handlers treat as the filter
        /// being edited, and '/' is kept out of it because names become settings path segments. It
        /// is set to null in the constructor and then created by InitializeComponent.
        /// </summary>
        private ComboBox m_FilterComboBox;

        /// <summary>
        /// Backing list for FilterNames, created on first access. It is the name list copied into
        /// FilterManager.FilterNames on OK, so any name added or renamed here only takes effect
        /// then.
        /// </summary>
        private ArrayList m_FilterNames = null;

        /// <summary>
        /// Created in AddPropertyPages from the FilterManager. Its PropertyAdapterList is looked up
        /// by keys such as "InputTextBox" or "TimerCheckBox" by all load and store methods.
        /// </summary>
        private FilterPropertyContainer m_AssignmentFilterPropertyContainer = null;

        /// <summary>
        /// Shows the property pages loaded from the XML file, which are bound to the filter
        /// property container.
        /// </summary>
        private PropertyView m_PropertyView;

        private Panel m_ButtonPanel;

        private Button m_CancelButton;

        private Button m_OkButton;

        /// <summary>
        /// Registered for this dialog in the constructor before the controls are built.
        /// </summary>
        private global::Siemens.Automation.UI.Controls.ErrorProvider m_ErrorProvider = new Siemens.Automation.UI.Controls.ErrorProvider();

        private ToolTipInfo m_ToolTipInfo;

        /// <summary>
        /// Component container created at the start of InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer m_Components;
        #endregion
        #region model
        /// <summary>
        /// Hashtable exposed read-only through FilterSettings.
        /// </summary>
        private readonly Hashtable m_FilterSettings = new Hashtable();

        /// <summary>
        /// Values of the filter last read by LoadFilterSettings; it is cleared at the start of each
        /// successful load.
        /// </summary>
        private readonly Hashtable m_Filter = new Hashtable();

        /// <summary>
        /// Name of the filter last selected or generated. On_FilterComboBox_Validated uses it to
        /// find the entry to rename, and On_PropertyView_SelectionChanged uses it to choose the
        /// filter to reload.
        /// </summary>
        private string m_CurrentFilterName = string.Empty;

        /// <summary>
        /// Names of filters whose settings keys CacheFilter created during this dialog session. It
        /// is created on first use, and On_CancelButton_Click deletes these nodes and clears the
        /// list.
        /// </summary>
        private IList<string> m_TempFilters;

        /// <summary>
        /// Snapshot of each listed filter taken in the constructor, mapping filter name to key name
        /// and value string; booleans are held as "True" or "False". Cancel writes these values
        /// back, and LoadNewFilterSettings copies the entry of the default UI filter into new
        /// filters.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_CachedFilters = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Separator for range entries in the text fields. For example, "10-20" splits into "10"
        /// and "20".
        /// </summary>
        private readonly char[] s_AreaDelocatorArray = new char[] { '-' };
        #endregion
        #endregion
        #region private constants
        private const string m_PropertyPagesPath = @"\FrameApplication\SettingsEditor";

        /// <summary>
        /// PropertyPageFilename with timers and counters
        /// </summary>
        private const string m_PropertyPageFileName = "Welrator-Lang-PLCrossRef-AssignmentFilterEditor.xml";

        /// <summary>
        /// PropertyPageFilename wihout timers and counters
        /// </summary>
        private const string m_PropertyPageFileName1200 = "Welrator-Lang-PLCrossRef-AssignmentFilterEditor1200.xml";

        /// <summary>
        /// Root of all filter keys in the settings service. It ends in a slash, so appending a
        /// filter name gives the filter node, for example "…/Filters/MyFilter/InputValue". The root
        /// plus a key name alone is passed to CreateSetting as the second argument.
        /// </summary>
        private const string s_FilterSettingsPath = "PlcLanguages/PLCrossRef/AssignmentList/Filters/";

        private const string s_FilterResource = "Siemens.Welrator.PlcLanguages.PLCrossRef.PLCrossRefFrame.FrameResource";

        /// <summary>
        /// Resource name of the icon for the new-filter button.
        /// </summary>
        private const string s_NewFilterButtonIconResourceString = "ICO_IECPL_FilterCreate";

        /// <summary>
        /// Resource name of the icon for the delete-filter button.
        /// </summary>
        private const string s_DeleteFilterButtonIconResourceString = "ICO_PE_TbDelete";

        /// <summary>
        /// Resource string of the name of an unsaved filter.
        /// </summary>
        private const string s_UnSavedFilterName = "UnSavedFilterName";

        /// <summary>
        /// Resource string of IOError.
        /// </summary>
        private const string s_IOErrorId = "Error.IOError";
        #endregion
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        internal FilterDialog(XRefAssignmentControl assignmentControl)
        {
            // Without a control or a working context nothing is initialized, not even
            // InitializeComponent, so the dialog has no controls.
            if (assignmentControl != null && assignmentControl.WorkingContext != null)
            {
                this.m_FilterComboBox = null;
                
                // The error provider is registered before the controls exist.
                ErrorProvider.RegisterErrorProvider(this, this.m_ErrorProvider);

                InitializeComponent();

                // Both assignments must come before AddPropertyPages, which reads
                // AssignmentListControl.FilterManager and the timer/counter flag.
                this.WorkingContext = assignmentControl.WorkingContext;

                this.AssignmentListControl = assignmentControl;

                #region button icons
                /*
                 * Loading the icons for the buttons
                 */
                ImageResource newFilterIcon = this.m_ImageResourceManager.Get(typeof(FrameResource), FilterDialog.s_NewFilterButtonIconResourceString);
                // The icons are set only when the resource loads. Otherwise the button keeps the
                // icons assigned in InitializeComponent, which sets the over, down and disabled
                // icons but no normal icon.
                if (newFilterIcon.IsValid)
                {
                    // 16x16 is a logical size; LogicalToDeviceSize scales it to the current DPI
                    // before the bitmap is produced.
                    this.m_NewFilterButton.IconNormal = newFilterIcon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16)));
                    this.m_NewFilterButton.IconOver = newFilterIcon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16)));
                    this.m_NewFilterButton.IconDown = newFilterIcon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16)));
                }

                // The delete button gets the same treatment as the new button: normal, over and
                // down icons from one resource, but only if it is valid.
                ImageResource DeleteFilterIcon = this.m_ImageResourceManager.Get(typeof(FrameResource), FilterDialog.s_DeleteFilterButtonIconResourceString);
                if (DeleteFilterIcon.IsValid)
                {
                    this.m_DeleteFilterButton.IconNormal = DeleteFilterIcon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16)));
                    this.m_DeleteFilterButton.IconOver = DeleteFilterIcon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16)));
                    this.m_DeleteFilterButton.IconDown = DeleteFilterIcon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16)));
                }

                // Tooltips 
                MultiLanguageString toolTipNewFilter = new MultiLanguageString("ToolTip.NewFilter", typeof(FrameResource));
                // Tooltip with the localized text and no help id.
                ToolTipInfo toolTipInfoNewFilter = new ToolTipInfo(toolTipNewFilter, (string)null);
                toolTipInfoNewFilter.SetToolTip(this.m_NewFilterButton);

                MultiLanguageString toolTipDeleteFilter = new MultiLanguageString("ToolTip.DeleteFilter", typeof(FrameResource));
                ToolTipInfo toolTipInfoDeleteFilter = new ToolTipInfo(toolTipDeleteFilter, (string)null);
                toolTipInfoDeleteFilter.SetToolTip(this.m_DeleteFilterButton);
                #endregion

                // Must run before the loop below. LoadFilterSettings returns an empty result while
                // AssignmentFilterPropertyContainer is null, so the cache would stay empty.
                this.AddPropertyPages();

                // Each name from the FilterManager is added once. The Contains check skips
                // repeated names, which keeps m_CachedFilters.Add from meeting a duplicate key.
                foreach (var filterName in this.AssignmentListControl.FilterManager.FilterNames)                
                {
                    if (m_FilterComboBox != null && !this.m_FilterComboBox.Items.Contains(filterName))
                    {
                        this.FilterNames.Add(filterName);
                        this.m_FilterComboBox.Items.Add(filterName);

                        Dictionary<string, string> filterSettings;
                        // With cache set to true, the values also land in the adapters, so after
                        // the loop the adapters show the last filter read. Events are detached
                        // during the load, so no CacheFilter runs here.
                        this.LoadFilterSettings(filterName, out filterSettings, true);
                        m_CachedFilters.Add(filterName, filterSettings);
                    }
                }

                // Takes the assignment control's current filter name as the one being edited.
                this.m_CurrentFilterName = assignmentControl.CurrentFilterName;

                if (m_FilterComboBox != null)
                {
                    // Selecting the item raises SelectedIndexChanged, which loads that filter into
                    // the adapters.
                    this.m_FilterComboBox.SelectedItem = this.m_CurrentFilterName;
                }
            }
        }

        #region public properties
        /// <summary>
        /// Read-only access to the m_FilterSettings hashtable.
        /// </summary>
        public Hashtable FilterSettings
        {
            get 
            {
                return this.m_FilterSettings;
            }
        }

        public PropertyView PropertyView
        {
            get
            {
                return this.m_PropertyView;
            }
            set
            {
                this.m_PropertyView = value;
            }
        }

        public FilterPropertyContainer AssignmentFilterPropertyContainer
        {
            get 
            {
                return this.m_AssignmentFilterPropertyContainer;
            }
            set
            {
                this.m_AssignmentFilterPropertyContainer = value;
            }
        }

        public IWorkingContext WorkingContext
        {
            get
            {
                return this.m_WorkingContext;
            }
            set
            {
                this.m_WorkingContext = value;
            }
        }

        public XRefAssignmentControl AssignmentListControl
        {
            get
            {
                return this.m_AssignmentListControl;
            }
            set
            {
                this.m_AssignmentListControl = value;
            }
        }

        /// <summary>
        /// Lazily creates the name list, so callers never see null.
        /// </summary>
        private ArrayList FilterNames
        {
            get
            {
                if (m_FilterNames == null)
                {
                    m_FilterNames = new ArrayList();
                }
                return m_FilterNames;
            }
        }
        #endregion

        #region OnPropertyAdapter_PropertyChanged
        /// <summary>
        /// Caches the current filter
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void On_PropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Writes the edited values into the current filter's settings. For the default UI
            // filter or an empty name it writes nothing.
            CacheFilter();
            // When the default UI filter is shown, any edit forks it: a new unsaved name is
            // generated and selected, and SelectedIndexChanged then copies the cached default
            // values into new settings. The adapters keep the edited values, which the next
            // CacheFilter or OK writes under the new name.
            this.SetFilterComboBoxName(false);
        }
        #endregion

        #endregion

        #region ressource-cleaning
        /// <summary>
        /// Only the image resource manager is released here; the rest is left to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dispose images
            if (disposing)
                this.m_ImageResourceManager.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region designer
        /// <summary>
        /// Designer-style layout of a 531x345 client area: the filter strip at the top, the
        /// PropertyView below it and the OK/Cancel strip at the bottom. It wires the combo box to
        /// Validated, Leave, SelectedIndexChanged, KeyPress and TextChanged. OK is the
        /// AcceptButton, so Enter runs On_OkButton_Click. Cancel is the CancelButton with
        /// DialogResult.Cancel, so Escape runs On_CancelButton_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Components = new System.ComponentModel.Container();
            ToolTipInfo toolTipInfoFilterControlPanel = new ToolTipInfo();
            ToolTipInfo toolTipInfoFilterComboBox = new ToolTipInfo();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterDialog));
            ToolTipInfo toolTipInfoNewFilterButton = new ToolTipInfo();
            ToolTipInfo toolTipInfoDeleteFilterButton = new ToolTipInfo();
            ToolTipInfo toolTipInfoPropertyView = new ToolTipInfo();
            ToolTipInfo toolTipInfoButtonPanel = new ToolTipInfo();
            ToolTipInfo toolTipInfoOkButton = new ToolTipInfo();
            ToolTipInfo toolTipInfoCancelButton = new ToolTipInfo();
            ToolTipInfo toolTipInfoDialog = new ToolTipInfo();
            this.m_FilterControlPanel = new Panel();
            this.m_FilterComboBox = new ComboBox();
            this.m_NewFilterButton = new IconicButton();
            this.m_DeleteFilterButton = new IconicButton();
            this.m_PropertyView = new PropertyView();
            this.m_ButtonPanel = new Panel();
            this.m_OkButton = new Button();
            this.m_CancelButton = new Button();
            this.m_ToolTipInfo = new ToolTipInfo();
            this.m_FilterControlPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PropertyView)).BeginInit();
            this.m_ButtonPanel.SuspendLayout();
            this.SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            // 
            // m_FilterControlPanel
            // 
            this.m_FilterControlPanel.AllowDrop = true;
            this.m_FilterControlPanel.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.m_FilterControlPanel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.m_FilterControlPanel.Controls.Add(this.m_FilterComboBox);
            this.m_FilterControlPanel.Controls.Add(this.m_NewFilterButton);
            this.m_FilterControlPanel.Controls.Add(this.m_DeleteFilterButton);
            this.m_FilterControlPanel.Location = new System.Drawing.Point(0, 0);
            this.m_FilterControlPanel.Name = "m_FilterControlPanel";
            this.m_FilterControlPanel.Size = new System.Drawing.Size(532, 28);
            this.m_FilterControlPanel.TabIndex = 2;
            toolTipInfoFilterControlPanel.HelpID = "";
            toolTipInfoFilterControlPanel.ToolTipStandardText = (MultiLanguageString)"";
            toolTipInfoFilterControlPanel.SetToolTip(this.m_FilterControlPanel);
            // 
            // m_FilterComboBox
            // 
            this.m_FilterComboBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.m_FilterComboBox.ComoBoxDropDownListWidth = ComboBoxDropDownListWidth.AutoSize;
            this.m_FilterComboBox.DisplayContextMenu = false;
            this.m_FilterComboBox.ImageList = null;
            this.m_FilterComboBox.ItemHeight = 12;
            this.m_FilterComboBox.Location = new System.Drawing.Point(3, 5);
            this.m_FilterComboBox.MaxDropDownItems = 12;
            this.m_FilterComboBox.MouseHover = false;
            this.m_FilterComboBox.MultiLanguageText = null;
            this.m_FilterComboBox.Name = "m_FilterComboBox";
            this.m_FilterComboBox.PromptText = null;
            this.m_FilterComboBox.SeparatorsList = null;
            this.m_FilterComboBox.ShowPromptText = false;
            this.m_FilterComboBox.ShowUnitText = false;
            this.m_FilterComboBox.Size = new System.Drawing.Size(132, 18);
            this.m_FilterComboBox.TabIndex = 0;
            toolTipInfoFilterComboBox.HelpID = "";
            toolTipInfoFilterComboBox.ToolTipStandardText = (MultiLanguageString)"";
            toolTipInfoFilterComboBox.SetToolTip(this.m_FilterComboBox);
            this.m_FilterComboBox.UnitText = null;
            this.m_FilterComboBox.Validated += new System.EventHandler(this.On_FilterComboBox_Validated);
            this.m_FilterComboBox.Leave += new System.EventHandler(this.On_FilterComboBox_Leave);
            this.m_FilterComboBox.SelectedIndexChanged += new System.EventHandler(this.On_FilterComboBox_SelectedIndexChanged);
            this.m_FilterComboBox.KeyPress += new KeyPressEventHandler(this.On_ComboBoxKeyPress);
            this.m_FilterComboBox.TextChanged += new System.EventHandler(this.On_ComboBoxTextChanged);
            // 
            // m_NewFilterButton
            // 
            this.m_NewFilterButton.ButtonLayout = IconicButtonLayout.Default;
            this.m_NewFilterButton.EnableAutoPreselect = true;
            this.m_NewFilterButton.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("m_NewFilterButton.IconDisabled")));
            this.m_NewFilterButton.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("m_NewFilterButton.IconDown")));
            this.m_NewFilterButton.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("m_NewFilterButton.IconOver")));
            this.m_NewFilterButton.Location = new System.Drawing.Point(141, 3);
            this.m_NewFilterButton.Name = "m_NewFilterButton";
            this.m_NewFilterButton.Size = new System.Drawing.Size(20, 20);
            this.m_NewFilterButton.TabIndex = 1;
            toolTipInfoNewFilterButton.HelpID = "";
            toolTipInfoNewFilterButton.ToolTipStandardText = (MultiLanguageString)"";
            toolTipInfoNewFilterButton.SetToolTip(this.m_NewFilterButton);
            this.m_NewFilterButton.UseVisualStyleBackColor = false;
            this.m_NewFilterButton.Click += new System.EventHandler(this.On_NewFilterButton_Click);
            // 
            // m_DeleteFilterButton
            // 
            this.m_DeleteFilterButton.ButtonLayout = IconicButtonLayout.Default;
            this.m_DeleteFilterButton.EnableAutoPreselect = true;
            this.m_DeleteFilterButton.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("m_DeleteFilterButton.IconDisabled")));
            this.m_DeleteFilterButton.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("m_DeleteFilterButton.IconDown")));
            this.m_DeleteFilterButton.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("m_DeleteFilterButton.IconOver")));
            this.m_DeleteFilterButton.Location = new System.Drawing.Point(167, 3);
            this.m_DeleteFilterButton.Name = "m_DeleteFilterButton";
            this.m_DeleteFilterButton.Size = new System.Drawing.Size(20, 20);
            this.m_DeleteFilterButton.TabIndex = 2;
            toolTipInfoDeleteFilterButton.HelpID = "";
            toolTipInfoDeleteFilterButton.ToolTipStandardText = (MultiLanguageString)"";
            toolTipInfoDeleteFilterButton.SetToolTip(this.m_DeleteFilterButton);
            this.m_DeleteFilterButton.UseVisualStyleBackColor = false;
            this.m_DeleteFilterButton.Click += new System.EventHandler(this.On_DeleteFilterButton_Click);
            // 
            // m_PropertyView
            // 
            this.m_PropertyView.AccessibleName = "PropertyView";
            this.m_PropertyView.AllowDrop = true;
            this.m_PropertyView.AllowTreeViewRunTimeDatabinding = false;
            this.m_PropertyView.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.m_PropertyView.BackColor = System.Drawing.Color.FromArgb(234, 234, 234);
            this.m_PropertyView.Location = new System.Drawing.Point(0, 29);
            this.m_PropertyView.Name = "m_PropertyView";
            this.m_PropertyView.PropertyViewOutLine = false;
            this.m_PropertyView.ScrollBarCustomizer = null;
            this.m_PropertyView.ShowTree = false;
            this.m_PropertyView.Size = new System.Drawing.Size(542, 285);
            this.m_PropertyView.SplitterMaximumPositionLabel = null;
            this.m_PropertyView.SplitterMinimumPositionLabel = null;
            this.m_PropertyView.TabIndex = 1;
            toolTipInfoPropertyView.HelpID = "";
            toolTipInfoPropertyView.ToolTipStandardText = (MultiLanguageString)"";
            toolTipInfoPropertyView.SetToolTip(this.m_PropertyView);
            this.m_PropertyView.ToolTipRequired = false;
            this.m_PropertyView.TreeSelectedNode = null;
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.AllowDrop = true;
            this.m_ButtonPanel.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.m_ButtonPanel.BackColor = System.Drawing.Color.FromArgb(178, 178, 178);
            this.m_ButtonPanel.Controls.Add(this.m_OkButton);
            this.m_ButtonPanel.Controls.Add(this.m_CancelButton);
            this.m_ButtonPanel.Location = new System.Drawing.Point(0, 315);
            this.m_ButtonPanel.Name = "m_ButtonPanel";
            this.m_ButtonPanel.Size = new System.Drawing.Size(532, 31);
            this.m_ButtonPanel.TabIndex = 0;
            toolTipInfoButtonPanel.HelpID = "";
            toolTipInfoButtonPanel.ToolTipStandardText = (MultiLanguageString)"";
            toolTipInfoButtonPanel.SetToolTip(this.m_ButtonPanel);
            // 
            // m_OkButton
            // 
            this.m_OkButton.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("m_OkButton.IconDisabled")));
            this.m_OkButton.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("m_OkButton.IconDown")));
            this.m_OkButton.IconNormal = ((System.Drawing.Bitmap)(resources.GetObject("m_OkButton.IconNormal")));
            this.m_OkButton.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("m_OkButton.IconOver")));
            this.m_OkButton.Location = new System.Drawing.Point(377, 5);
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.Size = new System.Drawing.Size(73, 20);
            this.m_OkButton.TabIndex = 0;
            this.m_OkButton.MultiLanguageText = (MultiLanguageString)new MultiLanguageString("FilterDialog.OkButton", this.GetType().Assembly.FullName, typeof(MenuService).FullName).ToString();
            toolTipInfoOkButton.HelpID = "";
            toolTipInfoOkButton.ToolTipStandardText = (MultiLanguageString)"";
            toolTipInfoOkButton.SetToolTip(this.m_OkButton);
            this.m_OkButton.UseVisualStyleBackColor = false;
            this.m_OkButton.Click += new System.EventHandler(this.On_OkButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.DialogResult = DialogResult.Cancel;
            this.m_CancelButton.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("m_CancelButton.IconDisabled")));
            this.m_CancelButton.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("m_CancelButton.IconDown")));
            this.m_CancelButton.IconNormal = ((System.Drawing.Bitmap)(resources.GetObject("m_CancelButton.IconNormal")));
            this.m_CancelButton.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("m_CancelButton.IconOver")));
            this.m_CancelButton.Location = new System.Drawing.Point(456, 5);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(73, 20);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.MultiLanguageText = (MultiLanguageString)new MultiLanguageString("FilterDialog.CancelButton", this.GetType().Assembly.FullName, typeof(MenuService).FullName).ToString();
            toolTipInfoCancelButton.HelpID = "";
            toolTipInfoCancelButton.ToolTipStandardText = (MultiLanguageString)"";
            toolTipInfoCancelButton.SetToolTip(this.m_CancelButton);
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.On_CancelButton_Click);
            // 
            // m_ToolTipInfo
            // 
            this.m_ToolTipInfo.AccessibleName = "";
            this.m_ToolTipInfo.IsCellTip = false;
            // 
            // FilterDialog
            // 
            this.AcceptButton = this.m_OkButton;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(531, 345);
            this.Controls.Add(this.m_ButtonPanel);
            this.Controls.Add(this.m_FilterControlPanel);
            this.Controls.Add(this.m_PropertyView);
            this.HelpButton = true;
            this.Name = "FilterDialog";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.MultiLanguageText = (MultiLanguageString)new MultiLanguageString("FilterDialog.Title", this.GetType().Assembly.FullName, typeof(MenuService).FullName).ToString();
            toolTipInfoDialog.HelpID = "";
            toolTipInfoDialog.ToolTipStandardText = (MultiLanguageString)"";
            toolTipInfoDialog.SetToolTip(this);
            this.m_FilterControlPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_PropertyView)).EndInit();
            this.m_ButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Removes the filter named in the combo box text, then tidies the list and finally moves
        /// the selection to the default UI filter if it is listed.
        /// </summary>
        private void On_DeleteFilterButton_Click(object sender, EventArgs e)
        {
            // The name comes from the combo box Text, not from SelectedItem, so a name that was
            // typed but never saved is also deleted.
            string item = this.m_FilterComboBox.Text;

            // The default UI filter and an empty name cannot be deleted. In those cases only the
            // default selection at the end runs.
            if (item != AssignmentListControl.FilterManager.DefaultUiFilterName && !string.IsNullOrEmpty(item))
            {
                // The whole node with all its keys is removed from the settings at once, and not
                // later on OK.
                if (this.AssignmentListControl.FilterManager.SettingsService.SettingNodeExists(s_FilterSettingsPath + item))
                {
                    DeleteSettingsOfNode(s_FilterSettingsPath + item);
                }

                // Keeps FilterNames and the combo items in step for the deleted name.
                if (FilterNames.Contains(item) && item != AssignmentListControl.FilterManager.DefaultUiFilterName)
                {
                    FilterNames.Remove(item);
                    m_FilterComboBox.Items.Remove(item);
                }

                // Combo items that are not in FilterNames are collected first and removed
                // afterwards. Removing them inside the foreach over Items would change the
                // collection being enumerated.
                IList<string> itemsToRemove = new List<string>();

                foreach (string item2 in m_FilterComboBox.Items)
                {
                    if (!FilterNames.Contains(item2))
                    {
                        itemsToRemove.Add(item2);
                    }
                }

                foreach (string item3 in itemsToRemove)
                {
                    m_FilterComboBox.Items.Remove(item3);
                }

                // Only the first cached entry in dictionary order is examined, since both branches
                // end in break. If that entry is missing from the combo box, it is added back to
                // the list and names and selected.
                foreach (KeyValuePair<string, Dictionary<string, string>> filter in m_CachedFilters)
                {
                    if (m_FilterComboBox.Items.Contains(filter.Key) == true)
                    {
                        break;
                    }

                    m_FilterComboBox.Items.Add(filter.Key);

                    if (!FilterNames.Contains(filter.Key))
                    {
                        FilterNames.Add(filter.Key);
                    }

                    m_FilterComboBox.SelectedIndex = m_FilterComboBox.Items.Count - 1;
                    break;
                }
            }

            // Selecting the default UI filter last overrides the selection made above. Its
            // SelectedIndexChanged loads the default filter into the adapters.
            if (m_FilterComboBox.Items.Count > 0)
            {
                int index = 0;
                // Linear search for the index of the default UI filter name. If it is not found,
                // the selection stays as it was.
                foreach (string item4 in m_FilterComboBox.Items)
                {
                    if (item4 == AssignmentListControl.FilterManager.DefaultUiFilterName)
                    {
                        m_FilterComboBox.SelectedIndex = index;
                        break;
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Passing true forces a new unsaved name even when a non-default filter is shown.
        /// </summary>
        private void On_NewFilterButton_Click(object sender, EventArgs e)
        {
            this.SetFilterComboBoxName(true);
        }

        #region CancelButton events OnCancelButton_Click
        /// <summary>
        /// Removes the unsaved filters, restores the cached filter values and closes the dialog
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void On_CancelButton_Click(object sender, System.EventArgs e)
        {
            // Only nodes created by CacheFilter during this session are removed. Filters that
            // existed when the dialog opened are restored below instead.
            if (m_TempFilters != null && m_TempFilters.Count > 0)
            {
                foreach (var tempFilter in m_TempFilters)
                {
                    if (AssignmentListControl.FilterManager.SettingsService.SettingNodeExists(s_FilterSettingsPath + tempFilter))
                    {
                        // Deletes the node through the settings service reached via
                        // View.FrameInformations.PieuiBasics.
                        AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.DeleteSettings(s_FilterSettingsPath + tempFilter);
                    }
                }

                // Emptied so that later calls do not try to delete the same nodes again.
                m_TempFilters.Clear();
            }

            // Writes back every value captured in the constructor. The writes go straight to the
            // settings, so no adapter event fires and nothing is re-cached.
            // FilterManager.FilterNames is not touched, so names added in the dialog are dropped.
            foreach (var cachedFilter in m_CachedFilters)
            {
                foreach (var filterSetting in cachedFilter.Value)
                {
                    // For example, the cached pair "InputChecked" and "True" is written as the
                    // bool true under …/Filters/<name>/InputChecked.
                    SetValueWithoutPropertyAdapter(cachedFilter.Key, filterSetting.Key, filterSetting.Value);
                }
            }

            // Close dialog
            this.Close();
        }
        #endregion

        /// <summary>
        /// Runs on leaving the combo box with a non-empty text. If the current filter name is no
        /// longer among the items, it is added back so that later lookups by that name find it.
        /// </summary>
        private void On_FilterComboBox_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.m_FilterComboBox.Text))
            {
                if (!m_FilterComboBox.Items.Contains(this.m_CurrentFilterName))
                {
                    m_FilterComboBox.Items.Add(this.m_CurrentFilterName);
                }

                this.m_FilterComboBox.Text = this.m_FilterComboBox.Text;
            }
        }

        #region PropertyViewTree events On_PropertyView_SelectionChanged
        /// <summary>
        /// Reloads the current filter when another node in the property tree is selected.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        public void On_PropertyView_SelectionChanged(object sender, PropertyViewTreeEventArgs e)
        {
            // By changing the propertypages-node the default filter will be loaded, but only as gray placeholders in all controls.
            // Therfore the filter will not be cached for this case.
            if (!string.IsNullOrEmpty(this.m_FilterComboBox.Text))
            {
                this.m_FilterComboBox.Text = this.m_FilterComboBox.Text;
                Dictionary<string, string> filterSettings;
                // Reloads the stored values of m_CurrentFilterName into the adapters with their
                // events detached. Cache is false, so m_CachedFilters is not touched.
                this.LoadFilterSettings(this.m_CurrentFilterName, out filterSettings, false);
            }
        }
        #endregion

        #region OkButton events On_OkButton_Click
        /// <summary>
        /// Stores the filter names, selects the filter in the toolbar and closes the dialog
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void On_OkButton_Click(object sender, System.EventArgs e)
        {
            // Writes the last edits of the shown filter before the name list is published.
            this.CacheFilter();

            // Copies the ArrayList into a string array in list order. Unsaved names generated in
            // this dialog are included.
            String[] filters = new String[this.FilterNames.Count];
            int cnt = 0;
            foreach (var item in this.FilterNames)
            {
                filters[cnt] = (string)item;
                cnt++;
            }
            // This assignment is what makes additions, renames and deletions of names visible
            // outside the dialog.
            AssignmentListControl.FilterManager.FilterNames = filters;

            if (this.m_FilterComboBox.Text != null)
            {
                // The toolbar combo's adapter list and type converter are cleared before its value
                // is set.
                AssignmentListControl.ToolBarComboBox.AdapterList = null;
                AssignmentListControl.ToolBarComboBox.AssignmentComboBox.TypeConverter = null;

                // An empty combo text falls back to the default UI filter name in the toolbar.
                if (string.IsNullOrEmpty(this.m_FilterComboBox.Text))
                {
                    AssignmentListControl.ToolBarComboBox.AssignmentComboBox.PropertyValue = m_AssignmentListControl.FilterManager.DefaultUiFilterName;
                }
                else
                {
                    AssignmentListControl.ToolBarComboBox.AssignmentComboBox.PropertyValue = this.m_FilterComboBox.Text;
                }
            }

            // Close dialog
            this.Close();
        }
        #endregion

        /// <summary>
        /// Loads the selected filter in one of three ways. A name other than the default that has
        /// no InputValue key is new: the default values are copied into it and the adapters keep
        /// what they show. The default UI filter is read from the stored default node. Any other
        /// name is read from its own node.
        /// </summary>
        private void On_FilterComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_FilterComboBox.SelectedItem != null)
            {                
                // The existence of the InputValue key is the marker for a stored filter; the other
                // keys are not checked.
                if (this.m_FilterComboBox.Text != AssignmentListControl.FilterManager.DefaultUiFilterName
                    && !FilterExists(s_FilterSettingsPath + this.m_FilterComboBox.Text + "/InputValue"))
                {
                    // Create new FilterSettings
                    this.LoadNewFilterSettings(this.m_FilterComboBox.Text);
                    // White background removes the highlight that SetFilterComboBoxName gives to
                    // an unsaved name.
                    this.m_FilterComboBox.BackColor = this.m_FilterComboBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
                }
                else if (this.m_FilterComboBox.Text == AssignmentListControl.FilterManager.DefaultUiFilterName)
                {
                    // Loads the stored default values into the adapters. The background colour is
                    // not changed in this branch.
                    this.LoadDefaultFilterSettings();
                }
                else
                {
                    Dictionary<string, string> filterSettings;
                    // Loads the stored values into the adapters without caching them.
                    this.LoadFilterSettings(this.m_FilterComboBox.Text, out filterSettings, false);
                    this.m_FilterComboBox.BackColor = this.m_FilterComboBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
                }

                // The current name is taken from SelectedItem, while the branches above test Text.
                this.m_CurrentFilterName = this.m_FilterComboBox.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Creates a settings node for filterName that copies the values of the cached default UI
        /// filter. If that filter is not in m_CachedFilters, nothing is created.
        /// </summary>
        private void LoadNewFilterSettings(string filterName)
        {
            foreach (var cachedFilter in m_CachedFilters)
            {
                if (cachedFilter.Key == AssignmentListControl.FilterManager.DefaultUiFilterName)
                {
                    string filterSettingsPath = s_FilterSettingsPath + filterName;

                    foreach (var filterValue in cachedFilter.Value)
                    {
                        // Each key is created under the new filter. The root plus the key name,
                        // such as "…/Filters/InputValue", is passed as the second argument.
                        AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/" + filterValue.Key,
                                s_FilterSettingsPath + filterValue.Key);

                        // Cached values are strings. The exact strings "True" and "False" come
                        // from bool.ToString in LoadFilterSettings and are written back as bools.
                        // For example, {"InputValue":"1;2", "InputChecked":"True"} becomes the
                        // string "1;2" and the bool true.
                        if (filterValue.Value == "True" || filterValue.Value == "False")
                        {
                            bool boolValue;
                            // For these two exact strings TryParse succeeds, so the bool branch
                            // writes a value in both cases.
                            if (bool.TryParse(filterValue.Value, out boolValue))
                            {
                                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(filterSettingsPath + "/" + filterValue.Key, boolValue);
                            }
                        }
                        else
                        {
                            // All other cached values are stored as strings unchanged.
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<string>(filterSettingsPath + "/" + filterValue.Key, filterValue.Value);
                        }
                    }

                    // Stops after the default filter's entry has been copied.
                    break;
                }
            }
        }

        /// <summary>
        /// Renames in place. This happens when the typed text is non-empty, differs from
        /// m_CurrentFilterName and is not already a filter name.
        /// </summary>
        private void On_FilterComboBox_Validated(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.m_FilterComboBox.Text)
                && m_CurrentFilterName != this.m_FilterComboBox.Text
                && !FilterNames.Contains(this.m_FilterComboBox.Text))
            {
                // Finds the position of the current name in FilterNames and puts the typed text
                // there, so the list order stays the same.
                int cnt = 0;
                foreach (string currentfilterName in FilterNames)
                {
                    if (currentfilterName == m_CurrentFilterName)
                    {
                        FilterNames[cnt] = this.m_FilterComboBox.Text;
                        break;
                    }
                    cnt++;
                }

                // The combo item holding the current name is replaced at the same index. The
                // settings node is left under the old name.
                int index = m_FilterComboBox.Items.IndexOf(m_CurrentFilterName);

                this.m_FilterComboBox.Items[index] = this.m_FilterComboBox.Text;
            }
        }

        private void On_ComboBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // '/' separates nodes in the settings paths built from the filter name, so the key is
            // swallowed before it reaches the text.
            if (e.KeyChar == '/')
            {
                e.Handled = true;
            }
        }

        private void On_ComboBoxTextChanged(object sender, EventArgs e)
        {
            // Also catches '/' that arrives without a key press, such as pasted text.
            if (this.m_FilterComboBox.Text.Contains("/"))
            {
                int index = 0;
                string filterName = this.m_FilterComboBox.Text;

                // Removes every '/'. The next slash always lies at or after the index of the one
                // just removed. For example, "a/b/c" becomes "ab/c" at index 1 and then "abc" at
                // index 2.
                while (filterName.Contains("/"))
                {
                    index = filterName.IndexOf('/', index);
                    filterName = filterName.Remove(index, 1);
                }

                // Setting Text raises TextChanged again. That call finds no '/' and does nothing.
                this.m_FilterComboBox.Text = filterName;
            }
        }

        #region setting handling
        
        /// <summary>
        /// Stores in the setting-server all current filter values
        /// </summary>
        /// <returns>True if values where stored</returns>
        public bool SetCurrentFilterValues()
        {
            // Without a settings service, nothing is built and false is returned;
            // AssignmentFilterObject on the control is left unchanged.
            if (AssignmentListControl.
                View.FrameInformations.PieuiBasics.
                                    SettingsService != null)
            {
                // New filter object built from the adapters. It replaces the control's filter
                // object at the end.
                AssignmentFilterObject assignmentFilterObject = new AssignmentFilterObject();

                // Matches entries made only of decimal digits. Convert.ToInt32 throws
                // OverflowException for a digit string beyond Int32.MaxValue.
                Regex regex = new Regex("^[0-9]+$");

                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("InputTextBox") == true)
                {
                    InputTextBoxAdapter inputTextAdapter = this.AssignmentFilterPropertyContainer.
                                                           PropertyAdapterList["InputTextBox"] as InputTextBoxAdapter;

                    if (inputTextAdapter != null)
                    {
                        // The text is normalized by FilterManager.FormatInputString and then split
                        // on ';'.
                        string inputString = inputTextAdapter.PropertyValue.ToString();
                        inputString = AssignmentListControl.FilterManager.FormatInputString(inputString);
                        string[] inputValues = inputString.Split(';');

                        // Decides how each ';' entry is stored. A plain number is stored under its
                        // own value. A range with exactly one '-' and a left part other than "*"
                        // is stored under its left number with the whole range as the value. For
                        // example, "3;10-20;*" gives {3:"3", 10:"10-20"}.
                        foreach (string value in inputValues)
                        {
                            if (regex.IsMatch(value))
                            {
                                assignmentFilterObject.Input.Add(Convert.ToInt32(value), value);
                            }
                            else
                            {
                                // Convert.ToInt32 on the left part throws FormatException if it is
                                // not numeric, so a range must start with a number. Entries such
                                // as "*-5" or "1-2-3" are dropped without any error.
                                string[] wildcardValues = value.Split(s_AreaDelocatorArray);
                                if (wildcardValues.Length == 2 && wildcardValues[0].Equals("*") == false)
                                {
                                    assignmentFilterObject.Input.Add(Convert.ToInt32(wildcardValues[0]), value);
                                }
                            }
                        }
                    }
                }

                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("OutputTextBox") == true)
                {
                    OutputTextBoxAdapter outputTextAdapter = this.AssignmentFilterPropertyContainer.
                                                             PropertyAdapterList["OutputTextBox"] as OutputTextBoxAdapter;

                    if (outputTextAdapter != null)
                    {
                        // Output entries are handled with the same rules as the input entries.
                        string outputString = outputTextAdapter.PropertyValue.ToString();
                        outputString = AssignmentListControl.FilterManager.FormatInputString(outputString);
                        string[] outputValues = outputString.Split(';');

                        foreach (string value in outputValues)
                        {
                            if (regex.IsMatch(value))
                            {
                                assignmentFilterObject.Output.Add(Convert.ToInt32(value), value);
                            }
                            else
                            {
                                string[] wildcardValues = value.Split(s_AreaDelocatorArray);
                                if (wildcardValues.Length == 2 && wildcardValues[0].Equals("*") == false)
                                {
                                    assignmentFilterObject.Output.Add(Convert.ToInt32(wildcardValues[0]), value);
                                }
                            }
                        }
                    }
                }
                
                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("MemoryTextBox") == true)
                {
                    MemoryTextBoxAdapter memoryTextAdapter = this.AssignmentFilterPropertyContainer.
                                                             PropertyAdapterList["MemoryTextBox"] as MemoryTextBoxAdapter;

                    if (memoryTextAdapter != null)
                    {
                        // Memory entries are handled with the same rules as the input entries.
                        string memoryString = memoryTextAdapter.PropertyValue.ToString();
                        memoryString = AssignmentListControl.FilterManager.FormatInputString(memoryString);
                        string[] memoryValues = memoryString.Split(';');

                        foreach (string value in memoryValues)
                        {
                            if (regex.IsMatch(value))
                            {
                                assignmentFilterObject.Memory.Add(Convert.ToInt32(value), value);
                            }
                            else
                            {
                                string[] wildcardValues = value.Split(s_AreaDelocatorArray);
                                if (wildcardValues.Length == 2 && wildcardValues[0].Equals("*") == false)
                                {
                                    assignmentFilterObject.Memory.Add(Convert.ToInt32(wildcardValues[0]), value);
                                }
                            }
                        }
                    }
                }
                
                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("CounterTextBox") == true)
                {
                    CounterTextBoxAdapter counterTextAdapter = this.AssignmentFilterPropertyContainer.
                                                               PropertyAdapterList["CounterTextBox"] as CounterTextBoxAdapter;

                    if (counterTextAdapter != null)
                    {
                        // Counter entries are handled with the same rules. The adapter exists only
                        // if the loaded property page contains counters.
                        string counterString = counterTextAdapter.PropertyValue.ToString();
                        counterString = AssignmentListControl.FilterManager.FormatInputString(counterString);
                        string[] counterValues = counterString.Split(';');

                        foreach (string value in counterValues)
                        {
                            if (regex.IsMatch(value))
                            {
                                assignmentFilterObject.Counter.Add(Convert.ToInt32(value), value);
                            }
                            else
                            {
                                string[] wildcardValues = value.Split(s_AreaDelocatorArray);
                                if (wildcardValues.Length == 2 && wildcardValues[0].Equals("*") == false)
                                {
                                    assignmentFilterObject.Counter.Add(Convert.ToInt32(wildcardValues[0]), value);
                                }
                            }
                        }
                    }
                }

                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("TimerTextBox") == true)
                {
                    TimerTextBoxAdapter timerTextAdapter = this.AssignmentFilterPropertyContainer.
                                                             PropertyAdapterList["TimerTextBox"] as TimerTextBoxAdapter;

                    if (timerTextAdapter != null)
                    {
                        // Timer entries are handled with the same rules. The adapter exists only
                        // if the loaded property page contains timers.
                        string timerString = timerTextAdapter.PropertyValue.ToString();
                        timerString = AssignmentListControl.FilterManager.FormatInputString(timerString);
                        string[] timerValues = timerString.Split(';');

                        foreach (string value in timerValues)
                        {
                            if (regex.IsMatch(value))
                            {
                                assignmentFilterObject.Timer.Add(Convert.ToInt32(value), value);
                            }
                            else
                            {
                                string[] wildcardValues = value.Split(s_AreaDelocatorArray);
                                if (wildcardValues.Length == 2 && wildcardValues[0].Equals("*") == false)
                                {
                                    assignmentFilterObject.Timer.Add(Convert.ToInt32(wildcardValues[0]), value);
                                }
                            }
                        }
                    }
                }

                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("InputCheckBox") == true)
                {
                    InputCheckBoxAdapter inputCheckBoxAdapter = this.AssignmentFilterPropertyContainer.
                                                                PropertyAdapterList["InputCheckBox"] as InputCheckBoxAdapter;

                    if (inputCheckBoxAdapter != null)
                    {
                        // The check-box value is turned into a string and parsed by
                        // Convert.ToBoolean, which accepts "True" or "False" in any letter case.
                        string inputCheckString = inputCheckBoxAdapter.PropertyValue.ToString();

                        assignmentFilterObject.InputChecked = Convert.ToBoolean(inputCheckString);
                    }
                }

                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("OutputCheckBox") == true)
                {
                    OutputCheckBoxAdapter outputCheckBoxAdapter = this.AssignmentFilterPropertyContainer.
                                                                  PropertyAdapterList["OutputCheckBox"] as OutputCheckBoxAdapter;

                    if (outputCheckBoxAdapter != null)
                    {
                        // The same conversion is used for the output check box.
                        string outputCheckString = outputCheckBoxAdapter.PropertyValue.ToString();

                        assignmentFilterObject.OutputChecked = Convert.ToBoolean(outputCheckString);
                    }
                }

                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("MemoryCheckBox") == true)
                {
                    MemoryCheckBoxAdapter memoryCheckBoxAdapter = this.AssignmentFilterPropertyContainer.
                                                                  PropertyAdapterList["MemoryCheckBox"] as MemoryCheckBoxAdapter;

                    if (memoryCheckBoxAdapter != null)
                    {
                        // The same conversion is used for the memory check box.
                        string memoryCheckString = memoryCheckBoxAdapter.PropertyValue.ToString();

                        assignmentFilterObject.MemoryChecked = Convert.ToBoolean(memoryCheckString);
                    }
                }

                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("CounterCheckBox") == true)
                {
                    CounterCheckBoxAdapter counterCheckBoxAdapter = this.AssignmentFilterPropertyContainer.
                                                                  PropertyAdapterList["CounterCheckBox"] as CounterCheckBoxAdapter;

                    if (counterCheckBoxAdapter != null)
                    {
                        // The same conversion is used for the counter check box; it is skipped
                        // when the page has no counter adapter.
                        string counterCheckString = counterCheckBoxAdapter.PropertyValue.ToString();

                        assignmentFilterObject.CounterChecked = Convert.ToBoolean(counterCheckString);
                    }
                }

                if (this.AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("TimerCheckBox") == true)
                {
                    TimerCheckBoxAdapter timerCheckBoxAdapter = this.AssignmentFilterPropertyContainer.
                                                                PropertyAdapterList["TimerCheckBox"] as TimerCheckBoxAdapter;

                    if (timerCheckBoxAdapter != null)
                    {
                        // The same conversion is used for the timer check box; it is skipped when
                        // the page has no timer adapter.
                        string timerCheckString = timerCheckBoxAdapter.PropertyValue.ToString();

                        assignmentFilterObject.TimerChecked = Convert.ToBoolean(timerCheckString);
                    }
                }

                // transferring assignmentobject to control
                AssignmentListControl.AssignmentFilterObject = assignmentFilterObject;

                // no errors where occured, data where stored 
                return true;
            }
            // Reached only when the settings service is null.
            return false;
        }

        /// <summary>
        /// Reads the filter stored under selectedItem into the adapters and m_Filter. When cache is
        /// true, it also fills filterSettings with the values as strings. filterSettings is always
        /// a new dictionary and stays empty if the control, the container or its list is null, the
        /// name is empty, or the InputValue marker is missing. The method returns true in every
        /// case.
        /// </summary>
        public bool LoadFilterSettings(string selectedItem, out Dictionary<string, string> filterSettings, bool cache)
        {
            filterSettings = new Dictionary<string, string>();

            if (AssignmentListControl != null
                && this.AssignmentFilterPropertyContainer != null
                && AssignmentFilterPropertyContainer.PropertyAdapterList != null
                && string.IsNullOrEmpty(selectedItem) == false
                && this.FilterExists(s_FilterSettingsPath + selectedItem + "/InputValue") == true)
            {
                // Remove eventhandlers
                this.AnnounceFilterControlEvents(false);

                // Lists every key stored under the filter node.
                ICollection<ISettingInfo> availableSettings = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetAvailableSettings(s_FilterSettingsPath + selectedItem);

                // Clear m_Filter HashTable
                this.m_Filter.Clear();

                if (availableSettings != null)
                {
                    foreach (ISettingInfo setting in availableSettings)
                    {
                        // The key name is derived from the setting id by the FilterManager and
                        // picks the adapter below. Names without a case are ignored.
                        string nodeName = AssignmentListControl.FilterManager.ExtractNodeName(setting.Id);

                        switch (nodeName)
                        {
                            // Text keys are read as strings; "…Checked" keys are read as bools.
                            case "InputValue":
                                InputTextBoxAdapter inputTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["InputTextBox"] as InputTextBoxAdapter;

                                if (inputTextAdapter != null)
                                {
                                    inputTextAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id);

                                    if (cache)
                                    {
                                        // Caches the string shown by the adapter right after it
                                        // was set, so the cache holds the stored text.
                                        filterSettings.Add(nodeName, inputTextAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(nodeName, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id));
                                }
                                break;

                            // A check-box value is applied only if the text box of the same area
                            // is also present.
                            case "InputChecked":
                                InputCheckBoxAdapter inputCheckBoxAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["InputCheckBox"] as InputCheckBoxAdapter;
                                InputTextBoxAdapter checkboxTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["InputTextBox"] as InputTextBoxAdapter;

                                if (inputCheckBoxAdapter != null && checkboxTextAdapter != null)
                                {
                                    inputCheckBoxAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id);

                                    if (cache)
                                    {
                                        // A bool is cached as "True" or "False".
                                        // LoadNewFilterSettings and SetValueWithoutPropertyAdapter
                                        // turn these exact strings back into bools.
                                        filterSettings.Add(nodeName, inputCheckBoxAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(nodeName, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id));
                                }
                                break;

                            case "OutputValue":
                                OutputTextBoxAdapter outputTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["OutputTextBox"] as OutputTextBoxAdapter;

                                if (outputTextAdapter != null)
                                {
                                    outputTextAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id);

                                    if (cache)
                                    {
                                        filterSettings.Add(nodeName, outputTextAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(nodeName, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id));
                                }
                                break;

                            case "OutputChecked":
                                OutputCheckBoxAdapter outputCheckBoxAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["OutputCheckBox"] as OutputCheckBoxAdapter;
                                OutputTextBoxAdapter checkboxOutputTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["OutputTextBox"] as OutputTextBoxAdapter;

                                if (outputCheckBoxAdapter != null && checkboxOutputTextAdapter != null)
                                {
                                    outputCheckBoxAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id);

                                    if (cache)
                                    {
                                        filterSettings.Add(nodeName, outputCheckBoxAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(nodeName, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id));
                                }
                                break;
                            
                            case "MemoryValue":
                                MemoryTextBoxAdapter memoryTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["MemoryTextBox"] as MemoryTextBoxAdapter;

                                if (memoryTextAdapter != null)
                                {
                                    memoryTextAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id);

                                    if (cache)
                                    {
                                        filterSettings.Add(nodeName, memoryTextAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(setting.Id, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id));
                                }
                                break;

                            case "MemoryChecked":
                                MemoryCheckBoxAdapter memoryCheckBoxAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["MemoryCheckBox"] as MemoryCheckBoxAdapter;
                                MemoryTextBoxAdapter checkboxMemoryTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["MemoryTextBox"] as MemoryTextBoxAdapter;

                                if (memoryCheckBoxAdapter != null && checkboxMemoryTextAdapter != null)
                                {
                                    memoryCheckBoxAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id);

                                    if (cache)
                                    {
                                        filterSettings.Add(nodeName, memoryCheckBoxAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(nodeName, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id));
                                }
                                break;

                            // The counter and timer cases find an adapter only when the loaded
                            // property page contains those fields; otherwise the lookup gives no
                            // adapter and the key is skipped.
                            case "CounterValue":
                                CounterTextBoxAdapter counterTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["CounterTextBox"] as CounterTextBoxAdapter;

                                if (counterTextAdapter != null)
                                {
                                    counterTextAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id);

                                    if (cache)
                                    {
                                        filterSettings.Add(nodeName, counterTextAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(nodeName, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id));
                                }
                                break;

                            case "CounterChecked":
                                CounterCheckBoxAdapter counterCheckBoxAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["CounterCheckBox"] as CounterCheckBoxAdapter;
                                CounterTextBoxAdapter checkboxCounterTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["CounterTextBox"] as CounterTextBoxAdapter;

                                if (counterCheckBoxAdapter != null && checkboxCounterTextAdapter != null)
                                {
                                    counterCheckBoxAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id);

                                    if (cache)
                                    {
                                        filterSettings.Add(nodeName, counterCheckBoxAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(nodeName, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id));
                                }
                                break;

                            case "TimerValue":
                                TimerTextBoxAdapter timerTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["TimerTextBox"] as TimerTextBoxAdapter;

                                if (timerTextAdapter != null)
                                {
                                    timerTextAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id);

                                    if (cache)
                                    {
                                        filterSettings.Add(nodeName, timerTextAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(nodeName, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<string>(setting.Id));
                                }
                                break;

                            case "TimerChecked":
                                TimerCheckBoxAdapter timerCheckBoxAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["TimerCheckBox"] as TimerCheckBoxAdapter;
                                TimerTextBoxAdapter checkboxTimerTextAdapter = this.AssignmentFilterPropertyContainer.PropertyAdapterList["TimerTextBox"] as TimerTextBoxAdapter;

                                if (timerCheckBoxAdapter != null && checkboxTimerTextAdapter != null)
                                {
                                    timerCheckBoxAdapter.PropertyValue = AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id);

                                    if (cache)
                                    {
                                        filterSettings.Add(nodeName, timerCheckBoxAdapter.PropertyValue.ToString());
                                    }

                                    this.m_Filter.Add(nodeName, AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(setting.Id));
                                }
                                break;
                        }
                    }
                }
                
                // Reattaches the change handler, so after a load each adapter again has exactly
                // one subscription.
                this.AnnounceFilterControlEvents(true);
            }
            // The result does not show whether anything was loaded; callers check filterSettings
            // or nothing.
            return true;
        }
        #endregion

        #region privat methods

        /// <summary>
        /// Caches the current filter
        /// </summary>        
        private void CacheFilter()
        {
            // The default UI filter and an empty name are never written, so edits to the default
            // only survive through the fork in On_PropertyAdapter_PropertyChanged.
            if (m_FilterComboBox.Text == AssignmentListControl.FilterManager.DefaultUiFilterName
                || string.IsNullOrEmpty(m_FilterComboBox.Text))
            {
                return;
            }

            string filterSettingsPath = s_FilterSettingsPath + m_FilterComboBox.Text;

            // A missing InputValue key means the filter has not been stored yet.
            bool filterExists = FilterExists(filterSettingsPath + "/InputValue");

            // For a new filter the name is recorded for Cancel, and all ten keys are created
            // before any value is written.
            if (!filterExists)
            {
                if (m_TempFilters == null)
                {
                    m_TempFilters = new List<string>();
                }

                // Prevents the name from being listed twice when CacheFilter runs again for the
                // same filter.
                if (!m_TempFilters.Contains(m_FilterComboBox.Text))
                {
                    m_TempFilters.Add(m_FilterComboBox.Text);
                }

                // Each key is created with the root plus the key name as its second argument, the
                // same pattern LoadNewFilterSettings uses.
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/InputValue",
                                                                                                       s_FilterSettingsPath + "InputValue");
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/OutputValue",
                                                                                                         s_FilterSettingsPath + "OutputValue");
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/MemoryValue",
                                                                                                         s_FilterSettingsPath + "MemoryValue");
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/TimerValue",
                                                                                                         s_FilterSettingsPath + "TimerValue");
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/CounterValue",
                                                                                                         s_FilterSettingsPath + "CounterValue");
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/InputChecked",
                                                                                                         s_FilterSettingsPath + "InputChecked");
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/OutputChecked",
                                                                                                         s_FilterSettingsPath + "OutputChecked");
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/MemoryChecked",
                                                                                                         s_FilterSettingsPath + "MemoryChecked");
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/TimerChecked",
                                                                                                         s_FilterSettingsPath + "TimerChecked");
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/CounterChecked",
                                                                                                         s_FilterSettingsPath + "CounterChecked");
            }


            // Each adapter present on the property page writes its value to the key of the same
            // area. Keys without an adapter are left as they are.
            if (AssignmentFilterPropertyContainer != null && AssignmentFilterPropertyContainer.PropertyAdapterList != null)
            {
                // Casting
                string value;
                bool boolValue;

                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("InputTextBox") == true)
                {
                    InputTextBoxAdapter inputTextAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["InputTextBox"] as InputTextBoxAdapter;

                    if (inputTextAdapter != null)
                    {
                        // The adapter value is stored as its string form.
                        value = inputTextAdapter.PropertyValue.ToString();
                        AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<string>(filterSettingsPath + "/InputValue", value);
                    }
                }

                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("OutputTextBox") == true)
                {
                    OutputTextBoxAdapter outputTextAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["OutputTextBox"] as OutputTextBoxAdapter;

                    if (outputTextAdapter != null)
                    {
                        value = outputTextAdapter.PropertyValue.ToString();
                        AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<string>(filterSettingsPath + "/OutputValue", value);
                    }
                }

                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("MemoryTextBox") == true)
                {
                    MemoryTextBoxAdapter memoryTextAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["MemoryTextBox"] as MemoryTextBoxAdapter;

                    if (memoryTextAdapter != null)
                    {
                        value = memoryTextAdapter.PropertyValue.ToString();
                        AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<string>(filterSettingsPath + "/MemoryValue", value);
                    }
                }

                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("CounterTextBox") == true)
                {
                    CounterTextBoxAdapter counterTextAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["CounterTextBox"] as CounterTextBoxAdapter;

                    if (counterTextAdapter != null)
                    {
                        value = counterTextAdapter.PropertyValue.ToString();
                        // The counter key may be missing from a filter that already existed, for
                        // example one copied from a cached default without counters. In that case
                        // the key is created and set to "*" instead of the adapter text.
                        if (AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SettingExists(filterSettingsPath + "/CounterValue") == true)
                        {
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<string>(filterSettingsPath + "/CounterValue", value);
                        }
                        else
                        {
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/CounterValue",
                                s_FilterSettingsPath + "CounterValue");
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<string>(filterSettingsPath + "/CounterValue", Convert.ToString('*'));
                        }
                    }
                }

                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("TimerTextBox") == true)
                {
                    TimerTextBoxAdapter timerTextAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["TimerTextBox"] as TimerTextBoxAdapter;

                    if (timerTextAdapter != null)
                    {
                        value = timerTextAdapter.PropertyValue.ToString();
                        // The timer key is handled the same way: if it is missing, it is created
                        // and set to "*".
                        if (AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SettingExists(filterSettingsPath + "/TimerValue") == true)
                        {
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<string>(filterSettingsPath + "/TimerValue", value);
                        }
                        else
                        {
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/TimerValue",
                                s_FilterSettingsPath + "TimerValue");
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<string>(filterSettingsPath + "/TimerValue", Convert.ToString('*'));
                        }
                    }
                }

                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("InputCheckBox") == true)
                {
                    InputCheckBoxAdapter inputCheckBoxAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["InputCheckBox"] as InputCheckBoxAdapter;

                    if (inputCheckBoxAdapter != null)
                    {
                        // Check-box values are converted with Convert.ToBoolean and stored as
                        // bools.
                        boolValue = System.Convert.ToBoolean(inputCheckBoxAdapter.PropertyValue);
                        AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(filterSettingsPath + "/InputChecked", boolValue);
                    }
                }

                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("OutputCheckBox") == true)
                {
                    OutputCheckBoxAdapter outputCheckBoxAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["OutputCheckBox"] as OutputCheckBoxAdapter;

                    if (outputCheckBoxAdapter != null)
                    {
                        boolValue = System.Convert.ToBoolean(outputCheckBoxAdapter.PropertyValue);
                        AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(filterSettingsPath + "/OutputChecked", boolValue);
                    }
                }
                
                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("MemoryCheckBox") == true)
                {
                    MemoryCheckBoxAdapter memoryCheckBoxAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["MemoryCheckBox"] as MemoryCheckBoxAdapter;

                    if (memoryCheckBoxAdapter != null)
                    {
                        boolValue = System.Convert.ToBoolean(memoryCheckBoxAdapter.PropertyValue);
                        AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(filterSettingsPath + "/MemoryChecked", boolValue);
                    }
                }

                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("CounterCheckBox") == true)
                {
                    CounterCheckBoxAdapter counterCheckBoxAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["CounterCheckBox"] as CounterCheckBoxAdapter;

                    if (counterCheckBoxAdapter != null)
                    {
                        boolValue = System.Convert.ToBoolean(counterCheckBoxAdapter.PropertyValue);

                        // A missing counter check key is created and then set to the adapter's
                        // value, unlike the counter text key, which gets "*".
                        if (AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SettingExists(filterSettingsPath + "/CounterChecked") == true)
                        {
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(filterSettingsPath + "/CounterChecked", boolValue);
                        }
                        else
                        {
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/CounterChecked",
                                s_FilterSettingsPath + "CounterChecked");
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(filterSettingsPath + "/CounterChecked", boolValue);
                        }
                    }
                }

                if (AssignmentFilterPropertyContainer.PropertyAdapterList.ContainsKey("TimerCheckBox") == true)
                {
                    TimerCheckBoxAdapter timerCheckBoxAdapter = AssignmentFilterPropertyContainer.PropertyAdapterList["TimerCheckBox"] as TimerCheckBoxAdapter;

                    if (timerCheckBoxAdapter != null)
                    {
                        boolValue = System.Convert.ToBoolean(timerCheckBoxAdapter.PropertyValue);

                        // A missing timer check key is handled the same way and set to the
                        // adapter's value.
                        if (AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SettingExists(filterSettingsPath + "/TimerChecked") == true)
                        {
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(filterSettingsPath + "/TimerChecked", boolValue);
                        }
                        else
                        {
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.CreateSetting(filterSettingsPath + "/TimerChecked",
                                s_FilterSettingsPath + "TimerChecked");
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(filterSettingsPath + "/TimerChecked", boolValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes a full key path, not a node path. Callers append "/InputValue" or a key name to
        /// test a filter.
        /// </summary>
        private bool FilterExists(string currentFilterSettingsPath)
        {
            return AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SettingExists(currentFilterSettingsPath);
        }

        /// <summary>
        /// Loads the default filter node of the setting-server
        /// and assigns the PropertyAdapters
        /// </summary>
        private void LoadDefaultFilterSettings()
        {
            // Not cached: the default values are only shown in the adapters.
            Dictionary<string, string> filterSettings;

            // The node read is FilterManager.s_DefaultFilterName, while the combo box compares
            // against DefaultUiFilterName.
            this.LoadFilterSettings(AssignmentListControl.FilterManager.s_DefaultFilterName, out filterSettings, false);
        }

        /// <summary>
        /// Writes one cached value straight into the settings. This skips the adapters, so no
        /// change event fires. The default UI filter, empty names and keys that do not exist are
        /// ignored, so nothing is created here.
        /// </summary>
        private void SetValueWithoutPropertyAdapter(string filterName, string key, string value)
        {
            if (filterName != AssignmentListControl.FilterManager.DefaultUiFilterName && !string.IsNullOrEmpty(filterName))
            {
                string currentFilterSettingsPath = s_FilterSettingsPath + filterName;

                if (FilterExists(currentFilterSettingsPath + "/" + key))
                {
                    // The exact strings bool.TrueString and bool.FalseString are written as bools
                    // and everything else as strings, matching how LoadFilterSettings produced the
                    // cache.
                    if(value == bool.TrueString || value == bool.FalseString)
                    {
                        bool boolValue;

                        if (bool.TryParse(value, out boolValue))
                        {
                            AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.
                            SetValue<bool>(currentFilterSettingsPath + "/" + key, boolValue);
                        }
                    }
                    else
                    {
                        AssignmentListControl.View.FrameInformations.PieuiBasics.
                        SettingsService.SetValue<string>(currentFilterSettingsPath + "/" + key, value);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the whole node with all its keys, but only when the node exists.
        /// </summary>
        private void DeleteSettingsOfNode(string path)
        {
            if (AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.SettingNodeExists(path))
            {
                AssignmentListControl.View.FrameInformations.PieuiBasics.SettingsService.DeleteSettings(path);
            }
        }

        /// <summary>
        /// Adds the needed property pages to the PropertyView
        /// </summary>
        private void AddPropertyPages()
        {
            // The container is created even when no property page can be loaded. The subscription
            // loop below then runs over whatever adapters it holds.
            AssignmentFilterPropertyContainer = new FilterPropertyContainer(this.AssignmentListControl.FilterManager);
            if (this.m_PropertyView != null)
            {
                // The stream is null when the page file is missing or cannot be opened; the user
                // has already seen a message in that case.
                Stream propertyPageFileStream = this.GetPropertyPageFileStream();
                if (propertyPageFileStream != null)
                {
                SecureXmlDocument propertyPageDocument = new SecureXmlDocument();

                propertyPageDocument.Load(propertyPageFileStream);

                // The container must be attached before AddXml, so that the controls built from
                // the XML bind to its adapters.
                this.m_PropertyView.InitializePropertyContainer(AssignmentFilterPropertyContainer);
                this.m_PropertyView.AddXml(propertyPageDocument.DocumentElement);

                // This method owns the stream returned by GetPropertyPageFileStream and closes it
                // once the document is loaded.
                propertyPageFileStream.Close();
                }
            }
            
            // Adding eventhandler for the filter controls
            foreach (DictionaryEntry entry in AssignmentFilterPropertyContainer.PropertyAdapterList)
            {
                IPropertyAdapter propertyAdapter = entry.Value as IPropertyAdapter;

                if (propertyAdapter != null)
                {
                    propertyAdapter.PropertyChanged += new EventHandler<PropertyAdapterUpdateEventArgs>(On_PropertyAdapter_PropertyChanged);                    
                }
            }
        }

        /// <summary>
        /// Opens the property page XML from the file service. The caller must close the stream; on
        /// an IO error the user sees a message and the result is null.
        /// </summary>
        private Stream GetPropertyPageFileStream()
        {
            string filePath = null; 
            
            try
            {
                string metaFilePath = @"Meta\FrameApplication\SettingsEditor";

                // The page without timers and counters is chosen only when the control exists and
                // m_ShowTimerCounter is false. If the control is null, the full page is used.
                if (AssignmentListControl != null && !AssignmentListControl.m_ShowTimerCounter)
                {
                    filePath = metaFilePath + @"\" + m_PropertyPageFileName1200;
                }
                else
                {
                    filePath = metaFilePath + @"\" + m_PropertyPageFileName;                
                }

                if (!FileServiceFacade.FileService.FileExists(filePath))
                {
                    // FileNotFoundException derives from IOException, so a missing file is
                    // reported by the catch below like any other IO error.
                    throw new FileNotFoundException(string.Format("{0} doesn't exist", filePath));
                }

                return FileServiceFacade.FileService.OpenFile(filePath);
            }
            catch (IOException eIO)
            {
                //catch io errors and present a message to the user
                string titleMessage = (new MultiLanguageString(s_IOErrorId, typeof(FrameResource))).ToString();

                // Uses the localized IO error text as the first argument and the exception message
                // as the second.
                MessageBox.Show(titleMessage, eIO.Message, "");

                return null;
            }
        }

        /// <summary>
        /// Adds or removes the EventHandler for the filter-controls
        /// </summary>
        /// <param name="add"></param>
        private void AnnounceFilterControlEvents(bool add)
        {
            if (add)
            {
                foreach (DictionaryEntry entry in AssignmentFilterPropertyContainer.PropertyAdapterList)
                {
                    IPropertyAdapter propertyAdapter = entry.Value as IPropertyAdapter;

                    if (propertyAdapter != null)
                    {
                        propertyAdapter.PropertyChanged+= new EventHandler<PropertyAdapterUpdateEventArgs>(On_PropertyAdapter_PropertyChanged);
                    }
                }
            }
            else
            {
                foreach (DictionaryEntry entry in AssignmentFilterPropertyContainer.PropertyAdapterList)
                {
                    IPropertyAdapter propertyAdapter = entry.Value as IPropertyAdapter;

                    if (propertyAdapter != null)
                    {
                        // Removing works with a fresh delegate because delegates compare equal by
                        // target and method.
                        propertyAdapter.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(On_PropertyAdapter_PropertyChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the dialog a new unsaved filter when the default UI filter is shown, or always
        /// when newFilter is true. The name is the localized unsaved-name text plus the smallest
        /// number above every number already used.
        /// </summary>
        private void SetFilterComboBoxName(bool newFilter)
        {
            if (this.m_FilterComboBox.Text == AssignmentListControl.FilterManager.DefaultUiFilterName || newFilter)
            {
                int counter = 1;
                IList<int> filterNumbers = new List<int>();

                // Only the part after the first '_' counts, and only if it has 1 to 4 digits,
                // which keeps Convert.ToInt32 in range. For example, "x_3" gives 3, while "x_3_9"
                // gives 3 and "x_12345" is ignored.
                foreach (string filterItem in m_FilterComboBox.Items)
                {
                    Regex regex = new Regex("^[0-9]+$");
                    char[] splitter = { '_' };
                    string[] splittedString = filterItem.Split(splitter);
                    if ((splittedString.Length > 1) && regex.IsMatch(splittedString[1]) && (splittedString[1].Length < 5))
                    {
                        filterNumbers.Add(Convert.ToInt32(splittedString[1]));
                    }
                }

                // The counter becomes the largest number plus one, or stays 1. For example,
                // numbers {3, 12} give 13.
                foreach (int number in filterNumbers)
                {
                    if (counter <= number)
                    {
                        counter = number + 1;
                    }
                }

                this.m_CurrentFilterName = (new MultiLanguageString(s_UnSavedFilterName, typeof(FrameResource))).ToString() + counter.ToString();

                // If that name is already listed, nothing is added or selected, but
                // m_CurrentFilterName still holds it.
                if (!m_FilterComboBox.Items.Contains(this.m_CurrentFilterName))
                {
                    FilterNames.Add(this.m_CurrentFilterName);
                    m_FilterComboBox.Items.Add(this.m_CurrentFilterName);
                    // Selecting the new name raises SelectedIndexChanged. Because the name has no
                    // stored InputValue, the cached default values are copied into new settings
                    // for it.
                    this.m_FilterComboBox.SelectedItem = this.m_CurrentFilterName;
                    // Set after the selection, because SelectedIndexChanged resets the background
                    // to white; the highlight marks the filter as unsaved.
                    this.m_FilterComboBox.BackColor = System.Drawing.Color.FromArgb(255, 230, 160);
                }
            }
        }
        #endregion
    }
}
