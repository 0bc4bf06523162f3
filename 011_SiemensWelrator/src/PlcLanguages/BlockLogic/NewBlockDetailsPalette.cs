/*
 * A palette where the user enters a new block's title, comment, version, author, family and user
 * ID. The constructor needs the host: it builds the controls, sets defaults, and registers hints
 * whose texts come from resources and, for three fields, from the length limits in Constraints.
 * Author, version, family and user ID each validate on leaving focus against Constraints, chosen
 * by whether the host's PLC is a Plus PLC. Errors go to the host as messages and turn the text to
 * the theme's error color. Shared Enter, Leave and KeyDown handlers remember a box's text on focus
 * so that Escape can restore it.
 */
using System;
using System.ComponentModel;

using System.Text;
using System.Windows.Forms;
using System.Resources;

using Siemens.Automation.UI.Controls;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class NewBlockDetailsPalette : Palette
    {
        public NewBlockDetailsPalette(IParentControl parentControl)
        {
            // Every hint, message, rollout tip and PLC query goes through the host, so a missing
            // host is rejected at once.
            if (parentControl == null)
                throw new ArgumentNullException("parentControl");
            m_ParentControl = parentControl;

            // Must run before the defaults below, since the text box fields are created here.
            InitializeComponent();

            // default value
            m_TextBoxVersion.Text = "0.1";
            // The title only gets this fixed length cap; it has no Validating handler.
            m_TextBoxTitle.MaxLength = 64;

            UIHelper.ApplyFix(Controls);


            // Kept for the Validating handlers, which build their error messages from this
            // resource set.
            m_FeedbackResourceManager = BlockLogicResource.FeedbackResource;
            ResourceManager resourceManager = BlockLogicResource.ResourceManager;

            // The hint format string is filled with the author length limit, so a limit of 8 makes
            // its format item read 8.
            m_ParentControl.AddHint(TextBoxAuthor, string.Format(
                resourceManager.GetString("textBoxAuthorTT", System.Threading.Thread.CurrentThread.CurrentCulture),
                GetLengthConstraintValue("HeaderAuthor")));
            m_ParentControl.AddHint(TextBoxFamily, string.Format(
                resourceManager.GetString("textBoxFamilyTT", System.Threading.Thread.CurrentThread.CurrentCulture),
                GetLengthConstraintValue("HeaderFamily")));
            // The user ID hint and its check both use the "HeaderName" constraint, not an ID-named
            // one.
            m_ParentControl.AddHint(TextBoxUserID, string.Format(
                resourceManager.GetString("textBoxIdentificationTT", System.Threading.Thread.CurrentThread.CurrentCulture),
                GetLengthConstraintValue("HeaderName")));

            // The version hint carries no length argument; only the text differs between Plus and
            // other PLCs.
            string hintStr = IsPlusPLC ? "textBoxVersionTT_Plus" : "textBoxVersionTT";

            m_ParentControl.AddHint(TextBoxVersion, resourceManager.GetString(hintStr, System.Threading.Thread.CurrentThread.CurrentCulture));

            InitControlTexts();
        }

        /// <summary>
        /// Read from the host's PLC on every call, not cached, so validation always follows the
        /// host's current PLC.
        /// </summary>
        private bool IsPlusPLC
        {
            get { return m_ParentControl.PLC.IsPlusPLC; }
        }

        private void InitControlTexts()
        {
            m_LabelTitle.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelTitle.Text", GetType());
            m_LabelComment.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelComment.Text", GetType());
            m_LabelHeaderVersion.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelHeaderVersion.Text", GetType());
            m_LabelHeaderAuthor.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelHeaderAuthor.Text", GetType());
            m_LabelHeaderFamily.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelHeaderFamily.Text", GetType());
            m_LabelHeaderUserID.MultiLanguageText = new Siemens.Automation.Basics.MultiLanguageString("labelHeaderUserID.Text", GetType());
        }

        #region Events

        /// <summary>
        /// Attached only to the four validated boxes; any edit drops the message posted for that
        /// box by an earlier failed validation.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            Siemens.Automation.UI.Controls.TextBox txt = (sender as Siemens.Automation.UI.Controls.TextBox);
            if (null == txt)
                return;

            m_ParentControl.RemoveMessage(txt);
        }

        /// <summary>
        /// Saves the text as it was on entry as the restore point for Escape. It also resets the
        /// color, so an error color stays only until the box is focused again.
        /// </summary>
        private void TextBox_Enter(object sender, EventArgs e)
        {
            Siemens.Automation.UI.Controls.TextBox textBox = sender as Siemens.Automation.UI.Controls.TextBox;
            if (null == textBox)
                return;

            m_CurrentContent = textBox.Text;

            textBox.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;

            // Display roll-out tip
            m_ParentControl.ShowRolloutTip(textBox, null);
        }

        /// <summary>
        /// Clearing the saved text makes Escape a no-op until the next Enter stores a new restore
        /// point.
        /// </summary>
        private void TextBox_Leave(object sender, EventArgs e)
        {
            m_CurrentContent = null;

            // Hide roll-out tip
            m_ParentControl.HideRolloutTip();
        }

        /// <summary>
        /// Escape restores the text saved on Enter and puts the caret at its end; for example,
        /// entered with "0.1", typed "0.1x", Escape gives "0.1" with SelectionStart 3.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Siemens.Automation.UI.Controls.TextBox textBox = sender as Siemens.Automation.UI.Controls.TextBox;
            if (null == textBox)
                return;

            // if the user does not want the change - restore value
            if (textBox != null && e.KeyCode == Keys.Escape && m_CurrentContent != null)
            {
                textBox.Text = m_CurrentContent;
                textBox.SelectionStart = textBox.Text.Length;
            }
        }

        /// <summary>
        /// The same pattern is used by all four Validating handlers. When the host's
        /// CancelTextBoxValidation is set, they return without checking, leaving e.Cancel untouched
        /// so focus can move freely.
        /// </summary>
        private void TextBoxAuthor_Validating(object sender, CancelEventArgs e)
        {
            if (m_ParentControl.CancelTextBoxValidation)
                return;

            // A false result from RemoveMessage requests Cancel, but a passing value resets Cancel
            // below. That request therefore holds only when the value also fails.
            if (!m_ParentControl.RemoveMessage(sender as System.Windows.Forms.Control))
                e.Cancel = true;

            // RegexMismatch yields the invalid-characters message; any other failure yields the
            // length message formatted with the author limit.
            ConstraintFailure check = ValidateAttribute("HeaderAuthor", TextBoxAuthor.Text);
            if (check != ConstraintFailure.None)
            {
                string validationMessage = null;
                if (check == ConstraintFailure.RegexMismatch)
                    validationMessage = m_FeedbackResourceManager.GetString("BL_INVALID_CHARACTERS_IN_STRING");
                else
                    validationMessage = string.Format(m_FeedbackResourceManager.GetString("BL_INVALID_CHARACTERS_LIMIT", System.Threading.Thread.CurrentThread.CurrentCulture),
                                              GetLengthConstraintValue("HeaderAuthor"));

                m_ParentControl.AddMessage(TextBoxAuthor, validationMessage);

                // The error color stays until the box is entered again or passes validation.
                TextBoxAuthor.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
            }
            else
            {
                TextBoxAuthor.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Unlike the other checks, any version failure gives one message, picked only by whether
        /// the PLC is a Plus PLC.
        /// </summary>
        private void TextBoxVersion_Validating(object sender, CancelEventArgs e)
        {

            if (m_ParentControl.CancelTextBoxValidation)
                return;

            if (!m_ParentControl.RemoveMessage(sender as System.Windows.Forms.Control))
                e.Cancel = true;

            ConstraintFailure check = ValidateAttribute("HeaderVersion", TextBoxVersion.Text);
            if (check != ConstraintFailure.None)
            {
                string resourceText = IsPlusPLC ? "BL_INVALID_VERSION_STRING_PLUS" : "BL_INVALID_VERSION_STRING";
                var validationMessage =
                    m_FeedbackResourceManager.GetString(resourceText);
                m_ParentControl.AddMessage(TextBoxVersion, validationMessage);
                TextBoxVersion.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
            }
            else
            {
                TextBoxVersion.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
                e.Cancel = false;
            }
        }

        private void TextBoxUserID_Validating(object sender, CancelEventArgs e)
        {
            if (m_ParentControl.CancelTextBoxValidation)
                return;

            if (!m_ParentControl.RemoveMessage(sender as System.Windows.Forms.Control))
                e.Cancel = true;

            // Checked against "HeaderName", the same constraint whose length the user ID hint
            // reports.
            ConstraintFailure check = ValidateAttribute("HeaderName", TextBoxUserID.Text);
            if (check != ConstraintFailure.None)
            {
                string validationMessage = null;
                if (check == ConstraintFailure.RegexMismatch)
                    validationMessage = m_FeedbackResourceManager.GetString("BL_INVALID_CHARACTERS_IN_STRING");
                else
                    validationMessage = string.Format(m_FeedbackResourceManager.GetString("BL_INVALID_CHARACTERS_LIMIT", System.Threading.Thread.CurrentThread.CurrentCulture),
                                              GetLengthConstraintValue("HeaderName"));

                m_ParentControl.AddMessage(TextBoxUserID, validationMessage);
                TextBoxUserID.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
            }
            else
            {
                TextBoxUserID.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Passes TextBoxFamily instead of sender to RemoveMessage; this is the same control,
        /// because the handler is attached only to that box.
        /// </summary>
        private void TextBoxFamily_Validating(object sender, CancelEventArgs e)
        {
            if (m_ParentControl.CancelTextBoxValidation)
                return;

            if (!m_ParentControl.RemoveMessage(TextBoxFamily))
                e.Cancel = true;

            ConstraintFailure check = ValidateAttribute("HeaderFamily", TextBoxFamily.Text);
            if (check != ConstraintFailure.None)
            {
                string validationMessage = null;
                // A character failure in the family field uses its own family-specific message
                // key; the length case matches the other fields.
                if (check == ConstraintFailure.RegexMismatch)
                    validationMessage = m_FeedbackResourceManager.GetString("BL_INVALID_CHARACTERS_IN_STRING_OF_FAMILY");
                else
                    validationMessage = string.Format(m_FeedbackResourceManager.GetString("BL_INVALID_CHARACTERS_LIMIT", System.Threading.Thread.CurrentThread.CurrentCulture),
                                              GetLengthConstraintValue("HeaderFamily"));

                m_ParentControl.AddMessage(TextBoxFamily, validationMessage);
                TextBoxFamily.ForeColor = ThemeManager.Instance.GetTheme().Color.Error;
            }
            else
            {
                TextBoxFamily.ForeColor = ThemeManager.Instance.GetTheme().Color.Font;
                e.Cancel = false;
            }
        }
        /// <summary>
        /// The PLC kind is passed along, so one attribute name can carry different rules for Plus
        /// and other PLCs. The result is None when the value passes.
        /// </summary>
        private ConstraintFailure ValidateAttribute(string attribute, string attributeValue)
        {
            var check = Constraints.Validate(IsPlusPLC, attribute, attributeValue);
            return check;
        }

        /// <summary>
        /// Looks up the named constraint for the current PLC kind and returns its length limit.
        /// Both the hints and the length-failure messages use it.
        /// </summary>
        private int GetLengthConstraintValue(string attributeName)
        {
            IConstraint constraint = Constraints.TryGetConstraint(attributeName, IsPlusPLC);
            return Constraints.GetLengthConstraint(constraint);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(GetType());
            this.m_PanelChild = new Siemens.Automation.UI.Controls.Panel();
            this.m_TextBoxUserID = new Siemens.Automation.UI.Controls.TextBox();
            this.m_TextBoxFamily = new Siemens.Automation.UI.Controls.TextBox();
            this.m_LabelHeaderUserID = new Siemens.Automation.UI.Controls.Label();
            this.m_LabelHeaderFamily = new Siemens.Automation.UI.Controls.Label();
            this.m_TextBoxAuthor = new Siemens.Automation.UI.Controls.TextBox();
            this.m_TextBoxVersion = new Siemens.Automation.UI.Controls.TextBox();
            this.m_LabelHeaderAuthor = new Siemens.Automation.UI.Controls.Label();
            this.m_LabelHeaderVersion = new Siemens.Automation.UI.Controls.Label();
            this.m_TextBoxComment = new Siemens.Automation.UI.Controls.TextBox();
            this.m_LabelComment = new Siemens.Automation.UI.Controls.Label();
            this.m_TextBoxTitle = new Siemens.Automation.UI.Controls.TextBox();
            this.m_LabelTitle = new Siemens.Automation.UI.Controls.Label();

            this.SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            
            this.m_PanelChild.SuspendLayout();
            ((ISupportInitialize)this.m_TextBoxUserID).BeginInit();
            ((ISupportInitialize)this.m_TextBoxFamily).BeginInit();
            ((ISupportInitialize)this.m_TextBoxAuthor).BeginInit();
            ((ISupportInitialize)this.m_TextBoxVersion).BeginInit();
            ((ISupportInitialize)this.m_TextBoxComment).BeginInit();
            ((ISupportInitialize)this.m_TextBoxTitle).BeginInit();
            
            // 
            // NewBlockDetailsPalette
            //
            resources.ApplyResources(this, "NewBlockDetailsPalette");
            this.m_PanelChild.AutoSize = true;
            this.ChildContainer = this.m_PanelChild;
            this.ContainerHeight = DpiAwarenessHelper.GetScaledValue(162);
            this.Name = "NewBlockDetailsPalette";
            this.m_PanelChild.AllowDrop = true;

            // m_PanelChild
            resources.ApplyResources(this.m_PanelChild, "panelChild");
            this.m_PanelChild.Controls.Add(this.m_TextBoxUserID);
            this.m_PanelChild.Controls.Add(this.m_TextBoxFamily);
            this.m_PanelChild.Controls.Add(this.m_LabelHeaderUserID);
            this.m_PanelChild.Controls.Add(this.m_LabelHeaderFamily);
            this.m_PanelChild.Controls.Add(this.m_TextBoxAuthor);
            this.m_PanelChild.Controls.Add(this.m_TextBoxVersion);
            this.m_PanelChild.Controls.Add(this.m_LabelHeaderAuthor);
            this.m_PanelChild.Controls.Add(this.m_LabelHeaderVersion);
            this.m_PanelChild.Controls.Add(this.m_TextBoxComment);
            this.m_PanelChild.Controls.Add(this.m_LabelComment);
            this.m_PanelChild.Controls.Add(this.m_TextBoxTitle);
            this.m_PanelChild.Controls.Add(this.m_LabelTitle);
            this.m_PanelChild.Name = "panelChild";

            // textBoxUserID
            this.m_TextBoxUserID.AllowDrop = true;
            this.m_TextBoxUserID.DisplayContextMenu = true;
            resources.ApplyResources(this.m_TextBoxUserID, "textBoxUserID");
            this.m_TextBoxUserID.Name = "textBoxUserID";
            this.m_TextBoxUserID.Validating += new System.ComponentModel.CancelEventHandler(TextBoxUserID_Validating);
            this.m_TextBoxUserID.Enter += new EventHandler(TextBox_Enter);
            this.m_TextBoxUserID.Leave += new EventHandler(TextBox_Leave);
            this.m_TextBoxUserID.TextChanged += new EventHandler(TextBox_TextChanged);
            this.m_TextBoxUserID.KeyDown += new KeyEventHandler(TextBox_KeyDown);

            // textBoxFamily
            this.m_TextBoxFamily.AllowDrop = true;
            this.m_TextBoxFamily.DisplayContextMenu = true;
            resources.ApplyResources(this.m_TextBoxFamily, "textBoxFamily");
            this.m_TextBoxFamily.Name = "textBoxFamily";
            this.m_TextBoxFamily.Validating += new System.ComponentModel.CancelEventHandler(TextBoxFamily_Validating);
            this.m_TextBoxFamily.Enter += new EventHandler(TextBox_Enter);
            this.m_TextBoxFamily.Leave += new EventHandler(TextBox_Leave);
            this.m_TextBoxFamily.TextChanged += new EventHandler(TextBox_TextChanged);
            this.m_TextBoxFamily.KeyDown += new KeyEventHandler(TextBox_KeyDown);

            resources.ApplyResources(this.m_LabelHeaderUserID, "labelHeaderUserID");
            this.m_LabelHeaderUserID.Name = "labelHeaderUserID";

            resources.ApplyResources(this.m_LabelHeaderFamily, "labelHeaderFamily");
            this.m_LabelHeaderFamily.Name = "labelHeaderFamily";

            // textBoxAuthor
            this.m_TextBoxAuthor.AllowDrop = true;
            this.m_TextBoxAuthor.DisplayContextMenu = true;
            resources.ApplyResources(this.m_TextBoxAuthor, "textBoxAuthor");
            this.m_TextBoxAuthor.Name = "textBoxAuthor";
            this.m_TextBoxAuthor.Validating += new System.ComponentModel.CancelEventHandler(TextBoxAuthor_Validating);
            this.m_TextBoxAuthor.Enter += new EventHandler(TextBox_Enter);
            this.m_TextBoxAuthor.Leave += new EventHandler(TextBox_Leave);
            this.m_TextBoxAuthor.TextChanged += new EventHandler(TextBox_TextChanged);
            this.m_TextBoxAuthor.KeyDown += new KeyEventHandler(TextBox_KeyDown);

            // textBoxVersion
            this.m_TextBoxVersion.AllowDrop = true;
            this.m_TextBoxVersion.DisplayContextMenu = true;
            resources.ApplyResources(this.m_TextBoxVersion, "textBoxVersion");
            this.m_TextBoxVersion.Name = "textBoxVersion";
            this.m_TextBoxVersion.Validating += new System.ComponentModel.CancelEventHandler(TextBoxVersion_Validating);
            this.m_TextBoxVersion.Enter += new EventHandler(TextBox_Enter);
            this.m_TextBoxVersion.Leave += new EventHandler(TextBox_Leave);
            this.m_TextBoxVersion.TextChanged += new EventHandler(TextBox_TextChanged);
            this.m_TextBoxVersion.KeyDown += new KeyEventHandler(TextBox_KeyDown);

            resources.ApplyResources(this.m_LabelHeaderAuthor, "labelHeaderAuthor");
            this.m_LabelHeaderAuthor.Name = "labelHeaderAuthor";

            resources.ApplyResources(this.m_LabelHeaderVersion, "labelHeaderVersion");
            this.m_LabelHeaderVersion.Name = "labelHeaderVersion";

            // textBoxComment
            this.m_TextBoxComment.AllowDrop = true;
            this.m_TextBoxComment.DisplayContextMenu = true;
            resources.ApplyResources(this.m_TextBoxComment, "textBoxComment");
            this.m_TextBoxComment.Name = "textBoxComment";
            this.m_TextBoxComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_TextBoxComment.Enter += new EventHandler(TextBox_Enter);
            this.m_TextBoxComment.Leave += new EventHandler(TextBox_Leave);
            this.m_TextBoxComment.KeyDown += new KeyEventHandler(TextBox_KeyDown);

            resources.ApplyResources(this.m_LabelComment, "labelComment");
            this.m_LabelComment.Name = "labelComment";

            // textBoxTitle
            this.m_TextBoxTitle.AllowDrop = true;
            this.m_TextBoxTitle.DisplayContextMenu = true;
            resources.ApplyResources(this.m_TextBoxTitle, "textBoxTitle");
            this.m_TextBoxTitle.Name = "textBoxTitle";
            this.m_TextBoxTitle.Enter += new EventHandler(TextBox_Enter);
            this.m_TextBoxTitle.Leave += new EventHandler(TextBox_Leave);
            this.m_TextBoxTitle.KeyDown += new KeyEventHandler(TextBox_KeyDown);

            resources.ApplyResources(this.m_LabelTitle, "labelTitle");
            this.m_LabelTitle.Name = "labelTitle";

            this.ResumeLayout(false);
            this.m_PanelChild.ResumeLayout(false);
            ((ISupportInitialize)this.m_TextBoxUserID).EndInit();
            ((ISupportInitialize)this.m_TextBoxFamily).EndInit();
            ((ISupportInitialize)this.m_TextBoxAuthor).EndInit();
            ((ISupportInitialize)this.m_TextBoxVersion).EndInit();
            ((ISupportInitialize)this.m_TextBoxComment).EndInit();
            ((ISupportInitialize)this.m_TextBoxTitle).EndInit();
        }
        #endregion

        #region Disposing

        protected override void Dispose(bool disposing)
        {
            // Releases the container only on an explicit Dispose, then lets the base palette
            // dispose its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Read-only accessors let the host read the entered header values after the dialog is
        /// confirmed.
        /// </summary>
        public Siemens.Automation.UI.Controls.TextBox TextBoxTitle
        {
            get { return m_TextBoxTitle; }
        }

        public Siemens.Automation.UI.Controls.TextBox TextBoxComment
        {
            get { return m_TextBoxComment; }
        }

        public Siemens.Automation.UI.Controls.TextBox TextBoxVersion
        {
            get { return m_TextBoxVersion; }
        }

        public Siemens.Automation.UI.Controls.TextBox TextBoxFamily
        {
            get { return m_TextBoxFamily; }
        }

        public Siemens.Automation.UI.Controls.TextBox TextBoxAuthor
        {
            get { return m_TextBoxAuthor; }
        }

        public Siemens.Automation.UI.Controls.TextBox TextBoxUserID
        {
            get { return m_TextBoxUserID; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// The host, set once in the constructor. It supplies hints, messages, rollout tips, the
        /// PLC and the validation-skip flag.
        /// </summary>
        private readonly IParentControl m_ParentControl;
        private readonly ResourceManager m_FeedbackResourceManager;
        /// <summary>
        /// Text of the focused box at the moment it was entered; null while no box is focused,
        /// which disables Escape restoring.
        /// </summary>
        private string m_CurrentContent;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set as the palette's ChildContainer; it holds every label and text box.
        /// </summary>
        private Siemens.Automation.UI.Controls.Panel m_PanelChild;
        private Siemens.Automation.UI.Controls.TextBox m_TextBoxTitle;
        /// <summary>
        /// The comment box has no TextChanged or Validating handler, only the focus and Escape
        /// handling.
        /// </summary>
        private Siemens.Automation.UI.Controls.TextBox m_TextBoxComment;
        /// <summary>
        /// Starts as "0.1", set in the constructor.
        /// </summary>
        private Siemens.Automation.UI.Controls.TextBox m_TextBoxVersion;
        private Siemens.Automation.UI.Controls.TextBox m_TextBoxFamily;
        private Siemens.Automation.UI.Controls.TextBox m_TextBoxAuthor;
        private Siemens.Automation.UI.Controls.TextBox m_TextBoxUserID;
        private Siemens.Automation.UI.Controls.Label m_LabelTitle;
        private Siemens.Automation.UI.Controls.Label m_LabelComment;
        private Siemens.Automation.UI.Controls.Label m_LabelHeaderVersion;
        private Siemens.Automation.UI.Controls.Label m_LabelHeaderFamily;
        private Siemens.Automation.UI.Controls.Label m_LabelHeaderAuthor;
        private Siemens.Automation.UI.Controls.Label m_LabelHeaderUserID;


        #endregion
    }
}
