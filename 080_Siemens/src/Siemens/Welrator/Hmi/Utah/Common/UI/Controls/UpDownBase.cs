/*
 * Builds a numeric-style spin control from a text box and a pair of up/down arrow buttons, which
 * this container sizes, lays out and routes input between. Arrow keys, mouse wheel messages,
 * button presses and keys forwarded from outside all end in the abstract UpButton or DownButton,
 * which subclasses implement together with UpdateEditText and ValidateEditText. UpDownButtons
 * tracks which half is pressed, captures the mouse and repeats steps on a timer that speeds up
 * while held, reporting each step to the parent through PropagateUpDown. The ChangingText and
 * UserEdit flags separate text the code writes from text the user types, so validation runs only
 * after user edits. Autotest ids and info are bound to the window handles when they are created
 * and cleared when they are destroyed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    public abstract class UpDownBase : ContainerControl, IAutotestSupport, IPropagateKeyAndMouseEvents
    {
        // Constants

        const Int32 DefaultButtonsWidth = 16;
        const Int32 DefaultControlWidth = 120;
        const BorderStyle DefaultBorderStyle = BorderStyle.Fixed3D;
        const LeftRightAlignment DefaultUpDownAlign = LeftRightAlignment.Right;
        const int TimerInterval = 500;
        const Boolean DefaultInterceptArrowKeys = true;

        // Fields
        private LeftRightAlignment upDownAlign;
        private BorderStyle borderStyle;
        /// <summary>
        /// Set when the edit's text changes without ChangingText being raised, meaning the user
        /// typed; it gates ValidateEditText on Enter, on losing focus and in the Text setter.
        /// </summary>
        private bool userEdit;        
        private Boolean interceptArrowKeys;
        /// <summary>
        /// Raised by code that is about to write the edit text itself, so the next TextChanged is
        /// treated as programmatic and clears this flag instead of setting UserEdit.
        /// </summary>
        private Boolean changingText;
        private UpDownEdit upDownEdit;
        private UpDownButtons upDownButtons;
        /// <summary>
        /// Running sum of wheel deltas; OnMouseWheel steps once it reaches 120 in either direction
        /// and then resets it.
        /// </summary>
        private Int32 wheelDelta;
        private bool bReadOnly;
        private TestInfoHolder testInfoHolder;
        private TestInfoHolder testInfoHolderSpinButton;
        /// <summary>
        /// Created on the first ShowBalloon call with non-empty text and then reused; disposed in
        /// Dispose.
        /// </summary>
        private BalloonWindow balloonWindow;

        public abstract void UpButton();
        public abstract void DownButton();
        
        protected abstract void UpdateEditText();

        public UpDownBase()
        {
            testInfoHolder = new TestInfoHolder();
            testInfoHolderSpinButton = new TestInfoHolder();

            interceptArrowKeys = true;
            upDownAlign = DefaultUpDownAlign;
            // borderStyle must be set before InitComponents, because the button size computed
            // there reads PreferredHeight, which depends on the border style.
            borderStyle = DefaultBorderStyle;
            wheelDelta = 0;
            userEdit = false;
            ChangingText = false;
            
            InitComponents();
            
            // Makes the text box the child that receives focus when the container is activated.
            ActiveControl = upDownEdit;
            // FixedHeight keeps the height under the control's own management; it is reset to
            // PreferredHeight on font and edit resize changes.
            SetStyle(ControlStyles.FixedHeight, true);
        }
        
        private void InitComponents()
        {
            upDownButtons = new UpDownButtons(this);
            upDownEdit = new UpDownEdit(this);
            
            upDownEdit.BorderStyle = BorderStyle.None;
            upDownButtons.TabStop = false;
            // Initial size only; PositionControls later stretches the buttons to the full client
            // height.
            upDownButtons.Size = new Size(DefaultButtonsWidth, PreferredHeight);
            
            AddEventHandler();
             
            Controls.AddRange(new Control[] { upDownButtons, upDownEdit });
        }
        private void AddEventHandler()
        {
            upDownEdit.KeyDown += new KeyEventHandler(OnUpDownEditKeyDown);
            upDownEdit.KeyPress += new KeyPressEventHandler(OnUpDownEditKeyPress);
            upDownEdit.TextChanged += new EventHandler(OnUpDownEditTextChanged);
            upDownEdit.Resize += new EventHandler(OnUpDownEditResize);           
        }

        private void RemoveEventHandler()
        {
            // Removing a freshly created delegate works because delegate equality compares target
            // and method, so these match the handlers added in AddEventHandler.
            upDownEdit.KeyDown -= new KeyEventHandler(OnUpDownEditKeyDown);
            upDownEdit.KeyPress -= new KeyPressEventHandler(OnUpDownEditKeyPress);
            upDownEdit.TextChanged -= new EventHandler(OnUpDownEditTextChanged);
            upDownEdit.Resize -= new EventHandler(OnUpDownEditResize);
        }

        protected override void Dispose( bool disposing ) 
        {
            // Managed cleanup runs only on an explicit Dispose: the balloon is hidden before being
            // disposed, and the edit's handlers are detached from this instance.
            if ( disposing )
            {
                if (null != balloonWindow)
                {
                    balloonWindow.Hide();
                    balloonWindow.Dispose();
                    balloonWindow = null;
                }
                if (null != upDownEdit)
                {
                    RemoveEventHandler();
                }
            }
            base.Dispose( disposing );
        }

        public void SetAutotestInfo(string info)
        {
            testInfoHolder.TestInfoText = info;
        }

        public void SetAutotestId(string id)
        {
            testInfoHolder.AutotestId = id;
        }

        //Sets the autotest info for the spin edit (text field)
        //normally user cannot interfere with this.
        public void SetAutotestInfoSpinTextBox(string info)
        {
            if (null != upDownEdit)
            {
                upDownEdit.SetAutotestInfo(info);
            }
        }

        //Sets the autotest id for the spin edit (text field)
        //normally user cannot interfere with this.
        public void SetAutotestIdSpinTextBox(string id)
        {
            if (null != upDownEdit)
            {
                upDownEdit.SetAutotestId(id);
            }
        }

        //Sets the autotest info for the up down buttons
        public void SetAutotestInfoSpinButton(string info)
        {
            testInfoHolderSpinButton.TestInfoText = info;
        }

        //Sets the autotest id for the up down buttons
        public void SetAutotestIdSpinButton(string id)
        {
            testInfoHolderSpinButton.AutotestId = id;
        }

        public IUserInputConstraints[] UserInputConstraints
        {
            set { DoSetUserInputConstraints(value); }
        }

        /// <summary>
        /// Default implementation sets the given constraints to the upDownEdit field.
        /// Inherited classes can override this.
        /// </summary>
        protected virtual void DoSetUserInputConstraints(IUserInputConstraints[] inputConstraints)
        {
            upDownEdit.UserInputConstraints = inputConstraints;
        }

        #region IPropagateKeyAndMouseEvents Members

        /// <summary>
        /// Replays a key press that arrived elsewhere as if typed into this control; passing this
        /// as sender keeps OnUpDownEditKeyPress from re-raising the public KeyPress event.
        /// </summary>
        void IPropagateKeyAndMouseEvents.PropagateKey(System.Windows.Forms.KeyPressEventArgs args)
        {
            OnUpDownEditKeyPress(this, args);
            // When no override handled the key, the typed character replaces the whole text; that
            // write raises TextChanged and so marks the text as a user edit.
            if (!args.Handled)
            {
                upDownEdit.Clear();
                try
                {
                    upDownEdit.Text = args.KeyChar.ToString();
                }
                catch(Exception)
                {
                    upDownEdit.Text = string.Empty;
                }
                upDownEdit.Modified = true;
            }
            else
            {
                upDownEdit.Modified = false;
            }
            // The whole resulting text ends up selected, so the next typed key overwrites it; with
            // empty text the selection length is 0.
            upDownEdit.SelectionStart = 0;
            upDownEdit.SelectionLength = !string.IsNullOrEmpty(upDownEdit.Text) ? upDownEdit.Text.Length : 0;
        }

        /// <summary>
        /// Converts a click given in this control's client coordinates into a spin step, as if the
        /// arrow buttons had been clicked.
        /// </summary>
        void IPropagateKeyAndMouseEvents.PropagateMouseClick(System.Windows.Forms.MouseEventArgs args)
        {
            if (null != upDownButtons && !this.IsDisposed)
            {
                Point coords = new Point(args.X, args.Y);
                if (this.ClientRectangle.Contains(coords))
                {
                    // Shifts the point into the buttons' own coordinates; with the buttons at x =
                    // 100, a click at (105, 4) becomes (5, 4 minus the buttons' top), which lands
                    // in the upper half and yields Up, while a point outside the buttons yields
                    // None and causes no step.
                    coords.Offset(-upDownButtons.Location.X, -upDownButtons.Location.Y);
                    UpDownEventArgs spinArgs = upDownButtons.UpDownEventArgsFromPoint(coords);
                    PropagateUpDown(this, spinArgs);
                }
            }
        }

        #endregion

        // Event Handling

        protected virtual void OnChanged(Object source, EventArgs e)
        {}

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Setting FontHeight to -1 drops the cached height so PreferredHeight is recomputed
            // from the new font before the height and layout are reapplied.
            FontHeight = -1;
            Height = PreferredHeight;
            PositionControls();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            upDownEdit.BackColor = BackColor;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            upDownEdit.ForeColor = ForeColor;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            PositionControls();            
            
            // The autotest holders are tied to the live window handles; RecreateHandle (for
            // example from the BorderStyle setter) passes through OnHandleDestroyed and here
            // again, so they are rebound.
            testInfoHolder.Handle = this.Handle;
            if (null != upDownButtons)
            {
                testInfoHolderSpinButton.Handle = upDownButtons.Handle;
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Cleared before the base call, so the holders never point at a handle that is being
            // destroyed.
            testInfoHolder.Handle = IntPtr.Zero;
            testInfoHolderSpinButton.Handle = IntPtr.Zero;

            base.OnHandleDestroyed(e);
        }
        
        protected override void OnLayout(LayoutEventArgs e)
        {
            PositionControls();
            base.OnLayout(e);
        }
        
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Deltas add up across messages: two events of +60 reach 120 and trigger one UpButton,
            // while +60 followed by -60 returns to 0 and triggers nothing.
            wheelDelta += e.Delta;
            if (Math.Abs(wheelDelta) >= DefaultControlWidth)
            {
                if (0 < wheelDelta) 
                {
                    UpButton();
                } 
                else 
                {
                    DownButton();
                }
                wheelDelta = 0;
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// WM_MOUSEWHEEL is handled here and not passed to the base procedure, so the wheel only
        /// reaches this control through the decoding in WmMouseWheel.
        /// </summary>
        protected override void WndProc(ref Message m) 
        {
            const int WM_MOUSEWHEEL = 0x20A;
            if (WM_MOUSEWHEEL == m.Msg)
            {
                WmMouseWheel(ref m);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Unpacks a raw wheel message: LParam carries the screen position in its low and high
        /// words and WParam carries the signed wheel delta in its high word; the point is mapped to
        /// client coordinates before OnMouseWheel is raised.
        /// </summary>
        private void WmMouseWheel(ref Message m)
        {
            // "fake" eventargs that mouse didn't move inside the Control
            int totalX = ((int)(long)m.LParam & 0xFFFF); 
            // The high word of LParam is the screen Y coordinate; the shift count reuses
            // DefaultButtonsWidth, which is 16, so changing the button width would break this
            // decoding. The signed shift keeps the sign, so a negative screen Y stays negative.
            int totalY = ((int)(long)m.LParam & unchecked((int)0xFFFF0000)) >> UpDownBase.DefaultButtonsWidth; 
            // Casting to short restores the sign of the delta, so a backward notch arrives as -120
            // rather than 65416.
            int delta = (short)(((long)m.WParam & 0xFFFF0000) >> UpDownBase.DefaultButtonsWidth);

            Point p = new Point(totalX, totalY);
            p = PointToClient(p);
            this.OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, delta));
            m.Result = IntPtr.Zero;  // wheel event fully processed
        }

        protected virtual void OnUpDownEditKeyDown(object source, KeyEventArgs e)
        {
            // Raises this control's own KeyDown first, so an outside KeyDown handler that sets
            // Handled suppresses both the arrow stepping and Enter validation.
            base.OnKeyDown(e);
            if (!e.Handled)
            {
                if (InterceptArrowKeys)
                {
                    // KeyData includes modifiers, so only a bare Up or Down key steps; Shift+Up,
                    // for example, falls through to the text box.
                    if (e.KeyData == Keys.Up)
                    {
                        UpButton();
                        e.Handled = true;
                    }
                    else if (e.KeyData == Keys.Down)
                    {
                        DownButton();
                        e.Handled = true;
                    }   
                }
                if (UserEdit)
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        // User typed a value and then pressed enter.
                        ValidateEditText();
                    }
                }
            }
        }

        protected virtual void OnUpDownEditKeyPress(object sender, KeyPressEventArgs e)
        {
            if (this != sender)
            {
                // Propagate the event through the public keypress event
                // (since it wasnt handled internally)
                this.OnKeyPress(e);
            }
        }

        /// <summary>
        /// Reached through PropagateLostFocus only when the text box is the sender; hides any
        /// balloon and then validates pending user input.
        /// </summary>
        protected virtual void OnUpDownEditLostFocus()
        {
            //occurs when the UpDownEdit loses the focus, when a new value was typed
            //immediately the value will be set during LostFocus
            //don't care about the balloonwindow in this usecase
            HideBalloon();
            if (UserEdit)
            {
                ValidateEditText();
            }
        }
        
        protected virtual void OnUpDownEditResize(Object source, EventArgs e)
        {
            // Keeps the container height tied to the font-derived height whenever the text box
            // changes size, and re-centres the children.
            Height = PreferredHeight;
            PositionControls();
        }

        protected virtual void OnUpDownEditTextChanged(Object source, EventArgs e)
        {
            // A single raised ChangingText covers exactly one TextChanged; any later change with
            // the flag down counts as a user edit.
            if (ChangingText)
            {
                ChangingText = false;
            }
            else
            {
                UserEdit = true;
            }
            
            this.OnTextChanged(e);
            
            // Subclasses hook OnChanged to react to every text change, whether programmatic or
            // typed.
            OnChanged(source, new EventArgs());
        }

        // Private Methods

        private void PositionControls()
        {
            // Lays out the two children inside the client area, with the button side taken from
            // UpDownAlign after right-to-left translation.
            Rectangle rect = ClientRectangle;
            LeftRightAlignment alignment = RtlTranslateLeftRight(upDownAlign);

            if (null != upDownEdit)
            {
                // Leaves the button width plus 2 pixels of padding on each side of the text: a
                // 116-pixel client width gives a 96-pixel text box.
                upDownEdit.Width = rect.Width - DefaultButtonsWidth - 2 - 2;

                if (alignment == LeftRightAlignment.Left)
                {
                    // The text box sits after the buttons when they are on the left, and is
                    // vertically centred in the client area in both cases.
                    upDownEdit.Location = new Point(rect.Left + DefaultButtonsWidth + 2, rect.Top + (rect.Height - upDownEdit.Height) / 2);
                }
                else
                {
                    upDownEdit.Location = new Point(rect.Left + 2, rect.Top + (rect.Height - upDownEdit.Height) / 2);
                }    
            }

            if (null != upDownButtons)
            {
                int height = rect.Height;
                int top = rect.Top;  
                // An odd height is grown by one and moved up one pixel so the two halves drawn in
                // OnPaint are equal: height 21 becomes 22 starting at top - 1, giving two 11-pixel
                // buttons.
                if (1 == (height & 1))
                {
                    height++;
                    top--;
                }

                upDownButtons.Size = new Size(DefaultButtonsWidth, height);
                if (alignment == LeftRightAlignment.Left)
                {
                    upDownButtons.Location = new Point(rect.Left, top);
                }
                else
                {
                    upDownButtons.Location = new Point(rect.Left + rect.Width - DefaultButtonsWidth, top);
                }
                // Invalidate is needed because the buttons repaint their pushed state from their
                // current size.
                upDownButtons.Invalidate();
            }
        }
        
        public void Select(int start, int length)
        {
            upDownEdit.Select(start, length);
        }

        /// <summary>
        /// Hook for subclasses to parse and accept typed text; called after Enter, on losing focus
        /// and from the Text setter when UserEdit is set.
        /// </summary>
        protected virtual void ValidateEditText(){ }

        protected void ShowBalloon(StringResourceID stringID)
        {
            ShowBalloon(StringResource.GetString(stringID));
        }

        /// <summary>
        /// Null or empty text is ignored; otherwise one balloon window is created lazily, its text
        /// replaced and shown relative to this control.
        /// </summary>
        public void ShowBalloon(string textToShow)
        {
            if (null != textToShow && 0 < textToShow.Length)
            {
                if (null == balloonWindow)
                {
                    balloonWindow = new BalloonWindow();
                }
                if (null != balloonWindow)
                {
                    balloonWindow.Text = textToShow;
                    balloonWindow.Show(this);
                }
            }
        }

        public void HideBalloon()
        {
            if (null != balloonWindow && balloonWindow.Visible)
            {
                balloonWindow.Hide();
            }
        }

        // Public Properties

        [DefaultValue( false ),
        ]
        public bool ReadOnly 
        {
            get { return bReadOnly; }
            // Changes only the stored flag and repaints this control and its children; setting the
            // same value does nothing.
            set 
            {
                if (value != bReadOnly)
                {
                    bReadOnly = value;
                    Invalidate(true);
                }
            }
        }
        
        public override bool AutoScroll
        {                        
            // Always reports false and ignores assignments, so the container never shows scroll
            // bars around its children.
            get { return false; }            
            set {}
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // Both colour setters forward the value to the text box, since it draws its own
                // background and foreground over the container.
                base.BackColor = value;
                upDownEdit.BackColor = value;
            }
        }

        [DefaultValue( BorderStyle.Fixed3D )]
        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                // Only a real change recreates the handle, because CreateParams applies the border
                // style only when the window is created.
                if (value != borderStyle)
                {
                    borderStyle = value;
                    // Editing the style of the control requires recreating
                    // the control to effect the change (per MSDN.)
                    RecreateHandle();
                }
            }
        }

        protected Boolean ChangingText 
        {
            get { return changingText; } 
            set { changingText = value; }
        }    

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            set
            {
                base.ContextMenuStrip = value;
                upDownEdit.ContextMenuStrip = value;
            }
        }

        protected override System.Windows.Forms.CreateParams CreateParams 
        {
            get 
            {
                // Starts from the base style with WS_BORDER cleared, then adds WS_BORDER for
                // FixedSingle or WS_EX_CLIENTEDGE for Fixed3D; None leaves no border bits at all.
                CreateParams cp = base.CreateParams;
                
                // Clear the border bits
                cp.Style &= ~(int)( WindowStyles.WS_BORDER );
                    
                // Add either fixed single or fixed 3D
                switch (borderStyle) 
                {
                    case BorderStyle.FixedSingle:
                        cp.Style |= (int)WindowStyles.WS_BORDER;
                        break;
                    case BorderStyle.Fixed3D:
                        cp.ExStyle |= (int)WindowExStyles.WS_EX_CLIENTEDGE;
                        break;
                }
                
                return cp;
            }
        }

        protected override Size DefaultSize 
        {
            get { return new Size( DefaultControlWidth, PreferredHeight); }
        }

        [Browsable( false )]
        public override bool Focused
        {
            // Focus is reported for the text box, because OnGotFocus always hands focus on to it.
            get { return upDownEdit.Focused; }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                upDownEdit.ForeColor = value;
            }
        }

        public Boolean InterceptArrowKeys 
        {
            get { return interceptArrowKeys; }
            set { interceptArrowKeys = value; }
        }

        [Browsable( false )]
        public Int32 PreferredHeight 
        {
            get 
            {
                // Font height plus four border heights plus 3 with a border, or plus 7 without:
                // with a 13-pixel font and a 1-pixel border both cases give 20.
                Int32 preferredHeight = FontHeight;
                if ( borderStyle != BorderStyle.None ) 
                {
                    Size size = SystemInformation.BorderSize;
                    preferredHeight += (size.Height * 4) + 3;
                } 
                else 
                {
                    preferredHeight += 7;
                }
                return preferredHeight;
            }
        }

        [Browsable( false )]
        public override string Text
        {
            get { return upDownEdit.Text; }
            // Writing the edit text raises TextChanged synchronously; unless a subclass raised
            // ChangingText beforehand, that marks UserEdit and the new value is validated straight
            // away.
            set 
            {
                upDownEdit.Text = value;
                upDownEdit.Modified = false;
                ChangingText = false;
                if (UserEdit)
                {
                    ValidateEditText();
                }
            }
        }

        public HorizontalAlignment TextAlign 
        {
            get { return upDownEdit.TextAlign;}
            set { upDownEdit.TextAlign = value;}
        }
                
        internal TextBox TextBox
        {
            get { return upDownEdit; }
        }

        public LeftRightAlignment UpDownAlign
        {
            get { return upDownAlign; }
            set
            {
                if (upDownAlign != value)
                {
                    upDownAlign = value;
                    PositionControls();
                    Invalidate();
                }
            }
        }

        internal UpDownButtons UpDownButtonsInternal
        {
            get { return upDownButtons; }
        }
        
        protected bool UserEdit {
            get{ return userEdit; }
            set{ userEdit = value; }
        }

        /// <summary>
        /// Called by the buttons on mouse down; since they are not selectable, this moves focus to
        /// the text box so keyboard input keeps working after a click.
        /// </summary>
        internal void FocusInternal(Object sender)
        {
            if (sender == upDownButtons && !this.TextBox.Focused) 
            {
                this.TextBox.Focus();
            }
        }

        internal Boolean ValidationCancelled
        {
            // Always returns false, so every ValidationCancelled check in UpDownButtons lets the
            // press and click go ahead.
            get { return false; }
        }

        /// <summary>
        /// The Propagate methods raise this control's own mouse, click and focus events for input
        /// that the child controls receive, so subscribers see the composite as one control.
        /// </summary>
        internal void PropagateMouseDown(Object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        internal void PropagateMouseMove(Object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        internal void PropagateMouseUp(Object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        internal void PropagateMouseHover(Object sender, EventArgs e)
        {
            base.OnMouseHover(e);
        }

        internal void PropagateMouseEnter(Object sender, EventArgs e)
        {
            base.OnMouseEnter(e);
        }

        internal void PropagateMouseLeave(Object sender, EventArgs e)
        {
            base.OnMouseLeave(e);
        }

        internal void PropagateDoubleClick(Object sender, EventArgs e)
        {
            base.OnDoubleClick(e);
        }

        internal void PropagateClick(Object sender, EventArgs e)
        {
            base.OnClick(e);
        }

        internal void PropagateGotFocus(Object sender, EventArgs e)
        {
            base.OnGotFocus(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Hands focus straight on to the text box without calling the base; the container's
            // GotFocus event is raised instead through PropagateGotFocus when the child reports
            // it.
            this.TextBox.Focus();
        }

        internal void PropagateLostFocus(Object sender, EventArgs e)
        {
            // Only loss of focus by the text box triggers hiding the balloon and validation; the
            // LostFocus event is raised in either case.
            if (sender == upDownEdit)
            {
                OnUpDownEditLostFocus();
            }
            base.OnLostFocus(e);
        }

        internal void PropagateOnKeyUp(Object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Maps a button id to one step; None matches neither branch and does nothing, and an
        /// ArgumentException thrown by a step is swallowed so a rejected value does not escape the
        /// input handler.
        /// </summary>
        internal void PropagateUpDown(Object sender, UpDownEventArgs e)
        {
            if ((null != e) || (sender == upDownButtons) || (sender == this))
            {
                try
                {
                    if (e.ButtonID == ButtonID.Up)
                    {
                        UpButton();
                    }
                    else if (e.ButtonID == ButtonID.Down)
                    {
                        DownButton();
                    }
                }
                catch (ArgumentException)
                {}
            }
        }
    }

    /// <summary>
    /// Draws the two arrow halves and turns mouse presses into repeated steps; captured is the half
    /// where the press began, and pushed is that half while the pointer stays over it, or None.
    /// </summary>
    public class UpDownButtons : Control, IAutotestSupport
    {
        private ButtonID captured;
        private Boolean doubleClickFired;
        private UpDownBase parent;
        private ButtonID pushed;
        private TestInfoHolder testInfoHolder = new TestInfoHolder();
        private System.Windows.Forms.Timer timer;
        private int timerInterval;

        public event UpDownEventHandler UpDown;

        internal UpDownButtons( UpDownBase parent )
        {
            pushed = ButtonID.None;
            captured = ButtonID.None;
            doubleClickFired = false;
            
            SetStyle( ControlStyles.FixedWidth | ControlStyles.FixedHeight, true );
            SetStyle( ControlStyles.Selectable, false );
            this.parent = parent;
        }
                        
        public void SetAutotestInfo(string info)
        {
            if (null != testInfoHolder)
            {
                testInfoHolder.TestInfoText = info;
            }
        }

        public void SetAutotestId(string id)
        {
            if (null != testInfoHolder)
            {
                testInfoHolder.AutotestId = id;
            }
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new UpDownButtonsAccessibleObject(this);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus moves to the text box before the press starts; a second click of a double
            // click sets doubleClickFired, which OnMouseUp consumes.
            parent.FocusInternal( this );
            if ( !parent.ValidationCancelled ) 
            {
                if ( MouseButtons.Left == e.Button ) 
                {
                    BeginButtonPress( e );
                }
            }
            if (2 == e.Clicks)
            {
                doubleClickFired = true;
            }
            parent.PropagateMouseDown(this, e);
        }
        
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if ( Capture )
            {
                // Narrows the client rectangle to the captured half: the top half for Up, or the
                // bottom half for Down.
                Rectangle topRect = ClientRectangle;
                topRect.Height = topRect.Height / 2;
                if ( ButtonID.Down == captured ) 
                {
                    topRect.Y = topRect.Y + topRect.Height;
                }
                if (topRect.Contains( e.X, e.Y ) ) 
                {
                    // Returning into the captured half pushes it again; StartTimer resets the
                    // interval to 500 ms, so repetition restarts slowly, and leaving the half
                    // stops it.
                    if ( pushed != captured ) 
                    {
                        StartTimer();
                        pushed = captured;
                        Invalidate();
                    }
                }
                else if ( ButtonID.None != pushed ) 
                {
                    StopTimer();
                    pushed = ButtonID.None;
                    Invalidate();
                }
            }
            parent.PropagateMouseMove(this, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            //UIAutomation: Release the mouse on UpDown Buttons
            if (MouseButtons.Left == e.Button)
            {
                if (!parent.ValidationCancelled)
                {
                    EndButtonPress();
                }

                // A Click or DoubleClick is raised only if the release is inside the buttons, so
                // dragging off before releasing cancels the click but not the steps already taken.
                Point mousePos = this.PointToScreen(new Point(e.X, e.Y));

                if (!parent.ValidationCancelled)
                {
                    if (RectangleToScreen(this.ClientRectangle).Contains(mousePos))
                    {
                        if (!doubleClickFired)
                        {
                            parent.PropagateClick(this, EventArgs.Empty);
                        }
                        else
                        {
                            doubleClickFired = false;
                            parent.PropagateDoubleClick(this, EventArgs.Empty);
                        }
                    }
                }
                // Cleared on every left release, so a stale double-click flag never turns a later
                // single click into a DoubleClick.
                doubleClickFired = false;
            }                                
            parent.PropagateMouseUp(this, e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            parent.PropagateMouseHover(this, e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            parent.PropagateMouseEnter(this, e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            parent.PropagateMouseLeave(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Each arrow gets half of the client height and a fixed 16-pixel width; the pushed
            // half is drawn pressed.
            int middle = ClientSize.Height / 2;

            ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(0, 0, 16, middle), ScrollButton.Up,
                                          ButtonID.Up == pushed ? ButtonState.Pushed : ButtonState.Normal);

            ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(0, middle, 16, middle), ScrollButton.Down,
                                          ButtonID.Down == pushed ? ButtonState.Pushed : ButtonState.Normal);

            base.OnPaint(e);
        }
        
                     
        /// <summary>
        /// OnHandleCreated
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (null != testInfoHolder)
            {
                testInfoHolder.Handle = this.Handle;
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if(null != testInfoHolder)
            {
                testInfoHolder.Handle = IntPtr.Zero;
            }
            base.OnHandleDestroyed(e);
        }

        protected virtual void OnUpDown( UpDownEventArgs e )
        {
            // The parent performs the step first, and only then are UpDown subscribers notified.
            parent.PropagateUpDown(this, e);
            if (null != UpDown)
            {
                UpDown(this, e);
            }
        }
        
        protected void StartTimer()
        {
            if ( null == timer ) 
            {
                timer = new System.Windows.Forms.Timer();
                timer.Tick += new EventHandler(TimerHandler);
            }
            // Every start resets the interval to 500 ms, so the acceleration in TimerHandler
            // begins again with each press or re-entry.
            timerInterval = 500;
            timer.Interval =  timerInterval;
            timer.Start();
        }

        protected void StopTimer()
        {
            if ( null != timer ) 
            {
                // The timer is disposed on every stop and recreated by the next StartTimer.
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        internal UpDownEventArgs UpDownEventArgsFromPoint( Point pt )
        {
            // Takes button-local coordinates; with a height of 22, y from 0 to 10 is Up, y from 11
            // to 21 (including the exact middle) is Down, and any point outside the client area
            // gives None.
            if ( ClientRectangle.Contains( pt ) ) 
            {
                if ( pt.Y < Height / 2 ) 
                {
                    return new UpDownEventArgs( ButtonID.Up );
                }
                else 
                {
                    return new UpDownEventArgs( ButtonID.Down );
                }
            }
            return new UpDownEventArgs( ButtonID.None );
        }

        private void BeginButtonPress(MouseEventArgs e)
        {
            if (e.Y < Height / 2) 
            {
                captured = ButtonID.Up;
            }
            else 
            {
                captured = ButtonID.Down;
            }
            
            pushed = captured;
            Invalidate();
            // Capturing the mouse delivers moves and the release here even when the pointer leaves
            // the buttons; the first step fires immediately, and the timer only supplies repeats.
            Capture = true;
            OnUpDown( new UpDownEventArgs( pushed) ); 
            StartTimer();
        }

        private void EndButtonPress()
        {
            pushed = ButtonID.None;
            captured = ButtonID.None;
            StopTimer();
            Capture = false;
            Invalidate();
        }

        private void TimerHandler(Object source, EventArgs args) 
        {
            // If capture was lost, for example to another window, the press is ended instead of
            // stepping again.
            if (!Capture) 
            {
                EndButtonPress();
                return;
            }
            // Disabling and re-enabling the timer restarts its countdown with the shortened
            // interval after the step has run.
            timer.Enabled = false;
            OnUpDown(new UpDownEventArgs( pushed) ); 
            // Each tick shortens the delay to 70 percent with integer division: 500, 350, 245,
            // 171, 119, 83 and so on, down to a floor of 1 ms once 1 * 7 / 10 becomes 0.
            timerInterval = (timerInterval * 7)/10;
            if (timerInterval < 1)
                timerInterval = 1;
            timer.Interval = timerInterval;
            timer.Enabled = true;
        }
    }

    /// <summary>
    /// Exposes the arrow buttons to accessibility clients as a spin button with exactly two
    /// children, which are created on first request and reused.
    /// </summary>
    public class UpDownButtonsAccessibleObject : Control.ControlAccessibleObject
    {
        private DirectionButtonAccessibleObject downButton;
        private DirectionButtonAccessibleObject upButton;

        public UpDownButtonsAccessibleObject(UpDownButtons owner) : base(owner) { }

        public override AccessibleObject GetChild(int index)
        {
            // Index 0 returns the up button and index 1 the down button; any other index returns
            // null.
            AccessibleObject acc = null;

            switch (index)
            {
                case 0:
                    acc = this.UpButton;
                    break;
                case 1:
                    acc = this.DownButton;
                    break;
            }
            return acc;
        }

        public override int GetChildCount()
        {
            return 2;
        }

        public override string Name
        {
            get
            {
                string s = base.Name;
                // A null or empty base name is replaced with a fixed placeholder, so clients never
                // receive an empty name.
                if (string.IsNullOrEmpty(s))
                {
                    return "NameNotSet";
                }
                return s;
            }
            set
            {
                base.Name = value;
            }
        }

        public override AccessibleRole Role
        {
            get
            {
                return AccessibleRole.SpinButton;
            }
        }

        private DirectionButtonAccessibleObject DownButton
        {
            get
            {
                if (this.downButton == null)
                {
                    this.downButton = new DirectionButtonAccessibleObject(this, false);
                }
                return this.downButton;
            }
        }

        private DirectionButtonAccessibleObject UpButton
        {
            get
            {
                if (this.upButton == null)
                {
                    this.upButton = new DirectionButtonAccessibleObject(this, true);
                }
                return this.upButton;
            }
        }

    }

    /// <summary>
    /// Carries which arrow a step came from; None is used for points outside the buttons and causes
    /// no step in PropagateUpDown.
    /// </summary>
    public class UpDownEventArgs : EventArgs
    {
        private ButtonID buttonID;

        public UpDownEventArgs(ButtonID buttonPushed)
        {
            buttonID = buttonPushed;
        }

        // Properties

        public ButtonID ButtonID
        {
            get { return buttonID; }
        }
    }
}
