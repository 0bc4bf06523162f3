namespace Siemens.Welrator.Safety.UI.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.OnlineHelp;
    using Siemens.Automation.UI.Controls;
    using Siemens.Welrator.Safety.UI.General;
    using GroupBox = Siemens.Automation.UI.Controls.GroupBox;
    using Label = Siemens.Automation.UI.Controls.Label;
    using TextBox = Siemens.Automation.UI.Controls.TextBox;

    /// <summary>
    /// Group Box containing controls to control safety serial number identification
    /// </summary>
    internal class GroupBoxSerialNumberIdentification : GroupBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupBoxSerialNumberIdentification"/> class.
        /// </summary>
        /// <param name="safetyView">The safety view.</param>
        /// <param name="toolTipInfoProvider">The tool tip info provider.</param>
        /// <exception cref="ArgumentNullException"><paramref name="safetyView"/> was null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="toolTipInfoProvider"/> was null.</exception>
        public GroupBoxSerialNumberIdentification(ISafetyView safetyView, ITipInfoProvider toolTipInfoProvider)
        {
            // Both arguments are checked before layout, because InitializeComponent uses the view
            // for the adapter and the provider for registration.
            this.SafetyView = safetyView ?? throw new ArgumentNullException(nameof(safetyView));
            this.m_ToolTipInfoProvider = toolTipInfoProvider ?? throw new ArgumentNullException(nameof(toolTipInfoProvider));

            // Unlike the printout group box, tooltips are registered during construction, so the
            // provider is required up front.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the safety view.
        /// </summary>
        /// <value>
        /// The safety view.
        /// </value>
        private ISafetyView SafetyView { get; }

        #region Private fields

        /// <summary>
        /// Info provider for tooltips
        /// </summary>
        private readonly ITipInfoProvider m_ToolTipInfoProvider;

        /// <summary>
        /// The safety serial number identification description label.
        /// </summary>
        private Label m_LabelSerialNumberIdentificationDescription;

        /// <summary>
        /// The safety serial number identification label.
        /// </summary>
        private Label m_LabelSerialNumberIdentification;

        /// <summary>
        /// The safety serial number identification text box.
        /// </summary>
        private TextBox m_TextBoxSerialNumberIdentification;

        /// <summary>
        /// The safety serial number identification text box facade.
        /// </summary>
        private TextBoxFacade m_SerialNumberIdentificationTextBoxFacade;

        /// <summary>
        /// The safety serial number property adapter.
        /// </summary>
        private SerialNumberIdentificationAdapter m_SerialNumberIdentificationPropertyAdapter;

        /// <summary>
        /// Tooltip for <see cref="m_TextBoxSerialNumberIdentification"/>
        /// </summary>
        private ToolTipInfo m_ToolTipInfoSerialNumberIdentification;

        #endregion

        #region Constants

        /// <summary>
        /// The horizontal margin of the controls in group box.
        /// </summary>
        private const int HorizontalMarginOfControls = 12;

        /// <summary>
        /// The width of the group box
        /// </summary>
        private const int WidthOfGroupBox = 620;

        /// <summary>
        /// The width of the controls
        /// </summary>
        private const int WidthOfControls = WidthOfGroupBox - HorizontalMarginOfControls - HorizontalMarginOfControls;

        /// <summary>
        /// Where the first control will start in vertical direction.
        /// </summary>
        private const int TopLocationOfFirstControl = 33;

        /// <summary>
        /// The vertical space between controls of the group box.
        /// </summary>
        private const int VerticalSpaceBetweenControls = 6;

        #endregion

        /// <summary>
        /// Intializes visual components and layout
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.m_LabelSerialNumberIdentificationDescription = new Label
            {
                LabelLines = LabelLine.MultipleLines,
                Location = new Point(HorizontalMarginOfControls, TopLocationOfFirstControl),
                MultiLanguageText = this.GetLocalizedText(nameof(Resources.HeadingLabelSerialNumberIdentificationDescription)),
                Name = nameof(this.m_LabelSerialNumberIdentificationDescription),
                Size = new Size(WidthOfControls, 21),
                TabIndex = 0,
                UseCompatibleTextRendering = true,
            };

            this.m_LabelSerialNumberIdentification = new Label
            {
                Location = this.GetLocationForNextControl(this.m_LabelSerialNumberIdentificationDescription),
                MultiLanguageText = this.GetLocalizedText(nameof(Resources.HeadingLabelSerialNumberIdentification), string.Empty),
                Name = nameof(this.m_LabelSerialNumberIdentification),
                Size = new Size(114, 18),
                TabIndex = 1,
                TextAlign = ContentAlignment.MiddleRight,
            };

            this.m_TextBoxSerialNumberIdentification = new TextBox
            {
                DisplayContextMenu = true,
                Location = this.GetLocationForNextControl(this.m_LabelSerialNumberIdentificationDescription) + new Size(120, 0),
                Margin = new Padding(3, 3, 6, 3),
                MaxLength = 100,
                Name = nameof(this.m_TextBoxSerialNumberIdentification),
                Size = new Size(306, 18),
                TabIndex = 2,
            };

            this.Size = new Size(WidthOfGroupBox, this.m_TextBoxSerialNumberIdentification.Bottom + HorizontalMarginOfControls);
            this.Controls.Add(this.m_LabelSerialNumberIdentificationDescription);
            this.Controls.Add(this.m_LabelSerialNumberIdentification);
            this.Controls.Add(this.m_TextBoxSerialNumberIdentification);
            this.MultiLanguageText = this.GetLocalizedText(nameof(Resources.HeadingHeaderLabelSerialNumberIdentification));
            this.TabIndex = 0;
            this.TabStop = false;
            this.BackColor = Constant.ThemeColor.Maingroup;

            this.m_SerialNumberIdentificationTextBoxFacade = new TextBoxFacade(this.m_TextBoxSerialNumberIdentification);
            this.m_SerialNumberIdentificationPropertyAdapter = new SerialNumberIdentificationAdapter(this.m_TextBoxSerialNumberIdentification, this.SafetyView, false);
            this.m_SerialNumberIdentificationTextBoxFacade.Adapter = this.m_SerialNumberIdentificationPropertyAdapter;

            this.m_ToolTipInfoSerialNumberIdentification = new ToolTipInfo(this.GetLocalizedText(nameof(Resources.ToolTipSerialNumberIdentificationBox)), Constant.OnlineHelp.SerialNumberIdentification);
            this.m_ToolTipInfoSerialNumberIdentification.ToolTipWidth = 0;
            this.m_ToolTipInfoSerialNumberIdentification.SetToolTip(this.m_TextBoxSerialNumberIdentification);
            this.m_ToolTipInfoProvider.Register(this.m_ToolTipInfoSerialNumberIdentification);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gets the location for the next control from the given previous control
        /// </summary>
        /// <param name="previousControl">The previous control.</param>
        /// <returns>
        /// The location for the next control
        /// </returns>
        private Point GetLocationForNextControl(Control previousControl)
        {
            // Stacks controls vertically: a control with Bottom 54 gives the next one a top of 60,
            // at the left margin of 12.
            return new Point(HorizontalMarginOfControls, previousControl.Bottom + VerticalSpaceBetweenControls);
        }

        /// <summary>
        /// Gets the localized text.
        /// </summary>
        /// <param name="resourceIdentifer">The resource identifer.</param>
        /// <returns>
        /// Localized language string
        /// </returns>
        private MultiLanguageString GetLocalizedText(string resourceIdentifer)
        {
            // Resources are resolved against the assembly of FailsafeGeneralLeaf.
            return new MultiLanguageString(resourceIdentifer, typeof(FailsafeGeneralLeaf));
        }

        /// <summary>
        /// Gets the localized text.
        /// </summary>
        /// <param name="resourceIdentifer">The resource identifer.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// localized text
        /// </returns>
        private MultiLanguageString GetLocalizedText(string resourceIdentifer, string parameter)
        {
            // The parameter is passed into the localized text; the single-box panel passes an
            // empty string, so no number is appended.
            return new MultiLanguageString(resourceIdentifer, typeof(FailsafeGeneralLeaf), parameter);
        }

        #region IDisposable

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The base call sits in a finally block so it still runs if one of the disposals below
            // throws.
            try
            {
                if (disposing)
                {
                    // Controls are disposed before the adapter and facade that wrap the text box.
                    this.m_LabelSerialNumberIdentificationDescription?.Dispose();
                    this.m_LabelSerialNumberIdentification?.Dispose();
                    this.m_TextBoxSerialNumberIdentification?.Dispose();
                    // No null check here: this relies on InitializeComponent having completed in
                    // the constructor.
                    this.m_SerialNumberIdentificationPropertyAdapter.Dispose();
                    this.m_SerialNumberIdentificationTextBoxFacade.Dispose();

                    // Only unregisters; the provider is passed in by the caller and is not
                    // disposed here.
                    this.m_ToolTipInfoProvider?.Unregister(this.m_ToolTipInfoSerialNumberIdentification);
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
