namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Resources;
    using Siemens.Welrator.Hmi.Utah.Common.Base;    
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
    using Siemens.Welrator.Hmi.Utah.Common.UI.ResManager;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

    /// <summary>
    /// This control is used as editor to browse the Version Info for a selected file.
    /// </summary>
    public class FullVersionInfoControl : UserControl, IDialogActionNotification
    {
        private VersionInfoTree treeView1;
        private VersionInfoControl versionInfoControl1;

        // Required designer variable.
        private System.ComponentModel.Container components = null;

        private IContext context = null;

        public FullVersionInfoControl(IContext context)
        {
            this.context = context;
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Order matters: InitializeComponent creates versionInfoControl1, and AddTreeView
            // passes it to the tree. Calling this first would hand the tree a null control.
            this.AddTreeView();

            this.versionInfoControl1.SetAutotestId("6ABB5225-8D6B-4d8e-89F9-06EB4BF15640");
            // treeView1 is only created in AddTreeView, so this call must stay after it.
            this.treeView1.SetAutotestId("A3572ECF-F2CB-4130-996E-C4AE5F04678A");
            this.SetAutotestId("25BE491B-B84D-4769-AFEB-E2CADA921195");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not from the finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void AddTreeView()
        {
            // Must run after InitializeComponent, because the tree receives versionInfoControl1,
            // which does not exist before then, and this.context, which the constructor has
            // already stored.
            this.treeView1 = new VersionInfoTree(this.context, this.versionInfoControl1);
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            // Dock is set after Anchor and takes precedence, so the Anchor value above has no
            // effect while Dock is Left.
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
            // An index of -1 means nodes show no image by default.
            this.treeView1.ImageIndex = -1;
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = -1;
            this.treeView1.Size = new System.Drawing.Size(208, 424);
            this.treeView1.TabIndex = 0;
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // The tree is added after versionInfoControl1, so it comes later in the Controls
            // collection.
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                this.treeView1}); 
        }

        /// <summary>
        /// This method is required for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FullVersionInfoControl));
            this.versionInfoControl1 = new VersionInfoControl();
            this.SuspendLayout();
            // 
            // versionInfoControl1
            // 
            resources.ApplyResources(this.versionInfoControl1, "versionInfoControl1");
            this.versionInfoControl1.AutoHeight = false;
            this.versionInfoControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.versionInfoControl1.Context = null;
            this.versionInfoControl1.Icon = null;
            this.versionInfoControl1.Name = "versionInfoControl1";
            this.versionInfoControl1.PropertyDescriptor = null;
            this.versionInfoControl1.PropertyName = null;
            this.versionInfoControl1.PropertyValue = null;
            this.versionInfoControl1.SelectedObject = null;
            this.versionInfoControl1.Value = null;
            // 
            // FullVersionInfoControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                        this.versionInfoControl1});
            this.Name = "FullVersionInfoControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the title of this dialog.
        /// </summary>
        public virtual string DialogTitle
        {
            get
            {
                string result = string.Empty;
                SafeResourceManager resources = new SafeResourceManager(this.GetType());
                if (resources != null)
                {
                    result = resources.GetString("dialogTitle", "dialogTitle");
                }
                return result;
            }

        }

        /// <summary>
        /// Icon for the dialog to be used.
        /// </summary>
        public virtual System.Drawing.Icon DialogIcon
        {
            get
            {
                Icon myIcon = null;
                ResourceManager resources = new ResourceManager(this.GetType());
                if (resources != null)
                {
                    try
                    {
                        // GetObject throws MissingManifestResourceException when no resource set
                        // exists for this type. The "as" cast yields null if the entry is not an
                        // Icon, so the caller may always receive null.
                        myIcon = resources.GetObject("dialogIcon") as Icon;
                    }
                    catch (MissingManifestResourceException)
                    {
                        // swallow exception. No use in caller from missing icon.
                    }
                }
                return myIcon;
            }
        }

        /// <summary>
        /// Returns the buttons for dialog.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public virtual DialogButtons DialogButtons
        {
            get
            {
                // Only a Close button is offered, which is why DialogAction has nothing to handle.
                return DialogButtons.Close;
            }
        }

        /// <summary>
        /// The name of XML element for dialog AutoTest.
        /// </summary>
        public virtual string AutoTestInfo
        {
            get
            {
                return "VersionInfo";
            }
        }

        /// <summary>
        /// This method is called when a dialog button is clicked.
        /// </summary>
        /// <param name="buttonClicked"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void DialogAction(DialogButtons buttonClicked)
        {
        }
    }
}
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Text;
    using System.Windows.Forms;
    /// <summary>
    /// This class provides all callbacks for the auto completion solution (completion
    /// popup control and the cross reference tree (optional)). This class handles the
    /// generic case where no completion type is specified.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")] // Copied existing code.
    public sealed class GenericIntellisenseHMIObjectSolutionProvider : IntellisenseHMIObjectSolutionProvider
    {
        /// <summary>
        /// The completion type for completing definitions must match to the type in wich the
        /// intellisense shall be used.
        /// </summary>
        public override Type CompletionType
        {
            set
            {
                Type type = value;
                // Only these three exact types are remapped to TypeResolver.Tag. Every other type,
                // including null, is passed to the base unchanged.
                if (type == typeof(double) || type == typeof(bool) || type == typeof(string))
                {
                    // Counting on the fact that double tags, string tags and bool
                    // tags won't support external events.
                    type = TypeResolver.Tag;
                }
                base.CompletionType = type;
            }
        }

        /// <summary>
        /// Check validity of the selected value.
        /// </summary>
        /// <param name="propValid">The object that implements the IPropertyValid method.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="handle">The handle to validate.</param>
        /// <returns>True, if the handle is valid.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")] // Copied existing code.
        protected override bool DoEntryValid(IPropertyValid propValid, string propertyName, HmiObjectHandle handle)
        {
            MultiLanguageStringData mlsData;
            // Only the boolean result is used. The message data returned through mlsData is
            // discarded.
            return propValid.IsValid(propertyName, handle, out mlsData, ValidationScenario.IntellisenseValidation);
        }
    }
}
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// UserTypeEditor for Generic parameter.
    /// It should be only used for generic parameter. Any other case use UIObjectPickerEditor.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    public class GenericParameterUIObjectPickerEditor : UIObjectPickerEditor
    {
        private IAutoCompletionSolutionProvider intellisenseSolutionProvider; // Intellisense solution provider for generic parameter tag.

        /// <summary>
        /// Constructor
        /// </summary>
        public GenericParameterUIObjectPickerEditor()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="defType"></param>
        public GenericParameterUIObjectPickerEditor(Type defType)
            : base(defType)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="defType"></param>
        /// <param name="type"></param>
        /// <param name="selector"></param>
        /// <param name="emptyItemRequired"></param>
        /// <param name="validationStyle"></param>
        /// <param name="propertyName"></param>
        /// <param name="browseScreenItems"></param>
        /// <param name="parentFolder"></param>
        /// <param name="isArrayTagEnabled"></param>
        /// <param name="isStructureTagEnabled"></param>
        /// <param name="canCreateNewObjects"></param>
        /// <param name="typeUpdateRequired"></param>
        public GenericParameterUIObjectPickerEditor(Type defType, Siemens.Welrator.Hmi.Utah.Common.Base.ObjectPickerTypes type,
            IHmiObjectMemberSelector selector,
            bool emptyItemRequired, ValidationStyle validationStyle, string propertyName,
            bool browseScreenItems, IHmiObject parentFolder,
            bool isArrayTagEnabled, bool isStructureTagEnabled,
            bool canCreateNewObjects, bool typeUpdateRequired)
            : base(TypeResolver.Tag, type, selector, emptyItemRequired, validationStyle, propertyName, browseScreenItems, parentFolder, isArrayTagEnabled, isStructureTagEnabled, canCreateNewObjects, false) // Notice false
        {
        }

        /// <summary>
        /// Override the implementation so the intellisense solution provider is returned in the case the asked service is
        /// the auto-completion solution one.
        /// </summary>
        /// <param name="serviceType">The service type requested.</param>
        /// <returns>The service.</returns>
        public override object GetService(Type serviceType)
        {
            // Only the auto-completion service is answered here. Every other service type gets
            // null instead of being delegated to the base class.
            if (typeof(IAutoCompletionSolutionProvider) == serviceType)
            {
                // The provider is created lazily on first request, and the same instance is
                // returned on every later call.
                if (this.intellisenseSolutionProvider == null)
                {
                    this.intellisenseSolutionProvider = new GenericIntellisenseHMIObjectSolutionProvider();
                }
                return this.intellisenseSolutionProvider;
            }

            return null;
        }

    }
}
