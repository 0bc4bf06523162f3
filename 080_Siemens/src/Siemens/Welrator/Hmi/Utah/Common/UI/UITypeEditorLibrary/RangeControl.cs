/*
 * Edits a list range as text in one or two boxes. Start keeps the incoming value, splits its text
 * into the from and to boxes, and reads whether the owning object's list is an alarm-number list.
 * That choice decides the layout in OnPaint, the keys accepted and the result format. Reading
 * Value returns the original object until a text change sets dataChanged, and from then on a plain
 * string built from the trimmed box texts. The setter accepts only IRange values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Resources;
using Siemens.Welrator.Hmi.Utah;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	public class RangeControl : TemplateUIEditorControl
	{
        /// <summary>
        /// Returned unchanged by the getter while dataChanged is false.
        /// </summary>
        private object selectedRangeObject;
        /// <summary>
        /// Stays at its default when the instance's base object is not an IListRangeParent;
        /// AlarmNumber turns on the two-box layout, the minus key and the combined result string.
        /// </summary>
        private ListRange listRange;
        private bool dataChanged = false;
        private Common.UI.Controls.TextBox fromTextBox;
        private Common.UI.Controls.TextBox toTextBox;
       
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public RangeControl()
        {
            this.advancedButtonSupport = true;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            this.fromTextBox.SetAutotestId("4c340c9e-7b84-4b10-b523-d486822fb622");
            this.toTextBox.SetAutotestId("ef2fca23-aafa-42d7-937c-c9943f7ac42f");
        }

        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            base.Start(typeContext, context, value);

            this.selectedRangeObject = value;
            SetFromToTextBoxes(value);
            IHmiObject hmiObject = typeContext.Instance as IHmiObject;
            if (hmiObject != null)
            {
                IListRangeParent listRangeParent = hmiObject.BaseHmiObject as IListRangeParent;
                if (listRangeParent != null)
                {
                    listRange = listRangeParent.ListRange;
                }
            }
        
        }	

        protected override void OnPaint(PaintEventArgs e)
        {
            // Layout is recomputed from the current width on every paint: at width 200 the from
            // box sits at x 10 and the to box at x 110, each 80 wide, with a dash drawn from x 94
            // to x 106.
            if (listRange == ListRange.AlarmNumber)// it's an alarm list
            {
                fromTextBox.Location = new Point((this.Width * 5) / 100, 8);
			    fromTextBox.Size = new Size((this.Width * 40) / 100, 20);

                toTextBox.Location = new Point((this.Width * 55) / 100, 8);
			    toTextBox.Size = new Size((this.Width * 40) / 100, 20);
                toTextBox.Visible = true;

                Pen lineGrayPen = new Pen(Color.FromKnownColor(KnownColor.WindowText), 1);
                e.Graphics.DrawLine(lineGrayPen, new Point((this.Width * 47) / 100, 18),
                    new Point((this.Width * 53) / 100, 18));

                lineGrayPen.Dispose();
            }
            else //it is a msg list
            {
                fromTextBox.Location = new Point((this.Width * 5) / 100, 8);
                fromTextBox.Size = new Size((this.Width * 90)/ 100, 20);

                toTextBox.Visible=false;
            }
             
        }
    
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
                // Unhooks the handlers attached in InitializeComponent before the base class
                // disposes the child controls.
                this.fromTextBox.KeyPress -= new KeyPressEventHandler(this.textBoxKeyPressEventHandler);
                this.toTextBox.KeyPress -= new KeyPressEventHandler(this.textBoxKeyPressEventHandler);
                this.fromTextBox.TextChanged -= new System.EventHandler(this.TextBox_TextChanged);
                this.toTextBox.TextChanged -= new System.EventHandler(this.TextBox_TextChanged);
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
            this.fromTextBox = new Common.UI.Controls.TextBox();
            this.toTextBox = new Common.UI.Controls.TextBox();
            this.SuspendLayout();
            // 
            // fromTextBox
            // 
            this.fromTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fromTextBox.Name = "fromTextBox";
            this.fromTextBox.TabIndex = 0;
            this.fromTextBox.Text = "";
            this.fromTextBox.KeyPress += new KeyPressEventHandler(this.textBoxKeyPressEventHandler);
            this.fromTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);

            // 
            // toTextBox
            // 
            this.toTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toTextBox.Name = "toTextBox";
            this.toTextBox.TabIndex = 1;
            this.toTextBox.Text = "";
            this.toTextBox.KeyPress += new KeyPressEventHandler(this.textBoxKeyPressEventHandler);
            this.toTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
           
            // 
            // RangeControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                       this.toTextBox,
                       this.fromTextBox});
            this.Name = "RangeControl";
            this.Height = 36;
            this.ResumeLayout(false);
		}
		#endregion
        private void textBoxKeyPressEventHandler(object sender, KeyPressEventArgs e)
        {
           // Rejects every key except digits and backspace (character 8); in alarm lists, a minus
           // is also accepted when the caret is at the start of the box, as a leading sign.
           e.Handled = !(Char.IsDigit(e.KeyChar) || (e.KeyChar==8) || 
               (listRange == ListRange.AlarmNumber && (sender is Common.UI.Controls.TextBox) && ((Common.UI.Controls.TextBox)sender).SelectionStart==0 && e.KeyChar == '-'));
            
        }

        private void TextBox_TextChanged(object sender, System.EventArgs e)
        {
             // Any text change, including those made by SetFromToTextBoxes, marks the value as
             // edited.
             dataChanged = true;
        }

        public override Object Value
        {
            get
            {
                object result = null;
                if (!dataChanged)
                {
                    result = this.selectedRangeObject;
                }
                else
                {
                    // An alarm list with a non-empty to box yields both bounds joined by " , ", so
                    // 3 and 7 give "3 , 7"; otherwise the trimmed from text alone is returned,
                    // even when it is empty.
                    if(listRange == ListRange.AlarmNumber && this.toTextBox.Text.Trim().Length > 0)
                    {
                        result = this.fromTextBox.Text.Trim() + " , " + this.toTextBox.Text.Trim();
                    }
                    else
                    {
                        result =  this.fromTextBox.Text.Trim();
                    }
                }
                return result;
            }
            set
            {
                // Values that are not IRange are ignored, leaving the boxes, the stored value and
                // the base value as they were.
                if (value is IRange)
                {
                    this.selectedRangeObject = value;
                    SetFromToTextBoxes(value);
                    base.Value = value;  
                    // Reset after filling the boxes, because setting their text raises
                    // TextChanged, which would otherwise mark the value as edited.
                    dataChanged = false;
                }
            }
        }

        private void SetFromToTextBoxes(Object value)
        {
            // Splits the range text at the first '-' after the first character, so "3 - 7" gives
            // from "3" and to "7". A single value clears the to-box.
            String text = value.ToString().Trim();
            // Searching from index 1 keeps a leading minus with the from value: "-5 - 3" splits at
            // index 3 into "-5" and "3", and a one-character text is never split.
            int separator = text.Length > 1 ? text.IndexOf('-', 1) : -1;
            String[] strArray = separator > 0
                ? new String[] { text.Substring(0, separator), text.Substring(separator + 1) }
                : new String[] { text };
            if (strArray.Length > 0)
            {
                this.fromTextBox.Text = strArray[0].Trim();
            }

            if (strArray.Length > 1)
            {
                this.toTextBox.Text = strArray[1].Trim();
            }
            else
            {
                this.toTextBox.Text = "";
            }
        }
    }
}
