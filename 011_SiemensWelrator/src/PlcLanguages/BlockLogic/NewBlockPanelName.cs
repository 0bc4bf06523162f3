/*
 * Builds the name step of a new-block wizard: a name text box with its label, plus a namespace
 * text box and label that are created only when namespaces are allowed. Leaving either box raises
 * Validating, which checks the name and then the namespace. Each check reports through the parent
 * control as an error message, as a warning for overlong input, or by clearing both, and colours
 * the box to match. Typing clears earlier feedback, and Escape restores the text the box held when
 * it got focus. The parent control supplies the validation services, the uniqueness data and the
 * flags that suppress validation.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Basics = Siemens.Automation.Basics;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using Label = Siemens.Automation.UI.Controls.Label;
using Panel = Siemens.Automation.UI.Controls.Panel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Displays the Name Panel for the New Block Wizard
    /// </summary>
    internal class NewBlockPanelName : Panel
    {
        #region Members

        private TextBox m_TextBoxName;
        private Label m_LabelName;
        /// <summary>
        /// Null whenever namespaces are not allowed, because InitializeComponent creates it only
        /// then; every member that touches it checks for null first.
        /// </summary>
        private TextBox m_TextBoxNamespace;
        private Label m_LabelNamespace;
        /// <summary>
        /// Text a box held when it gained focus, which Escape restores; it is null while no box has
        /// focus, so Escape then changes nothing.
        /// </summary>
        private string m_CurrentContent;
        /// <summary>
        /// Owner that shows messages, warnings and rollout tips for a box and supplies the
        /// name-constraint factory, the uniqueness services, the semantic tree and the flags
        /// checked before any validation.
        /// </summary>
        private readonly IParentControl m_ParentControl;
        private readonly ICoreObject m_ParentCoreObject;
        /// <summary>The resource manager for the block feedback resources.</summary>
        private readonly System.Resources.ResourceManager m_FeedbackResourceManager;
        /// <summary>
        /// Whether or not namespaces are allowed for current block.
        /// </summary>
        private readonly bool m_IsNameSpaceAllowed;
        #endregion // Members

        #region Properties

        public TextBox TextBoxName
        {
            get { return m_TextBoxName; }
        }
        public TextBox TextBoxNamespace
        {
            get { return m_TextBoxNamespace; }
        }

        /// <summary>
        /// Follows the same condition as the namespace controls: 36 when that box was created,
        /// otherwise 0.
        /// </summary>
        public int ExtendedHeight
        {
            get
            {
                if (m_TextBoxNamespace != null)
                    return 36;
                return 0;
            }
        }
        #endregion // Properties

        #region Construction
        /// <summary>
        /// Initialised before the constructor body runs, so InitializeComponent can register the
        /// namespace tooltip with it; Dispose releases it.
        /// </summary>
        private readonly ITipInfoProvider m_TipInfoProvider = TipInfoProviderFactory.Create();

        public NewBlockPanelName(IParentControl parentControl, ICoreObject parentCoreObject, bool isNameSpaceAllowed)
        {
            m_ParentControl = parentControl ?? throw new ArgumentNullException("parentControl");
            m_ParentCoreObject = parentCoreObject ?? throw new ArgumentNullException("parentCoreObject");
            // Must be set before InitializeComponent, which reads it to decide whether the
            // namespace label and box are created.
            m_IsNameSpaceAllowed = isNameSpaceAllowed;

            InitializeComponent();

            // Applied after InitializeComponent because the boxes do not exist before that call;
            // the namespace box gets the same limit only if it was created.
            m_TextBoxName.MaxLength = 125;
            if (m_TextBoxNamespace != null)
                m_TextBoxNamespace.MaxLength = 125;
            UIHelper.ApplyFix(Controls);
            m_FeedbackResourceManager = BlockLogicResource.FeedbackResource;

            InitControlTexts();
        }

        /// <summary>
        /// Gives the labels multi-language texts keyed by resource name for this type; the
        /// namespace label is skipped when it was not created.
        /// </summary>
        private void InitControlTexts()
        {
            m_LabelName.MultiLanguageText = new MultiLanguageString("labelName.Text", GetType());
            if (m_LabelNamespace != null)
                m_LabelNamespace.MultiLanguageText = new MultiLanguageString("labelNamespace.Text", GetType());
        }
        #endregion // Construction
        #region EventHandlers

        /// <summary>
        /// Remembers the current text for Escape, resets the box to the normal font colour in case
        /// an earlier check marked it, and shows the rollout tip for this box.
        /// </summary>
        private void TextBox_Enter(object sender, System.EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;
            m_CurrentContent = textBox.Text;
            textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
            m_ParentControl.ShowRolloutTip(textBox, null);
        }

        /// <summary>
        /// Forgets the remembered text so that Escape has nothing to restore once focus is gone,
        /// and hides the tip.
        /// </summary>
        private void TextBox_Leave(object sender, System.EventArgs e)
        {
            m_CurrentContent = null;
            m_ParentControl.HideRolloutTip();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox == null)
                return;

            // Puts back the text from when focus arrived and moves the caret to the end; for
            // example, entering with FB_1, typing FB_12 and pressing Escape shows FB_1 with the
            // caret after the 1.
            if (textbox != null && e.KeyCode == Keys.Escape && m_CurrentContent != null)
            {
                textbox.Text = m_CurrentContent;
                textbox.SelectionStart = textbox.Text.Length;
            }
        }

        /// <summary>
        /// Shared by both boxes, so leaving either one validates the name and, if the box is
        /// present, the namespace.
        /// </summary>
        private void TextBoxNamePartsValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TriggerNameValidation(e);
        }

        private void TextBoxNameValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!CheckIfValidationCanBeExecuted())
                return;

            // When the parent cannot remove the existing message, the event starts out cancelled;
            // only a later successful check sets Cancel back to false, so a failing check keeps
            // focus in the box.
            if (!m_ParentControl.RemoveMessage(m_TextBoxName))
                e.Cancel = true;

            // Trimming comes before the checks, so surrounding spaces are neither reported nor
            // kept, and the box shows the trimmed text afterwards.
            m_TextBoxName.Text = m_TextBoxName.Text.Trim();

            if (m_IsNameSpaceAllowed)
                ValidateEntityNameWithNamespace(e);
            else
                ValidateEntityNameLegacy(e);
        }

        /// <summary>
        /// This method only handles entity names without a namespace and is therefore based on the old legacy implementation (prior to the introduction of namespaces).
        /// </summary>
        /// <param name="e">event arguments.</param>
        private void ValidateEntityNameLegacy(System.ComponentModel.CancelEventArgs e)
        {
            MultiLanguageString messageIfShowInvalidChars;
            // The checks run in order: invalid characters, then an empty or quoted name, then
            // uniqueness; each failure shows a message, colours the box as an error and returns
            // with Cancel unchanged.
            if (Basics.DataBinding.Utilities.ContainsInvalidChars(m_TextBoxName.Text, out messageIfShowInvalidChars))
            {
                m_ParentControl.AddMessage(m_TextBoxName, messageIfShowInvalidChars.ToString());
                m_TextBoxName.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
                return;
            }
            string message = null;
            if (string.IsNullOrEmpty(m_TextBoxName.Text) || m_TextBoxName.Text.IndexOf('"') >= 0)
            {
                message = m_FeedbackResourceManager.GetString("BL_INVALID_BLOCKNAME");
                m_ParentControl.AddMessage(m_TextBoxName, message);
                m_TextBoxName.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
                return;
            }
            // Asks for a unique name in the controller target using the classic data-block
            // technology; any result that differs from the entered text is reported as an existing
            // object.
            var uniquenessService = m_ParentControl.GetUniquenessService();
            ExtendedBlockType eBType = new ExtendedBlockType(m_ParentControl.GetTRefTypeToCheck(), DataBlockTechnology.Classic);
            var resultName = uniquenessService.GetUniqueName(m_ParentControl.PLC.ControllerTarget, m_TextBoxName.Text, eBType, false, false);
            if (resultName != m_TextBoxName.Text)
            {
                message = m_FeedbackResourceManager.GetString("BL_OBJECT_ALREADY_EXIST");
                m_ParentControl.AddMessage(m_TextBoxName, message);
                m_TextBoxName.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
                return;
            }
            m_TextBoxName.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
            e.Cancel = false;
        }

        /// <summary>
        /// If the parent supplies no constraint factory or no uniqueness validator, the method
        /// returns without any message and without changing Cancel.
        /// </summary>
        private void ValidateEntityNameWithNamespace(System.ComponentModel.CancelEventArgs e)
        {
            var factory = m_ParentControl.GetNameConstraintFactory();
            if (factory == null)
                return;

            var validator = m_ParentControl.GetUniquenessValidator();
            if (validator == null)
                return;

            var constraintValidator = factory.CreateValidatorInstance();
            var result = constraintValidator.ValidateEntityNameInNamespace(m_TextBoxName.Text, GetNamespaceFromTextBox(), validator);
            // The ambiguity check runs only after the first check passed, with a non-empty name
            // and the feature flag on, and its result replaces the first one.
            if (result.Failure == NameConstraintFailure.None && !string.IsNullOrEmpty(m_TextBoxName.Text) && FeatureNamespaces.ShowAmbiguityInUi)
                result = constraintValidator.ValidateFullyQualifiedNameForAmbiguity(GetNamespaceFromTextBox(), m_TextBoxName.Text, m_ParentControl.GetSemanticTree());

            HandleValidationResult(m_TextBoxName, e, result);
        }

        /// <summary>
        /// Check if name validation can be executed.
        /// </summary>
        private bool CheckIfValidationCanBeExecuted()
        {
            // Validation is skipped while the block is being created, while the parent object is
            // being deleted or is deleted, and while the parent asks to cancel; in each case
            // messages, colours and Cancel stay as they are.
            if (m_ParentControl.CreationStarted)
                return false;

            if (m_ParentCoreObject.IsDeleting || m_ParentCoreObject.IsDeleted)
                return false;

            if (m_ParentControl.CancelTextBoxValidation)
                return false;
            return true;
        }

        /// <summary>
        /// Clears any message and warning as soon as the text changes, so visible feedback always
        /// belongs to the last validated text.
        /// </summary>
        private void TextBox_TextChanged(object sender, System.EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;
            m_ParentControl.RemoveMessage(textBox);
            m_ParentControl.RemoveWarning(textBox);
        }
        /// <summary>
        /// Validates only the name box; TriggerNameValidation also covers the namespace box.
        /// </summary>
        public void TriggerTextBoxNameValidation(System.ComponentModel.CancelEventArgs e)
        {
            TextBoxNameValidating(m_TextBoxName, e);
        }
        /// <summary>
        /// Both checks receive the same event arguments, and the namespace check runs second, so it
        /// may overwrite the Cancel value the name check left.
        /// </summary>
        public void TriggerNameValidation(System.ComponentModel.CancelEventArgs e)
        {
            TextBoxNameValidating(m_TextBoxName, e);
            if (m_TextBoxNamespace != null)
                TextBoxNamespaceValidating(m_TextBoxNamespace, e);
        }

        private void TextBoxNamespaceValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!CheckIfValidationCanBeExecuted())
                return;

            if (!m_ParentControl.RemoveMessage(m_TextBoxNamespace))
                e.Cancel = true;

            m_TextBoxNamespace.Text = m_TextBoxNamespace.Text.Trim();

            var factory = m_ParentControl.GetNameConstraintFactory();
            if (factory == null)
                return;

            var validator = m_ParentControl.GetUniquenessValidator();
            if (validator == null)
                return;

            var constraintValidator = factory.CreateValidatorInstance();
            // Unlike the name check, the ambiguity step here also requires a non-empty namespace.
            var result = constraintValidator.ValidateNamespace(m_TextBoxNamespace.Text, m_TextBoxName.Text, validator);
            if (result.Failure == NameConstraintFailure.None && !string.IsNullOrEmpty(m_TextBoxName.Text) && !string.IsNullOrEmpty(m_TextBoxNamespace.Text) && FeatureNamespaces.ShowAmbiguityInUi)
                result = constraintValidator.ValidateFullyQualifiedNameForAmbiguity(m_TextBoxNamespace.Text, m_TextBoxName.Text, m_ParentControl.GetSemanticTree());

            HandleValidationResult(m_TextBoxNamespace, e, result);
        }

        /// <summary>
        /// An overlong entry becomes a warning in the warning colour but is still accepted; any
        /// other failure becomes an error message and returns with Cancel untouched; no failure
        /// restores the font colour and clears both message and warning. Only the accepted paths
        /// set Cancel to false.
        /// </summary>
        private void HandleValidationResult(System.Windows.Forms.TextBox textBox, System.ComponentModel.CancelEventArgs e, INameConstraintValidationResult result)
        {
            if (result.Failure == NameConstraintFailure.MaxLength)
            {
                m_ParentControl.AddWarning(textBox, result.ErrorDescription);
                textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.RolloutWarning;
            }
            else if (result.Failure != NameConstraintFailure.None)
            {
                m_ParentControl.AddMessage(textBox, result.ErrorDescription);
                textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
                return;
            }
            else
            {
                textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
                m_ParentControl.RemoveWarning(textBox);
                m_ParentControl.RemoveMessage(textBox);
            }

            e.Cancel = false;
        }

        /// <summary>
        /// Returns the namespace entered in the namespace text box.
        /// </summary>
        private string GetNamespaceFromTextBox()
        {
            // The empty string stands for the namespace when no namespace box exists.
            if (m_TextBoxNamespace != null)
                return m_TextBoxNamespace.Text;
            return string.Empty;
        }
        #endregion // EventHandlers

        #region Initialize

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the tip provider that holds the namespace tooltip, then the designer
            // container, then the base panel.
            if (disposing && m_TipInfoProvider != null)
            {
                m_TipInfoProvider.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion // Initialize

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(GetType());
            this.m_TextBoxName = new TextBox();
            this.m_LabelName = new Label();
            if (m_IsNameSpaceAllowed)
            {
                this.m_TextBoxNamespace = new TextBox();
                this.m_LabelNamespace = new Label();
            }
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TextBoxName)).BeginInit();
            if (m_TextBoxNamespace != null)
                ((System.ComponentModel.ISupportInitialize)(this.m_TextBoxNamespace)).BeginInit();
            // 
            // NewBlockPanelName
            // 
            this.AllowDrop = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.m_TextBoxName);
            this.Controls.Add(this.m_LabelName);
            if (m_TextBoxNamespace != null)
            {
                this.Controls.Add(this.m_TextBoxNamespace);
                this.Controls.Add(m_LabelNamespace);
            }

            //
            //labelName
            //
            resources.ApplyResources(this.m_LabelName, "labelName");
            this.m_LabelName.Name = "labelName";
            //
            //textBoxName
            //
            this.m_TextBoxName.AllowDrop = true;
            m_TextBoxName.DisplayContextMenu = true;
            resources.ApplyResources(this.m_TextBoxName, "textBoxName");
            this.m_TextBoxName.Name = "textBoxName";
            this.m_TextBoxName.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxNamePartsValidating);
            this.m_TextBoxName.Enter += new System.EventHandler(this.TextBox_Enter);
            this.m_TextBoxName.Leave += new System.EventHandler(this.TextBox_Leave);
            this.m_TextBoxName.TextChanged += new EventHandler(this.TextBox_TextChanged);
            this.m_TextBoxName.KeyDown += new KeyEventHandler(this.TextBox_KeyDown);

            if (m_TextBoxNamespace != null)
            {
                //
                // labelNamespace
                //
                resources.ApplyResources(this.m_LabelNamespace, "labelNamespace");
                this.m_LabelNamespace.Name = "labelNamespace";

                // textBoxNamespace
                //
                this.m_TextBoxNamespace.AllowDrop = true;
                m_TextBoxNamespace.DisplayContextMenu = true;
                resources.ApplyResources(this.m_TextBoxNamespace, "textBoxNamespace");
                this.m_TextBoxNamespace.Name = "textBoxNamespace";
                this.m_TextBoxNamespace.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxNamePartsValidating);
                this.m_TextBoxNamespace.Enter += new System.EventHandler(this.TextBox_Enter);
                this.m_TextBoxNamespace.Leave += new System.EventHandler(this.TextBox_Leave);
                this.m_TextBoxNamespace.TextChanged += new EventHandler(this.TextBox_TextChanged);
                this.m_TextBoxNamespace.KeyDown += new KeyEventHandler(this.TextBox_KeyDown);

                MultiLanguageString title = new MultiLanguageString("textBoxNamespace.Text", GetType());
                ToolTipInfo toolTipInfo = new ToolTipInfo(title, new MultiLanguageString(""));
                toolTipInfo.ToolTipDrawPosition = ToolTipCursorRelativePosition.UnderCursor;
                toolTipInfo.ToolTipWidth = 0;
                toolTipInfo.HelpID = "oh-hlp:CTPLC/1812005012";

                toolTipInfo.SetToolTip(m_TextBoxNamespace);
                m_TipInfoProvider.Register(toolTipInfo);
            }

            ((System.ComponentModel.ISupportInitialize)(this.m_TextBoxName)).EndInit();
            if (m_TextBoxNamespace != null)
                ((System.ComponentModel.ISupportInitialize)(this.m_TextBoxNamespace)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion // Component Designer generated code      
    }  // class NewBlockPanelName
}  // namespace Siemens.Welrator.PlcLanguages.BlockLogic
