/*
 * Shows a program's address assignment list as side-by-side grids: IQ and memory grids always,
 * timer and counter grids only when the target PLC calls for them. The constructor computes a
 * DPI-scaled layout, builds the child controls, reads the stored view options and then loads each
 * domain grid from an XML layout file, binding every grid to one shared filter list. Resize,
 * visibility and activation events keep the grids sized and refreshed. As a command target it
 * answers toolbar and context-menu commands by rebuilding that filter list, refreshing the grids
 * involved and saving the toggled option to the settings service.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Theming;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Welrator.PlcLanguages.PLCheck;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Automation.CommonServices.SettingsService;
using Label = Siemens.Automation.UI.Controls.Label;
using Panel = Siemens.Automation.UI.Controls.Panel;
using UserControl = Siemens.Automation.UI.Controls.UserControl;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Acts both as command target and as command UI data; the PropertyContainer and PropertyName
    /// members at the end serve the toolbar combo box.
    /// </summary>
    public class XRefAssignmentControl : UserControl, ICommandTarget, ICommandUIUpdateData
    {
        #region Member BackingFields

        /// <summary>
        /// Set true only by an activation while the frame is visible, and never reset in this
        /// class; until it is set, RefreshGrids does nothing.
        /// </summary>
        private bool m_ViewIsChanged;

        private SelectionProvider m_SelectionProvider;

        /// <summary>
        /// The timer and counter grids stay null unless m_ShowTimerCounter was set when the grids
        /// were loaded; the refresh and location code checks them for null before use.
        /// </summary>
        private IDomainGrid m_IQDomainGrid;
        private IDomainGrid m_MDomainGrid;
        private IDomainGrid m_TDomainGrid;
        private IDomainGrid m_CDomainGrid;

        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Current grid heights in pixels. SetGridsHeight gives all four the same value, and
        /// SetGridSizes sets all four to 175 when the client area is too short.
        /// </summary>
        private int m_IqHeight;
        private int m_MarkerHeight;
        private int m_TimerHeight;
        private int m_CounterHeight;

        private Label m_IqLabel;
        private Label m_MemoryLabel;
        private Label m_TimerLabel;
        private Label m_CounterLabel;

        /// <summary>
        /// Name of the filter selected in the toolbar combo box, captured just before the filter
        /// dialog opens.
        /// </summary>
        private string m_CurrentFilterName;
        private AssignmentFilterObject m_AssignmentFilterObject;

        private FilterManager m_FilterManager;

        private IPropertyContainer m_ToolBarComboBox;

        private IXRefAssignmentView m_View;
        private ViewFilterOptions m_ViewFilterOptions;

        /// <summary>
        /// Headline bar docked at the top; its caption is the assignment-list header text carrying
        /// the PLC name.
        /// </summary>
        internal Palette m_Palette;

        private GraphicsContainer m_WarningIcon;
        private GraphicsContainer m_LegendIcon;
        private Panel m_LegendPanel;
        private Panel m_GridPanel;

        /// <summary>
        /// Both flags are decided by CreateFrameTitleCaption from the target PLC. m_SupportsRetain
        /// gates the two retain commands; m_ShowTimerCounter decides whether timer and counter
        /// grids are built and how wide the scroll area is.
        /// </summary>
        internal bool m_SupportsRetain;
        internal bool m_ShowTimerCounter;
        /// <summary>
        /// Created on the first documentation request and reused afterwards, so it keeps the set of
        /// grids present at that moment.
        /// </summary>
        internal IPrintSupporterStructured m_PrintSupporterStructured;

        #endregion Member BackingFields

        #region Constants

        /// <summary>
        /// Settings key watched for GUI language changes; its handler drops the filter manager so
        /// the combo box is rebuilt.
        /// </summary>
        private const string s_SettigsChangedLanguageId = "_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE";
        /// <summary>
        /// Each service id is passed to its grid's collection policy, filter condition and
        /// RefreshData calls, so within one grid all three uses must name the same id.
        /// </summary>
        private const string s_IqServiceId = "Welrator.Lang.PLCrossRef.IQFactory";
        private const string s_MarkerServiceId = "Welrator.Lang.PLCrossRef.MemoryFactory";
        private const string s_TimerServiceId = "Welrator.Lang.PLCrossRef.TimerService";
        private const string s_CounterServiceId = "Welrator.Lang.PLCrossRef.CounterService";
        /// <summary>
        /// Subfolder of the platform meta directory that holds the four grid layout XML files named
        /// below.
        /// </summary>
        private const string s_DomainGridDirectoryName = "DomainGrid";
        /// <summary>
        /// Prefix for the stored view options; the keys RetainToggleButton, UsedAddresses and
        /// UnusedAddresses are appended to it.
        /// </summary>
        private const string s_ViewOptionsSettingsPath = "PlcLanguages/PLCrossRef/AssignmentList/ViewOptions/";
        /// <summary>
        /// Resource keys for the four grid labels and the headline; they are looked up in the
        /// assignment grid resource type.
        /// </summary>
        private const string s_IQLabel = "IQLabelText";
        private const string s_MemoryLabel = "MemoryLabelText";
        private const string s_CounterLabel = "CounterLabelText";
        private const string s_TimerLabel = "TimerLabelText";
        private const string s_AssignmentListHeader = "AssignmentListHeader";
        private const string s_IQGridXmlFileName = "Welrator-Lang-AssignmentIQGridLayout.xml";
        private const string s_MarkerGridXmlFileName = "Welrator-Lang-AssignmentMemoryGridLayout.xml";
        private const string s_TimerGridXmlFileName = "Welrator-Lang-AssignmentTimerEdgewiseGridLayout.xml";
        private const string s_CounterGridXmlFileName = "Welrator-Lang-AssignmentCounterEdgewiseGridLayout.xml";

        #endregion Constants

        #region Properties

        internal SelectionProvider SelectionProvider
        {
            get { return m_SelectionProvider; }
            set { m_SelectionProvider = value; }
        }

        /// <summary>
        /// Command and UI updater saved on the first combo box update, so the language-change
        /// handler can repeat that same update later.
        /// </summary>
        internal ICommandUIUpdate ComboUpdateUi { get; set; }

        internal ICommand ComboCommand { get; set; }

        internal GraphicsContainer WarningIcon
        {
            get { return m_WarningIcon; }
            set { m_WarningIcon = value; }
        }

        internal ViewFilterOptions ViewFilterOptions
        {
            get { return m_ViewFilterOptions; }
            set { m_ViewFilterOptions = value; }
        }

        internal AssignmentFilterObject AssignmentFilterObject
        {
            get { return m_AssignmentFilterObject; }
            set { m_AssignmentFilterObject = value; }
        }

        /// <summary>
        /// One list handed to every grid as its filter condition. It holds the view options and the
        /// assignment filter object and is cleared and refilled in place when options change, so
        /// all grids keep pointing at the same instance.
        /// </summary>
        internal ArrayList GridFilter { get; set; } = new ArrayList();

        internal IXRefAssignmentView View
        {
            get { return m_View; }
            set { m_View = value; }
        }

        /// <summary>
        /// The backing field is typed as a general property container; the getter returns null when
        /// it holds any other implementation.
        /// </summary>
        internal PropertyContainerComboBox ToolBarComboBox
        {
            get { return m_ToolBarComboBox as PropertyContainerComboBox; }
            set { m_ToolBarComboBox = value; }
        }

        public FilterManager FilterManager
        {
            get { return m_FilterManager; }
            set { m_FilterManager = value; }
        }

        private readonly Hashtable m_Filter = new Hashtable();

        public Hashtable Filter { get { return m_Filter; } }

        /// <summary>
        /// Replaces the contents in place, so the Filter property keeps returning the same
        /// Hashtable instance. The keys come from another Hashtable and are therefore unique, so
        /// Add meets no duplicates; passing this control's own Filter empties it, because Clear
        /// runs before the copy.
        /// </summary>
        public void SetFilter(Hashtable filtr)
        {
            m_Filter.Clear();

            filtr.ForEach<DictionaryEntry>(pair => { m_Filter.Add(pair.Key, pair.Value); });
        }

        internal IDomainGrid IQDomainGrid
        {
            get { return m_IQDomainGrid; }
            set { m_IQDomainGrid = value; }
        }

        internal IDomainGrid MemoryDomainGrid
        {
            get { return m_MDomainGrid; }
            set { m_MDomainGrid = value; }
        }

        internal IDomainGrid TimerDomainGrid
        {
            get { return m_TDomainGrid; }
            set { m_TDomainGrid = value; }
        }

        internal IDomainGrid CounterDomainGrid
        {
            get { return m_CDomainGrid; }
            set { m_CDomainGrid = value; }
        }

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
            set { m_WorkingContext = value; }
        }

        internal string CurrentFilterName
        {
            get { return m_CurrentFilterName; }
            set { m_CurrentFilterName = value; }
        }

        #endregion Properties

        #region ImageResourceManagers

        /// <summary>
        /// Owns the icon resources loaded for the legend and the grids; it is disposed in Dispose.
        /// </summary>
        private readonly ImageResourceManager m_ImageResourceManager = new ImageResourceManager();

        #endregion



        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="view">The view which is used</param>
        public XRefAssignmentControl(IXRefAssignmentView view)
        {
            // With a null view the constructor returns at once: no layout values are computed, no
            // child controls are created and no grids are loaded, so the control stays empty and
            // its readonly layout fields stay zero.
            if (view == null)
            {
                return;
            }

            // Layout values are DPI-scaled once here and kept in readonly fields. If each scaled
            // value equals its argument, TopAndBottomSpace is 21 + 27 + 22 = 70, the vertical
            // space that SetGridsHeight subtracts from the client height.
            this.s_TopSpace = DpiAwarenessHelper.GetScaledValue(27);
            this.s_BottomSpace = DpiAwarenessHelper.GetScaledValue(22);
            this.s_HeadlineHeight = DpiAwarenessHelper.GetScaledValue(21);
            this.s_TopAndBottomSpace = this.s_HeadlineHeight + this.s_TopSpace + this.s_BottomSpace;
            this.s_GridSpacing = DpiAwarenessHelper.GetScaledValue(10);
            this.s_HeadLabelXSpacing = DpiAwarenessHelper.GetScaledValue(19);
            this.s_LabelY = DpiAwarenessHelper.GetScaledValue(28);
            this.s_GridY = DpiAwarenessHelper.GetScaledValue(49);
            
            this.s_IconEdgeLength = DpiAwarenessHelper.GetScaledValue(16);
            this.s_IqWidth = DpiAwarenessHelper.GetScaledValue(470);
            this.s_MarkerWidth = DpiAwarenessHelper.GetScaledValue(475);
            this.s_TimerWidth = DpiAwarenessHelper.GetScaledValue(133);
            this.s_CounterWidth = DpiAwarenessHelper.GetScaledValue(133);

            // Grids sit left to right with GridSpacing between them. Unscaled, the IQ grid starts
            // at 10 + 1 = 11, memory at 11 + 470 + 10 = 491, timer at 491 + 475 + 10 = 976 and
            // counter at 976 + 133 + 10 = 1119.
            this.s_IqX = this.s_GridSpacing + DpiAwarenessHelper.GetScaledValue(1);
            this.s_MarkerX = this.s_IqX + this.s_IqWidth + this.s_GridSpacing; // IqWidth + 10 for left spacing
            this.s_TimerX = this.s_MarkerX + this.s_MarkerWidth + this.s_GridSpacing;
            this.s_CounterX = this.s_TimerX + this.s_TimerWidth + this.s_GridSpacing;

            // The minimum grid height is not DPI-scaled. Unscaled, the scroll area needs at least
            // 175 + 70 = 245 pixels of height, and 491 + 475 = 966 pixels of width with two grids
            // or 1119 + 133 = 1252 with four.
            this.s_MinGridHeight = 175;
            this.s_ScrollbarMinSizeHeight = this.s_MinGridHeight + this.s_TopAndBottomSpace;
            this.s_ScrollbarMinSizeIqmWidth = this.s_MarkerX + this.s_MarkerWidth;
            this.s_ScrollbarMinSizeTcWidth = this.s_CounterX + this.s_CounterWidth;
        
            // View must be set before InitializeComponent, which subscribes to the view frame's
            // VisibleChanged and Activated events through it.
            this.View = view;
            this.WorkingContext = view.WorkingContext;
            
            this.InitializeComponent();

            // Besides the caption, this step fixes m_SupportsRetain and m_ShowTimerCounter, which
            // LoadDomainGrids and SetAutoSrollMinSize read below, so it has to run before them.
            this.CreateFrameTitleCaption();
  
            // View options are read from settings before the filter list is filled, so the grids
            // fetch their first data with the stored options already applied.
            this.ViewFilterOptions = new ViewFilterOptions();
            LoadViewOptionsSettings("ViewOptions");

            this.AssignmentFilterObject = new AssignmentFilterObject();
            // Here the view options come first in the list; RefreshGrids and the filter commands
            // rebuild it with the assignment filter object first.
            this.GridFilter.Add(this.ViewFilterOptions);
            this.GridFilter.Add(this.AssignmentFilterObject);

            if (this.m_IQDomainGrid == null)
            {
                // The frame information gets its control before the grids are created, because
                // every grid receives that frame information as its context object. When it is
                // null, the selection provider receives null for both program arguments.
                IFrameInformation fi = this.View.FrameInformations;
                if (fi != null)
                {
                    fi.Control = this;
                }
                this.LoadDomainGrids();
                this.SetAutoSrollMinSize();
                SelectionProvider = new SelectionProvider(this, new IdentQueryServiceProvider(fi?.TargetProgram), fi?.TargetProgram);
            }

            // Registered last, once the grids exist; each null-conditional step skips the
            // registration when the frame information, the basics or the settings service is
            // missing.
            this.View.FrameInformations?.PieuiBasics?.SettingsService?.AddSettingChangedEventHandler(s_SettigsChangedLanguageId, On_LanguageChanged);
        }


        #endregion

        #region Destructor
        /// <summary>
        /// Destructor: dispose owned Objects
        /// </summary>
        /// <param name="disposing">When "disposing" is true then dispose managed and unmanaged resources, otherwise dispose only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the image resource manager is disposed here, and only on an explicit dispose;
            // child controls are left to the base Dispose.
            if (disposing)
            {
                m_ImageResourceManager.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows-Designer Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Theme m_Theme = ThemeManager.Instance.GetTheme();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XRefAssignmentControl));
            m_IqLabel = new Siemens.Automation.UI.Controls.Label();
            m_MemoryLabel = new Siemens.Automation.UI.Controls.Label();
            m_TimerLabel = new Siemens.Automation.UI.Controls.Label();
            m_CounterLabel = new Siemens.Automation.UI.Controls.Label();
            m_Palette = new Siemens.Automation.UI.Controls.Palette();
            m_WarningIcon = new Siemens.Automation.UI.Controls.GraphicsContainer();
            m_LegendIcon = new GraphicsContainer();
            this.m_GridPanel = new Siemens.Automation.UI.Controls.Panel();
            m_LegendPanel = new Panel();
            this.SuspendLayout();
            //
            // Set correct current scale mode and dpi awareness
            //
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            //
            // m_IqLabel
            //
            m_IqLabel.MultiLanguageText = new MultiLanguageString(s_IQLabel, typeof(AssignmentView.AssignmentGridResource));
            this.m_IqLabel.Size = new Size(200, this.m_IqLabel.Size.Height);

            //
            // m_MemoryLabel
            //
            m_MemoryLabel.MultiLanguageText = new MultiLanguageString(s_MemoryLabel, typeof(AssignmentView.AssignmentGridResource));
            //
            // m_TimerLabel
            //
            m_TimerLabel.MultiLanguageText = new MultiLanguageString(s_TimerLabel, typeof(AssignmentView.AssignmentGridResource));
            //
            // m_CounterLabel
            //
            m_CounterLabel.MultiLanguageText = new MultiLanguageString(s_CounterLabel, typeof(AssignmentView.AssignmentGridResource));
            // 
            // m_Palette
            // 
            this.m_Palette.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.m_Palette.Caption = "";
            this.m_Palette.ChildContainer = null;
            this.m_Palette.Collapsible = false;
            this.m_Palette.ContainerHeight = 0;
            this.m_Palette.Dock = DockStyle.Top;
            this.m_Palette.ExtraControl = null;
            this.m_Palette.FloatControl = null;
            this.m_Palette.Theme = m_Theme;
            this.m_Palette.HeaderHeight = DpiAwarenessHelper.GetScaledValue(21);
            this.m_Palette.HeaderHotSpot = true;
            this.m_Palette.Location = new System.Drawing.Point(0, 0);
            this.m_Palette.Name = "m_Palette";
            this.m_Palette.Selectable = false;
            this.m_Palette.Size = new System.Drawing.Size(952, 21);
            this.m_Palette.StatusIcon = null;
            this.m_Palette.StatusText = "";
            this.m_Palette.TabIndex = 5;
            // 
            // m_WarningIcon
            // 
            resources.ApplyResources(m_WarningIcon, "m_WarningIcon");
            this.m_WarningIcon.AllowImageDragDrop = false;
            this.m_WarningIcon.ButtonMode = false;
            this.m_WarningIcon.CanDrawFocusLine = false;
            this.m_WarningIcon.CausesValidation = false;
            this.m_WarningIcon.Name = "m_WarningIcon";
            this.m_WarningIcon.TabStop = false;
            this.m_WarningIcon.UseMnemonic = false;
            this.m_WarningIcon.UseVisualStyleBackColor = true;
            // 
            // m_LegendIcon
            // 
            resources.ApplyResources(m_LegendIcon, "m_LegendIcon");
            this.m_LegendIcon.AllowImageDragDrop = false;
            this.m_LegendIcon.ButtonMode = true;
            this.m_LegendIcon.CanDrawFocusLine = false;
            this.m_LegendIcon.CausesValidation = false;
            this.m_LegendIcon.Name = "m_LegendIcon";
            this.m_LegendIcon.TabStop = false;
            this.m_LegendIcon.UseMnemonic = false;
            this.m_LegendIcon.UseVisualStyleBackColor = true;
            this.m_LegendIcon.MouseHover += new System.EventHandler(this.On_LegendIcon_MouseHover);
            this.m_LegendIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.On_LegendIcon_MouseClick);
            // 
            // m_GridPanel
            // 
            resources.ApplyResources(this.m_GridPanel, "m_GridPanel");
            this.m_GridPanel.Name = "m_GridPanel";
            // 
            // m_LegendPanel
            // 
            resources.ApplyResources(m_LegendPanel, "m_LegendPanel");
            this.m_LegendPanel.Name = "m_LegendPanel";
            this.m_LegendPanel.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.m_LegendPanel.BorderStyle = BorderStyle.FixedSingle;
            this.m_LegendPanel.Hide();
            this.m_LegendPanel.Visible = false;
            // 
            // XRefAssignmentControl
            // 

            if (View != null && View.ViewFrame != null)
            {
                View.ViewFrame.VisibleChanged += On_AssignmentControl_VisibleChanged;
            }
            if (View != null && View.ViewFrame != null)
            {
                View.ViewFrame.Activated += On_AssignmentControl_ActivatedChanged;
            }
            resources.ApplyResources(this, "$this");
            this.Controls.Add(m_LegendPanel);
            this.Controls.Add(m_LegendIcon);
            this.Controls.Add(m_WarningIcon);
            this.Controls.Add(m_Palette);
            this.Controls.Add(m_CounterLabel);
            this.Controls.Add(m_TimerLabel);
            this.Controls.Add(m_MemoryLabel);
            this.Controls.Add(m_IqLabel);
            this.Controls.Add(this.m_GridPanel);

            this.Name = "XRefAssignmentControl";
            this.ResumeLayout(false);
        }

        #endregion

        #region Language Changed

        /// <summary>
        /// With FilterManager set to null, repeating the stored combo update makes UpdateCommandUI
        /// build a new filter manager and property container, so the combo box picks up the new
        /// language. Before the first combo update ComboCommand is still null and UpdateCommandUI
        /// returns without doing anything.
        /// </summary>
        private void On_LanguageChanged(object sender, SettingChangedEventArgs e)
        {
            if (this.View != null)
            {
                this.FilterManager = null;
                UpdateCommandUI(this.ComboCommand, this.ComboUpdateUi);
            }
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Asks for a refresh of all four grids whenever the frame becomes visible; RefreshGrids
        /// still ignores this until the frame has been activated once.
        /// </summary>
        private void On_AssignmentControl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.View.ViewFrame.Visible == true)
            {
                this.RefreshGrids(true, true, true, true);
            }
        }

        /// <summary>
        /// Marks the view as changed and refreshes the grids when the view was started with the used-addresses filter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_AssignmentControl_ActivatedChanged(object sender, EventArgs e)
        {
            // Reads the start command arguments directly, so the frame information and its start
            // command must exist here. LoadViewOptionsSettings removes the Filter argument once it
            // has applied it, so this check matches only while that argument is present.
            if (this.View.ViewFrame.Visible == true)
            {
                this.m_ViewIsChanged = true;
                NameObjectCollection arguments = this.View.FrameInformations.StartCommand.Arguments;
                if (arguments.Contains("Filter") && ((string)arguments["Filter"]).Equals("UsedAddresses"))
                {
                    this.RefreshGrids(true, true, true, true);
                }
            }
        }

        #endregion

        #region Control Blocking/Releasing

        /// <summary>
        /// Subscribed to the legend panel after it takes the mouse capture. A click while the
        /// capture is held hides the panel and releases the capture, so the next click anywhere
        /// closes the legend.
        /// </summary>
        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            Control control = (Control)sender;

            if (control.Capture)
            {
                if (m_LegendPanel.Visible)
                {
                    m_LegendPanel.Hide();
                }
                if (m_LegendPanel.Capture)
                {
                    m_LegendPanel.Capture = false;
                }
            }
        }

        private void On_LegendIcon_MouseClick(object sender, MouseEventArgs e)
        {
            // The legend opens under the legend icon, 5 scaled pixels below its bottom edge, with
            // a fixed size of 282 by 147 scaled pixels.
            m_LegendPanel.SetBounds(
                m_LegendIcon.Location.X,                            //X-Koordinate
                m_LegendIcon.Location.Y + s_IconEdgeLength +
                DpiAwarenessHelper.GetScaledValue(5),               //Y-Koordinate
                DpiAwarenessHelper.GetScaledValue(282),             //width
                DpiAwarenessHelper.GetScaledValue(147));            //height

            m_LegendPanel.Visible = true;

            // Seven rows, one per legend entry, each an inner panel holding an icon and its label;
            // the switch picks the image and the resource text by row index.
            Control[] ctrlLegendArray = new Control[7];

            for (int i = 0; i < 7; i++)
            {
                Panel innerPanel = new Panel() { Name = "m_innerLegendPanel" };
                GraphicsContainer innerIcon = new GraphicsContainer()
                {
                    AllowImageDragDrop = false,
                    ButtonMode = false,
                    CanDrawFocusLine = false,
                    CausesValidation = false,
                    Name = "m_InnerLegendIcon" + i.ToString(),
                    TabStop = false,
                    UseMnemonic = false,
                    UseVisualStyleBackColor = true
                };
                ImageResource icon = null;
                Siemens.Automation.UI.Controls.Label innerLabel = new Siemens.Automation.UI.Controls.Label();

                switch (i)
                {
                    case 0:         //Bit
                        icon = m_ImageResourceManager.Get(typeof(AssignmentView.AssignmentGridResource),
                            "ICO_IECPL_ALBitSelectedUn");
                        innerLabel.MultiLanguageText =
                            new MultiLanguageString("Legend.Bit", typeof(AssignmentView.AssignmentGridResource));
                        break;
                    case 1:         //Byte
                        icon = m_ImageResourceManager.Get(typeof(AssignmentView.AssignmentGridResource),
                            "ICO_IECPL_ALByteSelectedUn");
                        innerLabel.MultiLanguageText =
                            new MultiLanguageString("Legend.Byte", typeof(AssignmentView.AssignmentGridResource));
                        break;
                    case 2:         //Pointer
                        icon = m_ImageResourceManager.Get(typeof(AssignmentView.AssignmentGridResource),
                            "ICO_IECPL_ALPointerSelectedUn");
                        innerLabel.MultiLanguageText =
                            new MultiLanguageString("Legend.Pointer", typeof(AssignmentView.AssignmentGridResource));
                        break;
                    case 3:         //Bit and Pointer
                        icon = m_ImageResourceManager.Get(typeof(AssignmentView.AssignmentGridResource),
                            "ICO_IECPL_ALBitPointerSelectedUn");
                        innerLabel.MultiLanguageText =
                            new MultiLanguageString("Legend.BitAndPointer", typeof(AssignmentView.AssignmentGridResource));
                        break;
                    case 4:         //No Hardware Assigned
                        icon = m_ImageResourceManager.Get(typeof(AssignmentView.AssignmentGridResource),
                            "ICO_IECPL_AlistNoHW");
                        innerLabel.MultiLanguageText =
                            new MultiLanguageString("Legend.NoHardware", typeof(AssignmentView.AssignmentGridResource));
                        break;
                    case 5:         //Bit in byte
                        icon = m_ImageResourceManager.Get(typeof(AssignmentView.AssignmentGridResource),
                            "ICO_IECPL_AlistBitinByte");
                        innerLabel.MultiLanguageText =
                            new MultiLanguageString("Legend.Overlapping", typeof(AssignmentView.AssignmentGridResource));
                        break;
                    case 6:         //Retentive Memory indicator
                        icon = m_ImageResourceManager.Get(typeof(AssignmentView.AssignmentGridResource),
                            "ICO_PE_RetainIndicator");
                        innerLabel.MultiLanguageText =
                            new MultiLanguageString("Legend.Retain", typeof(AssignmentView.AssignmentGridResource));
                        break;
                }

                // When the resource manager returns no image, the row shows only its label.
                if (icon != null)
                {
                    innerIcon.NormalImage =
                        icon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                    innerIcon.OverImage =
                        icon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                }

                // Rows are stacked 20 pixels apart starting at 5: row 0 at 5 and row 6 at 125,
                // which ends at 143 with the 18-pixel row height, inside the unscaled panel height
                // of 147. These inner offsets are not DPI-scaled.
                int x = (i * 20) + 5;

                innerIcon.SetBounds(0, 0, 16, 16);

                innerLabel.SetBounds(20, 0, 250, 16);

                innerPanel.Controls.Add(innerIcon);
                innerPanel.Controls.Add(innerLabel);

                innerPanel.SetBounds(5, x, 270, 18);

                ctrlLegendArray[i] = innerPanel;
            }

            m_LegendPanel.Controls.AddRange(ctrlLegendArray);

            m_LegendPanel.Show();
            // Taking the capture routes the next mouse press to the panel, where Control_MouseDown
            // hides it again.
            m_LegendPanel.Capture = true;
            m_LegendPanel.MouseDown += Control_MouseDown;

        }

        private void On_LegendIcon_MouseHover(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Attached to the last grid created in LoadDomainGrids, the memory grid with two grids or
        /// the counter grid with four, so size tracking starts once that grid has loaded. Each Load
        /// event adds another SizeChanged subscription.
        /// </summary>
        private void On_PeCounterGrid_Load(object sender, EventArgs e)
        {
            this.SizeChanged += SetGridSizes;
        }

        /// <summary>
        /// When the client area is taller than the scroll minimum, the grids stretch and the labels
        /// follow the horizontal scroll; otherwise grid heights are fixed at 175 and the grid panel
        /// at 240, leaving the rest to the scrollbars. Unscaled, a 400-pixel client with no scroll
        /// sets every height to 330 in the first branch.
        /// </summary>
        private void SetGridSizes(object sender, EventArgs e)
        {
            this.SuspendLayout();
            if (this.ClientSize.Height > this.AutoScrollMinSize.Height)
            {
                this.SetGridsHeight();

                this.m_IqLabel.Top = s_LabelY;
                // AutoScrollPosition.X is zero or negative, so after scrolling 50 pixels right the
                // IQ label moves to 11 + 19 - 50 = -20 unscaled and stays above its grid.
                this.m_IqLabel.Left = s_IqX + s_HeadLabelXSpacing + this.AutoScrollPosition.X;
                this.m_IqLabel.Show();

                this.m_MemoryLabel.Top = s_LabelY;
                this.m_MemoryLabel.Left = s_MarkerX + s_HeadLabelXSpacing + this.AutoScrollPosition.X;
                this.m_MemoryLabel.Show();

                // Timer and counter labels are placed and shown only when those grids are part of
                // the view.
                if (this.m_ShowTimerCounter)
                {
                    this.m_TimerLabel.Top = s_LabelY;
                    this.m_TimerLabel.Left = s_TimerX + s_HeadLabelXSpacing + this.AutoScrollPosition.X;
                    this.m_TimerLabel.Show();

                    this.m_CounterLabel.Top = s_LabelY;
                    this.m_CounterLabel.Left = s_CounterX + s_HeadLabelXSpacing + this.AutoScrollPosition.X;
                    this.m_CounterLabel.Show();
                }

                this.SetAllGridLocations();
            }
            else if ((this.IQDomainGrid != null) && (this.MemoryDomainGrid != null))
            {
                // Runs only once the IQ and memory grids exist; while they are null, a short
                // window leaves the layout unchanged.
                this.m_IqHeight = this.m_MarkerHeight = this.m_TimerHeight = this.m_CounterHeight = 175;

                this.SetAllGridLocations();
                this.m_GridPanel.Size = new System.Drawing.Size(this.m_GridPanel.Size.Width, 240);
            }
            this.ResumeLayout(true);
        }

        #endregion

        #region Load DomainGrids

        /// <summary>
        /// Builds every grid the view needs and fetches its data. Each grid is configured from its
        /// layout file, given the working context, its collection policy and the shared filter
        /// list, created with the icon manager's resources, positioned and added to the grid panel
        /// with its layout suspended.
        /// </summary>
        internal void LoadDomainGrids()
        {
            this.SuspendLayout();

            //--------------------------------------------------
            // Grid positions and proportions
            //--------------------------------------------------

            this.SetGridsHeight();

            this.InitializeGridLables();

            string basePath = Path.Combine(PlatformEnvironment.MetaDirectory, s_DomainGridDirectoryName);
            string iqGridXmlPath = Path.Combine(basePath, s_IQGridXmlFileName);
            string markerGridXmlPath = Path.Combine(basePath, s_MarkerGridXmlFileName);
            string timerGridXmlPath = Path.Combine(basePath, s_TimerGridXmlFileName);
            string counterGridXmlPath = Path.Combine(basePath, s_CounterGridXmlFileName);

            //--------------------------------------------------
            // Creating DomainGrids
            //--------------------------------------------------
            this.IQDomainGrid = new DomainGrid();
            this.IQDomainGrid.ConfigureGrid(iqGridXmlPath);
            this.IQDomainGrid.SetWorkingContext(this.m_WorkingContext);
            // Every grid receives the view's hash code as text as the second collection policy
            // argument, so all grids of one view share that key.
            this.IQDomainGrid.SetCollectionPolicy(s_IqServiceId, this.View.GetHashCode().ToString());
            this.IQDomainGrid.SetFilterCondition(s_IqServiceId, GridFilter);
            this.IQDomainGrid.SetViewFrame(this.View.ViewFrame);
            this.IQDomainGrid.SetContextObject(this.View.FrameInformations);
            // The first use of IconManager loads it here, which needs WorkingContext, taken from
            // the view in the constructor.
            this.IQDomainGrid.CreateGrid(this.IconManager.AssignmentResourceManager);
            this.IQDomainGrid.SetLocation(s_GridY, s_IqX, s_IqWidth, m_IqHeight);

            // The base control is added to the panel only when it is a Grid; a name suffix tells
            // the four grids apart.
            Grid grid = (this.IQDomainGrid.GetBaseControl() as Grid);
            if (grid != null)
            {
                grid.Name += "-IQ";
                grid.SuspendLayout();
                this.m_GridPanel.Controls.Add(grid);
            }

            this.MemoryDomainGrid = new DomainGrid();
            this.MemoryDomainGrid.ConfigureGrid(markerGridXmlPath);
            this.MemoryDomainGrid.SetWorkingContext(this.m_WorkingContext);
            this.MemoryDomainGrid.SetCollectionPolicy(s_MarkerServiceId, this.View.GetHashCode().ToString());
            this.MemoryDomainGrid.SetFilterCondition(s_MarkerServiceId, GridFilter);
            this.MemoryDomainGrid.SetContextObject(this.View.FrameInformations);
            this.MemoryDomainGrid.SetViewFrame(this.View.ViewFrame);
            this.MemoryDomainGrid.CreateGrid(this.IconManager.AssignmentResourceManager);
            this.MemoryDomainGrid.SetLocation(s_GridY, s_MarkerX, s_MarkerWidth, m_MarkerHeight);

            Grid markerGrid = (this.MemoryDomainGrid.GetBaseControl() as Grid);
            if (markerGrid != null)
            {
                markerGrid.Name += "-Memory";
                markerGrid.SuspendLayout();

                // Without timer and counter grids the memory grid is the last one created, so it
                // carries the Load hook that starts size tracking.
                if (!m_ShowTimerCounter)
                {
                    markerGrid.Load += On_PeCounterGrid_Load;
                }

                this.m_GridPanel.Controls.Add(markerGrid);
            }

            // Load Timer and Counter grids
            if (this.m_ShowTimerCounter)
            {
                this.m_TimerLabel.Show();
                this.m_TimerLabel.Visible = true;
                this.m_CounterLabel.Show();
                this.m_CounterLabel.Visible = true;

                this.TimerDomainGrid = new DomainGrid();
                this.TimerDomainGrid.ConfigureGrid(timerGridXmlPath);
                this.TimerDomainGrid.SetWorkingContext(this.m_WorkingContext);
                this.TimerDomainGrid.SetContextObject(this.View.FrameInformations);
                this.TimerDomainGrid.SetFilterCondition(s_TimerServiceId, GridFilter);
                this.TimerDomainGrid.SetCollectionPolicy(s_TimerServiceId, this.View.GetHashCode().ToString());
                this.TimerDomainGrid.SetViewFrame(this.View.ViewFrame);
                this.TimerDomainGrid.CreateGrid(this.IconManager.AssignmentResourceManager);
                this.TimerDomainGrid.SetLocation(s_GridY, s_TimerX, s_TimerWidth, m_TimerHeight);

                Grid timerGrid = (this.TimerDomainGrid.GetBaseControl() as Grid);
                if (timerGrid != null)
                {
                    timerGrid.Name += "-Timer";
                    timerGrid.SuspendLayout();
                    this.m_GridPanel.Controls.Add(timerGrid);
                }

                this.CounterDomainGrid = new DomainGrid();
                this.CounterDomainGrid.ConfigureGrid(counterGridXmlPath);
                this.CounterDomainGrid.SetWorkingContext(this.m_WorkingContext);
                this.CounterDomainGrid.SetContextObject(this.View.FrameInformations);
                this.CounterDomainGrid.SetFilterCondition(s_CounterServiceId, GridFilter);
                this.CounterDomainGrid.SetCollectionPolicy(s_CounterServiceId, this.View.GetHashCode().ToString());
                this.CounterDomainGrid.SetViewFrame(this.View.ViewFrame);
                this.CounterDomainGrid.CreateGrid(this.IconManager.AssignmentResourceManager);
                this.CounterDomainGrid.SetLocation(s_GridY, s_CounterX, s_CounterWidth, m_CounterHeight);

                Grid counterGrid = (this.CounterDomainGrid.GetBaseControl() as Grid);
                if (counterGrid != null)
                {
                    counterGrid.Name += "-Counter";
                    counterGrid.SuspendLayout();
                    counterGrid.Load += On_PeCounterGrid_Load;
                    this.m_GridPanel.Controls.Add(counterGrid);
                }

                // Timer and counter data is fetched first; the IQ and memory grids fetch theirs
                // further down, after the legend icon is set up.
                this.TimerDomainGrid.DoOperation();
                this.CounterDomainGrid.DoOperation();

                if (counterGrid != null)
                {
                    counterGrid.ResumeLayout();
                }

                if (timerGrid != null)
                {
                    timerGrid.ResumeLayout();
                }
            }

            // Icons
            ImageResource icon = m_ImageResourceManager.Get(typeof(AssignmentView.AssignmentGridResource),
                "ICO_PE_Legend");

            if (icon != null)
            {
                m_LegendIcon.NormalImage = icon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                m_LegendIcon.OverImage = icon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));

                MultiLanguageString tooltipText =
                    new MultiLanguageString("ToolTip.ShowLegend", typeof(AssignmentView.AssignmentGridResource));

                ToolTipInfo toolTipInfoLegend = new ToolTipInfo(tooltipText, null, 150);

                toolTipInfoLegend.ToolTipDrawPosition = ToolTipCursorRelativePosition.BelowRectangle;
                toolTipInfoLegend.AccessibleName = "m_ToolTipLegend";


                // The tooltip is registered with a provider created here and is drawn below the
                // icon.
                TipInfoProvider TIP = new TipInfoProvider();

                TIP.Register(toolTipInfoLegend);
                toolTipInfoLegend.SetToolTip(this.m_LegendIcon);
            }

            // Unscaled, the icon spans 10 + 470 - 16 = 464 to 480, right-aligned just inside the
            // IQ grid, whose right edge is at 481.
            int iconX = s_GridSpacing + s_IqWidth - s_IconEdgeLength;

            this.m_LegendIcon.SetBounds(iconX,
                                        DpiAwarenessHelper.GetScaledValue(25),
                                        s_IconEdgeLength, s_IconEdgeLength);
            this.m_LegendIcon.Show();

            this.IQDomainGrid.DoOperation();
            this.MemoryDomainGrid.DoOperation();

            if (grid != null)
            {
                grid.ResumeLayout();
            }

            if (markerGrid != null)
            {
                markerGrid.ResumeLayout();
            }

            this.ResumeLayout(true);
        }

        /// <summary>
        /// Only the three known option ids are stored, each under its own key below the view
        /// options path; any other id is ignored.
        /// </summary>
        private void SaveViewSetting(string viewOption, bool settingValue)
        {
            switch (viewOption)
            {
                case "IECPL.RetainToggleButton":
                    {
                        this.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(s_ViewOptionsSettingsPath + "RetainToggleButton", settingValue);
                        break;
                    }
                case "IECPL.UsedAddresses":
                    {
                        this.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(s_ViewOptionsSettingsPath + "UsedAddresses", settingValue);
                        break;
                    }
                case "IECPL.UnusedAddresses":
                    {
                        this.View.FrameInformations.PieuiBasics.SettingsService.SetValue<bool>(s_ViewOptionsSettingsPath + "UnusedAddresses", settingValue);
                        break;
                    }
            }

        }

        /// <summary>
        /// Resets both capability flags and sets them from the target PLC: classic PLCs show timers
        /// and counters and never support retain; others support retain when the linked environment
        /// object is writable and show timers and counters only for block-local scope. Without a
        /// target program nothing changes, and both flags keep their earlier values.
        /// </summary>
        private void CreateFrameTitleCaption()
        {
            ICoreObject program = this.View?.FrameInformations?.TargetProgram;

            if (program != null)
            {
                //Give the caption the name of the program, they're coming from
                ITargetInfoContainer plcInfo = program.GetTargetInfo();

                m_SupportsRetain = false;
                m_ShowTimerCounter = false;

                if (plcInfo.IsClassicPLC)
                {
                    m_ShowTimerCounter = true;
                }
                else
                {
                    var envObj = program.GetLinkedObject(CoreObject.Environment);
                    if (envObj != null)
                    {
                        m_SupportsRetain = !envObj.IsReadOnly;
                    }
                    if (plcInfo.PlcScope == PlcScope.BlockLocal)
                    {
                        m_ShowTimerCounter = true;
                    }
                }
                // The PLC name is passed as a format argument to the header resource text.
                MultiLanguageString AssignmentListText = new MultiLanguageString(s_AssignmentListHeader, typeof(AssignmentView.AssignmentGridResource), plcInfo.Name);
                m_Palette.MultiLanguageCaption = AssignmentListText;
            }
        }

        /// <summary>
        /// Only the ViewOptions key does anything, and only when a settings service exists. A
        /// Filter start argument of UsedAddresses turns the used-addresses option on, stores it and
        /// removes the argument, so later reloads read the stored value instead.
        /// </summary>
        private void LoadViewOptionsSettings(string viewOption)
        {
            if (viewOption == "ViewOptions")
            {
                if (this.View.FrameInformations?.PieuiBasics?.SettingsService != null)
                {
                    this.ViewFilterOptions.RetainToggleState = this.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "RetainToggleButton");
                    NameObjectCollection startArgs = this.View.FrameInformations.StartCommand?.Arguments;    // Handle args for shortcut (from editor)
                    if (startArgs != null && startArgs.Contains("Filter") && ((string)startArgs["Filter"]).Equals("UsedAddresses"))
                    {
                        this.ViewFilterOptions.UsedAddresses = true;
                        this.SaveViewSetting("IECPL.UsedAddresses", true);

                        startArgs.Remove("Filter");
                    }
                    else
                    {
                        this.ViewFilterOptions.UsedAddresses = this.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "UsedAddresses");
                    }
                    this.ViewFilterOptions.FreeHardwareAddresses = this.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "UnusedAddresses");
                }
            }
        }

        /// <summary>
        /// Returns the opposite of the stored value, so a command that calls it flips the option: a
        /// stored false gives true and a stored true gives false. Unknown ids also return false.
        /// </summary>
        private bool GetViewOptionsSetting(string viewOption)
        {
            switch (viewOption)
            {
                case "IECPL.RetainToggleButton":
                    {
                        if (this.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "RetainToggleButton") == false)
                        {
                            return true;
                        }
                        break;
                    }
                case "IECPL.UsedAddresses":
                    {
                        if (this.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "UsedAddresses") == false)
                        {
                            return true;
                        }
                        break;
                    }
                case "IECPL.UnusedAddresses":
                    {
                        if (this.View.FrameInformations.PieuiBasics.SettingsService.GetValue<bool>(s_ViewOptionsSettingsPath + "UnusedAddresses") == false)
                        {
                            return true;
                        }
                        break;
                    }
            }
            return false;
        }

        #endregion

        #region Refresh the grids
        /// <summary>
        /// Refreshes the requested grids with the current filter settings once the view has been activated.
        /// </summary>
        internal void RefreshGrids(bool iq, bool m, bool t, bool c)
        {
            // Does nothing until the view has been activated once, or while the filter object is
            // missing. The filter list is rebuilt in place after the view options are reloaded;
            // every grid present gets the new filter condition, but data is fetched again only for
            // grids whose flag is true.
            if ((this.AssignmentFilterObject != null) && (this.m_ViewIsChanged == true))
            {
                this.SuspendLayout();
                this.WarningIcon.Hide();

                //----------------------------
                // FilterOptions
                //----------------------------
                this.GridFilter.Clear();
                this.GridFilter.Add(this.AssignmentFilterObject);
                this.LoadViewOptionsSettings("ViewOptions");
                this.GridFilter.Add(this.ViewFilterOptions);

                if (this.IQDomainGrid != null)
                {
                    this.IQDomainGrid.SetFilterCondition(s_IqServiceId, this.GridFilter);
	                if(iq == true)
	                {
                        this.IQDomainGrid.RefreshData(s_IqServiceId);
	                }
                }

                if (this.MemoryDomainGrid != null)
                {
                    this.MemoryDomainGrid.SetFilterCondition(s_MarkerServiceId, this.GridFilter);
	                if(m == true)
	                {
                        this.MemoryDomainGrid.RefreshData(s_MarkerServiceId);
	                }
                }

                if (this.TimerDomainGrid != null)
                {
                    this.TimerDomainGrid.SetFilterCondition(s_TimerServiceId, this.GridFilter);
                    if (t == true)
                    {
                        this.TimerDomainGrid.RefreshData(s_TimerServiceId);
                    }
                }

                if (this.CounterDomainGrid != null)
                {
                    this.CounterDomainGrid.SetFilterCondition(s_CounterServiceId, this.GridFilter);
                    if (c == true)
                    {
                        this.CounterDomainGrid.RefreshData(s_CounterServiceId);
                    }
                }

                // The local selection is reset with null after the grids have changed.
                this.View.LocalSelectionProvider.SetSelectedComponents(null);
                this.ResumeLayout(true);
            }
        }
        #endregion

        #region FilterDialog

        /// <summary>
        /// Captures the combo box's current value as the filter name before the dialog opens, which
        /// needs the combo box that the first combo update in UpdateCommandUI creates. The dialog
        /// is modal and is closed and disposed when it returns.
        /// </summary>
        private void OpenFilterDialog()
        {
            this.CurrentFilterName = this.ToolBarComboBox.AssignmentComboBox.PropertyValue.ToString();

            FilterDialog dialog = new FilterDialog(this);
            dialog.ShowDialog(this);
            dialog.Close();
            dialog.Dispose();
        }

        #endregion

        #region Grid Context Menu Commands

        /// <summary>
        /// Turns a context-menu id into a platform command for the primary selection; ids other
        /// than the four listed give no command. The command runs only when the selection is a core
        /// object, and then receives a copy of the view's start arguments plus a navigator id and
        /// the selection's root objects when those are absent.
        /// </summary>
        private void ExecuteCommandFromGridContext(string commandId)
        {
            ICoreObject localSelectedObject = null;
            if (this.View.LocalSelectionProvider.PrimarySelection != null)
            {
                localSelectedObject = this.View.LocalSelectionProvider.PrimarySelection as ICoreObject;
            }

            NameObjectCollection args = new NameObjectCollection();


            if (View.FrameInformations != null && View.FrameInformations.StartCommand != null)
            {
                // The command processor is loaded from the start command's working context.
                ICommandProcessor commandProcessor = (ICommandProcessor)View.FrameInformations.StartCommand.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true);
                ICommand command = null;

                switch (commandId)
                {
                    case "OpenEditor":
                        command = commandProcessor.CreateCommand("Application.EditObject");
                        break;
                    case "CrossReferences":
                        command = commandProcessor.CreateCommand("XRefService.OpenMainView");
                        break;
                    case "ShowUsage":
                        command = commandProcessor.CreateCommand("XRefService.ShowInfoView");
                        break;
                    case "Properties":
                        command = commandProcessor.CreateCommand("Application.ShowProperties");
                        break;
                }

                if (command != null)
                {
                    command.CommandObjects = new ArrayList() { localSelectedObject };
                    command.WorkingContext = View.FrameInformations.StartCommand.WorkingContext;

                    if (localSelectedObject != null)
                    {
                        // Arguments are copied into a new collection, so the defaults added below
                        // do not change the start command's own arguments.
                        for (int i = 0; i < View.FrameInformations.StartCommand.Arguments.Count; i++)
                        {
                            DictionaryEntry entry = View.FrameInformations.StartCommand.Arguments[i];
                            args.Add(entry.Key as string, entry.Value);
                        }
                        command.Arguments = args;

                        if (command.Arguments["GenericBrowser.ID"] == null)
                        {
                            command.Arguments.Add("GenericBrowser.ID", "ProjectNavigator");
                        }
                        if (command.Arguments["GenericBrowser.RootObjects"] == null)
                        {
                            command.Arguments.Add("GenericBrowser.RootObjects", localSelectedObject.Context.RootObjects);
                        }
                        commandProcessor.Execute(command);
                    }
                }
            }
        }

        #endregion

        #region IQ Refactoring Helper Methods

        /// <summary>
        /// Unscaled, a 400-pixel client height gives 400 - 70 + 0 = 330; scrolled down 20 pixels it
        /// gives 310, because AutoScrollPosition.Y is then -20. Negative results are clamped to
        /// zero.
        /// </summary>
        private void SetGridsHeight()
        {
            int newHeight = this.ClientSize.Height - s_TopAndBottomSpace + this.AutoScrollPosition.Y;

            if (newHeight < 0)
            {
                newHeight = 0;
            }

            this.m_IqHeight = newHeight;
            this.m_MarkerHeight = newHeight;
            this.m_TimerHeight = newHeight;
            this.m_CounterHeight = newHeight;
        }

        /// <summary>
        /// Timer and counter labels are positioned but hidden; LoadDomainGrids shows them when
        /// those grids are created.
        /// </summary>
        private void InitializeGridLables()
        {
            this.m_IqLabel.Top = s_LabelY;
            this.m_IqLabel.Left = s_IqX + s_HeadLabelXSpacing;
            this.m_IqLabel.Show();
            this.m_MemoryLabel.Top = s_LabelY;
            this.m_MemoryLabel.Left = s_MarkerX + s_HeadLabelXSpacing;
            this.m_MemoryLabel.Show();
            this.m_TimerLabel.Top = s_LabelY;
            this.m_TimerLabel.Left = s_TimerX + s_HeadLabelXSpacing;
            this.m_TimerLabel.Hide();
            this.m_TimerLabel.Visible = false;
            this.m_CounterLabel.Top = s_LabelY;
            this.m_CounterLabel.Left = s_CounterX + s_HeadLabelXSpacing;
            this.m_CounterLabel.Hide();
            this.m_CounterLabel.Visible = false;
        }

        /// <summary>
        /// The minimum scroll size fits the grids present: unscaled 1252 by 245 with four grids and
        /// 966 by 245 with two.
        /// </summary>
        private void SetAutoSrollMinSize()
        {
            if (this.m_ShowTimerCounter)
            {
                this.AutoScrollMinSize = new System.Drawing.Size(this.s_ScrollbarMinSizeTcWidth, this.s_ScrollbarMinSizeHeight);
            }
            else
            {
                this.AutoScrollMinSize = new System.Drawing.Size(this.s_ScrollbarMinSizeIqmWidth, this.s_ScrollbarMinSizeHeight);
            }
        }

        /// <summary>
        /// Each pair is positioned together and skipped while either grid of the pair is null.
        /// </summary>
        private void SetAllGridLocations()
        {
            if ((this.IQDomainGrid != null) && (this.MemoryDomainGrid != null))
            {
                this.IQDomainGrid.SetLocation(s_GridY, s_IqX, s_IqWidth, m_IqHeight);
                this.MemoryDomainGrid.SetLocation(s_GridY, s_MarkerX, s_MarkerWidth, m_MarkerHeight);
            }

            if ((this.TimerDomainGrid != null) && (this.CounterDomainGrid != null))
            {
                this.TimerDomainGrid.SetLocation(s_GridY, s_TimerX, s_TimerWidth, m_TimerHeight);
                this.CounterDomainGrid.SetLocation(s_GridY, s_CounterX, s_CounterWidth, m_CounterHeight);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Layout metrics in pixels, fixed once in the constructor; positions are relative to the
        /// control's scrolled content.
        /// </summary>
        private readonly int s_LabelY;
        private readonly int s_GridY;
        private readonly int s_HeadLabelXSpacing;
        private readonly int s_GridSpacing;
        private readonly int s_TopSpace;
        private readonly int s_BottomSpace;
        private readonly int s_TopAndBottomSpace;                     
        private readonly int s_IconEdgeLength;

        private readonly int s_MinGridHeight;
        private readonly int s_HeadlineHeight;
        private readonly int s_IqX;                                                         
        private readonly int s_MarkerX;                                                     
        private readonly int s_TimerX;                                                      
        private readonly int s_CounterX;

        private readonly int s_IqWidth;
        private readonly int s_MarkerWidth;                                    
        private readonly int s_TimerWidth;                                                  
        private readonly int s_CounterWidth;

        private readonly int s_ScrollbarMinSizeIqmWidth;
        private readonly int s_ScrollbarMinSizeTcWidth;
        private readonly int s_ScrollbarMinSizeHeight;

        private IIconManager m_IconManager;

        /// <summary>
        /// Loaded from the working context on first use and cached; the lookup repeats only while
        /// it has returned null.
        /// </summary>
        private IIconManager IconManager
        {
            get
            {
                if (m_IconManager == null)
                {
                    m_IconManager =
                        WorkingContext.DlcManager.LoadByDlcId(new DlcId<IIconManager>("Siemens.Welrator.PlcLanguages.PLCrossRef.IconManager"), ThrowOnError.No);
                }
                return m_IconManager;
            }
        }

        #endregion

        #region ICommandTarget Members

        public string CreateMacro(ICommand command)
        {
            return String.Empty;
        }

        /// <summary>
        /// Returns an empty result for a null command and for ids it does not handle; handled
        /// option commands return Done.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            CommandResult commandResult = new CommandResult();
            if (command == null)
            {
                return commandResult;
            }

            switch (command.CommandID)
            {
                // Besides refreshing, re-evaluates the caption and capability flags; grids already
                // created are neither added nor removed by this.
                case "IECPL.UpdateAssignmentList":
                    RefreshGrids(true, true, true, true);
                    this.CreateFrameTitleCaption();
                    commandResult.ReturnCode = CommandReturnCodes.Done;
                    return commandResult;
                case "IECPL.FilterButtonAssignmentList":
                    OpenFilterDialog();
                    return commandResult;
                case "IECPL.ViewOptionsButtonAssignmentList":
                    return commandResult;
                // Flips the used-addresses option from its stored value, pushes the rebuilt filter
                // to each grid and refreshes it, then stores the new value.
                case "IECPL.UsedAddresses":
                    GridFilter.Clear();
                    GridFilter.Add(this.AssignmentFilterObject);
                    this.ViewFilterOptions.UsedAddresses = GetViewOptionsSetting(command.CommandID);
                    GridFilter.Add(this.ViewFilterOptions);

                    IQDomainGrid.SetFilterCondition(s_IqServiceId, GridFilter);
                    IQDomainGrid.RefreshData(s_IqServiceId);
                    MemoryDomainGrid.SetFilterCondition(s_MarkerServiceId, GridFilter);
                    MemoryDomainGrid.RefreshData(s_MarkerServiceId);
                    if (TimerDomainGrid != null)
                    {
                        TimerDomainGrid.SetFilterCondition(s_TimerServiceId, GridFilter);
                        TimerDomainGrid.RefreshData(s_TimerServiceId);
                    }
                    if (CounterDomainGrid != null)
                    {
                        CounterDomainGrid.SetFilterCondition(s_CounterServiceId, GridFilter);
                        CounterDomainGrid.RefreshData(s_CounterServiceId);
                    }


                    SaveViewSetting(command.CommandID, this.ViewFilterOptions.UsedAddresses);
                    commandResult.ReturnCode = CommandReturnCodes.Done;
                    return commandResult;
                case "IECPL.UnusedAddresses":
                    GridFilter.Clear();
                    GridFilter.Add(this.AssignmentFilterObject);
                    this.ViewFilterOptions.FreeHardwareAddresses = GetViewOptionsSetting(command.CommandID);
                    GridFilter.Add(this.ViewFilterOptions);

                    IQDomainGrid.SetFilterCondition(s_IqServiceId, GridFilter);
                    IQDomainGrid.RefreshData(s_IqServiceId);
                    MemoryDomainGrid.SetFilterCondition(s_MarkerServiceId, GridFilter);
                    MemoryDomainGrid.RefreshData(s_MarkerServiceId);
                    if (TimerDomainGrid != null)
                    {
                        TimerDomainGrid.SetFilterCondition(s_TimerServiceId, GridFilter);
                        TimerDomainGrid.RefreshData(s_TimerServiceId);
                    }
                    if (CounterDomainGrid != null)
                    {
                        CounterDomainGrid.SetFilterCondition(s_CounterServiceId, GridFilter);
                        CounterDomainGrid.RefreshData(s_CounterServiceId);
                    }


                    SaveViewSetting(command.CommandID, this.ViewFilterOptions.FreeHardwareAddresses);
                    commandResult.ReturnCode = CommandReturnCodes.Done;
                    return commandResult;
                // Context-menu commands run only when the command carries arguments.
                case "IECPL.OpenEditor":
                    if (command.Arguments != null)
                    {
                        ExecuteCommandFromGridContext("OpenEditor");
                    }
                    return commandResult;
                case "IECPL.ShowUsage":
                    if (command.Arguments != null)
                    {
                        ExecuteCommandFromGridContext("ShowUsage");
                    }
                    return commandResult;
                case "IECPL.GoToLocation":
                    return commandResult;
                case "IECPL.GoTo":
                    return commandResult;
                case "IECPL.Properties":
                    if (command.Arguments != null)
                    {
                        ExecuteCommandFromGridContext("Properties");
                    }
                    return commandResult;
                // The retain filter leaves the IQ grid alone; only the memory, timer and counter
                // grids are filtered again and refreshed.
                case "IECPL.RetainToggleButton":
                    GridFilter.Clear();
                    GridFilter.Add(this.AssignmentFilterObject);
                    this.ViewFilterOptions.RetainToggleState = GetViewOptionsSetting(command.CommandID);
                    GridFilter.Add(this.ViewFilterOptions);
                    MemoryDomainGrid.SetFilterCondition(s_MarkerServiceId, GridFilter);
                    MemoryDomainGrid.RefreshData(s_MarkerServiceId);
                    if (TimerDomainGrid != null)
                    {
                        TimerDomainGrid.SetFilterCondition(s_TimerServiceId, GridFilter);
                        TimerDomainGrid.RefreshData(s_TimerServiceId);
                    }
                    if (CounterDomainGrid != null)
                    {
                        CounterDomainGrid.SetFilterCondition(s_CounterServiceId, GridFilter);
                        CounterDomainGrid.RefreshData(s_CounterServiceId);
                    }

                    SaveViewSetting(command.CommandID, this.ViewFilterOptions.RetainToggleState);
                    commandResult.ReturnCode = CommandReturnCodes.Done;
                    return commandResult;
                // Opens the retain dialog for the target program through the command processor.
                // Data is fetched again only when the dialog finished with Done and the retain
                // filter is on.
                case "IECPL.RetainDialogButton":
                    ICommandProcessor commandProcessor =
                        command.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
                    var arrayList = new ArrayList(1) { View.FrameInformations.TargetProgram };
                    if (commandProcessor != null)
                    {
                        ICommand retainCommand = commandProcessor.CreateCommand("IECPL.RetainDialog", arrayList, command.Arguments, null);
                        retainCommand.ContextObject = command.ContextObject;
                        retainCommand.WorkingContext = command.WorkingContext;
                        commandProcessor.Execute(retainCommand);
                        // Refresh the grid if the retain value has changed.
                        if (retainCommand.CommandResult.ReturnCode == CommandReturnCodes.Done && this.ViewFilterOptions.RetainToggleState)
                        {
                            MemoryDomainGrid.RefreshData(s_MarkerServiceId);
                            if (TimerDomainGrid != null)
                            {
                                TimerDomainGrid.RefreshData(s_TimerServiceId);
                            }
                            if (CounterDomainGrid != null)
                            {
                                CounterDomainGrid.RefreshData(s_CounterServiceId);
                            }
                        }
                    }
                    return commandResult;
                // This check always answers yes; IsResponsible limits it to times when focus is
                // inside this control.
                case "Common.CheckSelectionDocumentableRequest":
                    {
                        return new CommandResult(CommandReturnCodes.Done, true);
                    }
                case "Common.DocumentSelectionRequest":
                    {
                        DocumentationObjectParameter result = new DocumentationObjectParameter();
                        result.DocumentationServiceProvider = (IServiceProvider)this.View;
                        // The print helper is built once with the grids present at that moment,
                        // two or four depending on m_ShowTimerCounter, and is reused for later
                        // requests.
                        if (m_PrintSupporterStructured == null)
                        {
                            IDomainGrid[] domainControls;
                            if (m_ShowTimerCounter == false)
                            {
                                domainControls = new IDomainGrid[] { IQDomainGrid, MemoryDomainGrid };
                            }
                            else
                            {
                                domainControls = new IDomainGrid[] { IQDomainGrid, MemoryDomainGrid, TimerDomainGrid, CounterDomainGrid };
                            }
                            m_PrintSupporterStructured = new PrintSupporterStructured(WorkingContext, View.FrameInformations, domainControls);
                        }
                        result.DocumentationObject = View.FrameInformations;
                        result.DocumentationObjectName = "assignmentlist printing test";
                        result.SupportedDocumentationOptions = DocumentationOption.SupportTextOutput;
                        return new CommandResult(CommandReturnCodes.Done, result);
                    }
            }

            return commandResult;
        }

        /// <summary>
        /// Gives fixed English texts for three commands; every other id, and a null command, gets
        /// empty strings.
        /// </summary>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString(String.Empty);
            detailedDescription = new MultiLanguageString(String.Empty);
            tooltipText = new MultiLanguageString(String.Empty);

            if (command != null)
            {
                switch (command.CommandID)
                {
                    case "IECPL.UpdateAssignmentList":
                        simpleDescription = "Update the data from the assignmentlist.";
                        detailedDescription = "Update the data from the assignmentlist.";
                        tooltipText = "AssignmentListUpdate";
                        break;
                    case "IECPL.FilterButtonAssignmentList":
                        simpleDescription = "User can made filter settings.";
                        detailedDescription = "User can made filter settings.";
                        tooltipText = "Filter";
                        break;
                    case "IECPL.RetainDialogButton":
                        simpleDescription = "RetainDialog";
                        detailedDescription = "RetainDialog";
                        tooltipText = "RetainDialog";
                        break;
                    default:
                        break;
                }
            }
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.None;
        }

        /// <summary>
        /// Retain commands are claimed only when the PLC supports retain, and documentation
        /// requests only while focus is inside this control; delete, cut and copy are claimed and
        /// then disabled by UpdateCommandUI.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            if (command != null)
            {
                switch (command.CommandID)
                {
                    case "Application.Delete":
                    case "IECPL.GoToLocation":
                    case "Common.Delete":
                    case "Common.Cut":
                    case "IECPL.GoTo":
                    case "Common.Copy":
                    case "IECPL.UpdateAssignmentList":
                    case "IECPL.FilterButtonAssignmentList":
                    case "IECPL.ViewOptionsButtonAssignmentList":
                    case "IECPL.UsedAddresses":
                    case "IECPL.UnusedAddresses":
                    case "IECPL.ComboBoxAssignmentList":
                    case "IECPL.OpenEditor":
                    case "IECPL.Properties":
                    case "IECPL.ShowUsage":
                        return true;
                    case "IECPL.RetainToggleButton":
                        return m_SupportsRetain;
                    case "IECPL.RetainDialogButton":
                        return m_SupportsRetain;

                    case "Common.CheckSelectionDocumentableRequest":
                    case "Common.DocumentSelectionRequest":
                        if (ContainsFocus)
                        {
                            return true;
                        }
                        return false;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true for each command whose UI state it sets; it returns false for unknown ids,
        /// for retain commands without retain support and for documentation requests without focus.
        /// </summary>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command != null)
            {
                switch (command.CommandID)
                {
                    case "Common.DocumentSelectionRequest":
                    case "Common.CheckSelectionDocumentableRequest":
                        if (ContainsFocus)
                        {
                            updateUi.Enabled = true;
                            updateUi.Visible = true;
                            return true;
                        }
                        return false;

                    case "IECPL.UpdateAssignmentList":
                    case "IECPL.FilterButtonAssignmentList":
                        updateUi.Enabled = true;
                        updateUi.Visible = true;
                        return true;
                    case "IECPL.ViewOptionsButtonAssignmentList":
                        return true;
                    case "IECPL.UsedAddresses":
                        updateUi.Checked = this.ViewFilterOptions.UsedAddresses;
                        updateUi.Enabled = true;
                        updateUi.Visible = true;
                        return true;
                    case "IECPL.UnusedAddresses":
                        updateUi.Checked = this.ViewFilterOptions.FreeHardwareAddresses;
                        updateUi.Enabled = true;
                        updateUi.Visible = true;
                        return true;
                    case "IECPL.ComboBoxAssignmentList":

                        // On the first call with a data-capable updater and an attached working
                        // context, builds the filter manager and the combo box property container,
                        // hands them to the updater and keeps the command and updater for later
                        // language changes. Later calls take the else branch while FilterManager
                        // is set.
                        ICommandUIUpdateData cmdUiData = updateUi as ICommandUIUpdateData;
                        if (cmdUiData != null && this.FilterManager == null 
                            && !this.WorkingContext.IsDetached)
                        {
                            this.FilterManager = new FilterManager(this.WorkingContext, this.View.FrameInformations.PieuiBasics.SettingsService);
                            this.PropertyContainer = new PropertyContainerComboBox(this);
                            cmdUiData.PropertyContainer = this.ToolBarComboBox;
                            cmdUiData.PropertyName = "AssignmentComboBox";

                            ComboUpdateUi = updateUi;
                            ComboCommand = command;
                            this.PropertyContainer.ObjectChanged += PropertyContainer_ObjectChanged;
                        }
                        else
                        {
                            this.PropertyContainer.ObjectChanged -= PropertyContainer_ObjectChanged;
                        }
                        return true;
                    case "IECPL.OpenEditor":
                        // Enabled only when the primary selection is a core object that is neither
                        // a TRef nor of the constant data type; with no selection it is disabled.
                        if (this.View.LocalSelectionProvider.SelectionCount > 0 && this.View.LocalSelectionProvider.PrimarySelection != null)
                        {
                            ICoreObject component = this.View.LocalSelectionProvider.PrimarySelection as ICoreObject;
                            if (component == null || component.IsTRef || component.IsTypeOf(ConstantData.FullName))     //disable PEEditor for other components than Elements (Token)
                            {
                                updateUi.Enabled = false;
                                return true;
                            }
                            else
                            {
                                updateUi.Enabled = true;
                                return true;
                            }
                        }
                        else
                        {
                            updateUi.Enabled = false;
                            return true;
                        }
                    case "IECPL.GoToLocation":
                    case "IECPL.GoTo":
                        updateUi.Enabled = true;
                        return true;
                    case "IECPL.ShowUsage":
                        // Show usage needs only a non-empty selection, not a particular kind of
                        // object.
                        if (this.View.LocalSelectionProvider.SelectionCount > 0)
                        {
                            updateUi.Enabled = true;
                            return true;
                        }
                        else
                        {
                            updateUi.Enabled = false;
                            return true;
                        }
                    case "IECPL.Properties":
                        if ((this.View.LocalSelectionProvider.SelectionCount > 0) && (this.View.LocalSelectionProvider.PrimarySelection != null))
                        {
                            ICoreObject component = this.View.LocalSelectionProvider.PrimarySelection as ICoreObject;
                            if (component == null || component.IsTRef || component.IsTypeOf(ConstantData.FullName))     //disable PEEditor for other components than Elements (Token)
                            {
                                updateUi.Enabled = false;
                                return true;
                            }
                            else
                            {
                                updateUi.Enabled = true;
                                return true;
                            }
                        }
                        else
                        {
                            updateUi.Enabled = false;
                            return true;
                        }
                    case "Common.Delete":
                    case "Common.Cut":
                    case "Application.Delete":
                    case "Common.Copy":
                        updateUi.Enabled = false;
                        return true;

                    case "IECPL.RetainToggleButton":
                        if (m_SupportsRetain)
                        {
                            updateUi.Checked = this.ViewFilterOptions.RetainToggleState;
                            updateUi.Enabled = true;
                            updateUi.Visible = true;
                            return true;
                        }
                        return false;

                    case "IECPL.RetainDialogButton":
                        if (m_SupportsRetain)
                        {
                            updateUi.Enabled = true;
                            updateUi.Visible = true;
                            return true;
                        }
                        return false;

                    default:
                        return false;
                }
            }
            return false;
        }
        #endregion ICommandProvider.UpdateCommandUI

        private static void PropertyContainer_ObjectChanged(object sender, EventArgs e) { }

        #region ICommandUIUpdateData

        /// <summary>
        /// Additional inrormation for ICommandUIUpdate 
        /// </summary>
        public IPropertyContainer PropertyContainer
        {
            // Maps the command UI data interface onto the toolbar combo box; a container of
            // another type stored through this setter becomes null.
            get { return this.ToolBarComboBox; }
            set { this.ToolBarComboBox = value as PropertyContainerComboBox; }
        }

        /// <summary>
        /// Additional inrormation for ICommandUIUpdate 
        /// </summary>
        public string PropertyName
        {
            // Always the fixed name the combo box exposes; assigned values are ignored.
            get { return "AssignmentComboBox"; }
            set { }
        }

        #endregion
    }
}
