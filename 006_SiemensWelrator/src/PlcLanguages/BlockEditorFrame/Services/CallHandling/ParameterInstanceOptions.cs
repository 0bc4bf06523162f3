/*
 * An options panel for typing a parameter instance name into a text box with auto completion. It
 * uses the same base-class enter, leave, text-change and validating handlers and checks names
 * through InstanceCheck. Both new and existing instance results count as valid. Any other result
 * records the resolved message as the box's error. Unlike the multi-instance panel, a check here
 * never sets IsNewBlock to true.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Services.AutoCompletion;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal partial class ParameterInstanceOptions : InstanceOptionsControl
    {
        private readonly IAutoCompletionSupportInternal m_AutoCompletionSupport;

        /// <summary>
        /// InitializeComponent runs before the handlers are attached, so the initial text set there
        /// raises no TextChanged handling here. ValidateInstanceName is therefore called explicitly
        /// to record its error state. The auto completion field must be assigned before
        /// AddAutoCompletionSupport reads it.
        /// </summary>
        public ParameterInstanceOptions(CallBlockDialog parentDialog, VELVOTROLibraryServiceInternal plcLibraryService, IBlockService blockService, InstanceCheck check, IAutoCompletionSupportInternal autoCompletionSupport)
            : base(parentDialog, plcLibraryService, blockService, check, null )
        {
            if (autoCompletionSupport == null)
            {
                throw new ArgumentNullException("autoCompletionSupport");
            }

            InitializeComponent();

            moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCBasics/17";
            TipInfoProvider.Register(moreLinkLabel);

            parameterNameTextBox.Validating += instanceNameComboBox_Validating;
            parameterNameTextBox.Enter += InstanceNameComboBox_Enter;
            parameterNameTextBox.Leave += control_Leave;
            parameterNameTextBox.TextChanged += instanceNameComboBox_TextChanged;
            // Keeps typed input within the 125-character limit that Check4ValidBlockname enforces.
            parameterNameTextBox.MaxLength = 125;

            descriptionRichTextBox.BackColor = ThemeManager.Instance.GetTheme().Color.Dialog;

            TipInfoProvider.Register(CreateTipInfo("nameLabel.Text", "oh-hlp:CTPLC/1113005014", nameLabel, parameterNameTextBox));

            ValidateInstanceName(parameterNameTextBox);

            m_AutoCompletionSupport = autoCompletionSupport;
            AddAutoCompletionSupport();

            ActiveControl = parameterNameTextBox;
        }

        protected override Control InitialControl
        {
            get
            {
                return parameterNameTextBox;
            }
        }

        public override string InstanceName
        {
            get
            {
                return parameterNameTextBox.Text;
            }
        }

        /// <summary>
        /// Assigning Text raises TextChanged, which sets InstanceNameUserChange, so the flag is
        /// reset afterwards to mark the name as set by code. The dialog may first adjust the
        /// requested name.
        /// </summary>
        internal override void InitInstanceName(string instanceName)
        {
            int maxLen;
            string correctInstanceName = ParentDialog.GetCorrectInstanceName( instanceName, out maxLen );
            parameterNameTextBox.Text = correctInstanceName;
            ValidateInstanceName(parameterNameTextBox);
            InstanceNameUserChange = false;
        }

        /// <summary>
        /// IsNewBlock is cleared at the start and never set here, so after any check it reads
        /// false. A failing result without a message id leaves message null, and
        /// ValidateInstanceName still records an entry for it.
        /// </summary>
        protected override bool CheckInstanceName(string instanceName, out string message)
        {
            IsNewBlock = false;
            message = null;
            InstanceCheckMessage messageId;
            InstanceCheckResult checkResult = InstanceCheck.CheckInstanceName(instanceName, out messageId);
            switch (checkResult)
            {
                case InstanceCheckResult.NewInstance:
                case InstanceCheckResult.ExistingInstance:
                    return true;
                default:
                    if (messageId != null)
                    {
                        message = GetMessageText(messageId.Message, messageId.Arguments);
                    }
                    return false;
            }
        }

        protected override Link HelpLink
        {
            get
            {
                return moreLinkLabel.LinkContent;
            }
        }

        /// <summary>
        /// This panel has no instance list, so the base combo box helpers have nothing to fill.
        /// </summary>
        protected override Siemens.Automation.UI.Controls.ComboBox InstanceComboBox
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Suggestions come from the shared solution provider; the finish provider is requested
        /// specifically for the parameter name box.
        /// </summary>
        private void AddAutoCompletionSupport()
        {
            var autoCompletionSolutionProvider = m_AutoCompletionSupport.SolutionProvider;
            var autoCompletionFinishProvider = m_AutoCompletionSupport.GetFinishProvider(parameterNameTextBox);
            AutoCompletionSupportFactory.CreateForControl(parameterNameTextBox, autoCompletionSolutionProvider, autoCompletionFinishProvider);
        }
        
        /// <summary>
        /// Unregistering must happen before base.Dispose, because the base disposes the tip
        /// provider and sets it to null.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (TipInfoProvider != null)
                {
                    TipInfoProvider.Unregister(moreLinkLabel);
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    }
}
