/*
 * Presents an 8-bit match pattern as eight buttons, each cycling through "--", "1" and "0" on
 * click. It converts between those button texts and a BitPattern8 built from a pattern byte and a
 * mask byte. Button i stands for bit i: a "1" or "0" sets the bit in the mask, and "1" also sets
 * it in the pattern, while "--" leaves both bits clear. The button texts are the only store of
 * state, so the Value getter rebuilds the pattern from them on each read. Clicks, through
 * ButtonClick and SwitchButtonState, and the Value setter all raise ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.UI.Control;
using Siemens.Automation.UI.Dpi;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    internal sealed class BitPattern8Control : DpiAwareUserControl
    {
        #region Fields

        /// <summary>
        /// Number of buttons, and of bits walked by the Value getter and setter.
        /// </summary>
        private const int BitsInByte = 8;

        /// <summary>
        /// Indexed by bit number, so m_Buttons[0] drives the lowest bit and m_Buttons[7] the
        /// highest.
        /// </summary>
        private readonly Button[] m_Buttons;

        #endregion

        #region Public properties

        public BitPattern8 Value
        {
            get
            {
                // mask starts at bit 0 and shifts left once per button, so iteration i tests bit
                // i. Example: buttons 0 = "1", 1 = "0" and the rest "--" give pattern 0x01 and
                // mask 0x03.
                byte mask = 0b00000001;
                byte localMask = 0x00;
                byte pattern = 0x00;

                for (int i = 0; i < BitsInByte; ++i)
                {
                    var buttonText = m_Buttons[i].Text;

                    if (buttonText == ButtonText.MatchTrue)
                    {
                        localMask = (byte)(localMask | mask);
                        pattern = (byte)(pattern | mask);
                    }
                    else if (buttonText == ButtonText.MatchFalse)
                    {
                        localMask = (byte)(localMask | mask);
                    }
                    else if (buttonText != ButtonText.DontCare)
                    {
                        // Any text other than the three ButtonText constants is rejected rather
                        // than treated as "--".
                        throw new NotSupportedException("Current button state is unknown: " + buttonText);
                    }

                    mask <<= 1;
                }
                return new BitPattern8(pattern, localMask);
            }
            set
            {
                // Returns before touching any button when the new value compares equal to the one
                // rebuilt from the buttons, so a no-op assignment raises no ValueChanged.
                if (Value == value)
                    return;

                byte mask = 0b00000001;               
                for (int i = 0; i < BitsInByte; ++i)
                {
                    // A clear mask bit means "--" whatever the pattern bit holds; only masked bits
                    // look at the pattern to pick "1" or "0".
                    if ((value.Mask & mask) == 0)
                    { 
                        m_Buttons[i].Text = ButtonText.DontCare;
                    }
                    else 
                    {
                        if ((value.Pattern & mask) != 0)
                        {
                            m_Buttons[i].Text = ButtonText.MatchTrue;
                        }
                        else
                        {
                            m_Buttons[i].Text = ButtonText.MatchFalse;
                        }
                    }

                    mask <<= 1;
                }
                // Raised once after all eight buttons are updated, not once per button.
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Exposes the same array the control reads its value from, in bit order.
        /// </summary>
        public IEnumerable<Button> Buttons
        {
            get { return m_Buttons; }
        }
        
        #endregion

        #region Events

        public event EventHandler<EventArgs> ValueChanged;

        #endregion

        #region Constructor

        public BitPattern8Control()
        {
            SuspendLayout();
            InitializeComponent();

           buttonBit0.MultiLanguageText = new MultiLanguageString("buttonBit0.Text", typeof(CultureVariant.BitPattern8Control));
           buttonBit1.MultiLanguageText = new MultiLanguageString("buttonBit1.Text", typeof(CultureVariant.BitPattern8Control));
           buttonBit2.MultiLanguageText = new MultiLanguageString("buttonBit2.Text", typeof(CultureVariant.BitPattern8Control));
           buttonBit3.MultiLanguageText = new MultiLanguageString("buttonBit3.Text", typeof(CultureVariant.BitPattern8Control));
           buttonBit4.MultiLanguageText = new MultiLanguageString("buttonBit4.Text", typeof(CultureVariant.BitPattern8Control));
           buttonBit5.MultiLanguageText = new MultiLanguageString("buttonBit5.Text", typeof(CultureVariant.BitPattern8Control));
           buttonBit6.MultiLanguageText = new MultiLanguageString("buttonBit6.Text", typeof(CultureVariant.BitPattern8Control));
           buttonBit7.MultiLanguageText = new MultiLanguageString("buttonBit7.Text", typeof(CultureVariant.BitPattern8Control));

            // The array is filled after InitializeComponent so that the buttons it creates exist;
            // the order here fixes the bit each button stands for.
            m_Buttons = new Button[BitsInByte];
            m_Buttons[0] = buttonBit0;
            m_Buttons[1] = buttonBit1;
            m_Buttons[2] = buttonBit2;
            m_Buttons[3] = buttonBit3;
            m_Buttons[4] = buttonBit4;
            m_Buttons[5] = buttonBit5;
            m_Buttons[6] = buttonBit6;
            m_Buttons[7] = buttonBit7;

            ResumeLayout(false);

            // attach handler
            foreach (Button button in m_Buttons)
            {
                button.Click += ButtonClick;
            }
        }
        #endregion

        #region Implementation

        internal void SwitchButtonState(Button button)
        {
            // The cycle runs "--" to "1" to "0" and back to "--", so three clicks return a button
            // to its starting state.
            switch (button.Text)
            {
                case ButtonText.DontCare:
                    button.Text = ButtonText.MatchTrue;
                    break;
                case ButtonText.MatchTrue:
                    button.Text = ButtonText.MatchFalse;
                    break;
                case ButtonText.MatchFalse:
                    button.Text = ButtonText.DontCare;
                    break;
                default:
                    throw new NotSupportedException("Current button state is unknown: " + button.Text);
            }
            OnValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Throwing the ValueChanged event
        /// </summary>
        /// <param name="e"></param>
        private void OnValueChanged(EventArgs e)
        {
            BusinessLogicHelper.FireEventSafe(this, ValueChanged, e);
        }

        private void ButtonClick(object sender, EventArgs e)
        {
            // Clicks from anything other than a Button are ignored.
            Button button = sender as Button;

            if (button != null)
            {
                SwitchButtonState(button);
            }
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Auto generated part of Designer
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// In the designer layout buttonBit7 sits leftmost and buttonBit0 rightmost, so bits read
        /// from high to low left to right, and tab order runs from bit 7 to bit 0.
        /// </summary>
        private Button buttonBit0;
        private Button buttonBit1;
        private Button buttonBit2;
        private Button buttonBit3;
        private Button buttonBit4;
        private Button buttonBit5;
        private Button buttonBit6;
        private Button buttonBit7;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BitPattern8Control));
            buttonBit0 = new Button();
            buttonBit1 = new Button();
            buttonBit2 = new Button();
            buttonBit3 = new Button();
            buttonBit4 = new Button();
            buttonBit5 = new Button();
            buttonBit6 = new Button();
            buttonBit7 = new Button();
            SuspendLayout();
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this, new System.Drawing.SizeF(6F, 13F));
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode((System.Windows.Forms.ContainerControl)this, System.Windows.Forms.AutoScaleMode.Font);
            // 
            // buttonBit0
            // 
            buttonBit0.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            buttonBit0.Location = new System.Drawing.Point(122, 0);
            buttonBit0.Margin = new System.Windows.Forms.Padding(0);
            buttonBit0.Name = "buttonBit0";
            buttonBit0.Size = new System.Drawing.Size(16, 16);
            buttonBit0.TabIndex = 8;
            buttonBit0.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
            buttonBit0.Text = ButtonText.DontCare;
            buttonBit0.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            buttonBit0.UseVisualStyleBackColor = true;
            // 
            // buttonBit1
            // 
            buttonBit1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            buttonBit1.Location = new System.Drawing.Point(105, 0);
            buttonBit1.Margin = new System.Windows.Forms.Padding(0);
            buttonBit1.Name = "buttonBit1";
            buttonBit1.Size = new System.Drawing.Size(16, 16);
            buttonBit1.TabIndex = 7;
            buttonBit1.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
            buttonBit1.Text = ButtonText.DontCare;
            buttonBit1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            buttonBit1.UseVisualStyleBackColor = true;
            // 
            // buttonBit2
            // 
            buttonBit2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            buttonBit2.Location = new System.Drawing.Point(88, 0);
            buttonBit2.Margin = new System.Windows.Forms.Padding(0);
            buttonBit2.Name = "buttonBit2";
            buttonBit2.Size = new System.Drawing.Size(16, 16);
            buttonBit2.TabIndex = 6;
            buttonBit2.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
            buttonBit2.Text = ButtonText.DontCare;
            buttonBit2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            buttonBit2.UseVisualStyleBackColor = true;
            // 
            // buttonBit3
            // 
            buttonBit3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            buttonBit3.Location = new System.Drawing.Point(71, 0);
            buttonBit3.Margin = new System.Windows.Forms.Padding(0);
            buttonBit3.Name = "buttonBit3";
            buttonBit3.Size = new System.Drawing.Size(16, 16);
            buttonBit3.TabIndex = 5;
            buttonBit3.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
            buttonBit3.Text = ButtonText.DontCare;
            buttonBit3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            buttonBit3.UseVisualStyleBackColor = true;
            // 
            // buttonBit4
            // 
            buttonBit4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            buttonBit4.Location = new System.Drawing.Point(52, 0);
            buttonBit4.Margin = new System.Windows.Forms.Padding(0);
            buttonBit4.Name = "buttonBit4";
            buttonBit4.Size = new System.Drawing.Size(16, 16);
            buttonBit4.TabIndex = 4;
            buttonBit4.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
            buttonBit4.Text = ButtonText.DontCare;
            buttonBit4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            buttonBit4.UseVisualStyleBackColor = true;
            // 
            // buttonBit5
            // 
            buttonBit5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            buttonBit5.Location = new System.Drawing.Point(35, 0);
            buttonBit5.Margin = new System.Windows.Forms.Padding(0);
            buttonBit5.Name = "buttonBit5";
            buttonBit5.Size = new System.Drawing.Size(16, 16);
            buttonBit5.TabIndex = 3;
            buttonBit5.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
            buttonBit5.Text = ButtonText.DontCare;
            buttonBit5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            buttonBit5.UseVisualStyleBackColor = true;
            // 
            // buttonBit6
            // 
            buttonBit6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            buttonBit6.Location = new System.Drawing.Point(18, 0);
            buttonBit6.Margin = new System.Windows.Forms.Padding(0);
            buttonBit6.Name = "buttonBit6";
            buttonBit6.Size = new System.Drawing.Size(16, 16);
            buttonBit6.TabIndex = 2;
            buttonBit6.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
            buttonBit6.Text = ButtonText.DontCare;
            buttonBit6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            buttonBit6.UseVisualStyleBackColor = true;
            // 
            // buttonBit7
            // 
            buttonBit7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            buttonBit7.Location = new System.Drawing.Point(1, 0);
            buttonBit7.Margin = new System.Windows.Forms.Padding(0);
            buttonBit7.Name = "buttonBit7";
            buttonBit7.Size = new System.Drawing.Size(16, 16);
            buttonBit7.TabIndex = 1;
            buttonBit7.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
            buttonBit7.Text = ButtonText.DontCare;
            buttonBit7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            buttonBit7.UseVisualStyleBackColor = true;
            // 
            // BitPattern8Control
            // 
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl(this, buttonBit7);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl(this, buttonBit6);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl(this, buttonBit5);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl(this, buttonBit4);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl(this, buttonBit3);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl(this, buttonBit2);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl(this, buttonBit1);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl(this, buttonBit0);
            Margin = new System.Windows.Forms.Padding(0);
            Name = "BitPattern8Control";
            Size = new System.Drawing.Size(140, 18);
            ResumeLayout(false);

        }
        #endregion

        #region Helper
        /// <summary>
        /// These strings are both the displayed text and the stored state; changing one changes how
        /// the Value getter and SwitchButtonState read existing buttons.
        /// </summary>
        internal static class ButtonText
        {
            public const string MatchTrue = "1";
            public const string MatchFalse = "0";
            public const string DontCare = "--";
        }
        #endregion
    }
}
