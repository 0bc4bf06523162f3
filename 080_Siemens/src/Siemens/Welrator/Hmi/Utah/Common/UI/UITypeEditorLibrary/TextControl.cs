/*
 * A multi-line text editor for string properties, built on a borderless RichTextBox that fills the
 * control and has URL detection turned off. Every text change is copied into SelectedObject, and
 * Value returns that, so edits show up without a separate commit step. Setting Value pushes the
 * string form into the box and selects it. Setting PropertyDescriptor tags the box with autotest
 * info prefixed EDIT_.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Common.UI.TypeEditors;

    /// <summary>
    /// Type editor control for strings allowing multiple lines of text
    /// </summary>
    public class TextControl : TemplateUIEditorControl
    {
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RichTextBox textBox1;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructs a new instance of this type.
        /// </summary>
        public TextControl() : base()
        {
            this.InitializeComponent();

            // This has to run after InitializeComponent, because textBox1 only exists once it has
            // been created there.
            textBox1.DetectUrls = false;
        }

        /// <summary>
        /// Removes event handlers.
        /// </summary>
        /// <param name="disposing">True for release and managed memory.</param>
        protected override void Dispose( bool disposing )
        {
             if (disposing)
             {
                if (this.textBox1 != null)
                {
                   // Removes the handler attached in InitializeComponent, so the box stops writing
                   // into SelectedObject once disposal begins.
                   this.textBox1.TextChanged -= new EventHandler(textBox1_TextChanged);
                }

                if (this.components != null)
                {
                   components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RichTextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.AllowRtf = false;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.FinishProvider = null;
            this.textBox1.MaxLength = 500;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(150, 30);
            this.textBox1.SolutionProvider = null;
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // TextControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.textBox1});
            this.Name = "TextControl";
            this.Size = new System.Drawing.Size(150, 30);
            this.ResumeLayout(false);

        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // After any keystroke SelectedObject holds a string, even if Value was first set to a
            // non-string object.
            this.SelectedObject = this.textBox1.Text;
        }

        /// <summary>
        /// Gets or sets value of text control
        /// </summary>
        public override Object Value
        {
            get
            {
                return this.SelectedObject;
            }
            set
            {
                // A null value is ignored, which leaves both the box and SelectedObject unchanged.
                if (value != null)
                {
                    // Set value as selected object
                    this.SelectedObject = value;
                    // If the new text differs from the box's current text, TextChanged fires and
                    // overwrites SelectedObject with the same string. In that case Value then
                    // returns value.ToString() rather than the original object.
                    this.textBox1.Text = value.ToString();
                    // With everything selected, the first keystroke replaces the whole text.
                    this.textBox1.SelectAll();
                }
            }
        }

        /// <summary>
        /// Default focus method
        /// </summary>
        public override void FocusInternal()
        {
            this.textBox1.Focus();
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
                    if (this.textBox1 != null)
                    {
                        this.textBox1.SetAutotestInfo(this.CreateAutotestInfo("EDIT_"));
                    }
                }
            }
        }
    }
}
