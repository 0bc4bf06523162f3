/*
 * Spin editor for a decimal value that is typed into a text box or stepped with the Up and Down
 * keys or by holding a spin button. Typed text is filtered by a regular expression built for the
 * current decimal separator, then parsed into the edit value, which DEditValue reads back as a
 * decimal. Holding a spin button drives a timer whose ticks keep stepping the value and speed up
 * over time. Moving off the button pauses the repeat, and releasing the button or losing focus
 * stops it.
 */
namespace DevExpress.XtraEditors
{
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

    [ToolboxItem(true)]
    public class SpinEdit : ButtonEdit {
        const string minus = "-";
        Regex checkNumber;
        string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
        long ticks;
        bool pauseTimer;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        int timerButton = -1, oldActiveSpinButton = -1;
        int speedTicks = 10, firstSpeed = 500;
        System.ComponentModel.DecimalConverter dc = new DecimalConverter();
        public SpinEdit() : this(null) {}
        public SpinEdit(PersistentSpinEdit p) : base(p) {}
        /// <summary>
        /// Resetting the count to 0 also restores the slow first delay, so a new hold or a switch
        /// to the other spin button starts slowly again.
        /// </summary>
        long Ticks { 
            set { 
                ticks = value;
                if(ticks == 0) timer.Interval = firstSpeed;
            }
        }
        
        protected override void SetupDefaultProperties() {
            base.SetupDefaultProperties();
            Properties.UseCtrlIncrement = false;
        }
        [DefaultValue("0")]
        [Bindable(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object EditValueCore { get { return base.EditValueCore; } set { base.EditValueCore = value; } }

        /// <summary>
        /// The first step happens at once by calling the tick handler directly; the timer then
        /// repeats it until the button is released.
        /// </summary>
        protected void buttonPressedHandler(object sender, ButtonPressedEventArgs e) {
            if(e.Button == this.Properties.SpinButtonIndex) {
                timerButton = (viewInfo as SpinEditViewInfo).ActiveSpinButton;
                TimerEventProcessor(this, EventArgs.Empty);
                timer.Start();
            }
        }
        protected void buttonReleasedHandler(object sender, ButtonClickEventArgs e) {
            TimerStop();
        }

        protected void ReCreateRegex() {
            // Accepts an optional sign followed by either a single 0 or a number without leading
            // zeros; for float values, a separator and any digits may follow. Partial input such
            // as "-" or "12" plus the separator matches, so a number can be typed step by step,
            // while "007" does not.
            string rex = @"^(?'Sign'[\+\-]?)?(?'LeftSide'(?'LeadZero'0{1,1})|(?'OtherLeftPart'[1-9]{1,1}\d*){1,1})?";
            if(this.Properties.IsFloatValue)
                rex += @"(?'RightSide'(?'Delimiter'\" + separator + @"){1,1}(?'OtherRightPart'\d*))?";
            rex += "$";
            this.checkNumber = new Regex(rex, RegexOptions.Compiled | RegexOptions.Singleline);
        }
        protected override void InitializeComponent() {
            base.InitializeComponent();
            string str = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            ReCreateRegex();
            timer.Tick += new EventHandler(TimerEventProcessor);
            editValue = 0;
            timer.Interval = firstSpeed;
            Properties.buttonPressed += new ButtonPressedEventHandler(buttonPressedHandler);
            Properties.buttonReleased += new ButtonClickEventHandler(buttonReleasedHandler);
        }
        protected override void CreateProperties() {
            this.PropertiesCore = new DevExpress.XtraEditors.Persistent.PersistentSpinEdit();
        }

		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))]
		public new PersistentSpinEdit Properties { // to create IntelliSense using another object type
			get { return base.Properties as PersistentSpinEdit; }
            set { base.Properties = value; }
        }

        protected override void PropertiesChanged(object sender, PropertiesChangedEventArgs e) {
            // Narrowing a bound clamps the current value into it. Switching to whole numbers
            // rebuilds the regex without a fraction part and rounds the value, so 2.5 becomes 2
            // under Math.Round's default rounding to even.
            if(e.IsExists("MinValue"))
                DEditValue = Math.Max(DEditValue, Properties.MinValue);
            if(e.IsExists("MaxValue"))
                DEditValue = Math.Min(DEditValue, Properties.MaxValue);
            if(e.IsExists("IsFloatValue")) {
                ReCreateRegex();
                if(!Properties.IsFloatValue)
                    DEditValue = Math.Round(DEditValue);
            }
            base.PropertiesChanged(sender, e);
        }

        protected override object ConvertDisplayTextToEditValue(string str) {
            decimal result;
            // Text that Convert.ToDecimal cannot parse in the current culture keeps the current
            // value instead.
            try { result = Convert.ToDecimal(str.ToString()); } catch { result = DEditValue; }
            return result;
        }
        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            int step = CtrlIncrement(e);
            if(step >= 0) {
                // Where the arrow is a spin button's shortcut, the pressed button steps the value.
                if(((ButtonEditViewInfo)viewInfo).ManualPressedButton < 0)
                    EditValueCore = ChangeValue(step == 1 ? Properties.Increment : -Properties.Increment, DEditValue);
                e.Handled = true;
            }
        }

        protected override void EditorValueChanged(object sender, EventArgs e) {
            if(this.textBoxEditor != null) {
                blockEditorTextChangedEvent = true;
                EditValueCore = ConvertDisplayTextToEditValue(this.textBoxEditor.EditValue);
                blockEditorTextChangedEvent = false;
            }
        }

        protected override void EditorValueChanging(object sender, ChangingEventArgs e) {
            base.EditorValueChanging(sender, e);
            // Clearing the text sets the value to zero and cancels the text change; when the value
            // already is zero, OnValueChanged is called directly instead of assigning it.
            if(e.NewValue as string == "") {
                if(DEditValue == 0) OnValueChanged();
                else DEditValue = decimal.Zero;
                e.Cancel = true;
                return;
            }
            // Any other text that does not match the number pattern is refused by cancelling the
            // change.
            if(!checkNumber.IsMatch(e.NewValue as string, 0)) e.Cancel = true;
        }
        private decimal CheckValue(decimal val) {
            // Both bounds at zero mean no limits; otherwise the value is clamped, so with MinValue
            // 0 and MaxValue 10, 12 becomes 10 and -1 becomes 0.
            if(!(Properties.MaxValue == Decimal.Zero && Properties.MinValue == Decimal.Zero)) {
                val = Math.Min(Properties.MaxValue, Math.Max(Properties.MinValue, val));
            }
            return val;
        }

        private decimal ChangeValue(decimal inc, decimal v) {
            // A read-only editor returns the value unchanged, so neither keys nor the timer can
            // step it.
            if(Properties.ReadOnly) return v;
            return CheckValue(v + inc);
        }

        protected override void OnLostFocus(EventArgs e) {
            base.OnLostFocus(e);
            // The repeat keeps running while focus only moves to a child control.
            if(!ContainsFocus)
                TimerStop();
        }

        protected int CtrlIncrement(KeyEventArgs e) {
           int result = -1;
           // Returns 1 for Up, 0 for Down and -1 for any other key. When UseCtrlIncrement is on,
           // the arrows count only with Ctrl held; SetupDefaultProperties turns it off.
           if(e.Control || !Properties.UseCtrlIncrement) 
                switch(e.KeyCode) {
                   case Keys.Up : result = 1; break;
                   case Keys.Down: result = 0; break;
               }
               return result;
        }

        public override bool IsNeededKey(KeyEventArgs e) {
            if(base.IsNeededKey(e)) return true;
            return CtrlIncrement(e) >= 0;
        }

        protected override void OnValidating(System.ComponentModel.CancelEventArgs e) {
            base.OnValidating (e);
            DEditValue = CheckValue(DEditValue);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            if(e.Button == MouseButtons.Left) {
                SpinEditViewInfo vi = viewInfo as SpinEditViewInfo;
                if(vi != null && vi.Buttons != null) {
                    int index = Properties.SpinButtonIndex + vi.ActiveSpinButton;
                    if(index >= 0 && index < vi.Buttons.Length) {
                        EditorButton button = vi.Buttons[index];
                        // Dragging off the held button pauses the repeat without stopping it, and
                        // moving back resumes it. A change of active spin button restarts the slow
                        // phase.
                        if(timer.Enabled && !button.Bounds.Contains(e.X, e.Y)) {
                            pauseTimer = true;
                        } else pauseTimer = false; 
                        RefreshViewInfo();
                        if(vi.ActiveSpinButton != oldActiveSpinButton) {
                            Ticks = 0;
                            oldActiveSpinButton = vi.ActiveSpinButton;
                        }
                    }
                }
            }
            base.OnMouseMove(e);
        }
        void TimerStop() {
            timer.Stop();
            Ticks = 0;
            timerButton = -1;
            pauseTimer = false;
        }
        protected virtual void TimerEventProcessor(object sender, EventArgs e) {
            if(pauseTimer) return;
            // With firstSpeed 500, the first timer tick cuts the delay to 125 ms. After more than
            // speedTicks further ticks, the count restarts and the delay halves by integer
            // division, to 62, then 31, and so on.
            if(timer.Interval == firstSpeed && ticks == 1) timer.Interval /= 4;
            ticks++;
            if(ticks > speedTicks) {
                ticks = 0;
                try {
                    timer.Interval /= 2;
                }
                catch(System.StackOverflowException) { 
                    throw;
                }                
                catch(System.OutOfMemoryException) { 
                    throw;
                }                
                catch {}
            } 
            // Active spin button 0 steps down; any other value steps up.
            if((viewInfo as SpinEditViewInfo).ActiveSpinButton == 0)
                EditValueCore = ChangeValue(-Properties.Increment, DEditValue);
            else
                EditValueCore = ChangeValue(Properties.Increment, DEditValue);
        }
        protected decimal DEditValue {
            get {
                try {
                    // The value is read through its string form, so an int, a decimal or a numeric
                    // string all work; a null value or unparsable text reads as 0.
                    return (decimal)dc.ConvertFromString(EditValue.ToString());
                } catch { return 0; }
            }
            set { EditValueCore = value; }
        }
    }
}
