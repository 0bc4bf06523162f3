/*
 * Provides the details panel for creating a method block. The constructor requires a parent,
 * builds the child controls and applies a UI fix to them. Initialize must then be called to set
 * the localized texts and to register the "more" link with a tip provider. The access radio
 * buttons are created disabled with public preselected, and the description box is read-only, so
 * the user has nothing to edit. FillNewBlockCommand adds the method block arguments to the
 * creation command. UpdateHeaderAttributes hands the work to the parent.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class TypeDetailsMethod : Siemens.Automation.UI.Controls.UserControl, ITypeDetailsControl
    {
        /// <summary>
        /// Held for the life of the control and read only by UpdateHeaderAttributes.
        /// </summary>
        private readonly IParentControl m_ParentControl;
        private System.ComponentModel.IContainer components;
        private Siemens.Automation.UI.Controls.Label labelAccess;
        private Siemens.Automation.UI.Controls.RadioButton accessRadioButtonPublic;
        private Siemens.Automation.UI.Controls.RadioButton accessRadioButtonProtected;
        private Siemens.Automation.UI.Controls.RadioButton accessRadioButtonPrivate;
        private Siemens.Automation.UI.Controls.Label labelDescription;
        private Siemens.Automation.UI.Controls.TextBox textBoxContent;
        private Siemens.Automation.UI.Controls.LinkLabel moreLinkLabel;

        /// <summary>
        /// Created at field initialization, so it already exists when Initialize registers the link
        /// with it.
        /// </summary>
        private readonly ITipInfoProvider m_TipInfoProvider = TipInfoProviderFactory.Create();

        private event AddErrorHandler m_AddErrorHandler;
        private event RemoveErrorHanlder m_RemoveErrorHandler;        

        public TypeDetailsMethod(IParentControl parentControl)
        {
            // The check runs before InitializeComponent, so no child controls are built for a
            // control with no parent.
            if (parentControl == null)
            {
                throw new ArgumentNullException("parentControl");
            }
            this.m_ParentControl = parentControl;            
            this.InitializeComponent();            
            // The fix runs after InitializeComponent because the Controls collection is filled
            // only there.
            UIHelper.ApplyFix(this.Controls);
        }
                
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);            
            // The description box has zero border width and is read-only, so matching the panel's
            // color makes it read as plain text.
            this.textBoxContent.BackColor = this.BackColor;
        }

        public bool EnableOK
        {
            get
            {
                // Always true, because the panel has no editable input that could be invalid.
                return true;
            }
        }

        // event, used to notify the parent that an error with the given id was added
        event AddErrorHandler ITypeDetailsControl.AddError
        {
            add
            {
                m_AddErrorHandler += value;
            }
            remove
            {
                if (m_AddErrorHandler != null)
                {
                    m_AddErrorHandler -= value;
                }
            }
        }

        // event, used to notify the parent that the error with the given id was removed
        event RemoveErrorHanlder ITypeDetailsControl.RemoveError
        {
            add
            {
                m_RemoveErrorHandler += value;
            }
            remove
            {
                if (m_RemoveErrorHandler != null)
                {
                    m_RemoveErrorHandler -= value;
                }
            }
        }

        /// <summary>
        /// Always true, for the same reason as EnableOK: nothing here can block creation.
        /// </summary>
        public bool CanCreate()
        {
            return true;
        }

        public void Closed() 
        {
        }

        // This is called before new is executed
        public bool FillNewBlockCommand(ICommand cmdNewBlock)
        {
            // The command gets three named arguments: the block class METHOD, the number -1 and
            // the language LAD. The method returns true unconditionally.
            cmdNewBlock.Arguments.Add("Type", Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.METHOD);
            cmdNewBlock.Arguments.Add("Number", -1);
            cmdNewBlock.Arguments.Add("Language", ProgrammingLanguage.LAD);
            return true;
        }

        // initialize the controls for this instance
        public void Initialize()
        {
            // Each resource key is looked up against this class's type, the same type that
            // InitializeComponent's resource manager uses.
            System.Type type = this.GetType();

            this.labelAccess.MultiLanguageText = new MultiLanguageString("labelAccess.Text", type);
            this.accessRadioButtonPublic.MultiLanguageText = new MultiLanguageString("accessRadioButtonPublic.Text", type);
            this.accessRadioButtonProtected.MultiLanguageText = new MultiLanguageString("accessRadioButtonProtected.Text", type);
            this.accessRadioButtonPrivate.MultiLanguageText = new MultiLanguageString("accessRadioButtonPrivate.Text", type);
            this.labelDescription.MultiLanguageText = new MultiLanguageString("labelDescription.Text", type);
            this.textBoxContent.MultiLanguageText = new MultiLanguageString("textBoxContent.Text", type);
            this.moreLinkLabel.MultiLanguageText = new MultiLanguageString("moreLinkLabel.Text", type);                       
            // The link's tip is registered only here, so the link has no tip until Initialize
            // runs.
            m_TipInfoProvider.Register(moreLinkLabel);
        }

        public void SaveSettings()
        {}

        public void UpdateHeaderAttributes()
        {
            // update interface
            m_ParentControl.RestoreHeaderAttributes(true);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Only forwards to the base class; there is no layout logic here.
            base.OnSizeChanged(e);
        }
        
        protected override void Dispose(bool disposing)
        {
            // The components container is released only for an explicit Dispose, not during
            // finalization; base.Dispose runs in both cases.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
            this.labelAccess = new Siemens.Automation.UI.Controls.Label();
            this.accessRadioButtonPublic = new Siemens.Automation.UI.Controls.RadioButton();
            this.accessRadioButtonProtected = new Siemens.Automation.UI.Controls.RadioButton();
            this.accessRadioButtonPrivate = new Siemens.Automation.UI.Controls.RadioButton();
            this.labelDescription = new Siemens.Automation.UI.Controls.Label();
            this.textBoxContent = new Siemens.Automation.UI.Controls.TextBox();
            this.moreLinkLabel = new Siemens.Automation.UI.Controls.LinkLabel();
            this.SuspendLayout();
            // 
            // labelAccess
            // 
            resources.ApplyResources(this.labelAccess, "labelAccess");
            this.labelAccess.Name = "labelAccess";
            // 
            // radioButtonAccessPublic
            // 
            this.accessRadioButtonPublic.Checked = true;
            this.accessRadioButtonPublic.Enabled = false;
            this.accessRadioButtonPublic.Location = new System.Drawing.Point(159, 13);
            this.accessRadioButtonPublic.Size = new System.Drawing.Size(54, 17);
            resources.ApplyResources(this.accessRadioButtonPublic, "accessRadioButtonPublic");
            this.accessRadioButtonPublic.Name = "radioButtonAccessPublic";
            // 
            // radioButtonAccessProtected
            // 
            this.accessRadioButtonProtected.Enabled = false;
            this.accessRadioButtonProtected.Location = new System.Drawing.Point(159, 36);
            this.accessRadioButtonProtected.Size = new System.Drawing.Size(71, 17);
            this.accessRadioButtonProtected.Text = "Protected";
            resources.ApplyResources(this.accessRadioButtonProtected, "accessRadioButtonProtected");
            this.accessRadioButtonProtected.Name = "radioButtonAccessProtected";
            // 
            // radioButtonAccessPrivate
            // 
            this.accessRadioButtonPrivate.Enabled = false;
            this.accessRadioButtonPrivate.Location = new System.Drawing.Point(159, 60);
            this.accessRadioButtonPrivate.Size = new System.Drawing.Size(58, 17);
            resources.ApplyResources(this.accessRadioButtonPrivate, "accessRadioButtonPrivate");
            this.accessRadioButtonPrivate.Name = "radioButtonAccessPrivate";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // textBoxContent
            // 
            resources.ApplyResources(this.textBoxContent, "textBoxContent");
            this.textBoxContent.BorderWidth = new Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth(0, 0, 0, 0);
            this.textBoxContent.Multiline = true;
            this.textBoxContent.WordWrap = true;
            this.textBoxContent.ReadOnly = true;
            this.textBoxContent.TabStop = false;
            this.textBoxContent.Name = "richTextBoxContent";
            // 
            // moreLinkLabel
            // 
            this.moreLinkLabel.AutoSize = true;
            this.moreLinkLabel.Location = new System.Drawing.Point(18, 420);
            resources.ApplyResources(this.moreLinkLabel, "moreLinkLabel");
            this.moreLinkLabel.Name = "moreLinkLabel";
            // 
            // TypeDetailsMethod
            // 
            this.Controls.Add(this.moreLinkLabel);
            this.Controls.Add(this.textBoxContent);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.accessRadioButtonPrivate);
            this.Controls.Add(this.accessRadioButtonProtected);
            this.Controls.Add(this.accessRadioButtonPublic);
            this.Controls.Add(this.labelAccess);
            this.Name = "TypeDetailsMethod";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion        
    }   
}
