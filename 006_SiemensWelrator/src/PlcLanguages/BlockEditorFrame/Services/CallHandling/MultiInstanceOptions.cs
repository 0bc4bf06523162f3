/*
 * An options panel in which the instance name is typed into a text box with auto completion. The
 * box is wired to the base class's enter, leave, text-change and validating handlers, and names
 * are checked through InstanceCheck. A passing check sets IsNewBlock when the name is for a new
 * instance, and any other result records the resolved message as the box's error. The panel has no
 * instance combo box and no instance collector.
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
    internal partial class MultiInstanceOptions : InstanceOptionsControl
    {
        private readonly IAutoCompletionSupportInternal m_AutoCompletionSupport;

        /// <summary>
        /// Controls are created before the handlers are attached, so text applied during
        /// InitializeComponent raises no TextChanged handling here. The explicit
        /// ValidateInstanceName call afterwards records the error state for that initial text. The
        /// field is assigned before AddAutoCompletionSupport, which reads it.
        /// </summary>
        public MultiInstanceOptions(CallBlockDialog parentDialog, VELVOTROLibraryServiceInternal plcLibraryService, IBlockService blockService, InstanceCheck check, IAutoCompletionSupportInternal autoCompletionSupport)
            : base(parentDialog, plcLibraryService, blockService, check, null )
        {
            if (autoCompletionSupport == null)
            {
                throw new ArgumentNullException("autoCompletionSupport");
            }

            InitializeComponent();

            moreLinkLabel.LinkLabelData = "oh-hlp:ProgPLCBasics/15"; 
            TipInfoProvider.Register(moreLinkLabel);

            multiNameTextBox.Validating += instanceNameComboBox_Validating;
            multiNameTextBox.Enter += InstanceNameComboBox_Enter;
            multiNameTextBox.Leave += control_Leave;
            multiNameTextBox.TextChanged += instanceNameComboBox_TextChanged;
            // Same 125-character limit that Check4ValidBlockname applies.
            multiNameTextBox.MaxLength = 125;

            descriptionRichTextBox.BackColor = ThemeManager.Instance.GetTheme().Color.Dialog;

            TipInfoProvider.Register(CreateTipInfo("nameLabel.Text", "oh-hlp:CTPLC/1113005013", nameLabel, multiNameTextBox));

            ValidateInstanceName(multiNameTextBox);

            m_AutoCompletionSupport = autoCompletionSupport;
            AddAutoCompletionSupport();

            ActiveControl = multiNameTextBox;
        }

        protected override Control InitialControl
        {
            get
            {
                return multiNameTextBox;
            }
        }

        public override string InstanceName
        {
            get
            {
                return multiNameTextBox.Text;
            }
        }

        /// <summary>
        /// The dialog may adjust the name before it is shown. Setting Text raises TextChanged,
        /// which marks the name as user-changed, so the flag is cleared at the end to mark the name
        /// as set by code.
        /// </summary>
        internal override void InitInstanceName(string instanceName)
        {
            int maxLen;
            string correctInstanceName = ParentDialog.GetCorrectInstanceName( instanceName, out maxLen );
            multiNameTextBox.Text = correctInstanceName;
            ValidateInstanceName(multiNameTextBox);
            InstanceNameUserChange = false;
        }

        /// <summary>
        /// IsNewBlock is reset on every check, so it reflects only the latest name. When the check
        /// fails without a message id, message stays null and ValidateInstanceName records a null
        /// entry.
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
                    IsNewBlock = true;
                    return true;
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
        /// Always null, so the base AddInstances and SelectFirstItemOfComboBox have no combo box to
        /// work on in this panel.
        /// </summary>
        protected override Siemens.Automation.UI.Controls.ComboBox InstanceComboBox
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Completion candidates come from the shared solution provider, while the finish provider
        /// is obtained for this particular text box.
        /// </summary>
        private void AddAutoCompletionSupport()
        {
            var autoCompletionSolutionProvider = m_AutoCompletionSupport.SolutionProvider;
            var autoCompletionFinishProvider = m_AutoCompletionSupport.GetFinishProvider(multiNameTextBox);
            AutoCompletionSupportFactory.CreateForControl(multiNameTextBox, autoCompletionSolutionProvider, autoCompletionFinishProvider);
        }
        
        /// <summary>
        /// The link label is unregistered here because the base Dispose disposes the tip provider
        /// and then sets it to null.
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
