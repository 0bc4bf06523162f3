/*
 * A text editor control that hosts a child MaskBox for typing whenever editing is allowed.
 * ActivateEdit creates the box, wires each box event to a handler that re-raises it on the control
 * (with mouse coordinates shifted into control space) and hands the control's tab stop to the box.
 * DeActivateEdit commits, unhooks, removes and disposes the box and restores the tab stop.
 * Property changes choose between the two: Standard style while enabled keeps a box, and anything
 * else removes it. Values flow both ways: box edits reach EditValueCore through
 * ConvertDisplayTextToEditValue, value changes, focus loss and validation push display text back
 * into the box, and blockEditorTextChangedEvent keeps the two directions from feeding each other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.ViewInfo;
#pragma warning disable IDE1006
#pragma warning disable IDE0130


namespace DevExpress.XtraEditors
{

    [ToolboxItem(true)]
    public class TextEdit : BaseEdit
    {
        /// <summary>
        /// Exists only while editing is active; it is null in design mode, when disabled or when
        /// the style is not Standard, so most members check it first.
        /// </summary>
        protected MaskBox textBoxEditor = null;
        /// <summary>
        /// Reentrancy flag, set while this class writes to the box or to EditValueCore so the
        /// change notifications those writes cause are not echoed back.
        /// </summary>
        protected bool blockEditorTextChangedEvent = false;
        /// <summary>
        /// Extra subscribers called first for each mouse-down in the box; InitializeComponent
        /// clears them.
        /// </summary>
        protected event MouseEventHandler EditorMouseDown;
        public TextEdit() : this(null) { }
        /// <summary>
        /// The control's own tab stop, saved when the box takes over and restored when the box is
        /// removed.
        /// </summary>
        bool oldTabStop = true;

        /// <summary>
        /// Backs the TabStop property declared here, which hides the control's TabStop; it is
        /// copied to the box in UpdateTextBoxProperties and OnTabStopChanged.
        /// </summary>
        bool tabStop = true;
        /// <summary>
        /// Initializes a new instance of the TextEdit class with the specified repository item.
        /// </summary>
        /// <param name="p">A RepositoryItem object which represents the repository item the control is bound to.</param>
        public TextEdit(PersistentTextEdit p) : base(p) { }

        protected override void CreateProperties()
        {
            PropertiesCore = new PersistentTextEdit();
        }

        /// <summary>
        /// Setting only stores the flag; the box picks it up on the next box update.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool TabStop
        {
            get { return tabStop; }
            set
            {
                if (tabStop != value)
                {
                    tabStop = value;
                }
            }
        }

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public override bool IsNeedFocus
        {
            // The editor wants focus unless its style disables the text editor.
            get
            {
                if (Properties.TextEditStyle == TextEditStyles.DisableTextEditor) return false;
                return true;
            }
        }

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]

        public override ContextMenu ContextMenu
        {
            get { return base.ContextMenu; }
            // Re-applies the box properties after the menu changes.
            set
            {
                base.ContextMenu = value;
                UpdateTextBox();
            }
        }


        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public int SelectionStart
        {
            // With no box, this reads 0 and writes are dropped; the same holds for
            // SelectionLength.
            get
            {
                if (textBoxEditor != null) return textBoxEditor.SelectionStart;
                return 0;
            }
            set
            {
                if (textBoxEditor != null) textBoxEditor.SelectionStart = value;
            }
        }

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public int SelectionLength
        {
            get
            {
                if (textBoxEditor != null) return textBoxEditor.SelectionLength;
                return 0;
            }
            set
            {
                if (textBoxEditor != null) textBoxEditor.SelectionLength = value;
            }
        }

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public string SelectedText
        {
            // Returns null, not an empty string, when there is no box.
            get
            {
                if (textBoxEditor != null) return textBoxEditor.SelectedText;
                return null;
            }
            set
            {
                if (textBoxEditor != null) textBoxEditor.SelectedText = value;
            }
        }
        /// <summary>
        /// Subclasses return true to bypass the Left/Right edge checks in IsNeededKey.
        /// </summary>
        protected virtual bool SkipArrowsCheck()
        {
            return false;
        }

        /// <summary>
        /// Left at caret 0 or Right at the end, with no selection, report the key as not needed by
        /// this editor. Example: with text "abc", caret 3 and no selection, Right returns false.
        /// Without a box, both arrows return false.
        /// </summary>
        public override bool IsNeededKey(KeyEventArgs e)
        {
            if (!SkipArrowsCheck()) {
                if (e.KeyData == Keys.Left)
                {
                    if (textBoxEditor == null || (textBoxEditor.SelectionStart == 0 && textBoxEditor.SelectionLength == 0))
                        return false;
                }

                if (e.KeyData == Keys.Right)
                {
                    if (textBoxEditor == null || (textBoxEditor.SelectionStart == textBoxEditor.Text.Length && textBoxEditor.SelectionLength == 0))
                        return false;
                }
            }
            return base.IsNeededKey(e);
        }

        public void Copy()
        {
            if (textBoxEditor != null) textBoxEditor.Copy();
        }
        public void Paste()
        {
            if (textBoxEditor != null) textBoxEditor.Paste();
        }
        public void Cut()
        {
            if (textBoxEditor != null) textBoxEditor.Cut();
        }
        public void Undo()
        {
            if (textBoxEditor != null) textBoxEditor.Undo();
        }

        public void ScrollToCaret()
        {
            if (textBoxEditor != null) textBoxEditor.ScrollToCaret();
        }

        /// <summary>
        /// Pushes the current display text into the box before resetting it.
        /// </summary>
        public override void Reset()
        {
            if (textBoxEditor != null)
            {
                SyncronizeEditValueWithTextBox();
                textBoxEditor.Reset();
            }
        }
        public override void SelectAll()
        {
            if (textBoxEditor != null) textBoxEditor.SelectAll();
        }

        /// <summary>
        /// Gets or sets a repository item which represents a repository item the control is bound to.
        /// </summary>
        [
        Browsable(true),
        TypeConverter(typeof(ExpandableObjectConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Category("Appearance"),
        ]
        public new PersistentTextEdit Properties
        {
            get { return base.Properties as PersistentTextEdit; }
            set { base.Properties = value; }
        }
        /// <summary>
        /// Only EndUpdate, Enabled or TextEditStyle changes decide whether the box should exist;
        /// after any change the box is refreshed.
        /// </summary>
        protected override void PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            if (e.IsExists("EndUpdate") || e.IsExists("Enabled") || e.IsExists("TextEditStyle"))
            {
                if (Properties.TextEditStyle == TextEditStyles.Standard && Properties.Enabled)
                    ActivateEdit();
                else
                    DeActivateEdit();
            }
            base.PropertiesChanged(sender, e);
            UpdateTextBox();
        }
        /// <summary>
        /// Registers letters, digits, numpad, editing and arrow keys in neededKeys after base setup
        /// so the editor claims them, then clears mouse-down subscribers, drops any box reference
        /// and tries to create the box.
        /// </summary>
        protected override void InitializeComponent()
        {
            Keys[] keys = new Keys[] {
                Keys.A, Keys.Add, Keys.B, Keys.Back, Keys.C, Keys.Clear, Keys.D, Keys.D0, Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9, Keys.Decimal, Keys.Delete, Keys.Divide, Keys.E, Keys.End, Keys.F, Keys.F20, Keys.G, Keys.H, Keys.Home, Keys.I, Keys.Insert, Keys.J, Keys.K, Keys.L, Keys.Left, Keys.M, Keys.Multiply, Keys.N, Keys.NumPad0, Keys.NumPad1, Keys.NumPad2, Keys.NumPad3, Keys.NumPad4, Keys.NumPad5, Keys.NumPad6, Keys.NumPad7, Keys.NumPad8, Keys.NumPad9, Keys.O, Keys.OemCloseBrackets, Keys.Oemcomma, Keys.OemMinus, Keys.OemOpenBrackets, Keys.OemPeriod, Keys.OemPipe, Keys.Oemplus, Keys.OemQuestion, Keys.OemQuotes, Keys.OemSemicolon, Keys.Oemtilde, Keys.P, Keys.Q, Keys.R, Keys.Right, Keys.S, Keys.Space, Keys.Subtract, Keys.T, Keys.U, Keys.V, Keys.W, Keys.X, Keys.Y, Keys.Z };
            base.InitializeComponent();
            oldTabStop = TabStop;
            if (neededKeys != null)
                for (int i = 0; i < keys.Length; i++) neededKeys[keys[i]] = keys[i];
            EditorMouseDown = null;
            textBoxEditor = null;
            ActivateEdit();
        }
        protected virtual void EditorKeyDown(object sender, KeyEventArgs e)
        {
            // Escape first cancels the pending edit on the binding manager, then the key is
            // re-raised on the control.
            if (e.KeyCode == Keys.Escape && BindingManager != null) BindingManager.CancelCurrentEdit();

            OnKeyDown(e);
        }

        protected virtual void EditorKeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }
        protected virtual void EditorKeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape, CR, LF and Tab characters are marked handled and not re-raised. Other
            // characters are re-raised as KeyPress unless an IME composition is active.
            if (e.KeyChar == '\x001B' || e.KeyChar == '\r' || e.KeyChar == '\n' || e.KeyChar == '\t')
            {
                e.Handled = true;
                return;
            }

            if (!textBoxEditor.IsIMECharActive) OnKeyPress(e);
        }

        protected virtual void EditorGotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }
        protected virtual void EditorLostFocus(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }
        protected virtual void EditorMouseLeave(object sender, EventArgs e)
        {
            // Moving from the box onto the control's own border does not count as leaving the
            // control; MouseLeave is raised only when the cursor is outside the control's
            // on-screen client area.
            if (!RectangleToScreen(ClientRectangle).Contains(MousePosition)) OnMouseLeave(e);
        }

        protected virtual void EditorClick(object sender, EventArgs e)
        {
            OnClick(e);

        }
        protected virtual void EditorDoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(e);

        }

        protected virtual void EditorMouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }
        protected virtual void EditorValueChanging(object sender, ChangingEventArgs e)
        {
            RaiseValueChanging(e);
        }
        protected virtual void EditorValueChanged(object sender, EventArgs e)
        {
            // Box-to-value direction, skipped while the flag is set or when the box already shows
            // the current display text. The flag stays set around the assignment so the resulting
            // OnValueChanged sync returns early and leaves the box text and caret alone.
            if (!blockEditorTextChangedEvent && textBoxEditor != null && textBoxEditor.EditValue != GetCurrentDisplayText())
            {
                blockEditorTextChangedEvent = true;
                EditValueCore = ConvertDisplayTextToEditValue(textBoxEditor.EditValue);
                blockEditorTextChangedEvent = false;
            }
        }

        protected virtual void EditorTextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }
        protected override void OnValueChanged()
        {
            base.OnValueChanged();
            // Value-to-box direction after each value change.
            SyncronizeEditValueWithTextBox();
        }
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            // The box's Validated is raised, then the box is refreshed so it shows the display
            // text.
            if (textBoxEditor != null) textBoxEditor.RaiseValidated(e);
            SyncronizeEditValueWithTextBox();
        }
        protected virtual void EditorMouseUp(object sender, MouseEventArgs e)
        {
            // The box reports coordinates relative to itself; adding its location converts them to
            // control space. Example: a box at (3,2) with a click at (10,5) gives (13,7).
            OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, e.X + textBoxEditor.Location.X, e.Y + textBoxEditor.Location.Y, e.Delta));
        }

        protected virtual void EditorMouseDownEv(object sender, MouseEventArgs e)
        {
            // With defectiveMouse set, box mouse-downs are dropped here; OnMouseDown forwards
            // presses to the box instead.
            if (defectiveMouse) return;
            if (EditorMouseDown != null) EditorMouseDown(sender, e);
            // noMouseCapture is set only for the duration of the re-raised OnMouseDown.
            noMouseCapture = true;
            OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.X + textBoxEditor.Left, e.Y + textBoxEditor.Top, e.Delta));
            noMouseCapture = false;
        }
        protected virtual void EditorMouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, e.X + textBoxEditor.Location.X, e.Y + textBoxEditor.Location.Y, e.Delta));
        }


        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            if (textBoxEditor != null) textBoxEditor.RaiseValidating(e);
            // A validation that is not cancelled commits the box text to the value.
            if (!e.Cancel) EditorValueChanged(this, EventArgs.Empty);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateTextBox();
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            // With defectiveMouse set, a press inside the box bounds is passed straight to the box
            // and the control's own handling is skipped.
            if (defectiveMouse && textBoxEditor != null)
            {
                if (textBoxEditor.Bounds.Contains(e.X, e.Y))
                {
                    textBoxEditor.RaiseMouseDown(e);
                    return;
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Replays a key press into the box as if typed, after base handling; it does nothing when
        /// read-only or when the press is already handled.
        /// </summary>
        public override void SendKey(KeyPressEventArgs e)
        {
            base.SendKey(e);
            if (textBoxEditor != null)
            {
                if (Properties.ReadOnly || e.Handled) return;
                switch (e.KeyChar)
                {
                    case '\x0016': //Ctrl+V
                        Paste();
                        break;
                    case '\b': // Backspace
                        // Example: for "abcd" with caret 2 and no selection, "b" is removed,
                        // giving "acd" and caret 1. With selection start 1 and length 2, the
                        // result is "ad" and caret 1. At caret 0 nothing is removed.
                        int caret = SelectionLength > 0 ? SelectionStart : Math.Max(SelectionStart - 1, 0);
                        if (SelectionLength > 0)
                            textBoxEditor.Text = textBoxEditor.Text.Remove(SelectionStart, SelectionLength);
                        else if (SelectionStart > 0)
                            textBoxEditor.Text = textBoxEditor.Text.Remove(SelectionStart - 1, 1);
                        SelectionStart = caret;
                        break;
                    default:
                        // Other control characters are ignored; printable ones go to the box
                        // through RaiseInputChar.
                        if (!char.IsControl(e.KeyChar))
                        {
                            textBoxEditor.RaiseInputChar(e.KeyChar);
                        }
                        break;
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Gaining focus makes sure the box exists and moves focus into it.
            ActivateEdit();
        }
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Resyncs so that, once the box no longer has focus, it shows the formatted
            // GetDisplayText.
            SyncronizeEditValueWithTextBox();
        }

        protected override void SetupViewInfo()
        {
            base.SetupViewInfo();
            if (viewInfo != null)
            {
                (viewInfo as TextEditViewInfo).IsTextBoxActive = textBoxEditor != null;
                // Tells the painter whether a box is present; while the box is active and the
                // control is focused, the painter's own focus rectangle is turned off.
                if ((viewInfo as TextEditViewInfo).IsTextBoxActive && viewInfo.Focused) viewInfo.DrawFocusRect = false;
            }
        }

        protected virtual void CalcTextboxSize()
        {
            if (textBoxEditor == null) return;
            int textSize = Properties.Style.Font.Height;
            TextEditViewInfo vi = viewInfo as TextEditViewInfo;
            // Centres the box vertically at font height and insets it 1 pixel on each side.
            // Example: EditRect (0,0,100,20) with font height 14 gives offs 3 and box (1,3,98,14).
            // A font taller than the rectangle gives offs 0 and a full-height box.
            int offs = (vi.EditRect.Height - Math.Min(textSize, vi.EditRect.Height)) / 2;
            Rectangle r = new Rectangle(vi.EditRect.X + 1, vi.EditRect.Y + offs, vi.EditRect.Width - 2, vi.EditRect.Height - offs * 2);
            // Bounds are assigned only when they differ, which avoids needless relayout.
            if (r != textBoxEditor.Bounds) textBoxEditor.Bounds = r;
        }

        void UpdateTextBox()
        {
            UpdateTextBox(false);
        }

        /// <summary>
        /// always=true writes every property even when it is unchanged, as on first creation. The
        /// flag is set during the writes so any value-change events they raise are ignored by
        /// EditorValueChanged.
        /// </summary>
        protected virtual void UpdateTextBox(bool always)
        {
            if (textBoxEditor == null || Properties == null) return;
            blockEditorTextChangedEvent = true;
            textBoxEditor.SuspendLayout();
            CalcTextboxSize();
            UpdateTextBoxProperties(always);
            textBoxEditor.ResumeLayout();
            blockEditorTextChangedEvent = false;
            // The mask settings apply only with UseMaskBox. The validating form is shown only for
            // standalone editors, and mask data is copied only when it differs.
            if (Properties.UseMaskBox)
                textBoxEditor.ShowValidatingForm = InplaceType == InplaceType.Standalone;
            if (Properties.UseMaskBox && !textBoxEditor.MaskData.Compare(Properties.MaskData)) textBoxEditor.MaskData.Assign(Properties.MaskData);
        }

        protected virtual void UpdateTextBoxProperties(bool always)
        {
            HorizontalAlignment xalign;
            // Maps Near, Center and Far to Left, Center and Right; any other value becomes Left.
            switch (Properties.Style.HAlignment)
            {
                case HorzAlignment.Center:
                    xalign = HorizontalAlignment.Center;
                    break;
                case HorzAlignment.Far:
                    xalign = HorizontalAlignment.Right;
                    break;
                case HorzAlignment.Near:
                    xalign = HorizontalAlignment.Left;
                    break;
                default:
                    xalign = HorizontalAlignment.Left;
                    break;
            }
            // Each box property is written only when it differs, unless always is true.
            if (textBoxEditor.TabStop != TabStop || always)
                textBoxEditor.TabStop = TabStop;
            if (textBoxEditor.ReadOnly != Properties.ReadOnly || always)
                textBoxEditor.ReadOnly = Properties.ReadOnly;
            if (textBoxEditor.TextAlign != xalign || always)
                textBoxEditor.TextAlign = xalign;

            if (textBoxEditor.ForeColor != Properties.Style.ForeColor || always)
                textBoxEditor.ForeColor = Properties.Style.ForeColor;
            if (textBoxEditor.BackColor != Properties.Style.BackColor || always)
                textBoxEditor.BackColor = Properties.Style.BackColor;
            if (textBoxEditor.Font != Properties.Style.Font || always)
                textBoxEditor.Font = Properties.Style.Font;
            if (textBoxEditor.HideSelection != Properties.HideSelection || always)
                textBoxEditor.HideSelection = Properties.HideSelection;
            if (textBoxEditor.TabIndex != 0 || always)
                textBoxEditor.TabIndex = 0;
            if (textBoxEditor.CharacterCasing != Properties.CharacterCasing || always)
                textBoxEditor.CharacterCasing = Properties.CharacterCasing;
            if (textBoxEditor.MaxLength != Properties.MaxLength || always)
                textBoxEditor.MaxLength = Properties.MaxLength;
            if (textBoxEditor.PasswordChar != Properties.PasswordChar || always)
                textBoxEditor.PasswordChar = Properties.PasswordChar;
            if (textBoxEditor.ContextMenu != Properties.ContextMenu || always)
                textBoxEditor.ContextMenu = Properties.ContextMenu;
        }

        protected virtual void SyncronizeEditValueWithTextBox()
        {
            if (blockEditorTextChangedEvent || textBoxEditor == null) return;
            // A null EditValue forces a write even when both texts compare equal.
            if (textBoxEditor.EditValue != GetCurrentDisplayText() || EditValue == null)
            {
                blockEditorTextChangedEvent = true;
                // The caret and selection are saved and restored so re-filling the text does not
                // move the cursor.
                int st = textBoxEditor.SelectionStart;
                int ln = textBoxEditor.SelectionLength;
                textBoxEditor.EditValue = GetCurrentDisplayText();
                textBoxEditor.SelectionStart = st;
                textBoxEditor.SelectionLength = ln;
                blockEditorTextChangedEvent = false;
            }
        }

        protected virtual void EditorTextValidated(object sender, EventArgs e)
        {
        }

        protected virtual bool ActivateEdit()
        {
            // Returns false without creating a box in design mode, for a non-Standard style or
            // when disabled.
            if (this.DesignMode || Properties.TextEditStyle != TextEditStyles.Standard || !Properties.Enabled) return false;
            if (textBoxEditor == null)
            {
                textBoxEditor = new MaskBox();
                if (textBoxEditor != null)
                {
                    // Properties and the initial text are applied before the handlers are wired,
                    // so this first fill never reaches EditorValueChanged.
                    UpdateTextBox(true);
                    SelectAll();
                    SyncronizeEditValueWithTextBox();
                    textBoxEditor.KeyDown += new KeyEventHandler(EditorKeyDown);
                    textBoxEditor.KeyUp += new KeyEventHandler(EditorKeyUp);
                    textBoxEditor.KeyPress += new KeyPressEventHandler(EditorKeyPress);
                    textBoxEditor.GotFocus += new EventHandler(EditorGotFocus);
                    textBoxEditor.LostFocus += new EventHandler(EditorLostFocus);
                    textBoxEditor.MouseEnter += new EventHandler(EditorMouseEnter);
                    textBoxEditor.MouseLeave += new EventHandler(EditorMouseLeave);
                    textBoxEditor.MouseDown += new MouseEventHandler(EditorMouseDownEv);
                    textBoxEditor.MouseUp += new MouseEventHandler(EditorMouseUp);
                    textBoxEditor.MouseMove += new MouseEventHandler(EditorMouseMove);
                    textBoxEditor.DoubleClick += new EventHandler(EditorDoubleClick);
                    textBoxEditor.Click += new EventHandler(EditorClick);
                    textBoxEditor.Validated += new EventHandler(EditorTextValidated);
                    textBoxEditor.EditValueChanged += new EventHandler(EditorValueChanged);
                    textBoxEditor.EditValueChanging += new ChangingEventHandler(EditorValueChanging);
                    textBoxEditor.TextChanged += new EventHandler(EditorTextChanged);

                    Controls.Add(textBoxEditor);
                    oldTabStop = base.TabStop;
                    // The box takes over tab navigation; the saved value is restored in
                    // DeActivateEdit.
                    base.TabStop = false;
                }
            }
            // If focus is on the control itself, it moves into the box.
            if (!textBoxEditor.ContainsFocus && ContainsFocus)
            {
                textBoxEditor.Focus();
            }
            SyncronizeEditValueWithTextBox();
            return textBoxEditor != null;
        }

        protected virtual string GetSimpleDisplayText()
        {
            // null and DBNull show as an empty string; anything else uses ToString.
            if (EditValue == null || EditValue is DBNull) return "";
            return EditValue.ToString();
        }

        protected string GetCurrentDisplayText()
        {
            // While the box has focus, the raw value text is shown for editing; otherwise the
            // formatted GetDisplayText is used.
            if (textBoxEditor != null && textBoxEditor.ContainsFocus)
                return GetSimpleDisplayText();
            return GetDisplayText();
        }

        protected virtual bool DeActivateEdit()
        {
            // Commits pending box text, unhooks every handler wired in ActivateEdit, restores the
            // tab stop and disposes the box. The return value is always false.
            if (textBoxEditor != null)
            {
                // Text reads from the box while one exists, so this compares the box text with the
                // box's EditValue.
                if (Text != textBoxEditor.EditValue) EditorValueChanged(this, EventArgs.Empty);
                textBoxEditor.TextChanged -= new EventHandler(EditorTextChanged);
                textBoxEditor.EditValueChanging -= new ChangingEventHandler(EditorValueChanging);
                textBoxEditor.EditValueChanged -= new EventHandler(EditorValueChanged);
                textBoxEditor.DoubleClick -= new EventHandler(EditorDoubleClick);
                textBoxEditor.Click -= new EventHandler(EditorClick);
                textBoxEditor.MouseEnter -= new EventHandler(EditorMouseEnter);
                textBoxEditor.MouseUp -= new MouseEventHandler(EditorMouseUp);
                textBoxEditor.MouseLeave -= new EventHandler(EditorMouseLeave);
                textBoxEditor.MouseMove -= new MouseEventHandler(EditorMouseMove);
                textBoxEditor.MouseDown -= new MouseEventHandler(EditorMouseDownEv);
                textBoxEditor.LostFocus -= new EventHandler(EditorLostFocus);
                textBoxEditor.GotFocus -= new EventHandler(EditorGotFocus);
                textBoxEditor.KeyDown -= new KeyEventHandler(EditorKeyDown);
                textBoxEditor.KeyUp -= new KeyEventHandler(EditorKeyUp);
                textBoxEditor.KeyPress -= new KeyPressEventHandler(EditorKeyPress);
                textBoxEditor.Validated -= new EventHandler(EditorTextValidated);
                Controls.Remove(textBoxEditor);
                base.TabStop = oldTabStop;
                textBoxEditor.Dispose();
                textBoxEditor = null;
            }
            return textBoxEditor != null;
        }

        protected override void OnTabStopChanged(EventArgs e)
        {
            base.OnTabStopChanged(e);
            // Keeps the box's tab stop following the TabStop property declared here.
            if (textBoxEditor != null) textBoxEditor.TabStop = TabStop;
        }

        public override string Text
        {
            get
            {
                // While the box exists, text is read from it; the setter always goes to base, so
                // the box picks up new text only through value sync.
                if (textBoxEditor != null) return textBoxEditor.Text;
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
    }

}
