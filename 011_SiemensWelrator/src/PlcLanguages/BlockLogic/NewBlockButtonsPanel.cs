/*
 * A panel holding an open-editor check box and three buttons (create, OK, cancel) that the hosting
 * dialog reaches through read-only getters, since the panel wires no events of its own. The
 * constructor runs InitializeComponent to create the controls and apply resource layout. It then
 * sets the background from the current theme. Last, it replaces each control's text with a
 * multi-language string.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class NewBlockButtonsPanel : Siemens.Automation.UI.Controls.Panel
    {
        /// <summary>
        /// Returns the control created in InitializeComponent, so it is non-null once the
        /// constructor has finished; callers attach their own handlers.
        /// </summary>
        public Siemens.Automation.UI.Controls.Button ButtonCreate
        {
            get { return m_ButtonCreate; }
        }

        public Siemens.Automation.UI.Controls.Button ButtonOK
        {
            get { return m_ButtonOK; }
        }

        public Siemens.Automation.UI.Controls.Button ButtonCancel
        {
            get { return m_ButtonCancel; }
        }

        /// <summary>
        /// The caller reads this check box's state after the dialog closes.
        /// </summary>
        public Siemens.Automation.UI.Controls.CheckBox CheckBoxOpenEditor
        {
            get { return m_CheckBoxOpenEditor; }
        }

        public NewBlockButtonsPanel()
        {
            InitializeComponent();

            // Set after InitializeComponent so the theme color overrides anything ApplyResources
            // put on the panel.
            this.BackColor = Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme().Color.DialogDark;

            // Must follow InitializeComponent, because the control fields are null until it runs.
            InitControlTexts();
        }

        /// <summary>
        /// Each key is the control's resource name plus ".Text", resolved against this panel's
        /// type.
        /// </summary>
        private void InitControlTexts()
        {
            m_CheckBoxOpenEditor.MultiLanguageText = new MultiLanguageString("checkBoxOpenEditor.Text", GetType());
            m_ButtonCreate.MultiLanguageText = new MultiLanguageString("buttonCreate.Text", GetType());
            m_ButtonCancel.MultiLanguageText = new MultiLanguageString("buttonCancel.Text", GetType());
            m_ButtonOK.MultiLanguageText = new MultiLanguageString("buttonOK.Text", GetType());
        }

        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit Dispose, not from the finalizer path,
            // before the base panel disposes its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(GetType());
            this.m_CheckBoxOpenEditor = new Siemens.Automation.UI.Controls.CheckBox();
            this.m_ButtonCreate = new Siemens.Automation.UI.Controls.Button();
            this.m_ButtonCancel = new Siemens.Automation.UI.Controls.Button();
            this.m_ButtonOK = new Siemens.Automation.UI.Controls.Button();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "panelButtons");
            this.Controls.Add(this.m_CheckBoxOpenEditor);
            this.Controls.Add(this.m_ButtonCreate);
            this.Controls.Add(this.m_ButtonCancel);
            this.Controls.Add(this.m_ButtonOK);
            this.Name = "panelButtons";
            // 
            // checkBoxOpenEditor
            // 
            resources.ApplyResources(this.m_CheckBoxOpenEditor, "checkBoxOpenEditor");
            this.m_CheckBoxOpenEditor.Name = "checkBoxOpenEditor";
            // 
            // buttonCreate
            // 
            resources.ApplyResources(this.m_ButtonCreate, "buttonCreate");
            this.m_ButtonCreate.Name = "buttonCreate";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.m_ButtonCancel, "buttonCancel");
            this.m_ButtonCancel.Name = "buttonCancel";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.m_ButtonOK, "buttonOK");
            this.m_ButtonOK.Name = "buttonOK";
            this.ResumeLayout(false);

        }
        #endregion

        #region Fields
        private System.ComponentModel.IContainer components;
        private Siemens.Automation.UI.Controls.Button m_ButtonCancel;
        private Siemens.Automation.UI.Controls.Button m_ButtonOK;
        private Siemens.Automation.UI.Controls.Button m_ButtonCreate;
        private Siemens.Automation.UI.Controls.CheckBox m_CheckBoxOpenEditor;
        #endregion
    }
}
