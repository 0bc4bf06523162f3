/*
 * Implements a modal color picker that edits either one solid color or a multi-stop gradient, and
 * hands back the result as a ComplexColor together with the custom palette. All value editors
 * (finder, hue bar, hex box, spin editors, alpha bar) are data-bound to one shared CombinedColor.
 * Its ColorHasChanged handler is the hub that copies each edit into the working simpleColor, the
 * gradient stops, the New preview and the palette's active entry. The full constructor must run
 * InitializeComponent, resources, the theme grid, bindings and then InitializeComponentByType,
 * which seeds simpleColor and gradientColor that every handler reads. The one-shot isThemeColor
 * flag marks that the next color change comes from a theme color, so its name and grid selection
 * survive.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Mask;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
    using Siemens.Welrator.Hmi.Utah.Common.Utils;
    using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Linq;
    using Panel = System.Windows.Forms.Panel;
    using TabControl = System.Windows.Forms.TabControl;

    /// <summary>
    /// Working state is complexColor (the result), simpleColor (the single color being edited) and
    /// gradientColor (the gradient being edited); OK turns one of the last two into complexColor
    /// depending on whether Solid is checked.
    /// </summary>
    public class ColorDialog : UTAHForm
    {
        private IContainer components;
        private ColorFinder colorFinder;
        private ColorBar colorBar;
        private TabControl tabControl1;
        private TabPage pageStandardColors;
        private TabPage pageThemeColor;
        private Panel pnlRight;
        private ColorBwSixGun colorBwSixGun;
        private ColorSixGun colorSixGun;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblCurrent;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblNew;
        private ComplexColorControl ctrlCurrentColor;
        private ComplexColorControl ctrlNewColor;
        /// <summary>
        /// Clones of the caller's custom colors; this list is given to colorBoxPalette as its
        /// ColorPalette and is also what CustomColors returns.
        /// </summary>
        private readonly IList<ComplexColor> customColors;
        /// <summary>
        /// Selects the feature set: Solid hides alpha, the gradient toggle and the theme tab;
        /// Transparent adds alpha; Gradient adds the gradient toggle as well. It is also passed to
        /// the ColorBoxPalette constructor.
        /// </summary>
        private readonly ColorDialogType colorDialogType;
        private Panel pnlLeft;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblPreview;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btnOk;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btnCancel;
        private CheckButton chkGradient;
        private ComboBoxEdit cmbColorModel;
        private ComboBoxEdit cmbGradientMode;
        private CheckButton chkSolid;
        private SpinEdit spiRed;
        private SpinEdit spiBlue;
        private SpinEdit spiGreen;
        private TextEdit txtHex;
        /// <summary>
        /// Holds a clone of the input color until OK is clicked, when btnOk_Click replaces it with
        /// the edited solid or gradient color.
        /// </summary>
        private ComplexColor complexColor;
        /// <summary>
        /// The single color under edit: the solid color, or the active stop of the gradient; it may
        /// carry a ThemeColor name, in which case IsSolidColor is false.
        /// </summary>
        private SimpleColor simpleColor;
        /// <summary>
        /// Working gradient. In solid mode it is rebuilt as a two-stop gradient from the current
        /// color to Transparent, so switching to Gradient has a starting point.
        /// </summary>
        private GradientColor gradientColor;
        /// <summary>
        /// Snapshot of the gradient taken before a palette gradient replaced it; pnlUndo_Click
        /// restores it and then clears it.
        /// </summary>
        private GradientColor undoGradientColor;
        private FlowLayoutPanel flowLayoutPanel;
        private Panel pnlPreview;
        private ColorDiaphaneityBar colorDiaphaneityBar;
        private SpinEdit spiAlpha;
        /// <summary>
        /// One-shot flag: true while a color change comes from a theme color, so
        /// combinedColor_ColorHasChanged keeps simpleColor and the grid selection; that handler
        /// resets it.
        /// </summary>
        private bool isThemeColor;
        private DataGridView colorDataGridView;
        private Panel pnlSearch;
        private TextEdit txtColorSearch;
        private SimpleButton btnMagnifier;
        private ColorGradientHorizontal colorGradientHorizontal;
        private ColorGradientVertical colorGradientVertical;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lblUserDefined;
        private ColorBoxPalette colorBoxPalette;
        private CheckButton chkDelete;
        private CheckButton chkEdit;
        /// <summary>
        /// Shared binding source for every value editor; InitializeBindings creates it if it is
        /// still null.
        /// </summary>
        private CombinedColor combinedColor;
        /// <summary>
        /// Theme colors shown in the grid; rows are matched back to entries by their ThemeColor
        /// name.
        /// </summary>
        private List<SimpleColor> simpleColors;
        private Panel pnlUndo;
        private System.Windows.Forms.Label lblUndo;
        private CheckButton chkUndo;

        /// <summary>
        /// Builds a DataTable with one row per theme color (a hidden Color column, an Image column
        /// painted as a swatch in CellPainting, and the name) and binds it to the grid. For Solid
        /// dialogs it returns at once, since the theme tab is removed later, and the grid keeps no
        /// DataSource.
        /// </summary>
        private void InitializeColorDataGridView()
        {
            if (this.colorDialogType == ColorDialogType.Solid)
            {
                return;
            }

            DataTable source = new DataTable
            {
                Columns = { { "Color", typeof(Color) }, "Image", "Name" }
            };
            foreach (SimpleColor item in this.simpleColors)
            {
                source.Rows.Add(new object[] { item.ColorValue, null, item.ThemeColor });
            }

            colorDataGridView.DataSource = source;
            colorDataGridView.Columns[0].Visible = false;
            // The swatch column is 20 px wide. The name column takes the rest of the grid width
            // minus both margins and 15 px; for a width of 227 and margins of 3 that gives 227 -
            // 20 - 3 - 3 - 15 = 186.
            int width = 20;
            colorDataGridView.Columns[1].Width = width;
            colorDataGridView.Columns[2].Width = this.colorDataGridView.Width - width - colorDataGridView.Margin.Right - colorDataGridView.Margin.Left - 15;
            System.ComponentModel.ComponentResourceManager ResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ColorDialog));
            // The search prompt is the Search_Prompt resource with the number of theme colors
            // inserted.
            txtColorSearch.Properties.NullValuePrompt = string.Format(ResourceManager.GetString("Search_Prompt"), simpleColors.Count);
        }

        /// <summary>
        /// Binds each editor two-way to combinedColor with OnPropertyChanged, so an edit in any
        /// control reaches all the others through the shared object. It must run after
        /// InitializeComponent, which creates the controls. It must also run before
        /// InitializeComponentByType, which sets combinedColor.Color for the first time.
        /// </summary>
        private void InitializeBindings()
        {
            if (combinedColor == null)
            {
                this.combinedColor = new CombinedColor();
            }

            colorFinder.DataBindings.Add("Hue", combinedColor, "Hue", false, DataSourceUpdateMode.OnPropertyChanged);
            colorFinder.DataBindings.Add("Saturation", combinedColor, "Saturation", false, DataSourceUpdateMode.OnPropertyChanged);
            colorFinder.DataBindings.Add("Lightness", combinedColor, "Lightness", false, DataSourceUpdateMode.OnPropertyChanged);

            colorBar.DataBindings.Add("Hue", combinedColor, "Hue", false, DataSourceUpdateMode.OnPropertyChanged);

            txtHex.DataBindings.Add("EditValue", combinedColor, "Hex", false, DataSourceUpdateMode.OnPropertyChanged);

            // These three channel bindings are cleared and rebuilt by
            // cmbColorModel_SelectedIndexChanged whenever the color model changes.
            spiRed.DataBindings.Add("EditValue", combinedColor, "Red", false, DataSourceUpdateMode.OnPropertyChanged);
            spiBlue.DataBindings.Add("EditValue", combinedColor, "Blue", false, DataSourceUpdateMode.OnPropertyChanged);
            spiGreen.DataBindings.Add("EditValue", combinedColor, "Green", false, DataSourceUpdateMode.OnPropertyChanged);
            // Alpha is bound as a percentage to fit spiAlpha's 0-100 range and percent mask.
            spiAlpha.DataBindings.Add("EditValue", combinedColor, "AlphaPercent", false, DataSourceUpdateMode.OnPropertyChanged);

            // The transparency bar takes the current color as its BackColor and shows its Alpha
            // over it.
            colorDiaphaneityBar.DataBindings.Add("BackColor", combinedColor, "Color", false, DataSourceUpdateMode.OnPropertyChanged);
            colorDiaphaneityBar.DataBindings.Add("Alpha", combinedColor, "Alpha", false, DataSourceUpdateMode.OnPropertyChanged);

            combinedColor.ColorHasChanged += new ColorChangedEventHandler(this.combinedColor_ColorHasChanged);
        }

        /// <summary>
        /// Only builds the controls; the working colors, bindings and theme grid are set up by the
        /// other constructor.
        /// </summary>
        public ColorDialog()
        {
            InitializeComponent();
        }

        public ColorDialog(ColorDialogType colorDialogType, ComplexColor complexColor, IList<ComplexColor> customColors, List<SimpleColor> simpleColors)
        {
            // Stored before InitializeComponent because that method constructs colorBoxPalette
            // with this value.
            this.colorDialogType = colorDialogType;
            // The input color and every custom color are cloned, so the dialog edits the clones
            // and not the caller's instances.
            this.complexColor = (ComplexColor)complexColor.Clone();
            this.customColors = customColors.Select(x => (ComplexColor)x.Clone()).ToList();
            this.simpleColors = simpleColors;

            // The order matters: controls first, then localized texts, the grid and the bindings,
            // and last the type-specific setup that seeds the working colors and the first
            // CombinedColor value.
            InitializeComponent();
            this.InitializeResources();
            this.InitializeColorDataGridView();
            this.InitializeBindings();
            InitializeComponentByType();
        }

        /// <summary>
        /// Read after the dialog closes; it holds the edited color only if OK was clicked,
        /// otherwise the clone of the input.
        /// </summary>
        public ComplexColor ComplexColor => complexColor;

        public IList<ComplexColor> CustomColors => customColors;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: the left panel holds the Solid/Gradient toggles, finder and hue bar, gradient
        /// stop editors, alpha bar, value editors and the user palette with its edit/delete/undo
        /// buttons. The right panel holds the standard and theme color tabs and the New/Current
        /// previews. Visibility set here is only the starting state; InitializeComponentByType and
        /// the mode handlers change it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorDialog));
            Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor simpleColor1 = new Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor(System.Drawing.Color.Red);
            Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor simpleColor2 = new Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor(System.Drawing.Color.Transparent);
            Siemens.Welrator.Hmi.Utah.Common.Base.GradientColor gradientColor1 = new Siemens.Welrator.Hmi.Utah.Common.Base.GradientColor(GradientOrientation.Vertical, new float[] {
            0F,
            1F}, new Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor[] {
            simpleColor1,
            simpleColor2});
            Siemens.Welrator.Hmi.Utah.Common.Base.GradientColor gradientColor2 = new Siemens.Welrator.Hmi.Utah.Common.Base.GradientColor(GradientOrientation.Horizontal, new float[] {
            0F,
            1F}, new Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor[] {
            simpleColor1,
            simpleColor2});
            this.colorFinder = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorFinder();
            this.colorBar = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorBar();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.pageStandardColors = new System.Windows.Forms.TabPage();
            this.colorBwSixGun = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorBwSixGun();
            this.colorSixGun = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorSixGun();
            this.pageThemeColor = new System.Windows.Forms.TabPage();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.btnMagnifier = new DevExpress.XtraEditors.SimpleButton();
            this.txtColorSearch = new DevExpress.XtraEditors.TextEdit();
            this.colorDataGridView = new System.Windows.Forms.DataGridView();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.lblPreview = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.lblCurrent = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.lblNew = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.ctrlCurrentColor = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ComplexColorControl();
            this.ctrlNewColor = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ComplexColorControl();
            this.pnlPreview = new System.Windows.Forms.Panel();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.pnlUndo = new System.Windows.Forms.Panel();
            this.lblUndo = new System.Windows.Forms.Label();
            this.chkUndo = new DevExpress.XtraEditors.CheckButton();
            this.chkDelete = new DevExpress.XtraEditors.CheckButton();
            this.chkEdit = new DevExpress.XtraEditors.CheckButton();
            this.lblUserDefined = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.colorBoxPalette = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorBoxPalette(24, 10, 3, 2, 8, this.colorDialogType);
            this.colorGradientVertical = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorGradientVertical();
            this.colorGradientHorizontal = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorGradientHorizontal();
            this.colorDiaphaneityBar = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorDiaphaneityBar();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.spiRed = new DevExpress.XtraEditors.SpinEdit();
            this.spiGreen = new DevExpress.XtraEditors.SpinEdit();
            this.spiBlue = new DevExpress.XtraEditors.SpinEdit();
            this.spiAlpha = new DevExpress.XtraEditors.SpinEdit();
            this.txtHex = new DevExpress.XtraEditors.TextEdit();
            this.cmbColorModel = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmbGradientMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chkGradient = new DevExpress.XtraEditors.CheckButton();
            this.chkSolid = new DevExpress.XtraEditors.CheckButton();
            this.btnOk = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.btnCancel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.tabControl1.SuspendLayout();
            this.pageStandardColors.SuspendLayout();
            this.pageThemeColor.SuspendLayout();
            this.pnlSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtColorSearch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorDataGridView)).BeginInit();
            this.pnlRight.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            this.pnlUndo.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spiRed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spiGreen.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spiBlue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spiAlpha.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHex.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbColorModel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbGradientMode.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // colorFinder
            // 
            this.colorFinder.GraphicsQuantityType = GraphicsQuantityType.High;
            this.colorFinder.Hue = 0;
            this.colorFinder.Location = new System.Drawing.Point(13, 50);
            this.colorFinder.Lightness = 100;
            this.colorFinder.Name = "colorFinder";
            this.colorFinder.Saturation = 50;
            this.colorFinder.Size = new System.Drawing.Size(262, 262);
            this.colorFinder.TabIndex = 0;
            this.colorFinder.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorFinder_MouseDown);
            // 
            // colorBar
            // 
            this.colorBar.Hue = 0;
            this.colorBar.GraphicsQuantityType = GraphicsQuantityType.High;
            this.colorBar.Location = new System.Drawing.Point(13, 321);
            this.colorBar.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.colorBar.Name = "colorBar";
            this.colorBar.Size = new System.Drawing.Size(262, 16);
            this.colorBar.TabIndex = 1;
            this.colorBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorBar_MouseDown);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.pageStandardColors);
            this.tabControl1.Controls.Add(this.pageThemeColor);
            this.tabControl1.ItemSize = new System.Drawing.Size(120, 30);
            this.tabControl1.Location = new System.Drawing.Point(7, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(244, 416);
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl1.TabIndex = 2;
            // 
            // pageStandardColors
            // 
            this.pageStandardColors.BackColor = System.Drawing.Color.Transparent;
            this.pageStandardColors.Controls.Add(this.colorBwSixGun);
            this.pageStandardColors.Controls.Add(this.colorSixGun);
            this.pageStandardColors.Location = new System.Drawing.Point(4, 34);
            this.pageStandardColors.Name = "pageStandardColors";
            this.pageStandardColors.Padding = new System.Windows.Forms.Padding(3);
            this.pageStandardColors.Size = new System.Drawing.Size(236, 378);
            this.pageStandardColors.TabIndex = 0;
            this.pageStandardColors.Text = "Standard colors";
            // 
            // colorBwSixGun
            // 
            this.colorBwSixGun.Color = System.Drawing.Color.Empty;
            this.colorBwSixGun.GraphicsQuantityType = GraphicsQuantityType.High;
            this.colorBwSixGun.Location = new System.Drawing.Point(7, 276);
            this.colorBwSixGun.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.colorBwSixGun.MaximumSize = new System.Drawing.Size(215, 60);
            this.colorBwSixGun.MinimumSize = new System.Drawing.Size(215, 60);
            this.colorBwSixGun.Name = "colorBwSixGun";
            this.colorBwSixGun.Size = new System.Drawing.Size(215, 60);
            this.colorBwSixGun.TabIndex = 1;
            this.colorBwSixGun.ColorHasChanged += new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorChangedEventHandler(this.colorBwSixGun_ColorChanged);
            this.colorBwSixGun.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorBwSixGun_MouseDown);
            // 
            // colorSixGun
            // 
            this.colorSixGun.ActiveSelect = false;
            this.colorSixGun.Color = System.Drawing.Color.Empty;
            this.colorSixGun.GraphicsQuantityType = GraphicsQuantityType.High;
            this.colorSixGun.Location = new System.Drawing.Point(18, 32);
            this.colorSixGun.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.colorSixGun.MaximumSize = new System.Drawing.Size(200, 200);
            this.colorSixGun.MinimumSize = new System.Drawing.Size(200, 200);
            this.colorSixGun.Name = "colorSixGun";
            this.colorSixGun.Size = new System.Drawing.Size(200, 200);
            this.colorSixGun.TabIndex = 0;
            this.colorSixGun.ColorHasChanged += new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorChangedEventHandler(this.colorSixGun_ColorChanged);
            this.colorSixGun.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorSixGun_MouseDown);
            // 
            // pageThemeColor
            // 
            this.pageThemeColor.Controls.Add(this.pnlSearch);
            this.pageThemeColor.Controls.Add(this.colorDataGridView);
            this.pageThemeColor.Location = new System.Drawing.Point(4, 34);
            this.pageThemeColor.Name = "pageThemeColor";
            this.pageThemeColor.Padding = new System.Windows.Forms.Padding(3);
            this.pageThemeColor.Size = new System.Drawing.Size(236, 378);
            this.pageThemeColor.TabIndex = 1;
            this.pageThemeColor.Text = "Theme colors";
            this.pageThemeColor.UseVisualStyleBackColor = true;
            // 
            // pnlSearch
            // 
            this.pnlSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSearch.Controls.Add(this.btnMagnifier);
            this.pnlSearch.Controls.Add(this.txtColorSearch);
            this.pnlSearch.Location = new System.Drawing.Point(6, 6);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(221, 33);
            this.pnlSearch.TabIndex = 2;
            // 
            // btnMagnifier
            // 
            this.btnMagnifier.AllowFocus = false;
            this.btnMagnifier.AppearanceHovered.ForeColor = ColorTranslator.FromHtml("#0000ff");
            this.btnMagnifier.AppearanceHovered.BackColor = ColorTranslator.FromHtml("#eaf0ff");
            this.btnMagnifier.AppearanceHovered.Options.UseForeColor = true;
            this.btnMagnifier.AppearanceHovered.Options.UseBackColor = true;
            this.btnMagnifier.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnMagnifier.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnMagnifier.ImageOptions.Image")));
            this.btnMagnifier.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.btnMagnifier.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnMagnifier.Location = new System.Drawing.Point(3, 5);
            this.btnMagnifier.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnMagnifier.Name = "btnMagnifier";
            this.btnMagnifier.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Light;
            this.btnMagnifier.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            this.btnMagnifier.Size = new System.Drawing.Size(20, 20);
            this.btnMagnifier.TabStop = false;
            this.btnMagnifier.Click += new System.EventHandler(this.btnMagnifier_Click);
            // 
            // txtColorSearch
            // 
            this.txtColorSearch.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtColorSearch.Location = new System.Drawing.Point(31, 5);
            this.txtColorSearch.Name = "txtColorSearch";
            this.txtColorSearch.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtColorSearch.Size = new System.Drawing.Size(177, 18);
            this.txtColorSearch.TabIndex = 1;
            this.txtColorSearch.TextChanged += new System.EventHandler(this.txtColorSearch_TextChanged);
            // 
            // colorDataGridView
            // 
            this.colorDataGridView.AllowUserToAddRows = false;
            this.colorDataGridView.AllowUserToDeleteRows = false;
            this.colorDataGridView.AllowUserToResizeColumns = false;
            this.colorDataGridView.AllowUserToResizeRows = false;
            this.colorDataGridView.BackgroundColor = System.Drawing.SystemColors.Control;
            this.colorDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.colorDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.colorDataGridView.ColumnHeadersVisible = false;
            this.colorDataGridView.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.colorDataGridView.Location = new System.Drawing.Point(3, 45);
            this.colorDataGridView.MultiSelect = false;
            this.colorDataGridView.Name = "colorDataGridView";
            this.colorDataGridView.ReadOnly = true;
            this.colorDataGridView.RowHeadersVisible = false;
            this.colorDataGridView.RowHeadersWidth = 50;
            this.colorDataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(200)))), ((int)(((byte)(255)))));
            this.colorDataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            this.colorDataGridView.RowTemplate.Height = 31;
            this.colorDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.colorDataGridView.Size = new System.Drawing.Size(227, 340);
            this.colorDataGridView.TabIndex = 0;
            this.colorDataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.colorDataGridView_CellClick);
            this.colorDataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.colorDataGridView_CellPainting);
            this.colorDataGridView.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.colorDataGridView_CellToolTipTextNeeded);
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.lblPreview);
            this.pnlRight.Controls.Add(this.lblCurrent);
            this.pnlRight.Controls.Add(this.lblNew);
            this.pnlRight.Controls.Add(this.ctrlCurrentColor);
            this.pnlRight.Controls.Add(this.ctrlNewColor);
            this.pnlRight.Controls.Add(this.tabControl1);
            this.pnlRight.Controls.Add(this.pnlPreview);
            this.pnlRight.Location = new System.Drawing.Point(307, 12);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(251, 552);
            this.pnlRight.TabIndex = 3;
            // 
            // lblPreview
            // 
            this.lblPreview.AutoSize = true;
            this.lblPreview.Location = new System.Drawing.Point(11, 429);
            this.lblPreview.Name = "lblPreview";
            this.lblPreview.Size = new System.Drawing.Size(55, 15);
            this.lblPreview.TabIndex = 7;
            this.lblPreview.Text = "Preview";
            this.lblPreview.Font = FontMetrics.DefaultLargeFont;
            // 
            // lblCurrent
            // 
            this.lblCurrent.AutoSize = true;
            this.lblCurrent.Location = new System.Drawing.Point(153, 490);
            this.lblCurrent.Name = "lblCurrent";
            this.lblCurrent.Size = new System.Drawing.Size(47, 15);
            this.lblCurrent.TabIndex = 6;
            this.lblCurrent.Text = "Current";
            this.lblCurrent.Font = FontMetrics.DefaultFont;
            // 
            // lblNew
            // 
            this.lblNew.AutoSize = true;
            this.lblNew.Location = new System.Drawing.Point(154, 462);
            this.lblNew.Name = "lblNew";
            this.lblNew.Size = new System.Drawing.Size(31, 15);
            this.lblNew.TabIndex = 5;
            this.lblNew.Text = "New";
            this.lblNew.Font = FontMetrics.DefaultFont;
            // 
            // ctrlCurrentColor
            // 
            this.ctrlCurrentColor.Location = new System.Drawing.Point(85, 484);
            this.ctrlCurrentColor.Name = "panelCurrentColor";
            this.ctrlCurrentColor.Size = new System.Drawing.Size(64, 29);
            this.ctrlCurrentColor.TabIndex = 4;
            // 
            // ctrlNewColor
            // 
            this.ctrlNewColor.Location = new System.Drawing.Point(85, 456);
            this.ctrlNewColor.Name = "panelNewColor";
            this.ctrlNewColor.Size = new System.Drawing.Size(64, 29);
            this.ctrlNewColor.TabIndex = 3;
            // 
            // pnlPreview
            // 
            this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlPreview.Location = new System.Drawing.Point(7, 420);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(243, 123);
            this.pnlPreview.TabIndex = 8;
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.pnlUndo);
            this.pnlLeft.Controls.Add(this.chkDelete);
            this.pnlLeft.Controls.Add(this.chkEdit);
            this.pnlLeft.Controls.Add(this.lblUserDefined);
            this.pnlLeft.Controls.Add(this.colorBoxPalette);
            this.pnlLeft.Controls.Add(this.colorGradientVertical);
            this.pnlLeft.Controls.Add(this.colorGradientHorizontal);
            this.pnlLeft.Controls.Add(this.colorDiaphaneityBar);
            this.pnlLeft.Controls.Add(this.flowLayoutPanel);
            this.pnlLeft.Controls.Add(this.txtHex);
            this.pnlLeft.Controls.Add(this.cmbColorModel);
            this.pnlLeft.Controls.Add(this.cmbGradientMode);
            this.pnlLeft.Controls.Add(this.colorFinder);
            this.pnlLeft.Controls.Add(this.colorBar);
            this.pnlLeft.Controls.Add(this.chkGradient);
            this.pnlLeft.Controls.Add(this.chkSolid);
            this.pnlLeft.Location = new System.Drawing.Point(12, 12);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(291, 562);
            this.pnlLeft.TabIndex = 4;
            // 
            // chkDelete
            // 
            this.chkDelete.Appearance.ForeColor = ColorTranslator.FromHtml("#0000ff");
            this.chkDelete.Appearance.BackColor = ColorTranslator.FromHtml("#eaf0ff");
            this.chkDelete.Appearance.BorderColor = ColorTranslator.FromHtml("#eaf0ff"); ;
            this.chkDelete.Appearance.Options.UseForeColor = false;
            this.chkDelete.Appearance.Options.UseBackColor = true;
            this.chkDelete.Appearance.Options.UseBorderColor = true;
            this.chkDelete.AllowFocus = false;
            this.chkDelete.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("chkDelete.ImageOptions.Image")));
            this.chkDelete.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.chkDelete.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.chkDelete.Location = new System.Drawing.Point(259, 444);
            this.chkDelete.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chkDelete.Name = "chkDelete";
            this.chkDelete.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Light;
            this.chkDelete.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            this.chkDelete.Size = new System.Drawing.Size(16, 16);
            this.chkDelete.TabStop = false;
            this.chkDelete.CheckedChanged += new System.EventHandler(this.chkDelete_CheckedChanged);
            // 
            // chkEdit
            // 
            this.chkEdit.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chkEdit.AllowFocus = false;
            this.chkEdit.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("chkEdit.ImageOptions.Image")));
            this.chkEdit.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.chkEdit.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.chkEdit.Location = new System.Drawing.Point(237, 444);
            this.chkEdit.Name = "chkEdit";
            this.chkEdit.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Light;
            this.chkEdit.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            this.chkEdit.Size = new System.Drawing.Size(16, 16);
            this.chkEdit.TabIndex = 0;
            this.chkEdit.TabStop = false;
            this.chkEdit.Appearance.ForeColor = ColorTranslator.FromHtml("#0000ff");
            this.chkEdit.Appearance.BackColor = ColorTranslator.FromHtml("#eaf0ff");
            this.chkEdit.Appearance.BorderColor = ColorTranslator.FromHtml("#eaf0ff"); ;
            this.chkEdit.Appearance.Options.UseForeColor = false;
            this.chkEdit.Appearance.Options.UseBackColor = true;
            this.chkEdit.Appearance.Options.UseBorderColor = true;
            this.chkEdit.CheckedChanged += new System.EventHandler(this.chkEdit_CheckedChanged);
            // 
            // lblUserDefined
            // 
            this.lblUserDefined.AutoSize = true;
            this.lblUserDefined.Location = new System.Drawing.Point(13, 444);
            this.lblUserDefined.Name = "lblUserDefined";
            this.lblUserDefined.Size = new System.Drawing.Size(100, 15);
            this.lblUserDefined.TabIndex = 30;
            this.lblUserDefined.Text = "User Defined";
            this.lblUserDefined.Font = FontMetrics.DefaultLargeFont;
            // 
            // colorBoxPalette
            // 
            this.colorBoxPalette.ActiveColor = null;
            this.colorBoxPalette.GraphicsQuantityType = GraphicsQuantityType.High;
            this.colorBoxPalette.Location = new System.Drawing.Point(3, 462);
            this.colorBoxPalette.Name = "colorBoxPalette";
            this.colorBoxPalette.Size = new System.Drawing.Size(282, 78);
            this.colorBoxPalette.TabIndex = 29;
            this.colorBoxPalette.ComplexColorChanged += new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ComplexColorChangedEventHandler(this.colorBoxPalette_ComplexColorChanged);
            this.colorBoxPalette.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorBoxPalette_MouseDown);
            // 
            // colorGradientVertical
            // 
            this.colorGradientVertical.ActiveSimpleColor = null;
            this.colorGradientVertical.GradientColor = gradientColor1;
            this.colorGradientVertical.GraphicsQuantityType = GraphicsQuantityType.High;
            this.colorGradientVertical.Location = new System.Drawing.Point(13, 50);
            this.colorGradientVertical.MaximumSize = new System.Drawing.Size(50, 262);
            this.colorGradientVertical.MaximumColorStop = 8;
            this.colorGradientVertical.MinimumSize = new System.Drawing.Size(50, 262);
            this.colorGradientVertical.Name = "colorGradientVertical";
            this.colorGradientVertical.Size = new System.Drawing.Size(50, 262);
            this.colorGradientVertical.TabIndex = 28;
            this.colorGradientVertical.Visible = false;
            this.colorGradientVertical.GradientColorChanged += new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.GradientColorChangedEventHandler(this.colorGradientVertical_GradientColorChanged);
            // 
            // colorGradientHorizontal
            // 
            this.colorGradientHorizontal.ActiveSimpleColor = null;
            this.colorGradientHorizontal.GradientColor = gradientColor2;
            this.colorGradientHorizontal.GraphicsQuantityType = GraphicsQuantityType.High;
            this.colorGradientHorizontal.Location = new System.Drawing.Point(13, 36);
            this.colorGradientHorizontal.MaximumSize = new System.Drawing.Size(262, 50);
            this.colorGradientHorizontal.MaximumColorStop = 8;
            this.colorGradientHorizontal.MinimumSize = new System.Drawing.Size(262, 50);
            this.colorGradientHorizontal.Name = "colorGradientHorizontal";
            this.colorGradientHorizontal.Size = new System.Drawing.Size(262, 50);
            this.colorGradientHorizontal.TabIndex = 27;
            this.colorGradientHorizontal.Visible = false;
            this.colorGradientHorizontal.GradientColorChanged += new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.GradientColorChangedEventHandler(this.colorGradientHorizontal_GradientColorChanged);
            // 
            // colorDiaphaneityBar
            // 
            this.colorDiaphaneityBar.Alpha = 100;
            this.colorDiaphaneityBar.BackColor = System.Drawing.Color.Black;
            this.colorDiaphaneityBar.GraphicsQuantityType = GraphicsQuantityType.High;
            this.colorDiaphaneityBar.Location = new System.Drawing.Point(13, 358);
            this.colorDiaphaneityBar.Name = "colorDiaphaneityBar";
            this.colorDiaphaneityBar.Size = new System.Drawing.Size(262, 16);
            this.colorDiaphaneityBar.TabIndex = 26;
            this.colorDiaphaneityBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorDiaphaneityBar_MouseDown);
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.AutoSize = true;
            this.flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.flowLayoutPanel.Controls.Add(this.spiRed);
            this.flowLayoutPanel.Controls.Add(this.spiGreen);
            this.flowLayoutPanel.Controls.Add(this.spiBlue);
            this.flowLayoutPanel.Controls.Add(this.spiAlpha);
            this.flowLayoutPanel.Location = new System.Drawing.Point(76, 397);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(199, 27);
            this.flowLayoutPanel.TabIndex = 25;
            // 
            // spiRed
            // 
            this.spiRed.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.spiRed.Location = new System.Drawing.Point(0, 0);
            this.spiRed.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.spiRed.Name = "spiRed";
            this.spiRed.Properties.Appearance.Options.UseTextOptions = true;
            this.spiRed.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spiRed.Properties.AutoHeight = false;
            this.spiRed.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.spiRed.Properties.Mask.EditMask = "D0";
            this.spiRed.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.spiRed.Size = new System.Drawing.Size(47, 25);
            this.spiRed.TabIndex = 20;
            // 
            // spiGreen
            // 
            this.spiGreen.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.spiGreen.Location = new System.Drawing.Point(50, 0);
            this.spiGreen.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.spiGreen.Name = "spiGreen";
            this.spiGreen.Properties.Appearance.Options.UseTextOptions = true;
            this.spiGreen.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spiGreen.Properties.AutoHeight = false;
            this.spiGreen.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.spiGreen.Properties.Mask.EditMask = "D0";
            this.spiGreen.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.spiGreen.Size = new System.Drawing.Size(47, 25);
            this.spiGreen.TabIndex = 21;
            // 
            // spiBlue
            // 
            this.spiBlue.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.spiBlue.Location = new System.Drawing.Point(100, 0);
            this.spiBlue.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.spiBlue.Name = "spiBlue";
            this.spiBlue.Properties.Appearance.Options.UseTextOptions = true;
            this.spiBlue.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spiBlue.Properties.AutoHeight = false;
            this.spiBlue.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.spiBlue.Properties.Mask.EditMask = "D0";
            this.spiBlue.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.spiBlue.Size = new System.Drawing.Size(47, 25);
            this.spiBlue.TabIndex = 22;
            // 
            // spiAlpha
            // 
            this.spiAlpha.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.spiAlpha.Location = new System.Drawing.Point(150, 0);
            this.spiAlpha.Margin = new System.Windows.Forms.Padding(0);
            this.spiAlpha.Name = "spiAlpha";
            this.spiAlpha.Properties.Appearance.Options.UseTextOptions = true;
            this.spiAlpha.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spiAlpha.Properties.AutoHeight = false;
            this.spiAlpha.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.spiAlpha.Properties.MinValue = 0M;
            this.spiAlpha.Properties.Mask.EditMask = "##0%%";
            this.spiAlpha.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.spiAlpha.Properties.MaxValue = 100M;
            this.spiAlpha.Size = new System.Drawing.Size(47, 25);
            this.spiAlpha.TabIndex = 22;
            // 
            // txtHex
            // 
            this.txtHex.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtHex.Location = new System.Drawing.Point(76, 397);
            this.txtHex.Margin = new System.Windows.Forms.Padding(0);
            this.txtHex.Name = "txtHex";
            this.txtHex.Properties.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtHex.LookAndFeel.UseDefaultLookAndFeel = false;
            this.txtHex.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.txtHex.Properties.MaskSettings.Set("mask", "#[0-9A-Fa-f]{8}");
            this.txtHex.Properties.MaskSettings.Set("placeholder", ' ');
            this.txtHex.Properties.Appearance.Options.UseTextOptions = true;
            this.txtHex.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtHex.Properties.AutoHeight = false;
            this.txtHex.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.txtHex.Size = new System.Drawing.Size(100, 27);
            this.txtHex.TabIndex = 24;
            this.txtHex.Visible = false;
            // 
            // cmbColorModel
            // 
            this.cmbColorModel.EditValue = "RGB";
            this.cmbColorModel.Location = new System.Drawing.Point(13, 400);
            this.cmbColorModel.Name = "cmbColorModel";
            this.cmbColorModel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cmbColorModel.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.cmbColorModel.Properties.Appearance.BorderColor = System.Drawing.Color.Transparent;
            this.cmbColorModel.Properties.Appearance.Options.UseBackColor = true;
            this.cmbColorModel.Properties.Appearance.Options.UseBorderColor = true;
            this.cmbColorModel.Properties.Appearance.Options.UseTextOptions = true;
            this.cmbColorModel.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.cmbColorModel.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.cmbColorModel.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbColorModel.Properties.DropDownRows = 3;
            this.cmbColorModel.Properties.Items.AddRange(new object[] {
            "RGB",
            "HSL",
            "HEX"});
            this.cmbColorModel.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbColorModel.Size = new System.Drawing.Size(50, 20);
            this.cmbColorModel.TabStop = false;
            this.cmbColorModel.SelectedIndexChanged += new System.EventHandler(this.cmbColorModel_SelectedIndexChanged);
            this.cmbColorModel.Font = FontMetrics.DefaultFont;
            this.cmbColorModel.Properties.AppearanceDropDown.Font = FontMetrics.DefaultFont;
            this.cmbColorModel.Properties.AppearanceDropDown.Options.UseFont = true;
            // 
            // cmbGradientMode
            // 
            this.cmbGradientMode.EditValue = "Horizontal";
            this.cmbGradientMode.Location = new System.Drawing.Point(175, 10);
            this.cmbGradientMode.Name = "cmbGradientMode";
            this.cmbGradientMode.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cmbGradientMode.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.cmbGradientMode.Properties.Appearance.BorderColor = System.Drawing.Color.Transparent;
            this.cmbGradientMode.Properties.Appearance.Options.UseBackColor = true;
            this.cmbGradientMode.Properties.Appearance.Options.UseBorderColor = true;
            this.cmbGradientMode.Properties.Appearance.Options.UseTextOptions = true;
            this.cmbGradientMode.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.cmbGradientMode.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.cmbGradientMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbGradientMode.Properties.DropDownRows = 3;
            this.cmbGradientMode.Properties.Items.AddRange(new object[] {
            resources.GetString("GradientOrientation.Horizontal"),
            resources.GetString("GradientOrientation.Vertical")});
            this.cmbGradientMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbGradientMode.Size = new System.Drawing.Size(95, 20);
            this.cmbGradientMode.TabIndex = 18;
            this.cmbGradientMode.Visible = false;
            this.cmbGradientMode.SelectedIndexChanged += new System.EventHandler(this.cmbGradientMode_SelectedIndexChanged);
            // 
            // chkGradient
            // 
            this.chkGradient.GroupIndex = 1;
            this.chkGradient.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("chkGradient.ImageOptions.Image")));
            this.chkGradient.Location = new System.Drawing.Point(87, 10);
            this.chkGradient.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chkGradient.Name = "chkGradient";
            this.chkGradient.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Light;
            this.chkGradient.Size = new System.Drawing.Size(80, 24);
            this.chkGradient.TabIndex = 16;
            this.chkGradient.TabStop = false;
            this.chkGradient.Text = "Gradient";
            this.chkGradient.Font = FontMetrics.DefaultLargeFont;
            this.chkGradient.CheckedChanged += new System.EventHandler(this.chkGradient_CheckedChanged);
            // 
            // chkSolid
            // 
            this.chkSolid.Checked = true;
            this.chkSolid.GroupIndex = 1;
            this.chkSolid.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("chkSolid.ImageOptions.Image")));
            this.chkSolid.Location = new System.Drawing.Point(16, 10);
            this.chkSolid.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chkSolid.Name = "chkSolid";
            this.chkSolid.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Light;
            this.chkSolid.Size = new System.Drawing.Size(70, 24);
            this.chkSolid.TabIndex = 17;
            this.chkSolid.Text = "Solid";
            this.chkSolid.CheckedChanged += new System.EventHandler(this.chkSolid_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.FlatStyle = FlatStyle.Flat;
            this.btnOk.IsSelectable = true;
            this.btnOk.Location = new System.Drawing.Point(386, 577);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.IsSelectable = true;
            this.btnCancel.Location = new System.Drawing.Point(477, 577);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlUndo
            // 
            this.pnlUndo.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.pnlUndo.Controls.Add(this.lblUndo);
            this.pnlUndo.Controls.Add(this.chkUndo);
            this.pnlUndo.Location = new System.Drawing.Point(13, 540);
            this.pnlUndo.Name = "pnlUndo";
            this.pnlUndo.Size = new System.Drawing.Size(243, 22);
            this.pnlUndo.TabIndex = 9;
            this.pnlUndo.Visible = false;
            // 
            // chkUndo
            // 
            this.chkUndo.AllowFocus = false;
            this.chkUndo.Appearance.BackColor = Color.FromArgb(234, 240, 255);
            this.chkUndo.Appearance.BorderColor = Color.Transparent;
            this.chkUndo.Appearance.ForeColor = Color.FromArgb(64, 64, 64);
            this.chkUndo.Appearance.Options.UseBackColor = true; ;
            this.chkUndo.Appearance.Options.UseBorderColor = true;
            this.chkUndo.Appearance.Options.UseForeColor = true;
            this.chkUndo.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.chkUndo.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("chkUndo.ImageOptions.Image")));
            this.chkUndo.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.chkUndo.Location = new System.Drawing.Point(3, 3);
            this.chkUndo.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chkUndo.Name = "chkUndo";
            this.chkUndo.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Light;
            this.chkUndo.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            this.chkUndo.Size = new System.Drawing.Size(16, 16);
            this.chkUndo.TabIndex = 32;
            this.chkUndo.TabStop = false;
            this.chkUndo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkUndo.CheckedChanged += new System.EventHandler(this.pnlUndo_Click);
            // 
            // lblUndo
            // 
            this.lblUndo.AutoSize = true;
            this.lblUndo.Location = new System.Drawing.Point(25, 4);
            this.lblUndo.Name = "lblUndo";
            this.lblUndo.Size = new System.Drawing.Size(200, 15);
            this.lblUndo.TabIndex = 9;
            this.lblUndo.Font = FontMetrics.DefaultLargeFont;
            // 
            // ColorDialog
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(572, 612);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.pnlLeft);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ColorDialog";
            this.Load += new System.EventHandler(this.colorDialog_Load);
            this.tabControl1.ResumeLayout(false);
            this.pageStandardColors.ResumeLayout(false);
            this.pageThemeColor.ResumeLayout(false);
            this.pnlSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtColorSearch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorDataGridView)).EndInit();
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            this.flowLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spiRed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spiGreen.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spiBlue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spiAlpha.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHex.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbColorModel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbGradientMode.Properties)).EndInit();
            this.pnlUndo.ResumeLayout(false);
            this.pnlUndo.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Toggles palette Edit mode; ForeColor from the appearance is used only while checked, so
        /// the button looks highlighted only when active.
        /// </summary>
        private void chkEdit_CheckedChanged(object sender, System.EventArgs e)
        {
            // Edit and Delete are mutually exclusive; unchecking the other one runs its handler,
            // which sets the palette back to Apply only when neither box is left checked.
            chkEdit.Appearance.Options.UseForeColor = chkEdit.Checked;
            if (chkEdit.Checked)
            {
                this.colorBoxPalette.CurrentOperationMode = ColorBoxPalette.OperationMode.Edit;
            }
            else if (!chkDelete.Checked)
            {
                this.colorBoxPalette.CurrentOperationMode = ColorBoxPalette.OperationMode.Apply;
            }

            // Any mode change deactivates the palette's active entry and hides the undo bar, so a
            // gradient restore is offered only right after a palette pick in Apply mode.
            this.colorBoxPalette.Inactive();
            pnlUndo.Visible = false;
            if (chkEdit.Checked && chkDelete.Checked)
            {
                // This re-enters chkDelete_CheckedChanged; because chkEdit is still checked there,
                // the mode stays Edit.
                chkDelete.Checked = false;
            }
        }

        /// <summary>
        /// Mirror of chkEdit_CheckedChanged for Delete mode; ForeColor is used only while checked.
        /// </summary>
        private void chkDelete_CheckedChanged(object sender, System.EventArgs e)
        {
            chkDelete.Appearance.Options.UseForeColor = chkDelete.Checked;
            if (chkDelete.Checked)
            {
                this.colorBoxPalette.CurrentOperationMode = ColorBoxPalette.OperationMode.Delete;
            }
            else if (!chkEdit.Checked)
            {
                this.colorBoxPalette.CurrentOperationMode = ColorBoxPalette.OperationMode.Apply;
            }

            this.colorBoxPalette.Inactive();
            pnlUndo.Visible = false;
            if (chkDelete.Checked && chkEdit.Checked)
            {
                // Re-enters chkEdit_CheckedChanged; with chkDelete still checked, the mode stays
                // Delete.
                chkEdit.Checked = false;
            }
        }

        /// <summary>
        /// Acts only when Solid becomes checked, because the grouped buttons also raise the event
        /// for the button that is unchecked. It restores the square 262x262 finder, hides the
        /// gradient editors and takes the gradient's first stop as the solid color.
        /// </summary>
        private void chkSolid_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkSolid.Checked)
            {
                return;
            }

            this.colorFinder.Height = 262;
            this.colorFinder.Width = 262;
            this.colorFinder.Location = new Point(13, 50);

            this.colorGradientHorizontal.Visible = false;
            this.colorGradientVertical.Visible = false;
            this.cmbGradientMode.Visible = false;

            // An empty stop list leaves the previous simpleColor in place.
            SimpleColor simpleColor = this.gradientColor.SimpleColors.FirstOrDefault();
            if (simpleColor is not null)
            {
                this.simpleColor = (SimpleColor)simpleColor.Clone();
            }

            this.colorGradientVertical.Inactive();
            this.colorGradientHorizontal.Inactive();
            // Setting combinedColor.Color drives all bound editors; the palette and the New
            // preview then each get their own clone.
            this.combinedColor.Color = this.simpleColor.ColorValue;

            this.colorBoxPalette.ActiveColor = new ComplexColor((SimpleColor)this.simpleColor.Clone());
            this.ctrlNewColor.ComplexColor = new ComplexColor((SimpleColor)this.simpleColor.Clone());
        }

        /// <summary>
        /// Acts only when Gradient becomes checked. It picks the horizontal or vertical layout from
        /// the gradient's orientation; when the index actually changes, this also fires
        /// cmbGradientMode_SelectedIndexChanged, which lays out the same way.
        /// </summary>
        private void chkGradient_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkGradient.Checked)
            {
                return;
            }

            this.cmbGradientMode.SelectedIndex = this.gradientColor.GradientOrientation != GradientOrientation.Horizontal ? 1 : 0;

            if (this.cmbGradientMode.SelectedIndex == 0)
            {
                this.gradientColor.GradientOrientation = GradientOrientation.Horizontal;
                // Horizontal layout: the finder shrinks to 262x200 and moves down to y=112, clear
                // of the 50 px high stop bar at y=36. Vertical layout: 200x262 at x=75, beside the
                // 50 px wide bar at x=13.
                this.colorFinder.Height = 200;
                this.colorFinder.Width = 262;
                this.colorFinder.Location = new Point(13, 112);

                this.colorGradientHorizontal.Visible = true;

                this.colorGradientHorizontal.PaintControl();
            }
            else
            {
                this.gradientColor.GradientOrientation = GradientOrientation.Vertical;
                this.colorFinder.Height = 262;
                this.colorFinder.Width = 200;
                this.colorFinder.Location = new Point(75, 50);

                this.colorGradientVertical.Visible = true;

                this.colorGradientVertical.PaintControl();
            }

            this.cmbGradientMode.Visible = true;

            // The palette and the New preview each receive their own clone of the gradient.
            this.colorBoxPalette.ActiveColor = new ComplexColor((GradientColor)this.gradientColor.Clone());
            this.ctrlNewColor.ComplexColor = new ComplexColor((GradientColor)this.gradientColor.Clone());
        }

        /// <summary>
        /// A pick from the black/white hexagon is never a theme color, so the change handler
        /// replaces simpleColor with a plain color.
        /// </summary>
        private void colorBwSixGun_ColorChanged(object sender, ColorChangedEventArgs e)
        {
            this.isThemeColor = false;
            this.combinedColor.Color = e.Color;
        }

        /// <summary>
        /// Same as the black/white hexagon: the pick is a plain color, not a theme color.
        /// </summary>
        private void colorSixGun_ColorChanged(object sender, ColorChangedEventArgs e)
        {
            this.isThemeColor = false;
            this.combinedColor.Color = e.Color;
        }

        /// <summary>
        /// Re-targets the three spin editors. Index 0 binds them to Red/Green/Blue in 0-255. Index
        /// 1 binds them to Hue in 0-360 and Saturation/Lightness in 0-100. Index 2 hides them and
        /// shows the hex box instead.
        /// </summary>
        private void cmbColorModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.txtHex.Visible = false;
            this.spiRed.Visible = true;
            this.spiGreen.Visible = true;
            this.spiBlue.Visible = true;
            // The alpha editor keeps its binding throughout; only its visibility changes, and it
            // is hidden for Solid dialogs and in HEX mode.
            this.spiAlpha.Visible = this.colorDialogType != ColorDialogType.Solid;

            // Old bindings must go first, because WinForms rejects a second binding for the same
            // control property.
            this.spiRed.DataBindings.Clear();
            this.spiGreen.DataBindings.Clear();
            this.spiBlue.DataBindings.Clear();

            switch (this.cmbColorModel.SelectedIndex)
            {
                case 0:
                    this.spiRed.DataBindings.Add("EditValue", this.combinedColor, "Red", false, DataSourceUpdateMode.OnPropertyChanged);
                    this.spiBlue.DataBindings.Add("EditValue", this.combinedColor, "Blue", false, DataSourceUpdateMode.OnPropertyChanged);
                    this.spiGreen.DataBindings.Add("EditValue", this.combinedColor, "Green", false, DataSourceUpdateMode.OnPropertyChanged);

                    this.spiRed.Properties.MaxValue = 255;
                    this.spiGreen.Properties.MaxValue = 255;
                    this.spiBlue.Properties.MaxValue = 255;
                    this.spiRed.Properties.MinValue = 0;
                    this.spiGreen.Properties.MinValue = 0;
                    this.spiBlue.Properties.MinValue = 0;

                    this.spiRed.Properties.EditMask = "D0";
                    this.spiGreen.Properties.EditMask = "D0";
                    this.spiBlue.Properties.EditMask = "D0";
                    break;
                case 1:
                    this.spiRed.DataBindings.Add("EditValue", this.combinedColor, "Hue", false, DataSourceUpdateMode.OnPropertyChanged);
                    this.spiGreen.DataBindings.Add("EditValue", this.combinedColor, "Saturation", false, DataSourceUpdateMode.OnPropertyChanged);
                    this.spiBlue.DataBindings.Add("EditValue", this.combinedColor, "Lightness", false, DataSourceUpdateMode.OnPropertyChanged);
                    this.spiRed.Properties.MaxValue = 360;
                    this.spiGreen.Properties.MaxValue = 100;
                    this.spiBlue.Properties.MaxValue = 100;
                    this.spiRed.Properties.MinValue = 0;
                    this.spiGreen.Properties.MinValue = 0;
                    this.spiBlue.Properties.MinValue = 0;

                    // The masks add a degree sign for hue and a percent sign for saturation and
                    // lightness.
                    this.spiRed.Properties.EditMask = "##0°";
                    this.spiGreen.Properties.EditMask = "##0%%";
                    this.spiBlue.Properties.EditMask = "##0%%";
                    break;
                case 2:
                    this.txtHex.Visible = true;
                    this.spiRed.Visible = false;
                    this.spiGreen.Visible = false;
                    this.spiBlue.Visible = false;
                    this.spiAlpha.Visible = false;

                    break;
            }
        }

        /// <summary>
        /// Switches the gradient between horizontal and vertical. It sets the orientation on both
        /// the working gradient and the visible editor's own gradient, swaps which editor is shown
        /// and resizes the finder. Then it hands clones to the palette and the New preview.
        /// </summary>
        private void cmbGradientMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbGradientMode.SelectedIndex == 0)
            {
                this.gradientColor.GradientOrientation = GradientOrientation.Horizontal;
                this.colorGradientHorizontal.Visible = true;
                this.colorGradientHorizontal.GradientColor.GradientOrientation = GradientOrientation.Horizontal;
                this.colorGradientVertical.Visible = false;

                this.colorFinder.Width = 262;
                this.colorFinder.Height = 200;
                this.colorFinder.Location = new Point(13, 112);
                this.colorGradientHorizontal.PaintControl();
            }
            else
            {
                this.gradientColor.GradientOrientation = GradientOrientation.Vertical;
                this.colorGradientHorizontal.Visible = false;
                this.colorGradientVertical.GradientColor.GradientOrientation = GradientOrientation.Vertical;
                this.colorGradientVertical.Visible = true;

                this.colorFinder.Width = 200;
                this.colorFinder.Height = 262;
                this.colorFinder.Location = new Point(75, 50);
                this.colorGradientVertical.PaintControl();
            }

            this.colorBoxPalette.ActiveColor = new ComplexColor((GradientColor)this.gradientColor.Clone());
            this.ctrlNewColor.ComplexColor = new ComplexColor((GradientColor)this.gradientColor.Clone());


        }

        /// <summary>
        /// Filters the theme grid live with a LIKE on Name, using the trimmed and escaped text;
        /// blank or whitespace text clears the filter. For example, typing 50% gives Name like
        /// '%50[%]%'.
        /// </summary>
        private void txtColorSearch_TextChanged(object sender, EventArgs e)
        {
            (this.colorDataGridView.DataSource as DataTable).DefaultView.RowFilter = !string.IsNullOrWhiteSpace(txtColorSearch.Text) ? "Name like '%" + EscapeLikeValue(txtColorSearch.Text.Trim()) + "%'" : string.Empty;
        }

        /// <summary>
        /// Finds the clicked row's theme name in simpleColors and makes that entry the working
        /// color; if nothing matches, the previous simpleColor is applied again. isThemeColor is
        /// set before combinedColor changes, so the handler keeps the theme color and the grid
        /// selection.
        /// </summary>
        private void colorDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            object themeCode = this.colorDataGridView.Rows[e.RowIndex].Cells[2].Value;
            SimpleColor simpleColor = this.simpleColors.FirstOrDefault(x => x.ThemeColor == (string)themeCode);
            if (simpleColor is not null)
            {
                this.simpleColor = simpleColor;
            }

            this.isThemeColor = true;
            this.combinedColor.Color = this.simpleColor.ColorValue;
        }

        /// <summary>
        /// Paints each cell normally. For data rows of the Image column it then draws a 16x16
        /// swatch, centred and outlined in black. For a 20x31 cell the offsets are (20-16)/2 = 2
        /// and (int)((31-16)/2f) = 7.
        /// </summary>
        private void colorDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            e.PaintBackground(e.CellBounds, true);
            e.PaintContent(e.CellBounds);

            if (e.ColumnIndex == 1 && e.RowIndex > -1)
            {
                Graphics g = e.Graphics;
                g.SetGraphicsQuantity(GraphicsQuantityType.Medium);

                Rectangle rect = e.CellBounds;
                rect.Offset((int)((e.CellBounds.Width - 16) / 2f), (int)((e.CellBounds.Height - 16) / 2f));
                rect.Height = 16;
                rect.Width = 16;

                // The color is read through DefaultView because e.RowIndex counts the filtered
                // rows the grid shows, not the rows of the table.
                using (SolidBrush brush = new SolidBrush((Color)((this.colorDataGridView.DataSource as DataTable).DefaultView[e.RowIndex][0])))
                {
                    g.FillRectangle(brush, rect);
                }

                using (Pen blackPen = new Pen(Color.Black, 1))
                {
                    g.DrawRectangle(blackPen, rect);
                }

                // Marking the event handled stops the grid from painting the empty Image cell over
                // the swatch.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Applies the same filter on demand. The check here is IsNullOrEmpty, so whitespace-only
        /// text trims to empty and becomes Name like '%%'.
        /// </summary>
        private void btnMagnifier_Click(object sender, EventArgs e)
        {
            (this.colorDataGridView.DataSource as DataTable).DefaultView.RowFilter = !string.IsNullOrEmpty(txtColorSearch.Text) ? "Name like '%" + EscapeLikeValue(txtColorSearch.Text.Trim()) + "%'" : string.Empty;
        }

        /// <summary>
        /// The button's DialogResult closes the form after this handler returns. The result wraps
        /// simpleColor in Solid mode and gradientColor otherwise.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            complexColor = this.chkSolid.Checked ? new ComplexColor(simpleColor) : new ComplexColor(gradientColor);
        }

        /// <summary>
        /// Central reaction to every color edit. A non-theme change replaces simpleColor with a
        /// plain color, clears the grid selection and shows the standard tab. Solid mode then
        /// resets the gradient and updates the previews. Gradient mode activates the visible stop
        /// editor and writes the color into its active stop.
        /// </summary>
        private void combinedColor_ColorHasChanged(object sender, ColorChangedEventArgs e)
        {
            if (!isThemeColor)
            {
                this.colorDataGridView.ClearSelection();
                this.simpleColor = new SimpleColor(this.combinedColor.Color);

                if (this.tabControl1.SelectedTab != this.pageStandardColors)
                {
                    this.tabControl1.SelectedTab = this.pageStandardColors;
                }
            }

            if (this.chkSolid.Checked)
            {
                // For example, picking red makes the gradient red at 0 and Transparent at 1, ready
                // for a later switch to Gradient.
                this.gradientColor.SimpleColors = new SimpleColor[] { new SimpleColor(this.combinedColor.Color), new SimpleColor(Color.Transparent) };
                this.gradientColor.Positions = new float[] { 0, 1 };

                this.ctrlNewColor.ComplexColor = new ComplexColor(new SimpleColor(this.combinedColor.Color));

                this.colorBoxPalette.ActiveColor = new ComplexColor((SimpleColor)this.simpleColor.Clone());
            }
            else
            {
                if (this.cmbGradientMode.SelectedIndex == 0)
                {
                    this.colorGradientHorizontal.Active();
                    // The stop receives a clone of simpleColor before it is replaced below, so a
                    // theme color keeps its name inside the gradient.
                    this.colorGradientHorizontal.ActiveSimpleColor = (SimpleColor)this.simpleColor.Clone();
                }
                else
                {
                    this.colorGradientVertical.Active();
                    this.colorGradientVertical.ActiveSimpleColor = (SimpleColor)this.simpleColor.Clone();
                }

                // Afterwards simpleColor is a plain color again, so the next edit does not carry
                // the theme name.
                this.simpleColor = new SimpleColor(this.combinedColor.Color);
            }

            // In Edit or Delete mode the palette is repainted so it shows the new color on its
            // selected entry.
            if (this.colorBoxPalette.CurrentOperationMode != ColorBoxPalette.OperationMode.Apply)
            {
                this.colorBoxPalette.Invalidate();
            }

            // The flag only covers one change; clearing it here makes later edits count as plain
            // colors.
            if (isThemeColor)
            {
                this.isThemeColor = false;
            }
        }

        /// <summary>
        /// Reacts to a palette pick, but only in Apply mode and only for a non-null color. A simple
        /// color becomes the working color: a theme color is tracked in the grid, a plain one shows
        /// the standard tab. A gradient replaces the working gradient and switches the dialog to
        /// Gradient mode.
        /// </summary>
        private void colorBoxPalette_ComplexColorChanged(object sender, ComplexColorChangedEventArgs e)
        {
            if (this.colorBoxPalette.CurrentOperationMode == ColorBoxPalette.OperationMode.Apply
            && e.ComplexColor != null)
            {
                // selected simple color (single)
                if (e.ComplexColor.IsSimpleColor)
                {
                    // Here IsSolidColor false means the color carries a theme name, which
                    // TrackThemeColor looks up in the grid.
                    this.simpleColor = e.ComplexColor.SimpleColor;
                    if (!this.simpleColor.IsSolidColor)
                    {
                        TrackThemeColor();
                    }
                    else
                    {
                        this.tabControl1.SelectedTab = this.pageStandardColors;
                    }

                    this.combinedColor.Color = this.simpleColor.ColorValue;
                    this.pnlUndo.Visible = false;
                    return;
                }

                // selected gradient color 
                if (this.chkGradient.Checked && !this.pnlUndo.Visible)
                {
                    if (this.undoGradientColor?.ToString() != this.gradientColor.ToString())
                    {
                        this.pnlUndo.Visible = true;
                        this.undoGradientColor = (GradientColor)this.gradientColor.Clone();
                    }
                }
                this.gradientColor = (GradientColor)e.ComplexColor.GradientColor.Clone();

                // If Gradient was not checked yet, this runs chkGradient_CheckedChanged for the
                // new gradient.
                this.chkGradient.Checked = true;
                this.cmbGradientMode.SelectedIndex = this.gradientColor.GradientOrientation != GradientOrientation.Horizontal ? 1 : 0;

                // The stop that was active in the editor stays selected and is clamped to the new
                // stop count. For example, index 3 with a two-stop gradient becomes 1, and -1
                // becomes 0.
                int activeColorIndex;
                if (cmbGradientMode.SelectedIndex == 0)
                {
                    activeColorIndex = this.colorGradientHorizontal.ActiveColorIndex;
                    this.colorGradientHorizontal.GradientColor.SimpleColors = this.gradientColor.SimpleColors;
                    this.colorGradientHorizontal.GradientColor.Positions = this.gradientColor.Positions;
                    this.colorGradientHorizontal.GradientColor.GradientOrientation = this.gradientColor.GradientOrientation;
                    colorGradientHorizontal.PaintControl();
                }
                else
                {
                    activeColorIndex = this.colorGradientVertical.ActiveColorIndex;
                    this.colorGradientVertical.GradientColor.SimpleColors = this.gradientColor.SimpleColors;
                    this.colorGradientVertical.GradientColor.Positions = this.gradientColor.Positions;
                    this.colorGradientVertical.GradientColor.GradientOrientation = this.gradientColor.GradientOrientation;
                    colorGradientVertical.PaintControl();
                }

                this.colorBoxPalette.ActiveColor = new ComplexColor((GradientColor)this.gradientColor.Clone());
                this.ctrlNewColor.ComplexColor = new ComplexColor((GradientColor)this.gradientColor.Clone());

                if (activeColorIndex < 0)
                {
                    activeColorIndex = 0;
                }
                if (activeColorIndex >= e.ComplexColor.GradientColor.SimpleColors.Length)
                {
                    activeColorIndex = e.ComplexColor.GradientColor.SimpleColors.Length - 1;
                }

                // The clamped stop's color is pushed into combinedColor, so the value editors show
                // that stop.
                this.combinedColor.Color = e.ComplexColor.GradientColor.SimpleColors[activeColorIndex].ColorValue;
            }
        }

        /// <summary>
        /// Pressing on a picker deactivates the hexagon pickers. In Apply mode it also deactivates
        /// the palette's active entry and hides undo, because a manual edit no longer matches the
        /// picked palette color.
        /// </summary>
        private void colorFinder_MouseDown(object sender, MouseEventArgs e)
        {
            this.colorSixGun.Inactive();
            this.colorBwSixGun.Inactive();
            if (this.colorBoxPalette.CurrentOperationMode == ColorBoxPalette.OperationMode.Apply)
            {
                this.colorBoxPalette.Inactive();
                pnlUndo.Visible = false;
            }
        }

        /// <summary>
        /// Same reset as for the finder when the hue bar is pressed.
        /// </summary>
        private void colorBar_MouseDown(object sender, MouseEventArgs e)
        {
            this.colorSixGun.Inactive();
            this.colorBwSixGun.Inactive();
            if (this.colorBoxPalette.CurrentOperationMode == ColorBoxPalette.OperationMode.Apply)
            {
                this.colorBoxPalette.Inactive();
                pnlUndo.Visible = false;
            }
        }

        /// <summary>
        /// Same reset as for the finder when the transparency bar is pressed.
        /// </summary>
        private void colorDiaphaneityBar_MouseDown(object sender, MouseEventArgs e)
        {
            this.colorSixGun.Inactive();
            this.colorBwSixGun.Inactive();
            if (this.colorBoxPalette.CurrentOperationMode == ColorBoxPalette.OperationMode.Apply)
            {
                this.colorBoxPalette.Inactive();
                pnlUndo.Visible = false;
            }
        }
        /// <summary>
        /// Only the other hexagon is deactivated, because this one takes the selection.
        /// </summary>
        private void colorBwSixGun_MouseDown(object sender, MouseEventArgs e)
        {
            this.colorSixGun.Inactive();
            if (this.colorBoxPalette.CurrentOperationMode == ColorBoxPalette.OperationMode.Apply)
            {
                this.colorBoxPalette.Inactive();
                pnlUndo.Visible = false;
            }
        }

        /// <summary>
        /// Only the black/white hexagon is deactivated, because this one takes the selection.
        /// </summary>
        private void colorSixGun_MouseDown(object sender, MouseEventArgs e)
        {
            this.colorBwSixGun.Inactive();
            if (this.colorBoxPalette.CurrentOperationMode == ColorBoxPalette.OperationMode.Apply)
            {
                this.colorBoxPalette.Inactive();
                pnlUndo.Visible = false;
            }
        }

        /// <summary>
        /// Only a left press clears the hexagon highlights; other buttons leave them as they are.
        /// </summary>
        private void colorBoxPalette_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.colorSixGun.Inactive();
                this.colorBwSixGun.Inactive();
            }
        }

        /// <summary>
        /// The tooltip gives the row's channels, with alpha as a percent. For example, A=128 gives
        /// Convert.ToInt32(128/255f*100) = Convert.ToInt32(50.196) = 50.
        /// </summary>
        private void colorDataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                var color = this.colorDataGridView.Rows[e.RowIndex].Cells[0].Value;
                if (color is Color colorColumn)
                {
                    e.ToolTipText = ($"(R={colorColumn.R} " +
                    $"G={colorColumn.G} " +
                    $"B={colorColumn.B} " +
                    $"A={Convert.ToInt32((colorColumn.A / 255f) * 100)}%)");
                }
            }
        }

        /// <summary>
        /// The New preview always follows the edited gradient. When a stop is active it becomes
        /// simpleColor: a solid stop as a plain color, a theme stop as a clone tracked in the grid.
        /// The gradient is stored as a clone and the stop color pushed to combinedColor. Moving
        /// stops also deactivates the palette entry and hides undo.
        /// </summary>
        private void colorGradientHorizontal_GradientColorChanged(object sender, GradientColorChangedEventArgs e)
        {
            this.ctrlNewColor.ComplexColor = new ComplexColor(e.GradientColor);
            if (this.colorGradientHorizontal.ActiveSimpleColor is null)
            {
                return;
            }

            if (this.colorGradientHorizontal.ActiveSimpleColor.IsSolidColor)
            {
                this.simpleColor = new SimpleColor(this.colorGradientHorizontal.ActiveSimpleColor.ColorValue);
                this.isThemeColor = false;
            }
            else
            {
                this.simpleColor = (SimpleColor)this.colorGradientHorizontal.ActiveSimpleColor.Clone();
                TrackThemeColor();
            }

            this.colorBoxPalette.ActiveColor = new ComplexColor((GradientColor)e.GradientColor.Clone());
            this.gradientColor = (GradientColor)e.GradientColor.Clone();
            this.combinedColor.Color = this.simpleColor.ColorValue;
            if (e.PositionsChanged)
            {
                this.colorBoxPalette.Inactive();
                pnlUndo.Visible = false;
            }
        }

        /// <summary>
        /// Vertical counterpart of colorGradientHorizontal_GradientColorChanged, with the same
        /// steps.
        /// </summary>
        private void colorGradientVertical_GradientColorChanged(object sender, GradientColorChangedEventArgs e)
        {
            this.ctrlNewColor.ComplexColor = new ComplexColor(e.GradientColor);
            if (this.colorGradientVertical.ActiveSimpleColor is null)
            {
                return;
            }

            if (this.colorGradientVertical.ActiveSimpleColor.IsSolidColor)
            {
                this.simpleColor = new SimpleColor(this.colorGradientVertical.ActiveSimpleColor.ColorValue);
                this.isThemeColor = false;
            }
            else
            {
                this.simpleColor = (SimpleColor)this.colorGradientVertical.ActiveSimpleColor.Clone();
                TrackThemeColor();
            }

            this.colorBoxPalette.ActiveColor = new ComplexColor((GradientColor)e.GradientColor.Clone());
            this.gradientColor = (GradientColor)e.GradientColor.Clone();
            this.combinedColor.Color = this.simpleColor.ColorValue;
            if (e.PositionsChanged)
            {
                this.colorBoxPalette.Inactive();
                pnlUndo.Visible = false;
            }
        }

        /// <summary>
        /// When the starting color is a theme color, its grid row is selected once the form exists.
        /// The flag that TrackThemeColor sets is cleared again, because no color change follows
        /// here.
        /// </summary>
        private void colorDialog_Load(object sender, EventArgs e)
        {
            if (!this.simpleColor.IsSolidColor)
            {
                TrackThemeColor();
                isThemeColor = false;
            }
        }
        /// <summary>
        /// Wired to chkUndo.CheckedChanged. Setting Checked back to false re-enters this handler,
        /// and that inner call does the restore and clears undoGradientColor, so the outer call
        /// only tidies up. The restore goes through the palette handler, so it takes effect only in
        /// Apply mode.
        /// </summary>
        private void pnlUndo_Click(object sender, EventArgs e)
        {
            this.chkUndo.Checked = false;
            if (this.undoGradientColor != null)
            {
                // The undo bar is still visible at this point, so the palette handler takes no new
                // snapshot of the gradient being replaced.
                colorBoxPalette_ComplexColorChanged(this, new ComplexColorChangedEventArgs(new ComplexColor(this.undoGradientColor)));
            }

            this.colorBoxPalette.Inactive();
            this.undoGradientColor = null;
            this.pnlUndo.Visible = false;
        }

#region helper methods
        /// <summary>
        /// Loads the localized texts. If one lookup throws, the exception is logged and the texts
        /// not yet set keep their layout defaults.
        /// </summary>
        private void InitializeResources()
        {
            try
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorDialog));
                this.Name = resources.GetString("$this.Name");
                this.Text = resources.GetString("$this.Text");
                this.chkSolid.Text = resources.GetString("Solid");
                this.chkGradient.Text = resources.GetString("Gradient");
                this.lblCurrent.Text = resources.GetString("Current");
                this.lblNew.Text = resources.GetString("New");
                this.lblUserDefined.Text = resources.GetString("UserDefined");
                this.lblPreview.Text = resources.GetString("Preview");
                this.pageStandardColors.Text = resources.GetString("StandardColors");
                this.pageThemeColor.Text = resources.GetString("ThemeColors");
                this.btnOk.Text = resources.GetString("OK");
                this.btnCancel.Text = resources.GetString("Cancel");
                this.lblUndo.Text = resources.GetString("lblUndo.Text");
            }
            catch (Exception ex)
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside the quoted literal, and wraps * % [ ] in
        /// brackets so they match literally; for example, a'b* becomes a''b[*].
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            return string.Concat(value.Select(c => c == '\'' ? "''" : "*%[]".IndexOf(c) >= 0 ? "[" + c + "]" : c.ToString()));
        }

        /// <summary>
        /// Applies the per-type visibility, then seeds simpleColor, gradientColor, the previews,
        /// the palette and the first CombinedColor value from the input color.
        /// </summary>
        private void InitializeComponentByType()
        {
            switch (this.colorDialogType)
            {
                case ColorDialogType.Solid:
                    this.colorDiaphaneityBar.Visible = false;
                    this.chkGradient.Visible = false;
                    // Clearing Parent removes the theme tab from the tab control altogether for
                    // Solid dialogs.
                    this.pageThemeColor.Parent = null;
                    this.spiAlpha.Visible = false;
                    break;
                case ColorDialogType.Transparent:
                    this.colorDiaphaneityBar.Visible = true;
                    this.chkGradient.Visible = false;
                    this.spiAlpha.Visible = true;
                    break;
                case ColorDialogType.Gradient:
                    this.colorDiaphaneityBar.Visible = true;
                    this.chkGradient.Visible = true;
                    this.spiAlpha.Visible = true;
                    break;
            }

            if (this.complexColor.IsSimpleColor)
            {
                this.simpleColor = (SimpleColor)complexColor.SimpleColor.Clone();
                // A solid input starts a two-stop horizontal gradient to Transparent, whose first
                // stop is the simpleColor instance itself.
                this.gradientColor = new GradientColor(GradientOrientation.Horizontal, new float[] { 0, 1 }, new SimpleColor[] { this.simpleColor, new SimpleColor(Color.Transparent) });
                this.chkSolid.Checked = true;
            }
            else
            {
                this.gradientColor = (GradientColor)complexColor.GradientColor.Clone();
                // A gradient input starts with a clone of its first stop as the working color.
                this.simpleColor = (SimpleColor)complexColor.GradientColor.SimpleColors.FirstOrDefault()?.Clone();
                this.chkGradient.Checked = true;
            }

            // The Current preview shows the input color unchanged; the New preview gets a clone to
            // change freely.
            this.ctrlCurrentColor.ComplexColor = complexColor;
            this.ctrlNewColor.ComplexColor = (ComplexColor)complexColor.Clone();

            this.colorGradientHorizontal.GradientColor = this.gradientColor;
            this.colorGradientVertical.GradientColor = this.gradientColor;

            this.colorBoxPalette.ColorPalette = this.customColors;

            // A theme color at startup sets the flag, so the first CombinedColor change below
            // keeps its name.
            if (!this.simpleColor.IsSolidColor)
            {
                this.isThemeColor = true;
            }

            this.combinedColor.Color = this.simpleColor.ColorValue;

            if (this.colorDialogType == ColorDialogType.Solid)
            {
                // Solid dialogs have no alpha, so the hex mask accepts 6 digits instead of 8.
                this.txtHex.Properties.MaskSettings.Set("mask", "#[0-9A-Fa-f]{6}");
            }
        }

        /// <summary>
        /// Sets isThemeColor even when the grid is missing or empty. Otherwise it shows the theme
        /// tab and selects the row whose name equals the trimmed ThemeColor. It scrolls when that
        /// row is above the first shown row or more than 10 rows below it; with the first shown row
        /// at 5, row 20 scrolls into view and row 12 does not.
        /// </summary>
        private void TrackThemeColor()
        {
            this.isThemeColor = true;

            if (this.colorDataGridView is null)
            {
                return;
            }

            if (this.colorDataGridView.RowCount == 0)
            {
                return;
            }

            if (this.tabControl1.SelectedTab != this.pageThemeColor)
            {
                this.tabControl1.SelectedTab = this.pageThemeColor;
            }

            DataGridViewRow row = this.colorDataGridView.Rows.Cast<DataGridViewRow>().FirstOrDefault(row => row.Cells[2].Value?.ToString() == this.simpleColor.ThemeColor.Trim());
            if (row != null)
            {
                this.colorDataGridView.Rows[row.Index].Selected = true;
                if (colorDataGridView.FirstDisplayedScrollingRowIndex > row.Index || colorDataGridView.FirstDisplayedScrollingRowIndex + 10 < row.Index)
                {
                    this.colorDataGridView.FirstDisplayedScrollingRowIndex = row.Index;
                }
            }
        }

        // The color passed in may be a copy of the palette entry rather than the same value,
        // so when IndexOf finds nothing the colors are compared with ColorUtils.ARGBEquals().
        internal static int GetPaletteIndex(IList<Color> palette, Color color)
        {
            try
            {
                // IndexOf uses Color.Equals, which also compares name and known-color state, so a
                // named color and an unnamed one with the same ARGB value do not match.
                int result = palette.IndexOf(color);
                if (result == -1)
                {
                    for (int i = 0; i < palette.Count; i++)
                    {
                        if (ColorUtils.ARGBEquals(palette[i], color))
                        {
                            return i;
                        }
                    }
                }
                // -1 when neither search finds the color; any exception is logged and also gives
                // -1.
                return result;
            }
            catch (Exception e)
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile(Assembly.GetExecutingAssembly(), e);
                return -1;
            }
        }
        #endregion
    }
}
