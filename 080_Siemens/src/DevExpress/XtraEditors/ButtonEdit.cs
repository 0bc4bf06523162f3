/*
 * Text editor with buttons that respond to the left mouse button or to per-button keyboard
 * shortcuts. Event subscriptions are forwarded to the Properties object, which also raises the
 * events through the protected Raise helpers. On the mouse path, OnMouseDown stores the view
 * info's pressed index and raises Pressed, and OnMouseUp raises Released, plus Click when the
 * pointer is still over that button. On the keyboard path, KeyDown on a matching shortcut marks
 * the button through ManualPressedButton and raises Pressed, and KeyUp on the pushed button clears
 * it and raises Released then Click. The mouse path passes the button index and the keyboard path
 * passes the button's RealId.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;

using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.ActiveMessage;

namespace DevExpress.XtraEditors {
    /// <summary>
    /// A text editor with custom buttons.
    /// </summary>
    [ToolboxItem(true), Designer("DevExpress.XtraEditors.Design.ButtonEditDesigner, DevExpress.XtraEditors.Design", typeof(IDesigner))]
    public class ButtonEdit : TextEdit {
        /// <summary>
        /// Index of the button under the last left mouse press, or -1 for none. OnMouseDown sets
        /// it, OnMouseUp consumes and resets it, and OnLostFocus clears it.
        /// </summary>
        int lastPressedButton = -1;
        public ButtonEdit() : this(null) {}
        public ButtonEdit(PersistentButtonEdit p) : base(p) {}
        #region events
        /// <summary>
        /// Occurs when the mouse button is down and the mouse pointer is over the button.
        /// </summary>
        public event ButtonPressedEventHandler ButtonPressed {
            // Handlers are stored on Properties rather than on the control, and they are silently
            // dropped while Properties is null.
            add {
                if(Properties != null)
                    Properties.ButtonPressed += value;
            }
            remove {
                if(Properties != null)
                    Properties.ButtonPressed -= value;
            }
        }
        /// <summary>
        /// Occurs when the mouse button is released over the button.
        /// </summary>
        public event ButtonClickEventHandler ButtonReleased {
            add {
                if(Properties != null)
                    Properties.ButtonReleased += value;
            }
            remove {
                if(Properties != null)
                    Properties.ButtonReleased -= value;
            }
        }
        /// <summary>
        /// Occurs when a button is clicked.
        /// </summary>
        public event ButtonClickEventHandler ButtonClick {
            add {
                if(Properties != null)
                    Properties.ButtonClick += value;
            }
            remove {
                if(Properties != null)
                    Properties.ButtonClick -= value;
            }
        }
        /// <summary>
        /// Checks whether an editor needs a specified key.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains the key code of the key being checked.</param>
        /// <returns>true, if the editor needs the specified key; otherwise, false.</returns>
        public override bool IsNeededKey(KeyEventArgs e) {
            // Besides the base keys, the editor claims any key whose full KeyData, modifiers
            // included, equals a button's Shortcut; for example, Ctrl+Enter matches only a
            // shortcut of Keys.Control | Keys.Enter.
            if(base.IsNeededKey(e)) return true;
            ButtonEditViewInfo vi = viewInfo as ButtonEditViewInfo;
            if(vi != null && vi.Buttons != null) {
                for(int i = 0; i < vi.Buttons.Length; i++) {
                    if(vi.Buttons[i] != null && vi.Buttons[i].Shortcut == e.KeyData) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Handles the KeyDown event.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains event data.</param>
        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            ButtonEditViewInfo vi = viewInfo as ButtonEditViewInfo;
            if(vi != null && vi.Buttons != null) { // pressing button by its shortcut
                for(int i = 0; i < vi.Buttons.Length; i++) {
                    // Skipping buttons already in Push state keeps auto-repeated KeyDown from
                    // raising Pressed again while the key is held; the return means only the first
                    // matching button is handled.
                    if(vi.Buttons[i] != null && vi.Buttons[i].Shortcut == e.KeyData && vi.Buttons[i].State != ButtonStates.Push) {
                        vi.ManualPressedButton = i;
                        RaiseButtonPressed(vi.Buttons[i].RealId, vi.Buttons[i].Bounds.Left, vi.Buttons[i].Bounds.Top);
                        RefreshViewInfo(true);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Handles the LostFocus event.
        /// </summary>
        /// <param name="e">An EventArgs that contains event data.</param>
        protected override void OnLostFocus(EventArgs e) {
            ButtonEditViewInfo vi = viewInfo as ButtonEditViewInfo;
            if(vi != null) {
                // Clearing the index here stops OnMouseUp, which checks lastPressedButton >= 0,
                // from raising Released or Click after focus has moved away.
                if(lastPressedButton != -1 && vi.Buttons[lastPressedButton] != null) lastPressedButton = -1;
                if(vi.ManualPressedButton != -1 && vi.Buttons[vi.ManualPressedButton] != null) {
                    vi.ManualPressedButton = -1;
                }
            }
            // The base handler runs only after both pressed indices are reset.
            base.OnLostFocus(e);
        }
        /// <summary>
        /// Handles the KeyUp event.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains event data.</param>
        protected override void OnKeyUp(KeyEventArgs e) {
            base.OnKeyUp(e);
            ButtonEditViewInfo vi = viewInfo as ButtonEditViewInfo;
            if(vi != null && vi.Buttons != null) { // pressing button by its shortcut
                for(int i = 0; i < vi.Buttons.Length; i++) {
                    // Only a button still in Push state is released, so a key-up with no matching
                    // press raises nothing.
                    if(vi.Buttons[i] != null && vi.Buttons[i].Shortcut == e.KeyData && vi.Buttons[i].State == ButtonStates.Push) {
                        vi.ManualPressedButton = -1;
                        // No pointer position exists for a shortcut, so the button's top-left
                        // corner is passed as the coordinates.
                        RaiseButtonReleased(vi.Buttons[i].RealId, vi.Buttons[i].Bounds.Left, vi.Buttons[i].Bounds.Top);
                        RaiseButtonClick(vi.Buttons[i].RealId, vi.Buttons[i].Bounds.Left, vi.Buttons[i].Bounds.Top);
                        RefreshViewInfo(true);
                        return;
                    }
                }
            }
        }
        protected override void BeginInitCore() {
            base.BeginInitCore();
            // Only the outermost BeginInit (count 1) clears the buttons, so the buttons added
            // during initialization replace the existing list instead of being appended to it.
            if(beginInitCount == 1) Properties.Buttons.Clear();
        }
        protected override void CreateProperties() {
            PropertiesCore = new PersistentButtonEdit();
        }
        [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance")]
        public new PersistentButtonEdit Properties {
            // The "as" cast yields null if a properties object of another type was assigned.
            get { return base.Properties as PersistentButtonEdit; }
            set {
                base.Properties = value;
            }
        }
        protected override void SetupDefaultProperties() {
            base.SetupDefaultProperties();
            Properties.ButtonsBorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
        }
        protected override void InitializeComponent() {
            base.InitializeComponent();
            ((ButtonEditViewInfo)viewInfo).ShowButtons = true;
        }
        /// <summary>
        /// Each Raise helper passes this control as the sender and does nothing when Properties is
        /// null.
        /// </summary>
        protected virtual void RaiseButtonPressed(int buttonIndex, int x, int y) {
            if(Properties != null) Properties.RaiseButtonPressed(this, buttonIndex, x, y);
        }
        protected virtual void RaiseButtonReleased(int buttonIndex, int x, int y) {
            if(Properties != null) Properties.RaiseButtonReleased(this, buttonIndex, x, y);
        }
        protected virtual void RaiseButtonClick(int buttonIndex, int x, int y) {
            if(Properties != null) Properties.RaiseButtonClick(this, buttonIndex, x, y);
        }
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
            base.OnMouseUp(e);
            if(e.Button == MouseButtons.Left) {
                // The range check against Properties.Buttons.Count means a press that hit no
                // button (-1) raises neither Released nor Click.
                if(lastPressedButton >= 0 && lastPressedButton < Properties.Buttons.Count) {
                    RaiseButtonReleased(lastPressedButton, e.X, e.Y);
                    // Example: press on button 0, drag off it, then release; Released is raised
                    // but Click is not.
                    if(((ButtonEditViewInfo)viewInfo).Buttons[lastPressedButton].Bounds.Contains(e.X,e.Y)) {
                        RaiseButtonClick(lastPressedButton, e.X, e.Y);
                    }
                    // mouseClicks is zeroed here and in OnMouseDown whenever a button event is
                    // raised.
                    mouseClicks = 0;
                }
                // Reset even when no button event fired, so the next release starts clean.
                lastPressedButton = -1;
            }
        }
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
            base.OnMouseDown(e);
            if(e.Button == MouseButtons.Left) {
                ButtonEditViewInfo vi = viewInfo as ButtonEditViewInfo;
                if(vi == null) return;
                // PressedButtonIndex is read after base.OnMouseDown has run. A disabled button
                // raises no Pressed event, yet its index is still stored below, so OnMouseUp's
                // range check alone decides Released and Click.
                if(vi.PressedButtonIndex >= 0 && vi.PressedButtonIndex < Properties.Buttons.Count && Properties.Buttons[vi.PressedButtonIndex].Enabled) {
                    RaiseButtonPressed(vi.PressedButtonIndex, e.X, e.Y);
                    mouseClicks = 0;
                }
                lastPressedButton = vi.PressedButtonIndex;
            }
        }
        #endregion
    }
}
