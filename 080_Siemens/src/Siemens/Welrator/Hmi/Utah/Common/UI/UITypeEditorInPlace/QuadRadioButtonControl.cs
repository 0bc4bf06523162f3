/*
 * Shows four stacked radio buttons as an in-place editor and maps the checked one to a choice from
 * 1 to 4. The constructor copies button texts from a collection of controls named like the
 * buttons; with a null collection no buttons are created. Value converts between the checked
 * button and the enum. Every CheckedChanged goes through RaiseEvent, which raises ValueChanged
 * only when the value differs from the last recorded one. Start mutes RaiseEvent while the base
 * class starts, then records the starting value.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// Summary description for QuadRadioButtonControl.
    /// </summary>

    using RadioButton = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton;
    using System;

    public class QuadRadioButtonControl : UITypeEditorLibrary.TemplateUIEditorControl
    {
        private enum RadioButtonValue
        {
            ButtonOne = 1,
            ButtonTwo = 2,
            ButtonThree = 3,
            ButtonFour = 4
        }

        private System.Collections.ICollection buttonInfoCollection;

        private RadioButton rbOne;
        private RadioButton rbTwo;
        private RadioButton rbThree;
        private RadioButton rbFour;
        /// <summary>
        /// Last recorded selection as an int; 0 until Start runs, which matches no button.
        /// </summary>
        private int oldValue;
        /// <summary>
        /// True only while Start runs; RaiseEvent ignores every CheckedChanged while it is set.
        /// </summary>
        private bool startFlag;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// With a null collection neither InitializeComponent nor InitializeButtons runs and the
        /// four buttons stay null, which is why Dispose and the PropertyDescriptor setter test each
        /// one.
        /// </summary>
        public QuadRadioButtonControl(System.Collections.ICollection buttonInfoCollection)
        {
            oldValue = 0;
            if (buttonInfoCollection != null)
            {
                this.buttonInfoCollection = buttonInfoCollection;
                InitializeComponent();
                InitializeButtons();
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (rbOne != null)
                {
                    rbOne.CheckedChanged -= new EventHandler(RaiseEvent);
                }
                if (rbTwo != null)
                {
                    rbTwo.CheckedChanged -= new EventHandler(RaiseEvent);
                }
                if (rbThree != null)
                {
                    rbThree.CheckedChanged -= new EventHandler(RaiseEvent);
                }
                if (rbFour != null)
                {
                    rbFour.CheckedChanged -= new EventHandler(RaiseEvent);
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbOne = new RadioButton();
            this.rbTwo = new RadioButton();
            this.rbThree = new RadioButton();
            this.rbFour = new RadioButton();
            this.SuspendLayout();
            // 
            // rbOne
            // 
            this.rbOne.Name = "rbOne";
            this.rbOne.Size = new System.Drawing.Size(256, 24);
            this.rbOne.TabIndex = 0;
            this.rbOne.Text = "radioButton1";
            this.rbOne.CheckedChanged += new EventHandler(RaiseEvent);
            // 
            // rbTwo
            // 
            this.rbTwo.Location = new System.Drawing.Point(0, 24);
            this.rbTwo.Name = "rbTwo";
            this.rbTwo.Size = new System.Drawing.Size(256, 24);
            this.rbTwo.TabIndex = 1;
            this.rbTwo.Text = "radioButton1";
            this.rbTwo.CheckedChanged += new EventHandler(RaiseEvent);
            // 
            // rbThree
            // 
            this.rbThree.Location = new System.Drawing.Point(0, 48);
            this.rbThree.Name = "rbThree";
            this.rbThree.Size = new System.Drawing.Size(256, 24);
            this.rbThree.TabIndex = 2;
            this.rbThree.Text = "radioButton1";
            this.rbThree.CheckedChanged += new EventHandler(RaiseEvent);
            // 
            // rbFour
            // 
            this.rbFour.Location = new System.Drawing.Point(0, 72);
            this.rbFour.Name = "rbFour";
            this.rbFour.Size = new System.Drawing.Size(256, 24);
            this.rbFour.TabIndex = 3;
            this.rbFour.Text = "radioButton1";
            this.rbFour.CheckedChanged += new EventHandler(RaiseEvent);
            // 
            // QuadRadioButtonControl
            // 
            this.Controls.AddRange(new Control[] {
                                                     this.rbFour, this.rbThree, this.rbTwo, this.rbOne});
            this.Name = "QuadRadioButtonControl";
            this.Size = new System.Drawing.Size(272, 104);
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Each item must be a Control, or the cast throws. Names are compared with rbOne, rbTwo
        /// and rbThree, and any other name sets rbFour's text, so the last unmatched entry wins:
        /// for names rbOne, x, y, rbFour shows y's text.
        /// </summary>
        private void InitializeButtons()
        {
            for (System.Collections.IEnumerator enumerator = buttonInfoCollection.GetEnumerator(); enumerator.MoveNext(); )
            {
                Control curControl = (Control)enumerator.Current;
                if (curControl.Name.Equals(rbOne.Name))
                {
                    rbOne.Text = curControl.Text;
                }
                else if (curControl.Name.Equals(rbTwo.Name))
                {
                    rbTwo.Text = curControl.Text;
                }
                else if (curControl.Name.Equals(rbThree.Name))
                {
                    rbThree.Text = curControl.Text;
                }
                else
                {
                    rbFour.Text = curControl.Text;
                }
            }
        }


        /// <summary>
        /// Value represents the checked radio button of the control. 
        /// </summary>
        public override object Value
        {
            // Buttons are tested in order one to three, so ButtonFour is returned whenever none of
            // those is checked, even if rbFour is not checked either.
            get
            {
                if (rbOne.Checked)
                    return RadioButtonValue.ButtonOne;

                if (rbTwo.Checked)
                    return RadioButtonValue.ButtonTwo;

                if (rbThree.Checked)
                    return RadioButtonValue.ButtonThree;

                return RadioButtonValue.ButtonFour;
            }
            // The value must unbox to int, as a boxed int or an int-based enum does; null and
            // integers outside 1 to 4 leave the selection unchanged.
            set
            {
                if (value != null)
                {

                    switch ((int)value)
                    {
                        case (int)RadioButtonValue.ButtonOne:
                            rbOne.Checked = true;
                            break;
                        case (int)RadioButtonValue.ButtonTwo:
                            rbTwo.Checked = true;
                            break;
                        case (int)RadioButtonValue.ButtonThree:
                            rbThree.Checked = true;
                            break;
                        case (int)RadioButtonValue.ButtonFour:
                            rbFour.Checked = true;
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// The order follows Controls, which is rbFour down to rbOne because AddRange added them
        /// that way. With no children the control itself is the only entry.
        /// </summary>
        public override Control[] BaseControls
        {
            get
            {
                Control[] baseControls = null;
                if((Controls != null) && (Controls.Count > 0))
                {
                    baseControls = new Control[Controls.Count];
                    for(int i=0; i < Controls.Count; ++i)
                    {
                        baseControls[i] = Controls[i];
                    }
                }
                else
                {
                    baseControls = new Control[1];
                    baseControls[0] = this;
                }
                
                return baseControls;
            }
        }

        public override void Start(System.ComponentModel.ITypeDescriptorContext typeContext, Base.IContext context, object value)
        {
            startFlag = true;
            base.Start(typeContext, context, value);
            oldValue = (int)this.Value;
            startFlag = false;
        }

        /// <summary>
        /// Example: oldValue is 1 and the user picks button three, so Value reads 3, one
        /// ValueChanged is raised and oldValue becomes 3. A further call that still reads 3 raises
        /// nothing.
        /// </summary>
        private void RaiseEvent(object sender, EventArgs e)
        {
            if (!startFlag)
            {
                if (oldValue != (int)this.Value)
                    RaiseValueChangedEvent(this, new EventArgs());
                oldValue = (int)this.Value;
            }
        }

        public override System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return propertyDescriptor;
            }
            // For a property named Mode the ids are RADIO_Mode_1 to RADIO_Mode_4. A null
            // descriptor is stored but leaves the ids as they were.
            set
            {
                propertyDescriptor = value;
                if (value != null)
                {
                    if (rbOne != null)
                    {
                        rbOne.SetAutotestInfo("RADIO_" + propertyDescriptor.Name + "_1");
                    }
                    if (rbTwo != null)
                    {
                        rbTwo.SetAutotestInfo("RADIO_" + propertyDescriptor.Name + "_2");
                    }
                    if (rbThree != null)
                    {
                        rbThree.SetAutotestInfo("RADIO_" + propertyDescriptor.Name + "_3");
                    }
                    if (rbFour != null)
                    {
                        rbFour.SetAutotestInfo("RADIO_" + propertyDescriptor.Name + "_4");
                    }
                }
            }
        }
    }
}
