/*
 * Builds and runs a drop-down or in-place editor for the data sources of an XY curve's axes. Start
 * opens a transaction, finds the curve behind the edited object, reads its trend kind and picks
 * the context, then InitializeComponent builds the rows for that kind, taking each control's
 * position and tab index from resources keyed by the kind's name. The saveTrendSource flag is
 * shared by all paths: Start with a value, a commit and OnOK set it, while Escape and OnCancel
 * clear it. End hands the flag to the curve, finishes the transaction and tears the controls down,
 * so each Start needs a matching End before the control is reused.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>
	/// Specifies a class that uses a drop-down control to provide a user interface for changing the XYCurve-specific HMI object attribute value.
	/// </summary>
	public class XYCurveControl : TemplateUIEditorControl, IAdvancedDropDownHolderSupport, IKeyPressed
	{
		#region Members
		/// <summary>
		/// The save Trend (X-, Y- or TimeAxis) source state;
		/// true, if setting are to be saved, else false.
		/// </summary>
		private bool saveTrendSource = false;

		/// <summary>
		/// The associated UITypeAdapter.
		/// </summary>
		private IUITypeAdapter uiTypeAdapter = null;

		/// <summary>
		/// The width.
		/// </summary>
		private int width = 0;

		/// <summary>
		/// The height.
		/// </summary>
		private int height = 0;

		/// <summary>
		/// Gets or sets the Trend (i.E. archive, rtarchive) kind.
		/// </summary>
		private XYTrendType KindOfTrend { get; set; }

		/// <summary>
		/// The template UI editor host containing all property controls.
		/// </summary>
		private TemplateUIEditorHost templateUIEditorHost = null;

        /// <summary>
        /// Indicates if the control is used as inplace control.
        /// </summary>
        private bool isInplace = false;

        /// <summary>
        /// The transaction object.
        /// </summary>
        private UtahTransaction transaction = null;

        /// <summary>
        /// Occurs when a key that finishes or cancels the editing is pressed.
        /// </summary>
        public event KeyEventHandler KeyPressed;
        #endregion

        #region GUI
        /// <summary>
        /// Recreated by every InitializeComponent call; each control's Tag holds the property name
        /// it edits, and which rows are added to the host depends on the trend kind.
        /// </summary>
        private Label label_dataLog;
        private UITypeControl uiTypeControl_dataLog;
        private Label label_xValues;
        private UITypeControl uiTypeControl_xValues;
        private Label label_xDisplayName;
        private UITypeControl uiTypeControl_xDisplayName;
        private Label label_xUpdateCycle;
        private UITypeControl uiTypeControl_xUpdateCycle;
        private Label label_xSec;
        private Label label_yValues;
        private UITypeControl uiTypeControl_yValues;
        private Label label_yDisplayName;
        private UITypeControl uiTypeControl_yDisplayName;

        /// <summary>
        /// XYCurve Property ValidBackColor.
        /// </summary>
        internal static Color PropertyValidBackColor = Color.White;
        /// <summary>
        /// XYCurve Property InvalidBackColor.
        /// </summary>
        internal static Color PropertyInvalidBackColor = Utah.Common.UI.Theme.Colors.GridCellInvalidBackground;
        /// <summary>
        /// XYCurve Property DisabledBackColor.
        /// </summary>
        internal static Color PropertyDisabledBackColor = Utah.Common.UI.Theme.Colors.DialogBackgroundDefault;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public XYCurveControl() : this(false)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="isInplace">True if the control is used as inplate control.</param>
        public XYCurveControl(bool isInplace)
        {
            // These two base flags are what the IAdvancedDropDownHolderSupport properties report
            // back to the drop-down holder.
            advancedButtonSupport = true;
            bResizeSupported = true;
            // Read later by OnLeave, to commit on focus loss, and by InitializeComponent, to
            // choose the background and resize the parents.
            this.isInplace = isInplace;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Refer to base.Start()
        /// </summary>
        /// <param name="typeContext">Refer to base.Start()</param>
        /// <param name="context">Refer to base.Start()</param>
        /// <param name="value">Refer to base.Start()</param>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            base.Start(typeContext, context, value);

            // Bug 151279: User additions in the configuration elements are missing
            MultiLanguageString sourceSettings = new MultiLanguageString("SourceSettings", GetType());
            // Created before the null-value check, so End finds a transaction to finish whenever
            // this returns non-null, even if no controls were built.
            transaction = UtahTransaction.CreateTransaction(sourceSettings, this.context, true);

            // With no value, no controls are built and saveTrendSource keeps its false value.
            if (value == null)
            {
                return;
            }

            saveTrendSource = true;

            if (this.typeContext != null)
            {
                IHmiObject hmiObject = this.typeContext.Instance as IHmiObject;
                if (hmiObject != null)
                {
                    // If the wrapped object is not an XY curve, SelectedObject gets null and the
                    // trend kind keeps its previous value.
                    IHmiXYCurve curveObject = hmiObject.BaseHmiObject as IHmiXYCurve;
                    this.SelectedObject = curveObject;
                    if (this.SelectedObject != null)
                    {
                        curveObject.InitTrendSource();
                        // The kind chooses the layout: Tag adds the X update-cycle row, Archive
                        // adds the data-log row, Array adds neither, and the remaining kinds leave
                        // the X and Y value tags empty.
                        this.KindOfTrend = curveObject.ProxyTrendType;
                    }

                    // The service is looked up on the parameter typeContext, not on the field
                    // checked above.
                    this.uiTypeAdapter = (typeContext.GetService(typeof(IUITypeAdapter))) as IUITypeAdapter;
                    if (this.uiTypeAdapter != null && this.uiTypeAdapter.Context != null)
                    {
                        // The adapter's context wins over any context already held; the parameter
                        // is only the fallback below.
                        this.context = this.uiTypeAdapter.Context;
                    }
                }
            }

            if (this.context == null)
            {
                this.context = context;
            }
            // Must run last, because it reads KindOfTrend for its resource keys and hands context
            // and SelectedObject to the host.
            this.InitializeComponent();
        }

        /// <summary>
        /// Refer to base.End()
        /// </summary>
        public override void End()
        {
            // The curve is given the flag, so a cancelled edit passes false and a committed or
            // confirmed one passes true.
            if (SelectedObject != null)
            {
                ((IHmiXYCurve)SelectedObject).SetTrendSourceProperties(saveTrendSource);
            }

            if (transaction != null)
            {
                UtahTransaction.FinishUtahTransaction(transaction, true);
            }

            // Called after the write-back and the transaction finish, and before the local
            // references and controls are dropped.
            base.End();

            selectedObject = null;
            if (templateUIEditorHost != null)
            {
                // Runs backwards because disposing a WinForms child removes it from its parent's
                // collection, which would shift the indices of a forward loop.
                for (int i = templateUIEditorHost.Controls.Count - 1; i >= 0; i--)
                {
                    templateUIEditorHost.Controls[i].Dispose();
                }
            }
            // The host itself is kept and reused by the next InitializeComponent, which only
            // creates it when the field is null.
            templateUIEditorHost?.Controls.Clear();

            // After ending the editor for the next usage it must be ensured that the mstatic Contructior
            // will work properly again!
            saveTrendSource = false;
            // Removes the host from this control, so the next InitializeComponent can add it
            // again.
            Controls.Clear();
        }

        /// <summary>
        /// Refer to base.Value
        /// </summary>
        public override object Value { get => "Dummy" /* Set text always to "Dummy" to avoid any update of named properties */; set { } }
        #endregion

        #region event handler

        /// <summary>
        /// Occurs when the control leaves.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> containing event data.</param>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // Inplace, losing focus counts as a commit with F2, so leaving the cell keeps the
            // edit, unless the focus is lost while Escape is cancelling it.
            if (isInplace && !inUndoChanges)
            {
                CommitChanges(Keys.F2);
            }
        }

        /// <summary>
        /// Process mnemonic keys
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        bool inProcessDialogKey = false;
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Re-entry guard: a KeyPressed handler or the base processing can route a key back
            // here, and the nested call reports it as unhandled.
            if (inProcessDialogKey)
            {
                return false;
            }

            inProcessDialogKey = true;
            bool processed;
            if (keyData == Keys.Enter || keyData == Keys.F2)
            {
                // Without a listener, Enter is turned into F4. For example, Enter with no
                // subscriber sets the save flag in CommitChanges and then passes F4, not Enter, to
                // the base.
                if (keyData == Keys.Enter && KeyPressed == null)
                {
                    keyData = Keys.F4;
                }

                CommitChanges(keyData);
                // Commit runs first so the flag is already true when the base acts on the key.
                processed = base.ProcessDialogKey(keyData);
            }
            else if (keyData == Keys.Escape)
            {
                UndoChanges(keyData);
                // Escape is always reported as handled and never reaches the base.
                processed = true;
            }
            else
            {
                processed = base.ProcessDialogKey(keyData);
            }

            inProcessDialogKey = false;
            // The guard is cleared before returning, so the next key is processed normally; an
            // exception thrown above would leave it set.
            return processed;
        }

        bool inUndoChanges = false;
        private void UndoChanges(Keys keyData)
        {
            // Guards against the re-entry that a KeyPressed handler could cause.
            if (inUndoChanges)
            {
                return;
            }

            // While this is true, OnLeave skips its commit, so a focus loss caused by cancelling
            // cannot turn the cancel back into a save.
            inUndoChanges = true;

            // Cleared first, so End tells the curve to discard the edit whichever branch closes
            // the editor.
            saveTrendSource = false;

            if (KeyPressed != null)
            {
                KeyPressed(this, new KeyEventArgs(keyData));
            }
            else
            {
                // Without a listener, the editor closes itself.
                CloseEditor();
            }

            inUndoChanges = false;
        }

        bool inCommitChanges = false;
        private void CommitChanges(Keys keyData)
        {
            // A KeyPressed handler that moves focus raises OnLeave, which calls back here; the
            // guard stops that second commit.
            if (inCommitChanges)
            {
                return;
            }

            inCommitChanges = true;

            // If we want to switch the control without serious change in the value -> Escape
            saveTrendSource = true;

            // If all data are gathered
            KeyPressed?.Invoke(this, new KeyEventArgs(keyData));

            inCommitChanges = false;
        }
        #endregion

        #region IAdvancedDropDownHolderSupport Members
        /// <summary>
        /// Gets a value indicating whether show the Advanced Configuration button.
        /// </summary>
        bool IAdvancedDropDownHolderSupport.ButtonSupport => this.advancedButtonSupport;

        /// <summary>
        /// Gets a value indicating whether allow user resizing of the dropdown control
        /// </summary>
        bool IAdvancedDropDownHolderSupport.SupportUserResize => this.bResizeSupported;

        /// <summary>
        /// Will be called whenever an element of the curve configuration data is changed
        /// </summary>
        void IAdvancedDropDownHolderSupport.OnOK()
        {
            // Marks the edit for saving, so End passes true to the curve.
            saveTrendSource = true;
        }

        /// <summary>
        /// Will be called when the curve configuration is canceled
        /// </summary>
        void IAdvancedDropDownHolderSupport.OnCancel()
        {
            saveTrendSource = false;
            // Records the cancel in the base class field as well.
            advancedButtonSupportCancelPressed = true;
        }
        #endregion

        #region Dispose Methods
        /// <summary>
        /// Release all managed resources.
        /// </summary>
        /// <param name="disposing">
        /// If set to true, release managed resources;
        /// otherwise, don't touch managed resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Drops the reference to the edited curve so it is not held by a disposed control.
                selectedObject = null;

                if (transaction != null)
                {
                    ((IDisposable)transaction).Dispose();
                    // Nulled so a second Dispose call skips the transaction.
                    transaction = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The base releases its own resources last, after this class has released what it
            // holds.
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer? components = null;
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Initialize all controls UI controls.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(XYCurveControl));

            if (templateUIEditorHost == null)
            {
                templateUIEditorHost = new TemplateUIEditorHost();
            }

            templateUIEditorHost.SuspendLayout();

            string xValues = string.Empty;
            string yValues = string.Empty;
            string archiveExtra = "Archive";
            string xDisplayName = "XAxisDisplayName";
            string yDisplayName = "YAxisDisplayName";
            string xUpdateCycle = "XAxisPulse";

            bool isArchiveTrend = false;
            bool isRTArchiveTrend = false;

            string tagTabIndex = "_" + KindOfTrend.ToString() + ".TabIndex";
            string tagLocation = "_" + KindOfTrend.ToString() + ".Location";
            Size overallSize = (Size)resources.GetObject(KindOfTrend.ToString() + ".Size");

            switch (KindOfTrend)
            {
                case XYTrendType.Tag:
                    isArchiveTrend = true;
                    xValues = "XAxisTrendTag";
                    yValues = "YAxisTrendTag";
                    break;

                case XYTrendType.Array:
                    xValues = "XAxisArrayTag";
                    yValues = "YAxisArrayTag";
                    break;

                case XYTrendType.Archive:
                    isRTArchiveTrend = true;
                    xValues = "XAxisArchiveEntry";
                    yValues = "YAxisArchiveEntry";
                    break;

                case XYTrendType.Archivevalue:
                    break;

                case XYTrendType.MaxId:
                    break;

                default:
                    break;
            }

            // 
            // label_dataLog
            // 
            this.label_dataLog = new Label();
            this.uiTypeControl_dataLog = new UITypeControl();
            this.uiTypeControl_xValues = new UITypeControl();
            this.label_xValues = new Label();
            this.uiTypeControl_xDisplayName = new UITypeControl();
            this.label_xDisplayName = new Label();
            this.label_xUpdateCycle = new Label();
            this.uiTypeControl_xUpdateCycle = new UITypeControl();
            this.label_xSec = new Label();
            this.uiTypeControl_yDisplayName = new UITypeControl();
            this.uiTypeControl_yValues = new UITypeControl();
            this.label_yDisplayName = new Label();
            this.label_yValues = new Label();

            if (isRTArchiveTrend)
            {
                //
                // label_dataLog
                //
                resources.ApplyResources(this.label_dataLog, "label_dataLog");
                this.label_dataLog.ForeColor = Color.Black;
                this.label_dataLog.Image = null;
                this.label_dataLog.ImageAlign = ContentAlignment.MiddleLeft;
                this.label_dataLog.ImageIndex = 0;
                this.label_dataLog.Name = "label_dataLog";
                this.label_dataLog.Tag = archiveExtra;
                this.label_dataLog.TextAlign = ContentAlignment.MiddleRight;
                //
                // uiTypeControl_dataLog
                //
                resources.ApplyResources(this.uiTypeControl_dataLog, "uiTypeControl_dataLog");
                this.uiTypeControl_dataLog.BackColor = Color.FromArgb(245, 245, 245);
                this.uiTypeControl_dataLog.BorderStyleFlat = BorderStyle.None;
                this.uiTypeControl_dataLog.Name = "uiTypeControl_dataLog";
                this.uiTypeControl_dataLog.Tag = archiveExtra;
            }

            // 
            // label_xValue
            // 
            resources.ApplyResources(this.label_xValues, "label_xValues");
            this.label_xValues.ForeColor = Color.Black;
            this.label_xValues.Image = null;
            this.label_xValues.ImageAlign = ContentAlignment.MiddleLeft;
            this.label_xValues.ImageIndex = 0;
            this.label_xValues.Name = "label_xValues";
            this.label_xValues.Tag = xValues;
            this.label_xValues.TextAlign = ContentAlignment.MiddleRight;
            this.label_xValues.Location = (Point)resources.GetObject("label_xValues" + tagLocation);
            this.label_xValues.TabIndex = (int)resources.GetObject("label_xValues" + tagTabIndex);
            // 
            // uiTypeControl_value
            // 
            resources.ApplyResources(this.uiTypeControl_xValues, "uiTypeControl_xValues");
            this.uiTypeControl_xValues.BackColor = Color.FromArgb(245, 245, 245);
            this.uiTypeControl_xValues.BorderStyleFlat = BorderStyle.None;
            this.uiTypeControl_xValues.Name = "uiTypeControl_xValues";
            this.uiTypeControl_xValues.Tag = xValues;
            this.uiTypeControl_xValues.Location = (Point)resources.GetObject("uiTypeControl_xValues" + tagLocation);
            this.uiTypeControl_xValues.TabIndex = (int)resources.GetObject("uiTypeControl_xValues" + tagTabIndex);
            // 
            // uiTypeControl_xDisplayName
            // 
            resources.ApplyResources(this.uiTypeControl_xDisplayName, "uiTypeControl_xDisplayName");
            this.uiTypeControl_xDisplayName.BackColor = Color.FromArgb(245, 245, 245);
            this.uiTypeControl_xDisplayName.BorderStyleFlat = BorderStyle.None;
            this.uiTypeControl_xDisplayName.Name = "uiTypeControl_xDisplayName";
            this.uiTypeControl_xDisplayName.Tag = xDisplayName;
            this.uiTypeControl_xDisplayName.Location = (Point)resources.GetObject("uiTypeControl_xDisplayName" + tagLocation);
            this.uiTypeControl_xDisplayName.TabIndex = (int)resources.GetObject("uiTypeControl_xDisplayName" + tagTabIndex);
            // 
            // label_xDisplayName
            // 
            resources.ApplyResources(this.label_xDisplayName, "label_xDisplayName");
            this.label_xDisplayName.ForeColor = Color.Black;
            this.label_xDisplayName.Image = null;
            this.label_xDisplayName.ImageAlign = ContentAlignment.MiddleLeft;
            this.label_xDisplayName.ImageIndex = 0;
            this.label_xDisplayName.Name = "label_xDisplayName";
            this.label_xDisplayName.Tag = xDisplayName;
            this.label_xDisplayName.TextAlign = ContentAlignment.MiddleRight;
            this.label_xDisplayName.Location = (Point)resources.GetObject("label_xDisplayName" + tagLocation);
            this.label_xDisplayName.TabIndex = (int)resources.GetObject("label_xDisplayName" + tagTabIndex);

            // 
            // label_yDisplayName
            // 
            resources.ApplyResources(this.label_yDisplayName, "label_yDisplayName");
            this.label_yDisplayName.ForeColor = Color.Black;
            this.label_yDisplayName.Image = null;
            this.label_yDisplayName.ImageAlign = ContentAlignment.MiddleLeft;
            this.label_yDisplayName.ImageIndex = 0;
            this.label_yDisplayName.Name = "label_yDisplayName";
            this.label_yDisplayName.TextAlign = ContentAlignment.MiddleRight;
            this.label_yDisplayName.Tag = yDisplayName;
            this.label_yDisplayName.Location = (Point)resources.GetObject("label_yDisplayName" + tagLocation);
            this.label_yDisplayName.TabIndex = (int)resources.GetObject("label_yDisplayName" + tagTabIndex);

            // 
            // uiTypeControl_yDisplayName
            // 
            resources.ApplyResources(this.uiTypeControl_yDisplayName, "uiTypeControl_yDisplayName");
            this.uiTypeControl_yDisplayName.BackColor = Color.FromArgb(245, 245, 245);
            this.uiTypeControl_yDisplayName.BorderStyleFlat = BorderStyle.None;
            this.uiTypeControl_yDisplayName.Name = "uiTypeControl_yDisplayName";
            this.uiTypeControl_yDisplayName.Tag = yDisplayName;
            this.uiTypeControl_yDisplayName.Location = (Point)resources.GetObject("uiTypeControl_yDisplayName" + tagLocation);
            this.uiTypeControl_yDisplayName.TabIndex = (int)resources.GetObject("uiTypeControl_yDisplayName" + tagTabIndex);
            // 
            // label_yValues
            // 
            resources.ApplyResources(this.label_yValues, "label_yValues");
            this.label_yValues.ForeColor = Color.Black;
            this.label_yValues.Image = null;
            this.label_yValues.ImageAlign = ContentAlignment.MiddleLeft;
            this.label_yValues.ImageIndex = 0;
            this.label_yValues.Name = "label_yValues";
            this.label_yValues.TextAlign = ContentAlignment.MiddleRight;
            this.label_yValues.Tag = yValues;
            this.label_yValues.Location = (Point)resources.GetObject("label_yValues" + tagLocation);
            this.label_yValues.TabIndex = (int)resources.GetObject("label_yValues" + tagTabIndex);
            // 
            // uiTypeControl_yValues
            // 
            resources.ApplyResources(this.uiTypeControl_yValues, "uiTypeControl_yValues");
            this.uiTypeControl_yValues.BackColor = Color.FromArgb(245, 245, 245);
            this.uiTypeControl_yValues.BorderStyleFlat = BorderStyle.None;
            this.uiTypeControl_yValues.Name = "uiTypeControl_yValues";
            this.uiTypeControl_yValues.Tag = yValues;
            this.uiTypeControl_yValues.Location = (Point)resources.GetObject("uiTypeControl_yValues" + tagLocation);
            this.uiTypeControl_yValues.TabIndex = (int)resources.GetObject("uiTypeControl_yValues" + tagTabIndex);

            if (isArchiveTrend)
            {
                // 
                // label_xUpdateCycle
                // 
                resources.ApplyResources(this.label_xUpdateCycle, "label_xUpdateCycle");
                this.label_xUpdateCycle.ForeColor = Color.Black;
                this.label_xUpdateCycle.Image = null;
                this.label_xUpdateCycle.ImageAlign = ContentAlignment.MiddleLeft;
                this.label_xUpdateCycle.ImageIndex = 0;
                this.label_xUpdateCycle.Name = "label_xUpdateCycle";
                this.label_xUpdateCycle.TextAlign = ContentAlignment.MiddleRight;
                this.label_xUpdateCycle.Tag = xUpdateCycle;
                this.label_xUpdateCycle.Location = (Point)resources.GetObject("label_xUpdateCycle" + tagLocation);
                this.label_xUpdateCycle.TabIndex = (int)resources.GetObject("label_xUpdateCycle" + tagTabIndex);
                // 
                // uiTypeControl_xUpdateCycle
                // 
                resources.ApplyResources(this.uiTypeControl_xUpdateCycle, "uiTypeControl_xUpdateCycle");
                this.uiTypeControl_xUpdateCycle.BackColor = Color.FromArgb(245, 245, 245);
                this.uiTypeControl_xUpdateCycle.BorderStyleFlat = BorderStyle.None;
                this.uiTypeControl_xUpdateCycle.Name = "uiTypeControl_xUpdateCycle";
                this.uiTypeControl_xUpdateCycle.Tag = xUpdateCycle;
                this.uiTypeControl_xUpdateCycle.Location = (Point)resources.GetObject("uiTypeControl_xUpdateCycle" + tagLocation);
                this.uiTypeControl_xUpdateCycle.TabIndex = (int)resources.GetObject("uiTypeControl_xUpdateCycle" + tagTabIndex);
                // 
                // label_xSec
                // 
                resources.ApplyResources(this.label_xSec, "label_xSec");
                this.label_xSec.ForeColor = Color.Black;
                this.label_xSec.Image = null;
                this.label_xSec.ImageAlign = ContentAlignment.MiddleLeft;
                this.label_xSec.ImageIndex = 0;
                this.label_xSec.Name = "label_xSec";
                this.label_xSec.TextAlign = ContentAlignment.MiddleLeft;
                this.label_xSec.Tag = xUpdateCycle;
                this.label_xSec.Location = (Point)resources.GetObject("label_xSec" + tagLocation);
                this.label_xSec.TabIndex = (int)resources.GetObject("label_xSec" + tagTabIndex);
            }

            templateUIEditorHost.Controls.AddRange(new Control[] {
            this.uiTypeControl_xDisplayName, this.uiTypeControl_xValues, this.label_xDisplayName, this.label_xValues,
            this.uiTypeControl_yDisplayName, this.uiTypeControl_yValues, this.label_yDisplayName, this.label_yValues });

            if (isArchiveTrend)
            {
                templateUIEditorHost.Controls.Add(this.uiTypeControl_xUpdateCycle);
                templateUIEditorHost.Controls.Add(this.label_xSec);
                templateUIEditorHost.Controls.Add(this.label_xUpdateCycle);
            }

            if (isRTArchiveTrend)
            {
                templateUIEditorHost.Controls.Add(this.label_dataLog);
                templateUIEditorHost.Controls.Add(this.uiTypeControl_dataLog);
            }
            resources.ApplyResources(this, "$this");

            this.Size = overallSize;
            Controls.Add(templateUIEditorHost);

            width = Width;
            height = Height;

            templateUIEditorHost.SnapInContext = context;
            templateUIEditorHost.SelectedObject = this.SelectedObject;

            templateUIEditorHost.AnimationIndex = 0;
            templateUIEditorHost.Size = Size;
            templateUIEditorHost.BackColor = Utah.Common.UI.Theme.Colors.GridNoInputBackground;
            templateUIEditorHost.Dock = DockStyle.None;
            templateUIEditorHost.Name = "templateUIEditorHost";
            templateUIEditorHost.Location = new Point(0, 0);
            templateUIEditorHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            templateUIEditorHost.TabIndex = 0;
            templateUIEditorHost.TextDisplay = null;
            templateUIEditorHost.ResumeLayout(false);

            ResumeLayout(false);

            if (isInplace)
            {
                this.BackColor = Utah.Common.UI.Theme.Colors.DialogBackgroundDefault;
                if (Parent != null)
                {
                    Parent.Height = this.height;
                    Parent.Width = this.width;

                    if (Parent.Parent != null)
                    {
                        Parent.Parent.Height = this.height;
                        Parent.Parent.Width = this.width;
                    }
                }
            }
            else
            {
                this.BackColor = Utah.Common.UI.Theme.Colors.DialogBackgroundLightLight;
            }
        }
        #endregion
    }
}
