/*
 * Builds the panel that fills in a new-block command for a class block: a base-class combo box, a
 * read-only description and a help link. The host's IParentControl supplies the PLC, which is read
 * for its OOP feature level and its existing class blocks. Initialize must run before
 * FillNewBlockCommand. Initialize puts a placeholder at index 0, which FillNewBlockCommand maps to
 * an empty base class. Real classes are listed only at the extended OOP level. AddError and
 * RemoveError pass error changes to subscribers through the protected On methods.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.NCPaintSupport;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Diag;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using Label = Siemens.Automation.UI.Controls.Label;
using UserControl = Siemens.Automation.UI.Controls.UserControl;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class TypeDetailsClass : UserControl, ITypeDetailsControl
    {
        /// <summary>
        /// Source of the PLC used for feature checks and class lookup, and the target of
        /// header-attribute restoring.
        /// </summary>
        readonly IParentControl m_ParentControl;

        private System.ComponentModel.IContainer components;
        private Siemens.Automation.UI.Controls.Label labelBaseClass;
        private Siemens.Automation.UI.Controls.ComboBox comboBoxBaseClass;
        private Siemens.Automation.UI.Controls.Label labelDescription;
        private Siemens.Automation.UI.Controls.TextBox richTextBoxContent;
        private Siemens.Automation.UI.Controls.LinkLabel moreLinkLabel;

        /// <summary>
        /// Created with the control; moreLinkLabel is registered with it in Initialize and
        /// unregistered in Dispose.
        /// </summary>
        readonly ITipInfoProvider m_TipInfoProvider = TipInfoProviderFactory.Create();

        /// <summary>
        /// Setup event handler to ask ErrorProvider to add error
        /// </summary>
        public event AddErrorHandler AddError;
        /// <summary>
        /// Setup event handler to ask ErrorProvider to clear an error.
        /// </summary>
        public event RemoveErrorHanlder RemoveError; 

        public TypeDetailsClass(IParentControl parentControl)
        {
            if (null == parentControl)
            {
                throw new ArgumentNullException("parentControl");
            }

            m_ParentControl = parentControl;
            // The child controls must exist before UIHelper.ApplyFix walks the Controls
            // collection.
            InitializeComponent();

            UIHelper.ApplyFix(Controls);
        }

        public void Initialize()
        {
            labelBaseClass.MultiLanguageText = new MultiLanguageString("labelBaseClass.Text", GetType());
            labelDescription.MultiLanguageText = new MultiLanguageString("labelDescription.Text", GetType());
            richTextBoxContent.MultiLanguageText = new MultiLanguageString("richTextBoxContent.Text", GetType());
            moreLinkLabel.MultiLanguageText = new MultiLanguageString("moreLinkLabel.Text", GetType());

            // All three lists are cleared, so calling Initialize again rebuilds the combo box
            // instead of adding duplicates.
            comboBoxBaseClass.Items.Clear();
            comboBoxBaseClass.ImageList.Images.Clear();
            comboBoxBaseClass.SeparatorsList.Clear();

            // Add a dummy string on top to indicate nothing selected.
            var defaultValue = new MultiLanguageString("comboBoxBaseClassDefaultValue", GetType());
            comboBoxBaseClass.Items.Add(defaultValue);
            comboBoxBaseClass.SelectedItem = defaultValue;
            // After the clears and one Add, Count is 1, so the separator sits at index 0 under the
            // placeholder.
            comboBoxBaseClass.SeparatorsList.Add(comboBoxBaseClass.Items.Count - 1);

            // Below the extended OOP level the combo box stays disabled and holds only the
            // placeholder, so no base class can be picked.
            if (m_ParentControl.PLC.GetFeatureSet<IInternalFeatureSet>().OOPLevel() != OOPFeatureLevel.Extended)
            {
                comboBoxBaseClass.Enabled = false;
            }
            else
            {
                FillBaseClassComboBox();
            }

            moreLinkLabel.LinkLabelData = "oh-hlp:ProgOOP/1";

            m_TipInfoProvider.Register(moreLinkLabel);
        }

        public bool CanCreate()
        {
            return true;
        } // CanCreate

        public void SaveSettings()
        {

        } // SaveSettings

        public void Closed()
        {

        } // Closed

        /// <summary>
        /// Always returns true after adding four arguments; a null command throws
        /// ArgumentNullException.
        /// </summary>
        public bool FillNewBlockCommand(ICommand cmdNewBlock)
        {
            if (null == cmdNewBlock)
            {
                throw new ArgumentNullException("cmdNewBlock");
            }

            cmdNewBlock.Arguments.Add("Type", BlockClass.Class);
            cmdNewBlock.Arguments.Add("Number", -1);
            cmdNewBlock.Arguments.Add("Language", ProgrammingLanguage.STL);
            // SelectedIndex 0 (placeholder) or -1 (no selection) gives an empty string; any higher
            // index passes the selected item object itself.
            cmdNewBlock.Arguments.Add("BaseClass", comboBoxBaseClass.SelectedIndex <= 0 ? string.Empty : comboBoxBaseClass.SelectedItem);

            return true;
        } // FillNewBlockCommand

        public void UpdateHeaderAttributes()
        {
            m_ParentControl.RestoreHeaderAttributes(true);
        } // UpdateHeaderAttributes

        #region Properties & Events

        /// <summary>
        /// After Initialize the placeholder keeps Count at least 1, so this is true from then on.
        /// </summary>
        public bool EnableOK 
        {
            get
            {
                return (this.comboBoxBaseClass.Items.Count > 0);
            }
        }

        #endregion

        #region override Method

        protected override void OnBackColorChanged(EventArgs e)
        {
            // Skipping this while disposing avoids touching a child text box that may already be
            // torn down.
            if (Disposing)
            {
                return;
            }
            base.OnBackColorChanged(e);
            // Keeps the read-only description box blended into the panel's background.
            richTextBoxContent.BackColor = BackColor;
        } // OnBackColorChanged

        #endregion

        #region Protected Methods

        /// <summary>
        /// OnAddError, raises the AddError event to ask the subscribers to add an error.
        /// </summary>
        /// <param name="args"><c>ErrorEventArgs</c> Error EventArgs</param>
        protected virtual void OnAddError(ErrorEventArgs args)
        {
            var handler = AddError;
            // Copying the event into a local means a handler removed on another thread between the
            // check and the call is not a problem.
            handler?.Invoke(this, args);
        }

        /// <summary>
        /// OnRemoveError, raises the RemoveError event to ask the subscribers to clear an error.
        /// </summary>
        /// <param name="removed"><c>boolean</c> true if error is removed from Error Provider</param>
        protected virtual void OnRemoveError(out bool removed)
        {
            var handler = RemoveError;
            handler?.Invoke(this, out removed);
            // This assignment gives removed a value even with no subscriber, and it also replaces
            // whatever a handler wrote, so callers always see true.
            removed = true;
        }

        #endregion

        #region Private Methods

        // Fill the combo box with items.
        private void FillBaseClassComboBox()
        {
            ComboBoxHelper helper;
            // Items are added through the helper inside this using block, so the resource caching
            // ends when the block exits.
            using (ComboBoxHelper.EnableResourceCaching(comboBoxBaseClass, out helper))
            {
                // The address -1 matches the Number that FillNewBlockCommand writes for a new
                // class.
                var classes = m_ParentControl.PLC.Lookup.FindBlocksByAddress(BlockClass.Class, -1);
                foreach (IIECPLObject @class in classes)
                {
                    var finalIconPa = ((IBusinessLogicObject)@class).CoreObject.TryGetPropertyAdapter("FinalIcon");
                    // The direct cast needs the "FinalIcon" adapter to hold an ImageResource; any
                    // other value throws InvalidCastException.
                    var icon = (ImageResource) finalIconPa.PropertyValue;
                    helper.AddItem(@class.Name, icon);
                }
            }
        } // FillBaseClassComboBox

        #endregion

        #region Dispose & Windows Designer Stuff
        protected override void Dispose(bool disposing)
        {
            // The link label is unregistered before the tip provider is disposed, and both steps
            // run whatever the value of disposing.
            m_TipInfoProvider.Unregister(moreLinkLabel);
            m_TipInfoProvider.Dispose();
            moreLinkLabel.Dispose();
            moreLinkLabel = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Required method for Windows Form Designer support - do not modify.
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeDetailsClass));
            this.labelBaseClass = new Siemens.Automation.UI.Controls.Label();
            this.comboBoxBaseClass = new Siemens.Automation.UI.Controls.ComboBox();
            this.labelDescription = new Siemens.Automation.UI.Controls.Label();
            this.richTextBoxContent = new Siemens.Automation.UI.Controls.TextBox();
            this.moreLinkLabel = new Siemens.Automation.UI.Controls.LinkLabel();
            this.SuspendLayout();
            resources.ApplyResources(this.labelBaseClass, "labelBaseClass");
            this.labelBaseClass.Name = "labelBaseClass";
            this.comboBoxBaseClass.DisplayIcons = true;
            this.comboBoxBaseClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBaseClass.FormattingEnabled = true;
            this.comboBoxBaseClass.ImageList = new System.Windows.Forms.ImageList()
            {
                ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit,
                ImageSize = new System.Drawing.Size(16, 16),
            };
            resources.ApplyResources(this.comboBoxBaseClass, "comboBoxBaseClass");
            this.comboBoxBaseClass.Name = "comboBoxBaseClass";
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            resources.ApplyResources(this.richTextBoxContent, "richTextBoxContent");
            this.richTextBoxContent.BorderWidth = new BorderWidth(0, 0, 0, 0);
            this.richTextBoxContent.Multiline = true;
            this.richTextBoxContent.WordWrap = true;
            this.richTextBoxContent.Name = "richTextBoxContent";
            this.richTextBoxContent.ReadOnly = true;
            this.richTextBoxContent.TabStop = false;
            resources.ApplyResources(this.moreLinkLabel, "moreLinkLabel");
            this.moreLinkLabel.Name = "moreLinkLabel";
            this.moreLinkLabel.TabStop = true;
            this.Controls.Add(this.labelBaseClass);
            this.Controls.Add(this.comboBoxBaseClass);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.richTextBoxContent);
            this.Controls.Add(this.moreLinkLabel);
            this.Name = "TypeDetailsClass";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion
    }
}
