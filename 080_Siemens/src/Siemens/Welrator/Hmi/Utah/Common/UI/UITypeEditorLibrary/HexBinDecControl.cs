namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Common.UI.TypeEditors;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Helpers;

    /// <summary>
    /// Type editor control for numeric shortcuts, on types: Byte, UShort, UInteger
    /// </summary>
    public class HexBinDecControl : TemplateUIEditorControl
    {

        #region fields

        /// <summary>
        /// Control to safe data for HexBinDec editor
        /// </summary>
        private HexBinDecTextBox HexBinDecTextBox;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
 
        #endregion

        #region constructors, destructor creatiors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="HexBinDecControl"/>.
        /// </summary>
        public HexBinDecControl()
        {
            InitializeComponent();
        }

        #endregion

        #region disposing

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region extended generated code

        /// <summary>
        /// Initializes control
        /// </summary>
        private void InitializeComponent()
        {
            this.HexBinDecTextBox = new HexBinDecTextBox();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.HexBinDecTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.HexBinDecTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HexBinDecTextBox.FinishProvider = null;
            this.HexBinDecTextBox.MaxLength = 500;
            this.HexBinDecTextBox.Name = "textBox";
            this.HexBinDecTextBox.Multiline = false;
            this.HexBinDecTextBox.Size = new System.Drawing.Size(150, 30);
            this.HexBinDecTextBox.SolutionProvider = null;
            this.HexBinDecTextBox.TabIndex = 0;
            this.HexBinDecTextBox.Text = "";
            // 
            // HexBinDecControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.HexBinDecTextBox });
            this.Name = "HexBinDecControl";
            this.Size = new System.Drawing.Size(150, 30);
            this.ResumeLayout(false);

        }

        #endregion

        #region public methods & callbacks

        /// <summary>
        /// Gets or sets value of HexBinDec editor
        /// </summary>
        public override Object Value
        {
            get
            {
                // Reads back the text as a decimal string whatever mode is shown, so the value
                // handed out does not depend on the display mode.
                return HexBinDecTextBox.ConvertToStringDecimal();
            }
            set
            {
                if (value != null)
                {
                    // Set value as selected object
                    SelectedObject = value;

                    //convert to string
                    String s = String.Empty;
                    // Without a string converter on the property the box is cleared instead of
                    // showing the value.
                    if (this.typeContext.PropertyDescriptor.Converter.CanConvertTo(typeof(String)))
                    {
                        s = this.typeContext.PropertyDescriptor.Converter.ConvertToString(value);
                    }

                    this.HexBinDecTextBox.Text = s;
                    // Selecting all lets the first keystroke replace the old value.
                    this.HexBinDecTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Default focus method
        /// </summary>
        public override void FocusInternal()
        {
            this.HexBinDecTextBox.Focus();
        }

        #endregion
        /// <summary>
        /// Called by the editor to start an edit session
        /// </summary>
        /// <param name="typeContext">the type context</param>
        /// <param name="context">the i context</param>
        /// <param name="value">the value</param>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            // The base call must come first because it sets the typeContext read just below.
            base.Start(typeContext, context, value);

            //check TypeContext service 
            object service = this.typeContext.GetService(typeof(IHexBinDecService));

            //nothing about IHexBinDecService
            if (service == null)
            {
                // Without the service the text box keeps its default bits and mode.
                return;
            }

            // recast to IHexBinDecService interface
            IHexBinDecService hexBinDecService = service as IHexBinDecService;
            if (hexBinDecService == null)
            {
                return;
            }

            // copy bits & mode values from IHexBinDecService
            this.HexBinDecTextBox.Bits = hexBinDecService.Bits;
            this.HexBinDecTextBox.Mode = hexBinDecService.Mode;
        }

        /// <summary>
        /// Gets or sets current PropertyDescriptor
        /// </summary>
        public override System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return this.propertyDescriptor;
            }
            set
            {
                this.propertyDescriptor = value;

                // create autotest ID
                if (value != null)
                {
                    if (this.HexBinDecTextBox != null)
                    {
                        // The autotest ID is built from the descriptor, so it is only set once one
                        // is given.
                        this.HexBinDecTextBox.SetAutotestInfo(this.CreateAutotestInfo("HEXBINDEC_"));
                    }
                }
            }
        }

    }
}
