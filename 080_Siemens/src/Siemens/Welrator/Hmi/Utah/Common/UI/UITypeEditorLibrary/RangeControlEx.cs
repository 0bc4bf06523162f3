/*
 * Edits an IRangeEx in a from box and, for Tag ranges, a to box as well. Start and the Value
 * setter copy the range's bounds into the boxes and remember its RangeType. The RangeType decides
 * the layout in OnPaint and whether the minus key is accepted. Reading Value builds no new object:
 * RangeValue feeds the box text to the range's FromString and returns that same instance.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;    

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	public class RangeControlEx : TemplateUIEditorControl
	{
        private IRangeEx range;
        private RangeType rangeType;
        private Common.UI.Controls.TextBox fromTextBox;
        private Common.UI.Controls.TextBox toTextBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public RangeControlEx()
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

            // Requires an IRangeEx, since the cast throws for any other type; the to box is filled
            // only when From and To differ.
            this.range = (IRangeEx)value;
            this.fromTextBox.Text = range.From.ToString();
            if (range.From != range.To)
            {
                this.toTextBox.Text = range.To.ToString();
            }
            rangeType = range.RangeType;
        }	

        protected override void OnPaint(PaintEventArgs e)
        {
            // Tag ranges get two boxes at 40 percent of the width each, with a dash between; every
            // other type gets one box at 90 percent and a hidden to box.
            if (rangeType == RangeType.Tag) // long range
            {
                fromTextBox.Location = new Point((this.Width * 5) / 100, 8);
			    fromTextBox.Size = new Size((this.Width * 40) / 100, 20);
                toTextBox.Location = new Point((this.Width * 55) / 100, 8);
			    toTextBox.Size = new Size((this.Width * 40) / 100, 20);
                toTextBox.Visible = true;

                using (Pen lineGrayPen = new Pen(Color.FromKnownColor(KnownColor.WindowText), 1))
                {
                    e.Graphics.DrawLine(lineGrayPen, new Point((this.Width * 47) / 100, 18),
                        new Point((this.Width * 53) / 100, 18));
                }
            }
            else 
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
                // Unhooks the key handlers attached in InitializeComponent.
                this.fromTextBox.KeyPress -= new KeyPressEventHandler(this.textBoxKeyPressEventHandler);
                this.toTextBox.KeyPress -= new KeyPressEventHandler(this.textBoxKeyPressEventHandler);
            }
			base.Dispose( disposing );
		}

        public override Object Value
        {
            set
            {
                if (value is IRangeEx)
                {
                    range = (IRangeEx)value;
                    rangeType = range.RangeType;
                    // Queues a repaint so that OnPaint redoes the layout for the new range type.
                    this.Invalidate();
                    fromTextBox.Text = range.From.ToString();
                    // Equal bounds clear the to box, so a range from 4 to 4 is shown as just 4.
                    if (range.From == range.To)
                    {
                        toTextBox.Text = string.Empty;
                    }
                    else
                    {
                        toTextBox.Text = range.To.ToString();
                    }

                    base.Value = value;
                }
            }

            get
            {
                return RangeValue();
            }
        }

        /// <summary>
        /// Each read of Value updates the range that was passed in; for a Tag range, from 5 and to
        /// 9 are handed over as "5 - 9".
        /// </summary>
        private Object RangeValue()
        {
            if (rangeType == RangeType.Tag)
            {
                range.FromString(this.fromTextBox.Text + " - " + this.toTextBox.Text);
            }
            else
            {
                range.FromString(this.fromTextBox.Text);
            }
            return range;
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
            this.fromTextBox.KeyPress += new KeyPressEventHandler(textBoxKeyPressEventHandler);

            // 
            // toTextBox
            // 
            this.toTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toTextBox.Name = "toTextBox";
            this.toTextBox.TabIndex = 1;
            this.toTextBox.Text = "";
            this.toTextBox.KeyPress += new KeyPressEventHandler(textBoxKeyPressEventHandler);
           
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
            // A minus is accepted anywhere in Tag ranges; for other types, only digits and
            // backspace (character 8) get through.
            if(e.KeyChar == '-' && rangeType == RangeType.Tag)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = !(Char.IsDigit(e.KeyChar) || (e.KeyChar==8)); 
            }
        }
    }
}
