/*
 * Builds the button layout for a spin editor by replacing one configured button with two half-size
 * clones that act as the spin halves. AddButton splits that button's bounds in half, top and
 * bottom or left and right depending on the spin style. Each half gets an arrow kind and an
 * arrow-key shortcut, a one-pixel middle line is recorded when a gap is left between them, and
 * both halves are added through the base. GetButtonsNumber reports one extra button to make room
 * for the split. ActiveSpinButton reports which half is pressed or in a non-None state, using the
 * position recorded for the first half.
 */
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Persistent;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraEditors.ViewInfo {
    /// <summary>
    /// Summary description for SpinEditViewInfo.
    /// </summary>
    public class SpinEditViewInfo : ButtonEditViewInfo {
        #region MiddleLine property

        /// <summary>
        /// Set during AddButton, and left empty when the two halves touch.
        /// </summary>
        private Rectangle middleLine;

        public Rectangle MiddleLine {
            get { return middleLine; }
        }
        #endregion

        public SpinEditViewInfo(PersistentBaseEdit persist) : base(persist) {
        }

        /// <summary>
        /// Holds the order position of the first spin half in Buttons, or -1 before any spin button
        /// has been added. The second half is always at the next position.
        /// </summary>
        int firstSpinButton = -1;
        public int ActiveSpinButton {
            get {
                if(firstSpinButton != -1) {
                    // A manually pressed button gives its offset from the first half: 0 or 1 for
                    // the spin halves, and other values, including negative ones, for other
                    // buttons.
                    if(ManualPressedButton >= 0) return ManualPressedButton - firstSpinButton;

                    // Otherwise the first half wins if both halves are in a non-None state. The
                    // result -1 means that neither half is active or that no spin button exists.
                    if(this.Buttons[firstSpinButton].State != ButtonStates.None) {
                        return 0;
                    }
                    if(this.Buttons[firstSpinButton + 1].State != ButtonStates.None) {
                        return 1;
                    }
                }
                return -1;
            }
        }

        protected override int AddButton(EditorButton button, Point mousePos, MouseButtons mouseButtons, int realNum, int orderNum) {
            int orderNumNext = orderNum;

            // Only the button whose real index equals SpinButtonIndex is split, and it is split
            // into two clones.
            if(((PersistentSpinEdit)this.Persistent).SpinButtonIndex == realNum) {// spin button
                EditorButton b1 = button.Clone();
                EditorButton b2 = button.Clone();

                // Updates are suspended while both clones are reconfigured and are resumed before
                // the clones are added.
                b1.BeginUpdates(); b2.BeginUpdates();

                middleLine = Rectangle.Empty;
                switch(((PersistentSpinEdit)this.Persistent).SpinStyle) {
                    case SpinStyles.Horizontal:
                        b2.AutoWidth = false;
                        // The Horizontal style stacks the halves, up on top and down at the
                        // bottom, each half the height. With an odd height of 17, both halves are
                        // 8 high, covering rows 0-7 and 9-16, so row 8 becomes the middle line.
                        b2.Bounds = new Rectangle(button.Bounds.Left, button.Bounds.Top,
                            button.Bounds.Width, button.Bounds.Height / 2);
                        b2.Caption = "";
                        b2.Kind = ButtonPredefines.SpinUp;
                        b2.GlyphAlignment = HorizontalAlignment.Center;

                        b1.AutoWidth = false;
                        b1.Bounds = new Rectangle(button.Bounds.Left, button.Bounds.Bottom - button.Bounds.Height / 2,
                            button.Bounds.Width, button.Bounds.Height / 2);
                        b1.Caption = "";
                        b1.Kind = ButtonPredefines.SpinDown;
                        b1.GlyphAlignment = HorizontalAlignment.Center;

                        // UseCtrlIncrement adds Control to the arrow shortcuts, so Ctrl+Up and
                        // Ctrl+Down are needed instead of the plain arrows.
                        b2.Shortcut = Keys.Up | ((this.Persistent as PersistentSpinEdit).UseCtrlIncrement ? Keys.Control : Keys.None);
                        b1.Shortcut = Keys.Down | ((this.Persistent as PersistentSpinEdit).UseCtrlIncrement ? Keys.Control : Keys.None);
                        if(b1.Bounds.Top - b2.Bounds.Bottom >= 1) {
                            middleLine = new Rectangle(button.Bounds.Left, b2.Bounds.Bottom, button.Bounds.Width, 1);
                        }
                        break;

                    case SpinStyles.Vertical:
                        // The Vertical style places the halves side by side, left and right, with
                        // the same odd-size gap rule for the middle line.
                        b1.Bounds = new Rectangle(button.Bounds.Left, button.Bounds.Top,
                            button.Bounds.Width / 2, button.Bounds.Height);
                        b1.Caption = "";
                        b1.Kind = ButtonPredefines.SpinLeft;
                        b1.GlyphAlignment = HorizontalAlignment.Center;
                        b1.AutoWidth = false;

                        b2.Bounds = new Rectangle(button.Bounds.Right - button.Bounds.Width / 2, button.Bounds.Top,
                            button.Bounds.Width / 2, button.Bounds.Height);
                        b2.Caption = "";
                        b2.Kind = ButtonPredefines.SpinRight;
                        b2.GlyphAlignment = HorizontalAlignment.Center;
                        b2.AutoWidth = false;

                        b1.Shortcut = Keys.Left | ((this.Persistent as PersistentSpinEdit).UseCtrlIncrement ? Keys.Control : Keys.None);
                        b2.Shortcut = Keys.Right | ((this.Persistent as PersistentSpinEdit).UseCtrlIncrement ? Keys.Control : Keys.None);
                        if(b2.Bounds.Left - b1.Bounds.Right >= 1) {
                            middleLine = new Rectangle(b1.Bounds.Right, button.Bounds.Top, 1, button.Bounds.Height);
                        }
                        break;

                }
                b1.EndUpdates(); b2.EndUpdates();
                // The first half takes the incoming order number and the second takes the number
                // returned for the first. The number returned after the second half goes back to
                // the caller.
                firstSpinButton = orderNum;
                orderNumNext = base.AddButton(b1, mousePos, mouseButtons, realNum, orderNumNext);
                orderNum = base.AddButton(b2, mousePos, mouseButtons, realNum, orderNumNext);
            }
            else {
                orderNum = base.AddButton(button, mousePos, mouseButtons, realNum, orderNum);
            }
            return orderNum;
        }

        protected override int GetButtonsNumber() {
            int buttonCount = base.GetButtonsNumber();
            // The extra slot is added only when there is at least one button and a spin button
            // index is set, since the spin button takes two slots.
            if(buttonCount > 0 && ((PersistentSpinEdit)Persistent).SpinButtonIndex >= 0) {
                buttonCount ++;
            }
            return buttonCount;
        }

    } // class
} // namespace
