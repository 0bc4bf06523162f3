/*
 * Implements a Windows Forms user control that shows how a trace trigger of a chosen kind is set
 * up. It shows a picture of the trigger condition on the left and, beside it, up to three operand
 * text boxes with operator labels or a 64-bit pattern editor. Setting Type runs SetTriggerType,
 * which swaps the picture and assigns operator texts and tool tips for that kind, then raises
 * TypeChanged. VisibleChanged handlers tie each companion label's visibility to its control. The
 * constructor builds the children, localizes labels, connects the tool tip and error providers and
 * hooks the handlers, and Dispose undoes those steps before releasing the providers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.TechTrace.Device.Plc.CultureInvariant;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.UI.Control;
using Resources = Siemens.TechTrace.Device.Plc.CultureVariant.Resources;
using InvariantResources = Siemens.TechTrace.Device.Plc.CultureInvariant.Resources;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// Scales by font from a 6 by 13 base set in the constructor; the designer lays it out at 470
    /// by 114 pixels with the picture on the left and the inputs to its right.
    /// </summary>
    internal sealed class TriggerControl : DpiAwareUserControl
    {
        #region Fields

        /// <summary>
        /// Backing field for Type; starts as Empty, the enum's zero value, and is written only by
        /// SetTriggerType.
        /// </summary>
        private TriggerType m_TriggerType;

        /// <summary>
        /// Help provider created by TipInfoProviderFactory; owned here and disposed in Dispose
        /// after both registered sources have been unregistered.
        /// </summary>
        private ITipInfoProvider m_HelpProvider;
        /// <summary>
        /// Registered for this control and with the help provider in InitializeHelpConnection;
        /// disposed in Dispose.
        /// </summary>
        private ErrorProvider m_ErrorProvider;
        private readonly ToolTipInfo m_EmptyToolTipInfo;

        private IContainer components;
        /// <summary>
        /// Public so the owner can read and fill the operand values; the tab order runs top,
        /// middle, bottom.
        /// </summary>
        public TextBox textBoxTop;
        public TextBox textBoxBottom;
        public TextBox textBoxMiddle;
        public BitPattern64Control pattern64Control;
        /// <summary>
        /// Tool tip sources, each with its own help ID and localized text; SetTriggerType attaches
        /// one to each operand box that the chosen trigger kind uses.
        /// </summary>
        private ToolTipInfo compareOperationValueEqualsToolTipInfo;
        private ToolTipInfo compareOperationValueUnequalsToolTipInfo;
        private ToolTipInfo compareOperationSignalFallingValueEqualsToolTipInfo;
        private ToolTipInfo compareOperationSignalRisingValueEqualsToolTipInfo;
        private ToolTipInfo compareOperationLessOrEqualToolTipInfo;
        private ToolTipInfo compareOperationGreaterOrEqualToolTipInfo;
        private ToolTipInfo compareOperationGreaterThanToolTipInfo;
        private ToolTipInfo compareOperationLessThanToolTipInfo;
        /// <summary>
        /// Container tool tip that InitializeHelpConnection auto-connects to the child controls.
        /// </summary>
        private ToolTipInfo toolTipContainerInfo;
        /// <summary>
        /// Shows the picture for the current trigger kind; SetTriggerType leaves it hidden for
        /// Empty.
        /// </summary>
        private GraphicsContainer graphicsType;
        /// <summary>
        /// Operator labels left of each text box; SetTriggerType sets their text per kind, and
        /// their visibility follows the matching box.
        /// </summary>
        private Label lblOperatorTop;
        private Label lblOperatorMiddle;
        private Label lblOperatorBottom;
        private Label lblTimeLabel;
        private Label lblBit0;
        private Label lblBit7;

        #endregion Fields

        #region Interface

        /// <summary>
        /// Setting the current value again is a no-op and raises no event. On a disposed control
        /// the setter throws ObjectDisposedException before comparing. For example, going from
        /// Empty to InRange updates the view and raises TypeChanged once; setting InRange a second
        /// time does nothing.
        /// </summary>
        public TriggerType Type {
            get { return m_TriggerType; }
            set {
                ThrowIfDisposed();
                if (m_TriggerType == value) return;
                SetTriggerType(value);
                OnTypeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised after the view has been updated for a new Type; the constructor's initial Empty
        /// setup does not raise it.
        /// </summary>
        public event EventHandler<EventArgs> TypeChanged;

        #endregion Interface

        #region Construction

        public TriggerControl()
        {
            // Layout is suspended while children are created and configured so that it runs once,
            // at ResumeLayout and PerformLayout below.
            SuspendLayout();
            this.ApplyAutoScaleDimension(new SizeF(6F, 13F));
            this.ApplyAutoScaleMode(System.Windows.Forms.AutoScaleMode.Font);

            m_EmptyToolTipInfo = null;
            // Must run before the localized texts, help connection and subscriptions below, which
            // all use the child controls created here.
            InitializeComponent();

            // set localized text
            lblTimeLabel.MultiLanguageText = new MultiLanguageString("lblTimeLabel.Text",
                typeof(CultureVariant.TriggerControl));
            lblBit0.MultiLanguageText = new MultiLanguageString("lblBit0.Text",
                typeof(CultureVariant.TriggerControl));
            lblBit7.MultiLanguageText = new MultiLanguageString("lblBit7.Text",
                typeof(CultureVariant.TriggerControl));

            InitializeHelpConnection();

            SubscribeControlEvents();
            // Sets up the view for Empty directly rather than through Type, so no TypeChanged is
            // raised and the picture stays hidden.
            SetTriggerType(TriggerType.Empty);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Every handler attached here is detached in UnsubscribeControlEvents during Dispose, so
        /// the two lists must stay matched.
        /// </summary>
        private void SubscribeControlEvents()
        {
            textBoxTop.VisibleChanged += TextBoxTopVisibleChanged;
            textBoxMiddle.VisibleChanged += TextBoxMiddleVisibleChanged;
            textBoxBottom.VisibleChanged += TextBoxBottomVisibleChanged;
            pattern64Control.VisibleChanged += Pattern64ControlVisibleChanged;
            graphicsType.VisibleChanged += GraphicsTypeVisibleChanged;
        }

        private void UnsubscribeControlEvents()
        {
            textBoxTop.VisibleChanged -= TextBoxTopVisibleChanged;
            textBoxMiddle.VisibleChanged -= TextBoxMiddleVisibleChanged;
            textBoxBottom.VisibleChanged -= TextBoxBottomVisibleChanged;
            pattern64Control.VisibleChanged -= Pattern64ControlVisibleChanged;
            graphicsType.VisibleChanged -= GraphicsTypeVisibleChanged;
        }

        /// <summary>
        ///  Keep operator labels visible if corresponding text box is visible
        /// </summary>
        private void TextBoxTopVisibleChanged(object sender, EventArgs e)
        {
            lblOperatorTop.Visible = textBoxTop.Visible;
        }

        private void TextBoxMiddleVisibleChanged(object sender, EventArgs e)
        {
            lblOperatorMiddle.Visible = textBoxMiddle.Visible;
        }

        private void TextBoxBottomVisibleChanged(object sender, EventArgs e)
        {
            lblOperatorBottom.Visible = textBoxBottom.Visible;
        }

        /// <summary>
        /// Both bit-index captions follow the pattern editor; all three start hidden in the
        /// designer setup.
        /// </summary>
        private void Pattern64ControlVisibleChanged(object sender, EventArgs e)
        {
            lblBit0.Visible = pattern64Control.Visible;
            lblBit7.Visible = pattern64Control.Visible;
        }

        /// <summary>
        /// Make sure that labels representing time state is visible as long
        /// as graphics container which represent sequence diagram is visible
        /// </summary>
        private void GraphicsTypeVisibleChanged(object sender, EventArgs e)
        {
            lblTimeLabel.Visible = graphicsType.Visible;
        }

        /// <summary>
        /// Creates the help provider and registers two sources with it: the container tool tip,
        /// after auto-connecting it to the children, and a new error provider bound to this
        /// control.
        /// </summary>
        private void InitializeHelpConnection() 
        {
            m_HelpProvider = TipInfoProviderFactory.Create();
            // attaches recursively ToolTipInfoProvider to all child controls
            // of this
            toolTipContainerInfo.AutoConnect(this);
            m_HelpProvider.Register(toolTipContainerInfo);

            m_ErrorProvider = new ErrorProvider();
            ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);
            m_HelpProvider.Register(m_ErrorProvider);
        }

        /// <summary>
        /// Reverses InitializeHelpConnection's registrations but disposes nothing; Dispose calls
        /// this before disposing the providers.
        /// </summary>
        private void UninitializeHelpConnection() 
        {
            m_HelpProvider.Unregister(toolTipContainerInfo);
            m_HelpProvider.Unregister(m_ErrorProvider);

            ErrorProvider.UnRegisterErrorProvider(this);
        }

        private void OnTypeChanged(EventArgs e)
        {
            this.FireEventSafe(TypeChanged, e);
        }

        /// <summary>
        /// Stores the new kind and hides the picture. Every kind other than Empty then assigns its
        /// image and shows the picture again, so Empty, or a value with no case, leaves it hidden.
        /// Kinds compared against one value use the middle label and box, range kinds use the top
        /// and bottom ones, and the remaining kinds change only the picture.
        /// </summary>
        private void SetTriggerType(TriggerType value)
        {
            m_TriggerType = value;
            graphicsType.Hide();
            
            if (null != m_EmptyToolTipInfo)
            {
                m_EmptyToolTipInfo.SetToolTip(textBoxTop);
                m_EmptyToolTipInfo.SetToolTip(textBoxMiddle);
                m_EmptyToolTipInfo.SetToolTip(textBoxBottom);
            }

            switch (m_TriggerType)
            {
                case TriggerType.Immediatelly:
                    graphicsType.Image = InvariantResources.RecordImmediately;
                    graphicsType.Show();
                    break;
                case TriggerType.EqualsTrue:
                    graphicsType.Image = InvariantResources.TagEqTRUE;
                    graphicsType.Show();
                    break;
                case TriggerType.EqualsFalse:
                    graphicsType.Image = InvariantResources.TagEqFALSE;
                    graphicsType.Show();
                    break;
                case TriggerType.FallingEdge:
                    graphicsType.Image = InvariantResources.FallingEdge;
                    graphicsType.Show();
                    break;
                case TriggerType.RisingEdge:
                    graphicsType.Image = InvariantResources.RisingEdge;
                    graphicsType.Show();
                    break;
                // The signal kinds pair the middle box with a comparison: falling uses
                // less-or-equal, rising uses greater-or-equal, each with its own tool tip.
                case TriggerType.FallingSignal:
                    lblOperatorMiddle.MultiLanguageText = new MultiLanguageString("CompareOperationLessOrEqual", typeof(Resources));
                    compareOperationSignalFallingValueEqualsToolTipInfo.SetToolTip(textBoxMiddle);
                    graphicsType.Image = InvariantResources.FallingSignal;
                    graphicsType.Show();
                    break;
                case TriggerType.RisingSignal:
                    lblOperatorMiddle.MultiLanguageText = new MultiLanguageString("CompareOperationGreaterOrEqual", typeof(Resources));
                    compareOperationSignalRisingValueEqualsToolTipInfo.SetToolTip(textBoxMiddle);
                    graphicsType.Image = InvariantResources.RisingSignal;
                    graphicsType.Show();
                    break;
                // A range puts less-or-equal on the top box and greater-or-equal on the bottom;
                // OutRange below uses the strict opposites, greater-than on top and less-than on
                // bottom.
                case TriggerType.InRange:
                    lblOperatorTop.MultiLanguageText = new MultiLanguageString("CompareOperationLessOrEqual", typeof(Resources));
                    compareOperationLessOrEqualToolTipInfo.SetToolTip(textBoxTop);
                    lblOperatorBottom.MultiLanguageText = new MultiLanguageString("CompareOperationGreaterOrEqual", typeof(Resources));
                    compareOperationGreaterOrEqualToolTipInfo.SetToolTip(textBoxBottom);

                    graphicsType.Image = InvariantResources.TagInRange;
                    graphicsType.Show();
                    break;
                case TriggerType.OutRange:
                    lblOperatorTop.MultiLanguageText = new MultiLanguageString("CompareOperationGreaterThan", typeof(Resources));
                    compareOperationGreaterThanToolTipInfo.SetToolTip(textBoxTop);
                    lblOperatorBottom.MultiLanguageText = new MultiLanguageString("CompareOperationLessThan", typeof(Resources));
                    compareOperationLessThanToolTipInfo.SetToolTip(textBoxBottom);
                    graphicsType.Image = InvariantResources.TagOutOfRange;
                    graphicsType.Show();
                    break;
                // The value kinds put the equals operator on the middle label and differ in tool
                // tip and picture.
                case TriggerType.Value:
                    lblOperatorMiddle.MultiLanguageText = new MultiLanguageString("CompareOperationEqual", typeof(Resources));
                    compareOperationValueEqualsToolTipInfo.SetToolTip(textBoxMiddle);
                    graphicsType.Image = InvariantResources.TagEqValue;
                    graphicsType.Show();
                    break;
                case TriggerType.NeqValue:
                    lblOperatorMiddle.MultiLanguageText = new MultiLanguageString("CompareOperationEqual", typeof(Resources));
                    compareOperationValueUnequalsToolTipInfo.SetToolTip(textBoxMiddle);
                    graphicsType.Image = InvariantResources.TagNeqValue;
                    graphicsType.Show();
                    break;
                // Pattern kinds change only the picture; operand entry goes through
                // pattern64Control, whose visibility this method does not set.
                case TriggerType.Pattern:
                    graphicsType.Image = InvariantResources.TagEqBitPattern;
                    graphicsType.Show();
                    break;
                case TriggerType.NeqPattern:
                    graphicsType.Image = InvariantResources.TagNeqBitPattern;
                    graphicsType.Show();
                    break;
                case TriggerType.ValueChange:
                    lblOperatorMiddle.MultiLanguageText = new MultiLanguageString("CompareOperationEqual", typeof(Resources));
                    compareOperationValueUnequalsToolTipInfo.SetToolTip(textBoxMiddle);
                    graphicsType.Image = InvariantResources.TagNeqValue;
                    graphicsType.Show();
                    break;
            }
        }

        /// <summary>
        /// Empty comes first, so it is the default value of m_TriggerType.
        /// </summary>
        public enum TriggerType
        {
            Empty, Immediatelly, EqualsTrue, EqualsFalse, RisingEdge, FallingEdge, RisingSignal, FallingSignal, InRange, OutRange, Value, NeqValue, Pattern, NeqPattern, ValueChange
        }

        /// <summary>
        /// Guards the Type setter; IsDisposed is true once the control has been disposed.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (this.IsDisposed)
                throw new ObjectDisposedException(GetType().ToString());
        }

        #endregion

        /// <summary>
        /// When disposing is true, help registrations and event handlers are removed before the
        /// providers they refer to are disposed. When it is false, only the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Must precede the provider Dispose calls below, because unregistering goes
                // through m_HelpProvider.
                UninitializeHelpConnection();
                UnsubscribeControlEvents();
                m_ErrorProvider.Dispose();
                m_HelpProvider.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBoxTop = new Siemens.Automation.UI.Controls.TextBox();
            this.textBoxBottom = new Siemens.Automation.UI.Controls.TextBox();
            this.textBoxMiddle = new Siemens.Automation.UI.Controls.TextBox();
            this.graphicsType = new Siemens.Automation.UI.Controls.GraphicsContainer();
            this.lblOperatorTop = new Siemens.Automation.UI.Controls.Label();
            this.lblOperatorMiddle = new Siemens.Automation.UI.Controls.Label();
            this.lblOperatorBottom = new Siemens.Automation.UI.Controls.Label();
            this.pattern64Control = new Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector.BitPattern64Control();
            this.lblTimeLabel = new Siemens.Automation.UI.Controls.Label();
            this.lblBit0 = new Siemens.Automation.UI.Controls.Label();
            this.lblBit7 = new Siemens.Automation.UI.Controls.Label();
            this.compareOperationValueEqualsToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            this.compareOperationValueUnequalsToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            this.compareOperationSignalFallingValueEqualsToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            this.compareOperationSignalRisingValueEqualsToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            this.compareOperationLessOrEqualToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            this.compareOperationGreaterOrEqualToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            this.compareOperationGreaterThanToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            this.compareOperationLessThanToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            this.toolTipContainerInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxMiddle)).BeginInit();
            // 
            // textBoxTop
            // 
            this.textBoxTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxTop.Left = 281;
            this.textBoxTop.Top = 23;
            this.textBoxTop.Name = "textBoxTop";
            this.textBoxTop.ShouldValidateValue = true;
            this.textBoxTop.Size = new System.Drawing.Size(186, 18);
            this.textBoxTop.TabIndex = 0;
            this.textBoxTop.Text = "";
            // 
            // textBoxBottom
            // 
            this.textBoxBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxBottom.Left = 281;
            this.textBoxBottom.Top = 77;
            this.textBoxBottom.Name = "textBoxBottom";
            this.textBoxBottom.ShouldValidateValue = true;
            this.textBoxBottom.Size = new System.Drawing.Size(186, 18);
            this.textBoxBottom.TabIndex = 2;
            this.textBoxBottom.Text = "";
            // 
            // textBoxMiddle
            // 
            this.textBoxMiddle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMiddle.Left = 281;
            this.textBoxMiddle.Top = 50;
            this.textBoxMiddle.Name = "textBoxMiddle";
            this.textBoxMiddle.ShouldValidateValue = true;
            this.textBoxMiddle.Size = new System.Drawing.Size(186, 18);
            this.textBoxMiddle.TabIndex = 1;
            this.textBoxMiddle.Text = "";
            // 
            // compareOperationValueEqualsToolTipInfo
            // 
            this.compareOperationValueEqualsToolTipInfo.HelpID = "oh-hlp:CTTFTraceS71215/5120";
            this.compareOperationValueEqualsToolTipInfo.ToolTipStandardText = new MultiLanguageString("ToolTipText_CompareOperationValueEquals", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.TriggerControl));
            // 
            // compareOperationValueUnequalsToolTipInfo
            // 
            this.compareOperationValueUnequalsToolTipInfo.HelpID = "oh-hlp:CTTFTraceS71215/5126";
            this.compareOperationValueUnequalsToolTipInfo.ToolTipStandardText = new MultiLanguageString("ToolTipText_CompareOperationValueUnequals", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.TriggerControl));
            // 
            // compareOperationSignalFallingValueEqualsToolTipInfo
            // 
            this.compareOperationSignalFallingValueEqualsToolTipInfo.HelpID = "oh-hlp:CTTFTraceS71215/5127";
            this.compareOperationSignalFallingValueEqualsToolTipInfo.ToolTipStandardText = new MultiLanguageString("ToolTipText_CompareOperationSignalFallingValueEquals", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.TriggerControl));
            // 
            // compareOperationSignalRisingValueEqualsToolTipInfo
            // 
            this.compareOperationSignalRisingValueEqualsToolTipInfo.HelpID = "oh-hlp:CTTFTraceS71215/5128";
            this.compareOperationSignalRisingValueEqualsToolTipInfo.ToolTipStandardText = new MultiLanguageString("ToolTipText_CompareOperationSignalRisingValueEquals", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.TriggerControl));
            // 
            // compareOperationLessOrEqualToolTipInfo
            // 
            this.compareOperationLessOrEqualToolTipInfo.HelpID = "oh-hlp:CTTFTraceS71215/5121";
            this.compareOperationLessOrEqualToolTipInfo.ToolTipStandardText = new MultiLanguageString("ToolTipText_CompareOperationLessOrEqual", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.TriggerControl));
            // 
            // compareOperationGreaterOrEqualToolTipInfo
            // 
            this.compareOperationGreaterOrEqualToolTipInfo.HelpID = "oh-hlp:CTTFTraceS71215/5122";
            this.compareOperationGreaterOrEqualToolTipInfo.ToolTipStandardText = new MultiLanguageString("ToolTipText_CompareOperationGreaterOrEqual", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.TriggerControl));
            // 
            // compareOperationGreaterThanToolTipInfo
            // 
            this.compareOperationGreaterThanToolTipInfo.HelpID = "oh-hlp:CTTFTraceS71215/5124";
            this.compareOperationGreaterThanToolTipInfo.ToolTipStandardText = new MultiLanguageString("ToolTipText_CompareOperationGreaterThan", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.TriggerControl));
            // 
            // compareOperationLessThanToolTipInfo
            // 
            this.compareOperationLessThanToolTipInfo.HelpID = "oh-hlp:CTTFTraceS71215/5125";
            this.compareOperationLessThanToolTipInfo.ToolTipStandardText = new MultiLanguageString("ToolTipText_CompareOperationLessThan", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.TriggerControl));
            // 
            // toolTipContainerInfo
            // 
            this.toolTipContainerInfo.AccessibleName = "";
            this.toolTipContainerInfo.IsCellTip = false;
            // 
            // graphicsType
            // 
            this.graphicsType.ButtonMode = false;
            this.graphicsType.CanDrawFocusLine = false;
            this.graphicsType.Left = 0;
            this.graphicsType.Top = 0;
            this.graphicsType.Name = "graphicsType";
            this.graphicsType.ResizeMode = Siemens.Automation.UI.Controls.GraphicsContainerResizeModes.ResizeModeFitImageHeightConstWidth;
            this.graphicsType.Size = new System.Drawing.Size(260, 114);
            this.graphicsType.TabIndex = 3;
            this.graphicsType.TabStop = false;
            this.graphicsType.UseVisualStyleBackColor = true;
            // 
            // lblOperatorTop
            // 
            this.lblOperatorTop.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
            this.lblOperatorTop.Location = new System.Drawing.Point(264, 23);
            this.lblOperatorTop.Name = "lblOperatorTop";
            this.lblOperatorTop.SchemaType = Siemens.Automation.UI.Controls.SchemaType.LabelSchemaTypeSubSubheading;
            this.lblOperatorTop.Size = new System.Drawing.Size(12, 18);
            this.lblOperatorTop.Style = Siemens.Automation.UI.Controls.LabelStyle.Default;
            this.lblOperatorTop.TabIndex = 4;
            this.lblOperatorTop.Text = "<";
            // 
            // lblOperatorMiddle
            // 
            this.lblOperatorMiddle.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
            this.lblOperatorMiddle.Location = new System.Drawing.Point(264, 50);
            this.lblOperatorMiddle.Name = "lblOperatorMiddle";
            this.lblOperatorMiddle.SchemaType = Siemens.Automation.UI.Controls.SchemaType.LabelSchemaTypeSubSubheading;
            this.lblOperatorMiddle.Size = new System.Drawing.Size(12, 18);
            this.lblOperatorMiddle.Style = Siemens.Automation.UI.Controls.LabelStyle.Default;
            this.lblOperatorMiddle.TabIndex = 5;
            this.lblOperatorMiddle.Text = "<";
            // 
            // lblOperatorBottom
            // 
            this.lblOperatorBottom.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
            this.lblOperatorBottom.Location = new System.Drawing.Point(264, 76);
            this.lblOperatorBottom.Name = "lblOperatorBottom";
            this.lblOperatorBottom.SchemaType = Siemens.Automation.UI.Controls.SchemaType.LabelSchemaTypeSubSubheading;
            this.lblOperatorBottom.Size = new System.Drawing.Size(12, 18);
            this.lblOperatorBottom.Style = Siemens.Automation.UI.Controls.LabelStyle.Default;
            this.lblOperatorBottom.TabIndex = 6;
            this.lblOperatorBottom.Text = "<";
            // 
            // pattern64Control
            // 
            this.pattern64Control.AutoScroll = true;
            this.pattern64Control.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.pattern64Control.Location = new System.Drawing.Point(264, 19);
            this.pattern64Control.Margin = new System.Windows.Forms.Padding(0);
            this.pattern64Control.Name = "pattern64Control";
            this.pattern64Control.ReadOnly = false;
            this.pattern64Control.ScrollBarCustomizer = null;
            this.pattern64Control.Size = new System.Drawing.Size(206, 94);
            this.pattern64Control.TabIndex = 7;
            this.pattern64Control.ToolTipRequired = true;
            this.pattern64Control.Visible = false;
            // 
            // lblTimeLabel
            // 
            this.lblTimeLabel.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
            this.lblTimeLabel.Location = new System.Drawing.Point(243, 94);
            this.lblTimeLabel.Name = "lblTimeLabel";
            this.lblTimeLabel.SchemaType = Siemens.Automation.UI.Controls.SchemaType.LabelSchemaTypeSubSubheading;
            this.lblTimeLabel.Size = new System.Drawing.Size(19, 18);
            this.lblTimeLabel.Style = Siemens.Automation.UI.Controls.LabelStyle.Default;
            this.lblTimeLabel.TabIndex = 9;
            this.lblTimeLabel.Text = "t";
            this.lblTimeLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblBit0
            // 
            this.lblBit0.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
            this.lblBit0.Location = new System.Drawing.Point(392, 0);
            this.lblBit0.Margin = new System.Windows.Forms.Padding(0);
            this.lblBit0.Name = "lblBit0";
            this.lblBit0.SchemaType = Siemens.Automation.UI.Controls.SchemaType.LabelSchemaTypeDefault;
            this.lblBit0.Size = new System.Drawing.Size(54, 18);
            this.lblBit0.Style = Siemens.Automation.UI.Controls.LabelStyle.Default;
            this.lblBit0.TabIndex = 10;
            this.lblBit0.Text = "0";
            this.lblBit0.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblBit0.Visible = false;
            // 
            // lblBit7
            // 
            this.lblBit7.LabelLines = Siemens.Automation.UI.Controls.LabelLine.Two;
            this.lblBit7.Location = new System.Drawing.Point(312, 0);
            this.lblBit7.Margin = new System.Windows.Forms.Padding(0);
            this.lblBit7.Name = "lblBit7";
            this.lblBit7.SchemaType = Siemens.Automation.UI.Controls.SchemaType.LabelSchemaTypeDefault;
            this.lblBit7.Size = new System.Drawing.Size(54, 18);
            this.lblBit7.Style = Siemens.Automation.UI.Controls.LabelStyle.Default;
            this.lblBit7.TabIndex = 11;
            this.lblBit7.Text = "7";
            this.lblBit7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBit7.Visible = false;
            DpiAwarenessHelper.AddControl(this, this.lblBit7);
            DpiAwarenessHelper.AddControl(this, this.lblBit0);
            DpiAwarenessHelper.AddControl(this, this.lblTimeLabel);
            DpiAwarenessHelper.AddControl(this, this.lblOperatorBottom);
            DpiAwarenessHelper.AddControl(this, this.lblOperatorMiddle);
            DpiAwarenessHelper.AddControl(this, this.lblOperatorTop);
            DpiAwarenessHelper.AddControl(this, this.graphicsType);
            DpiAwarenessHelper.AddControl(this, this.textBoxMiddle);
            DpiAwarenessHelper.AddControl(this, this.textBoxBottom);
            DpiAwarenessHelper.AddControl(this, this.textBoxTop);
            DpiAwarenessHelper.AddControl(this, this.pattern64Control);
            // 
            // TriggerControl
            // 
            this.Name = "TriggerControl";
            this.Size = new System.Drawing.Size(470, 114);
            ((System.ComponentModel.ISupportInitialize)(this.textBoxTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxMiddle)).EndInit();

        }
        #endregion
    }
}
