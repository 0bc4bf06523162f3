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
    internal class GroupBoxSerialNumberIdentificationHF : GroupBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupBoxSerialNumberIdentificationHF"/> class.
        /// </summary>
        /// <param name="safetyView">The safety view.</param>
        /// <param name="toolTipInfoProvider">The tool tip info provider.</param>
        /// <exception cref="ArgumentNullException"><paramref name="safetyView"/> was null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="toolTipInfoProvider"/> was null.</exception>
        public GroupBoxSerialNumberIdentificationHF(ISafetyView safetyView, ITipInfoProvider toolTipInfoProvider)
        {
            // Both arguments are validated before InitializeComponent, which needs them to build
            // the adapters and register tooltips.
            this.SafetyView = safetyView ?? throw new ArgumentNullException(nameof(safetyView));
            this.m_ToolTipInfoProvider = toolTipInfoProvider ?? throw new ArgumentNullException(nameof(toolTipInfoProvider));

            // Builds two rows; the second text box sits one row lower, beside the second label.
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
        /// The first safety serial number identification label.
        /// </summary>
        private Label m_LabelFirstSerialNumberIdentification;

        /// <summary>
        /// The second safety serial number identification label.
        /// </summary>
        private Label m_LabelSecondSerialNumberIdentification;

        /// <summary>
        /// The first  safety serial number identification text box.
        /// </summary>
        private TextBox m_TextBoxFirstSerialNumberIdentification;

        /// <summary>
        /// The second safety serial number identification text box.
        /// </summary>
        private TextBox m_TextBoxSecondSerialNumberIdentification;

        /// <summary>
        /// The first safety serial number identification text box facade.
        /// </summary>
        private TextBoxFacade m_FirstSerialNumberIdentificationTextBoxFacade;

        /// <summary>
        /// The second safety serial number identification text box facade.
        /// </summary>
        private TextBoxFacade m_SecondSerialNumberIdentificationTextBoxFacade;

        /// <summary>
        /// The first safety serial number property adapter.
        /// </summary>
        private SerialNumberIdentificationAdapter m_FirstSerialNumberIdentificationPropertyAdapter;

        /// <summary>
        /// The second safety serial number property adapter.
        /// </summary>
        private SerialNumberIdentificationAdapter m_SecondSerialNumberIdentificationPropertyAdapter;

        /// <summary>
        /// Tooltip for <see cref="m_TextBoxFirstSerialNumberIdentification"/>
        /// </summary>
        private ToolTipInfo m_ToolTipInfoFirstSerialNumberIdentification;

        /// <summary>
        /// Tooltip for <see cref="m_TextBoxSecondSerialNumberIdentification"/>
        /// </summary>
        private ToolTipInfo m_ToolTipInfoSecondSerialNumberIdentification;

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

            this.m_LabelFirstSerialNumberIdentification = new Label
            {
                Location = this.GetLocationForNextControl(this.m_LabelSerialNumberIdentificationDescription),
                MultiLanguageText = this.GetLocalizedText(nameof(Resources.HeadingLabelSerialNumberIdentification), " 1"),
                Name = nameof(this.m_LabelFirstSerialNumberIdentification),
                Size = new Size(114, 18),
                TabIndex = 1,
                TextAlign = ContentAlignment.MiddleRight,
            };

            this.m_LabelSecondSerialNumberIdentification = new Label
            {
                Location = this.GetLocationForNextControl(this.m_LabelFirstSerialNumberIdentification),
                MultiLanguageText = this.GetLocalizedText(nameof(Resources.HeadingLabelSerialNumberIdentification), " 2"),
                Name = nameof(this.m_LabelSecondSerialNumberIdentification),
                Size = new Size(114, 18),
                TabIndex = 2,
                TextAlign = ContentAlignment.MiddleRight,
            };

            this.m_TextBoxFirstSerialNumberIdentification = new TextBox
            {
                DisplayContextMenu = true,
                Location = this.GetLocationForNextControl(this.m_LabelSerialNumberIdentificationDescription) + new Size(120, 0),
                Margin = new Padding(3),
                MaxLength = 100,
                Name = nameof(this.m_TextBoxFirstSerialNumberIdentification),
                Size = new Size(306, 18),
                TabIndex = 3,
            };

            this.m_TextBoxSecondSerialNumberIdentification = new TextBox
            {
                DisplayContextMenu = true,
                Location = this.GetLocationForNextControl(this.m_LabelFirstSerialNumberIdentification) + new Size(120, 0),
                Margin = new Padding(3),
                MaxLength = 100,
                Name = nameof(this.m_TextBoxSecondSerialNumberIdentification),
                Size = new Size(306, 18),
                TabIndex = 4,
            };

            this.Size = new Size(WidthOfGroupBox, this.m_TextBoxSecondSerialNumberIdentification.Bottom + HorizontalMarginOfControls);
            this.Controls.Add(this.m_LabelSerialNumberIdentificationDescription);
            this.Controls.Add(this.m_LabelFirstSerialNumberIdentification);
            this.Controls.Add(this.m_LabelSecondSerialNumberIdentification);
            this.Controls.Add(this.m_TextBoxFirstSerialNumberIdentification);
            this.Controls.Add(this.m_TextBoxSecondSerialNumberIdentification);
            this.MultiLanguageText = this.GetLocalizedText(nameof(Resources.HeadingHeaderLabelSerialNumberIdentification));
            this.TabIndex = 0;
            this.TabStop = false;
            this.BackColor = Constant.ThemeColor.Maingroup;

            this.m_FirstSerialNumberIdentificationTextBoxFacade = new TextBoxFacade(this.m_TextBoxFirstSerialNumberIdentification);
            this.m_FirstSerialNumberIdentificationPropertyAdapter = new SerialNumberIdentificationAdapter(this.m_TextBoxFirstSerialNumberIdentification, this.SafetyView, false);
            this.m_FirstSerialNumberIdentificationTextBoxFacade.Adapter = this.m_FirstSerialNumberIdentificationPropertyAdapter;
            this.m_SecondSerialNumberIdentificationTextBoxFacade = new TextBoxFacade(this.m_TextBoxSecondSerialNumberIdentification);
            this.m_SecondSerialNumberIdentificationPropertyAdapter = new SerialNumberIdentificationAdapter(this.m_TextBoxSecondSerialNumberIdentification, this.SafetyView, true);
            this.m_SecondSerialNumberIdentificationTextBoxFacade.Adapter = this.m_SecondSerialNumberIdentificationPropertyAdapter;

            this.m_ToolTipInfoFirstSerialNumberIdentification = new ToolTipInfo(this.GetLocalizedText(nameof(Resources.ToolTipSerialNumberIdentificationBox)), Constant.OnlineHelp.SerialNumberIdentification);
            this.m_ToolTipInfoFirstSerialNumberIdentification.ToolTipWidth = 0;
            this.m_ToolTipInfoFirstSerialNumberIdentification.SetToolTip(this.m_TextBoxFirstSerialNumberIdentification);
            this.m_ToolTipInfoProvider.Register(this.m_ToolTipInfoFirstSerialNumberIdentification);
            this.m_ToolTipInfoSecondSerialNumberIdentification = new ToolTipInfo(this.GetLocalizedText(nameof(Resources.ToolTipSerialNumberIdentificationBox)), Constant.OnlineHelp.SerialNumberIdentification);
            this.m_ToolTipInfoSecondSerialNumberIdentification.ToolTipWidth = 0;
            this.m_ToolTipInfoSecondSerialNumberIdentification.SetToolTip(this.m_TextBoxSecondSerialNumberIdentification);
            this.m_ToolTipInfoProvider.Register(this.m_ToolTipInfoSecondSerialNumberIdentification);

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
            // For example, a control with Bottom 81 places the next control at (12, 87).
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
            // Used with " 1" and " 2" so the same resource labels both serial number rows.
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
                    // Controls are disposed before their adapters and facades.
                    this.m_LabelSerialNumberIdentificationDescription?.Dispose();
                    this.m_LabelFirstSerialNumberIdentification?.Dispose();
                    this.m_LabelSecondSerialNumberIdentification?.Dispose();
                    this.m_TextBoxFirstSerialNumberIdentification?.Dispose();
                    this.m_TextBoxSecondSerialNumberIdentification?.Dispose();
                    // No null checks here: this relies on both adapters and facades having been
                    // built in the constructor.
                    this.m_FirstSerialNumberIdentificationPropertyAdapter.Dispose();
                    this.m_FirstSerialNumberIdentificationTextBoxFacade.Dispose();
                    this.m_SecondSerialNumberIdentificationPropertyAdapter.Dispose();
                    this.m_SecondSerialNumberIdentificationTextBoxFacade.Dispose();

                    // Both tooltips were registered during construction, so both are unregistered;
                    // the provider itself belongs to the caller and is not disposed.
                    this.m_ToolTipInfoProvider?.Unregister(this.m_ToolTipInfoFirstSerialNumberIdentification);
                    this.m_ToolTipInfoProvider?.Unregister(this.m_ToolTipInfoSecondSerialNumberIdentification);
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
