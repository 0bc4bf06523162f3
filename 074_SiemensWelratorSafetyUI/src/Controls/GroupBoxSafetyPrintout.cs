namespace Siemens.Welrator.Safety.UI.Controls
{
    using System;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.OnlineHelp;
    using Siemens.Automation.UI.Controls;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.UI.General;
    using Button = Siemens.Automation.UI.Controls.Button;
    using GroupBox = Siemens.Automation.UI.Controls.GroupBox;

    /// <summary>
    /// UI element that implements the group box for the safety printout.
    /// </summary>
    /// <seealso cref="Siemens.Automation.UI.Controls.GroupBox" />
    /// <seealso cref="System.IDisposable" />
    internal class GroupBoxSafetyPrintout : GroupBox
    {
        #region Private fields

        /// <summary>
        /// Button which triggers the creation of the safety printout
        /// </summary>
        private Button m_ButtonGenerateSafetyPrintout;

        /// <summary>
        /// ToolTip for the <see cref="m_ButtonGenerateSafetyPrintout"/>
        /// </summary>
        private ToolTipInfo m_ToolTipInfoGenerateSafetyPrintout;

        /// <summary>
        /// The help tool tip provider, which needs to be disposed.
        /// </summary>
        private ITipInfoProvider m_TipInfoProvider;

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
        /// Where the first control will start in vertical direction.
        /// </summary>
        private const int TopLocationOfFirstControl = 33;

        /// <summary>
        /// The vertical space between controls of the group box.
        /// </summary>
        private const int VerticalSpaceBetweenControls = 6;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the safety view.
        /// </summary>
        /// <value>
        /// The safety view.
        /// </value>
        private ISafetyView SafetyView { get; }

        /// <summary>
        /// Gets the command processor from <see cref="SafetyView"/>.
        /// </summary>
        /// <value>
        /// The command processor.
        /// </value>
        private ICommandProcessor CommandProcessor => this.SafetyView.CommandProcessor;

        /// <summary>
        /// Gets the failsafe cpu.
        /// </summary>
        /// <value>
        /// The failsafe cpu.
        /// </value>
        private IFCpu FCpu => this.SafetyView.ProgrammableDevice as IFCpu;

        /// <summary>
        /// Gets a value indicating whether the safety view is in the life list mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the safety view is in the life list mode; otherwise, <c>false</c>.
        /// </value>
        private bool IsSafetyViewInLifeListMode => this.SafetyView.EditorMode == FailsafeEditorMode.LifeList;

        /// <summary>
        /// The back color of the <see cref="GroupBoxSafetyPrintout"/>.
        /// </summary>
        /// <value>
        /// The back color of the group box.
        /// </value>
        private readonly System.Drawing.Color m_GroupBoxBackColor = Constant.ThemeColor.Maingroup;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupBoxSafetyPrintout"/> class.
        /// </summary>
        /// <param name="safetyView">The safety view.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="safetyView"/> was null.</exception>
        public GroupBoxSafetyPrintout(ISafetyView safetyView)
        {
            // The view is kept instead of copying its command processor, device and mode, because
            // those are read through it each time they are used.
            this.SafetyView = safetyView ?? throw new ArgumentNullException(nameof(safetyView));

            // Layout reads SafetyView for the editor mode, so the view must be assigned before
            // this call.
            this.InitializeComponent();
        }

        #region Private Methods

        /// <summary>
        /// Intializes visual components and layout
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.m_ButtonGenerateSafetyPrintout = new Button()
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Location = new System.Drawing.Point(HorizontalMarginOfControls, TopLocationOfFirstControl),
                Margin = new Padding(3, 2, 3, VerticalSpaceBetweenControls),
                MultiLanguageText = this.GetLocalizedText(nameof(Resources.TextButtonGenerateSafetyPrintout)),
                Name = nameof(this.m_ButtonGenerateSafetyPrintout),
                Size = new System.Drawing.Size(194, 21),
                TabIndex = 4,
                UseVisualStyleBackColor = true,
            };

            this.m_ButtonGenerateSafetyPrintout.Click += this.OnGenerateSafetyPrintoutClicked;
            this.m_ButtonGenerateSafetyPrintout.Enabled = !this.IsSafetyViewInLifeListMode;

            this.BackColor = this.m_GroupBoxBackColor;
            this.Size = new System.Drawing.Size(WidthOfGroupBox, this.m_ButtonGenerateSafetyPrintout.Bottom + HorizontalMarginOfControls);
            this.Controls.Add(this.m_ButtonGenerateSafetyPrintout);
            this.MultiLanguageText = this.GetLocalizedText(nameof(Resources.HeadingGroupboxGenerateSafetyPrintout));
            this.TabIndex = 0;
            this.TabStop = false;
            this.ResumeLayout(false);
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
            // The resource name is resolved against the assembly of FailsafeGeneralLeaf, so
            // Resources keys must exist there.
            return new MultiLanguageString(resourceIdentifer, typeof(FailsafeGeneralLeaf));
        }

        /// <summary>
        /// Event handling for <see cref="m_ButtonGenerateSafetyPrintout"/> clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">Click args.</param>
        private void OnGenerateSafetyPrintoutClicked(object sender, EventArgs args)
        {
            // Each click creates and sends a new print command; repeated clicks queue repeated
            // print jobs.
            this.ExecuteSafetyPrintoutCommand();
        }

        /// <summary>
        /// Executes the safety printout command.
        /// </summary>
        private void ExecuteSafetyPrintoutCommand()
        {
            // The command name is a plain string, so a typo is only noticed when the command
            // processor runs it.
            var printCommand = this.CommandProcessor.CreateCommand("Application.Print");
            // The print job runs as a background task so the editor stays responsive; the value is
            // passed as the string "true", not a bool.
            printCommand.Arguments["RunTaskInBackground"] = "true";
            // The print is issued as if started from the project navigator.
            printCommand.Arguments["GenericBrowser.ID"] = "ProjectNavigator";
            // FCpu is null when the view's device is not an IFCpu, and this line then throws; the
            // button assumes a failsafe CPU.
            printCommand.CommandObjects = new System.Collections.Generic.List<Automation.ObjectFrame.ICoreObject> { this.FCpu.CpuModel.FailsafeInfoCore };

            // Execution is handed to the command processor; this method does not wait for the
            // printout or report its result.
            this.CommandProcessor.Execute(printCommand);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the ToolTips for this control.
        /// </summary>
        /// <param name="tipInfoProvider">The tooltip provider for this UI element.</param>
        public void InitializeTooltips(ITipInfoProvider tipInfoProvider)
        {
            // The provider is owned from here on, since Dispose unregisters it and disposes it
            // too.
            this.m_TipInfoProvider = tipInfoProvider;

            // Must run after InitializeComponent, because the tooltip attaches to the button
            // created there.
            this.m_ToolTipInfoGenerateSafetyPrintout = new ToolTipInfo(this.GetLocalizedText(nameof(Resources.DescriptionGenerateSafetyPrintout)), Constant.OnlineHelp.SafetyPrintout)
            {
                // Width 0 is passed through as given for the tooltip width.
                ToolTipWidth = 0,
            };

            this.m_ToolTipInfoGenerateSafetyPrintout.SetToolTip(this.m_ButtonGenerateSafetyPrintout);

            // Registration is undone in Dispose by Unregister with the same ToolTipInfo instance.
            this.m_TipInfoProvider.Register(this.m_ToolTipInfoGenerateSafetyPrintout);
        }

        #endregion

        #region IDisposable

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // If InitializeTooltips was never called, the provider is null and both calls are
                // skipped.
                this.m_TipInfoProvider?.Unregister(this.m_ToolTipInfoGenerateSafetyPrintout);
                ((IDisposable)this.m_TipInfoProvider)?.Dispose();
                // Clearing the field makes a second Dispose call skip the unregister and dispose.
                this.m_TipInfoProvider = null;

                if (this.m_ButtonGenerateSafetyPrintout != null)
                {
                    // The handler is detached before disposing so no click reaches this
                    // half-disposed group box.
                    this.m_ButtonGenerateSafetyPrintout.Click -= this.OnGenerateSafetyPrintoutClicked;
                    this.m_ButtonGenerateSafetyPrintout.Dispose();
                    this.m_ButtonGenerateSafetyPrintout = null;
                }
            }

            // The base call runs last so child controls are released only after this class's own
            // cleanup.
            base.Dispose(disposing);
        }
        #endregion
    }
}
