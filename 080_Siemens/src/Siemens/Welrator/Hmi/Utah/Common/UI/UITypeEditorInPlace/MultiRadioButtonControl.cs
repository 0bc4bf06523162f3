using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using RadioButton = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// This control shows a group of RadioButtons. Which RadioButtons are inserted by constructor.
    /// </summary>
    public class MultiRadioButtonControl : TemplateUIEditorControl
    {
        /// <summary>
        /// Collection which holds a list of controls. The controls describe the RadioButtons which should be shown
        /// </summary>
        private ICollection buttonInfoCollection;

        /// <summary>
        /// Set while Start runs, so checking the initial button does not raise a value change.
        /// </summary>
        private bool startFlag = false;

        /// <summary>
        /// Index of the checked button in radioButtonControls; 0 by default.
        /// </summary>
        protected int checkedValue = 0;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Kept in the same order as buttonInfoCollection, so a list index is the value.
        /// </summary>
        protected List<System.Windows.Forms.RadioButton> radioButtonControls;

        /// <summary>
        /// Returns Collection which holds a list of controls. 
        /// </summary>
        protected ICollection ButtonInfoCollection
        {
            get
            {
                return buttonInfoCollection;
            }
        }

        /// <summary>
        /// Property which reports the checked state of RadioButtons
        /// </summary>
        protected virtual object CheckedValue
        {
            get
            {
                return checkedValue;
            }

            set
            {
                // Non-int values are ignored, leaving the previous index in place.
                if (value is int)
                {
                    checkedValue = (int) value;
                }
            }
        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="buttonInfoCollection">Contains a list of RadioButtons which should be shown</param>
        public MultiRadioButtonControl(ICollection buttonInfoCollection)
        {
            // A null collection skips InitializeComponent, so radioButtonControls stays null and
            // later calls such as InitValue would fail.
            if (buttonInfoCollection != null)
            {
                this.buttonInfoCollection = buttonInfoCollection; 

                InitializeComponent();    
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are detached before disposal, so late CheckedChanged events do not
                // reach this control.
                foreach (Control curControl in this.Controls)
                {
                    if (curControl is RadioButton)
                    {
                        ((RadioButton)curControl).CheckedChanged -= new EventHandler(RaiseEvent);
                    }
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method which creates all subelements like RadioButtons and sets the events to the buttons 
        /// </summary>
        private void InitializeComponent()
        {
            radioButtonControls = new System.Collections.Generic.List<System.Windows.Forms.RadioButton>(buttonInfoCollection.Count);
            
            SuspendLayout();

            try
            {
                foreach (Control curControl in buttonInfoCollection)
                {
                    RadioButton curRadioButton = new RadioButton();

                    curRadioButton.Location = curControl.Location;
                    curRadioButton.Visible = curControl.Visible;
                    curRadioButton.Enabled = curControl.Enabled;

                    curRadioButton.Name = curControl.Name;
                    curRadioButton.Text = curControl.Text;

                    curRadioButton.Size = new Size(256, 24);

                    curRadioButton.CheckedChanged += new EventHandler(RaiseEvent);

                    this.Controls.Add(curRadioButton);
               
                    radioButtonControls.Add(curRadioButton);
                }

                Name = "MultiRadioButtonControl";
                this.Size = new Size(256, 48);
            }
            finally
            {
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Property which returns the value of the selected RadioButton
        /// </summary>
        public override object Value
        {
            get
            {
                return CheckedValue;
            }
            set
            {
                base.Value = value;
            }
        }

        /// <summary>
        /// This method is called, while control is opened.
        /// </summary>
        /// <param name="typeContext">Helps to set the current value.</param>
        /// <param name="context">Current value context.</param>
        /// <param name="value">Current item.</param>
        public override void Start(ITypeDescriptorContext typeContext, Siemens.Welrator.Hmi.Utah.Common.Base.IContext context, object value)
        {
            DoStart(typeContext, context, value);
        }

        /// <summary>
        /// This method is called, while control is opened.
        /// </summary>
        /// <param name="typeContext">Helps to set the current value.</param>
        /// <param name="context">Current value context.</param>
        /// <param name="value">Current item.</param>
        protected virtual void DoStart(ITypeDescriptorContext typeContext, Siemens.Welrator.Hmi.Utah.Common.Base.IContext context, object value)
        {
            startFlag = true;

            if (value != null)
            {
                // The value is applied and the button checked before base.Start runs, with
                // startFlag still suppressing events.
                CheckedValue = value;

                InitValue();
            }

            base.Start(typeContext, context, value);

            startFlag = false;
        }

        /// <summary>
        /// Method which sets the checked flag to the RadioButton
        /// </summary>
        private void InitValue()
        {
            // An index outside the button range leaves every button unchanged.
            if ((checkedValue >= 0) && (checkedValue < radioButtonControls.Count))
            {
                radioButtonControls[checkedValue].Checked = true;
            }
        }

        /// <summary>
        /// Method is called when button selection is changed.
        /// </summary>
        /// <param name="sender">Selected radio button</param>
        /// <param name="e">Contains additional information</param>
        private void RaiseEvent(object sender, EventArgs e)
        {
            System.Windows.Forms.RadioButton radioButton = sender as System.Windows.Forms.RadioButton;

            // Fires only for the button that became checked; the button that lost the check is
            // ignored.
            if (!startFlag && radioButton != null && radioButton.Checked)
            {
                checkedValue = radioButtonControls.IndexOf(radioButton);

                RaiseValueChangedEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns the radio buttons themselves, or the control itself when it has no children.
        /// </summary>
        public override Control[] BaseControls
        {
            get
            {
                Control[] baseControls = null;

                if (this.Controls.Count > 0)
                {
                    baseControls = new Control[this.Controls.Count];
                    this.Controls.CopyTo(baseControls, 0);
                }
                else
                {
                    baseControls = new Control[1];
                    baseControls[0] = this;
                }

                return baseControls;
            }
        }

        public override PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return propertyDescriptor;
            }
            set
            {
                propertyDescriptor = value;

                if (value != null)
                {
                    foreach (RadioButton curRadioButton in radioButtonControls)
                    {
                        // Autotest names are "RADIO_" plus the property name and the button index,
                        // for example RADIO_Mode1.
                        curRadioButton.SetAutotestInfo("RADIO_" + propertyDescriptor.Name + radioButtonControls.IndexOf(curRadioButton).ToString());
                    }
                }
            }
        }
    }
}
