/*
 * Provides a windowless editor element that wraps a multiline command text box and puts a collapse
 * arrow to its left, so the text can be shown in full or reduced to one line. Most properties and
 * several events forward straight to the contained text box, while this element raises its own
 * text, resize and page-scroll events from handlers it subscribes on the text box. Initialize must
 * run before the other members, because it creates the text box and the arrow, wires their
 * handlers and sets the first size; Dispose undoes that wiring. Height follows the content:
 * TextBox_ContentsResized and UpdateBounds convert between unscaled text-box units and scaled
 * element pixels, and OnSizeChanged passes the width back to the text box. Commands are routed to
 * the text box for search-replace and otherwise to the last focused child, if that child claims
 * them.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Automation.UI.Controls.Theming;
using Siemens.Automation.UI.Controls.NCPaintSupport;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using System.ComponentModel;
using System.Reflection;
using Siemens.Welrator.Lang.Toolbox.DotNet.Utilities.Icu;
using Siemens.Welrator.Lang.Toolbox.Tia.Utilities.Dpi;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    public class CollapsableTextBoxElement : AbstractUIControlWindowlessLayoutable,
        ICollapsableTextBox, ICommandTextBox, IEditorSessionState, IActiveUIControlContainer
    {
        /// <summary>
        /// Minimum width in pixels, scaled to the display DPI once when the type is initialized;
        /// GMinWidth also multiplies it by the host element's zoom.
        /// </summary>
        private static int c_GMinWidth = DpiAwarenessHelper.GetScaledValue(560);
        /// <summary>
        /// Extra height, in text-box units, added below the content when the box is expanded; used
        /// by TextBox_ContentsResized and UpdateBounds.
        /// </summary>
        private static int c_FIVE = 5;

        /// <summary>
        /// Value reported by this element's LineCount property; it does not track the text box's
        /// real line count.
        /// </summary>
        private const int c_LineCount = 1;
        /// <summary>
        /// Stored with DPI scaling but without host zoom; the BottomGap property applies the zoom
        /// whenever it is read.
        /// </summary>
        private int m_BottomGap = DpiAwarenessHelper.GetScaledValue(10);


        private CommandTextBoxElement m_TextBox;
        private CollapseArrow m_CollapseArrow;
        private Pen m_BeautyLine;

        /// <summary>
        /// Checked at the start of TextBox_ContentsResized; that handler returns at once while this
        /// is true.
        /// </summary>
        private bool m_IgnoreResizing;
        /// <summary>
        /// True only while the Text setter assigns the text box, so TextBox_ContentsResized can
        /// leave the collapse state alone during an outside text change.
        /// </summary>
        private bool m_TextIsSettingFromOutSide;
        /// <summary>
        /// Text box that last received focus, or null after it loses focus; the command routing
        /// methods read it through LastActiveChildUIControl.
        /// </summary>
        private IUIControl m_LastActiveChildUIControl;
        /// <summary>
        /// Set by ForceVisible so that the next CollapseArrow_CollapsedChanged moves focus into the
        /// text box once and then clears the flag.
        /// </summary>
        private bool m_InvokeFocus;
        /// <summary>
        /// Size seen by the previous OnSizeChanged, passed as the old size when ControlResized is
        /// raised.
        /// </summary>
        private Size m_LastSize;
        public string OldText
        {
            get;
            set;
        }

        /// <summary>
        /// TextBox_TextChanged sets this to true on every text change, including text assigned
        /// through the Text property.
        /// </summary>
        public bool Modified
        {
            get
            {
                return m_TextBox.Modified;
            }
            set
            {
                m_TextBox.Modified = value;
            }
        }

        /// <summary>
        /// These two values are fixed and do not read the contained text box.
        /// </summary>
        public int MaxLength => int.MaxValue;

        public Color SelectionColor => Color.Black;

        public int SelectionStart
        {
            get
            {
                return m_TextBox.SelectionStart;
            }
            set
            {
                m_TextBox.SelectionStart = value;
            }
        }

        public int SelectionLength
        {
            get
            {
                return m_TextBox.SelectionLength;
            }
            set
            {
                m_TextBox.SelectionLength = value;
            }
        }

        public string SelectedText
        {
            get
            {
                return m_TextBox.SelectedText;
            }
            set
            {
                m_TextBox.SelectedText = value;
            }
        }

        public event ControlResizedEventHandler ControlResized;

        public event EventHandler SelectionChanged;

        public event EventHandler TextChanged;

        public event CancelEventHandler TextChanging;

        /// <summary>
        /// These forwarding events store the handler on the contained text box itself, not on this
        /// element.
        /// </summary>
        public event EventHandler TextValidated
        {
            add
            {
                m_TextBox.Validated += value;
            }

            remove
            {
                m_TextBox.Validated -= value;
            }
        }

        public event MouseEventHandler ContainedTextBoxMouseMove
        {
            add
            {
                m_TextBox.MouseMove += value;
            }

            remove
            {
                m_TextBox.MouseMove -= value;
            }
        }

        public event KeyEventHandler ContainedTextBoxKeyDown
        {
            add
            {
                m_TextBox.KeyDown += value;
            }

            remove
            {
                m_TextBox.KeyDown -= value;
            }
        }
        public event EventHandler<PageScrollEventArgs> PageScroll;

        public void SelectAll()
        {
            m_TextBox.SelectAll();
        }

        public override bool AllowDrop
        {
            get
            {
                return m_TextBox.AllowDrop;
            }
            set
            {
                m_TextBox.AllowDrop = value;
            }
        }

        public bool Multiline
        {
            get
            {
                return m_TextBox.Multiline;
            }

            set
            {
                m_TextBox.Multiline = value;
            }
        }

        public Color BorderColor
        {
            get
            {
                return m_TextBox.BorderColor;
            }

            set
            {
                m_TextBox.BorderColor = value;
            }
        }

        public BorderWidth BorderWidth
        {
            get
            {
                return m_TextBox.BorderWidth;
            }

            set
            {
                m_TextBox.BorderWidth = value;
            }
        }

        /// <summary>
        /// Gives callers the inner text box so they can reach members this element does not
        /// forward.
        /// </summary>
        public CommandTextBoxElement ContainedTextBox
        {
            get
            {
                return m_TextBox;
            }
        }

        /// <summary>
        /// The state is kept on the arrow; the arrow's CollapsedChanged event drives
        /// CollapseArrow_CollapsedChanged, which resizes the element.
        /// </summary>
        public bool Collapsed
        {
            get
            {
                return m_CollapseArrow.Collapsed;
            }
            set
            {
                m_CollapseArrow.Collapsed = value;
            }
        }

        public Pen ClosingLine
        {
            get
            {
                return m_BeautyLine;
            }
            set
            {
                m_BeautyLine = value;
                // The bottom gap is ten scaled pixels when a closing line is drawn and five when
                // none is. BottomGap applies the host scale when it is read.
                m_BottomGap = value != null ? DpiAwarenessHelper.GetScaledValue(10) : DpiAwarenessHelper.GetScaledValue(5);
            }
        }

        /// <summary>
        /// Builds the element; order matters because later steps read values set earlier, such as
        /// the font before DefaultLineHeight and the arrow before the final LeftGap.
        /// </summary>
        public virtual void Initialize()
        {
            TabStop = true;
            Name = "CollapsableTextBoxElement";

            // Virtual factory, so a derived element can supply a derived text box.
            m_TextBox = CreateCommandTextBox();
            m_TextBox.ProcessNewLineWithReturn = true;

            // The arrow does not exist yet, so LeftGap falls back to 14 scaled pixels; at DPI
            // scale 1 and zoom 1 the width is 560 - 14 - 1 = 545.
            m_TextBox.Size = new Size(GMinWidth - LeftGap - 1, 20);
            m_TextBox.Name = "RichTextBox";
            m_TextBox.BorderWidth = new BorderWidth(0, 0, 0, 0);
            m_TextBox.BorderColor = ThemeManager.Instance.DefaultTheme.Color.EditorBackground;
            
            m_TextBox.Multiline = true;
            var font = m_TextBox.Theme.Font.Default;
            // Size is 9 multiplied by ScaleFactor, keeping the theme font's family and style; this
            // Font is owned here and disposed in OnFontChanged and Dispose.
            m_TextBox.Font = new Font(font.FontFamily, 9 * ScaleFactor, font.Style);
            m_TextBox.DragOver += TextBox_DragOver;
            m_TextBox.DragDrop += TextBox_DragDrop;
            m_TextBox.DragLeave += TextBox_DragLeave;

            // The arrow is as tall as one text line, rounded; for example, a 15-pixel line
            // initializes it with 15. The scaled 18 is used only when the font is null.
            float defaultLineHeight =
                m_TextBox.Font == null ? DpiAwarenessHelper.GetScaledValue(18f) : DefaultLineHeight;
            m_CollapseArrow = new CollapseArrow(AnchorStyles.Right, AnchorStyles.Bottom);
            m_CollapseArrow.Initialize((int)Math.Round((double)defaultLineHeight));
            m_CollapseArrow.CollapsedChanged += CollapseArrow_CollapsedChanged;
            m_CollapseArrow.Name = "CollapseArrowArea";

            ChildUIElements.Add(m_CollapseArrow);

            // Resize, key, focus and text events of the text box feed back into this element;
            // Dispose removes exactly these subscriptions.
            m_TextBox.ContentsResized += TextBox_ContentsResized;
            m_TextBox.KeyDown += TextBox_KeyDown;
            m_TextBox.GotFocus += TextBox_GotFocus;
            m_TextBox.TextChanged += TextBox_TextChanged;
            m_TextBox.TextChanging += TextBox_TextChanging;
            m_TextBox.LostFocus += TextBox_LostFocus;

            // Starts as one line plus the bottom gap; a 15-pixel line with a gap of 10 at zoom 1
            // gives a height of 25.
            if (m_TextBox.Font != null)
            {
                Size = new Size(GMinWidth - LeftGap - 1, DefaultLineHeight + BottomGap);
            }
            // The arrow now exists, so LeftGap is its width and the text box starts just to the
            // right of it.
            m_TextBox.Location = new Point(LeftGap, 0);

            ChildUIElements.Add(m_TextBox);
        }

        /// <summary>
        /// Replaces the text box font with one of the new family and style but still 9 times
        /// ScaleFactor, disposing the old font first. UpdateBounds then refits the height to the
        /// new line metrics.
        /// </summary>
        protected override void OnFontChanged(EventArgs eventArgs)
        {
            if (m_TextBox.Font != null && Font != null)
            {
                m_TextBox.Font.Dispose();
                var font = Font ?? m_TextBox.Theme.Font.Default;
                m_TextBox.Font = new Font(font.FontFamily, 9 * ScaleFactor, font.Style);
                UpdateBounds();
            }
            base.OnFontChanged(eventArgs);
        }

        /// <summary>
        /// Only multiline boxes are re-laid out. OnSizeChanged is called explicitly so the text-box
        /// width and arrow state are recomputed even when UpdateBounds leaves Size unchanged.
        /// </summary>
        protected override void OnZoomChanged(EventArgs eventArgs)
        {
            base.OnZoomChanged(eventArgs);
            if (!m_TextBox.Multiline)
            {
                return;
            }
            UpdateBounds();
            OnSizeChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes both children, unsubscribes every handler added in Initialize, disposes the
        /// arrow, the font and the text box, and nulls the fields.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_TextBox != null)
                {
                    ChildUIElements.Remove(m_TextBox);
                }

                if (m_CollapseArrow != null)
                {
                    ChildUIElements.Remove(m_CollapseArrow);
                    m_CollapseArrow.CollapsedChanged -= CollapseArrow_CollapsedChanged;
                    m_CollapseArrow.Dispose();
                    m_CollapseArrow = null;
                }

                if (m_TextBox != null)
                {
                    m_TextBox.LostFocus -= TextBox_LostFocus;
                    m_TextBox.TextChanging -= TextBox_TextChanging;
                    m_TextBox.TextChanged -= TextBox_TextChanged;
                    m_TextBox.GotFocus -= TextBox_GotFocus;
                    m_TextBox.KeyDown -= TextBox_KeyDown;
                    m_TextBox.ContentsResized -= TextBox_ContentsResized;
                    m_TextBox.DragLeave -= TextBox_DragLeave;
                    m_TextBox.DragDrop -= TextBox_DragDrop;
                    m_TextBox.DragOver -= TextBox_DragOver;

                    m_TextBox.Font?.Dispose();
                    m_TextBox.Dispose();
                    m_TextBox = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Expands the box and sets m_InvokeFocus, so the collapse handler also focuses the text
        /// box once; the text box is then focused directly as well.
        /// </summary>
        public virtual void ForceVisible()
        {
            Collapsed = false;
            m_InvokeFocus = true;
            ContainedTextBox.Focus();
        }
        /// <summary>
        /// Handlers are added directly to the arrow's CollapsedChanged event.
        /// </summary>
        public event EventHandler CollapsableChanged
        {
            add
            {
                m_CollapseArrow.CollapsedChanged += value;
            }

            remove
            {
                m_CollapseArrow.CollapsedChanged -= value;
            }
        }

        /// <summary>
        /// Moves the caret to the character under a screen point. A non-public AssociatedControl
        /// property is read by reflection on the runtime type; if it is missing or is not a
        /// WinForms TextBox, the caret goes to index 0.
        /// </summary>
        public void PositCaret(Point newPosition)
        {
            m_TextBox.Focus();
            PropertyInfo propertyInfo = GetType().GetProperty("AssociatedControl", BindingFlags.Instance | BindingFlags.NonPublic);
            TextBox textBox = null;
            if (propertyInfo != null)
            {
                textBox = (propertyInfo.GetValue(this, null) as TextBox);
            }

            if (textBox != null)
            {
                int charIndexFromPosition = textBox.GetCharIndexFromPosition(m_TextBox.PointToClient(newPosition));
                Point screen = m_TextBox.PointToScreen(m_TextBox.GetPositionFromCharIndex(charIndexFromPosition));
                Rectangle visibleArea = GetVisibleArea();

                // Only boxes taller than two font lines are adjusted. The point moves a quarter
                // line per step, for example 4 pixels when Font.Height is 16, until the caret line
                // is inside the visible area.
                if (m_TextBox.ClientRectangle.Height > m_TextBox.Font.Height * 2)
                {
                    // The caret line starts above the visible top, so the point moves down.
                    while (screen.Y - visibleArea.Top < 0)
                    {
                        newPosition.Y += m_TextBox.Font.Height / 4;
                        charIndexFromPosition = textBox.GetCharIndexFromPosition(m_TextBox.PointToClient(newPosition));
                        screen = m_TextBox.PointToScreen(m_TextBox.GetPositionFromCharIndex(charIndexFromPosition));
                        visibleArea = GetVisibleArea();
                    }

                    // The bottom of the caret line lies below the visible bottom, so the point
                    // moves up.
                    while (screen.Y + m_TextBox.Font.Height - visibleArea.Bottom > 0)
                    {
                        newPosition.Y -= m_TextBox.Font.Height / 4;
                        charIndexFromPosition = textBox.GetCharIndexFromPosition(m_TextBox.PointToClient(newPosition));
                        screen = m_TextBox.PointToScreen(m_TextBox.GetPositionFromCharIndex(charIndexFromPosition));
                        visibleArea = GetVisibleArea();
                    }
                }

                m_TextBox.SelectionStart = charIndexFromPosition;
            }
            else
            {
                m_TextBox.SelectionStart = 0;
            }
        }

        /// <summary>
        /// Clips the element's screen rectangle by each ancestor's client area. For example, an
        /// element spanning screen y 100 to 200 inside a parent spanning 150 to 400 yields 150 to
        /// 200; with no overlap, Intersect gives an empty rectangle.
        /// </summary>
        public Rectangle GetVisibleArea()
        {
            var rect = RectangleToScreen(ClientRectangle);
            for (UIElement parent = Parent; parent != null; parent = parent.Parent)
            {
                var pRect = parent.RectangleToScreen(parent.ClientRectangle);
                rect.Intersect(pRect);
            }

            return rect;
        }

        public bool CompareDifference
        {
            get
            {
                return m_TextBox.CompareDifference;
            }

            set
            {
                m_TextBox.CompareDifference = value;
            }
        }

        public Color CompareDifferenceColor
        {
            get
            {
                return m_TextBox.CompareDifferenceColor;
            }

            set
            {
                m_TextBox.CompareDifferenceColor = value;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return m_TextBox.ReadOnly;
            }

            set
            {
                m_TextBox.ReadOnly = value;
            }
        }

        public MultiLanguageString PromptText
        {
            get
            {
                return m_TextBox.PromptText;
            }

            set
            {
                m_TextBox.PromptText = value;
            }
        }

        public bool ShowPromptText
        {
            get
            {
                return m_TextBox.ShowPromptText;
            }

            set
            {
                m_TextBox.ShowPromptText = value;
            }
        }

        /// <summary>
        /// The getter hides a self reference by returning null. The setter stores the value,
        /// reports this element to a container parent, then raises the change event with the old
        /// and new values.
        /// </summary>
        public IUIControl LastActiveChildUIControl
        {

            get
            {
                return m_LastActiveChildUIControl != this ? m_LastActiveChildUIControl : null;
            }
            set
            {
                IUIControl lastChild = m_LastActiveChildUIControl;

                m_LastActiveChildUIControl = value;

                var parent = Parent as IActiveUIControlContainer;
                if (parent != null)
                {
                    parent.LastActiveChildUIControl = this;
                }

                OnLastActiveChildChanged(lastChild, value);
            }
        }

        /// <summary>
        /// Follows nested containers down to the innermost active control, returning this element
        /// when it was recorded as its own active child.
        /// </summary>
        public IUIControl LastActiveUIControlDeep
        {
            get
            {
                if (m_LastActiveChildUIControl == null)
                {
                    return null;
                }

                if (m_LastActiveChildUIControl == this)
                {
                    return this;
                }

                var container = m_LastActiveChildUIControl.Instance as IActiveUIControlContainer;
                if (container != null)
                {
                    return container.LastActiveUIControlDeep;
                }

                return m_LastActiveChildUIControl;
            }
        }

        public event LastActiveUIControlChangedHandler LastActiveChildUIControlChanged;


        public List<IUIControl> GetChildUIControls()
        {
            return AbstractUIControlWindowless.CreateChildControlCollection(this);
        }

        protected virtual void OnLastActiveChildChanged(IUIControl last, IUIControl now)
        {
            if (LastActiveChildUIControlChanged != null)
            {
                LastActiveChildUIControlChanged(this, new LastActiveUIControlChangedArgs(last, now));
            }
        }

        /// <summary>
        /// Throws on a null command. Search-replace goes to the text box and, on success, expands a
        /// collapsed box so the match is visible. Other commands go to the last active child if it
        /// is responsible; otherwise the result is Ignored.
        /// </summary>
        public virtual CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == "IECPL.BlockEditorFrame.SearchReplace")
            {
                var result = m_TextBox.Execute(command);
                if (result.ReturnCode == CommandReturnCodes.Success && Collapsed)
                {
                    Collapsed = false;
                }

                return result;
            }

            var target = LastActiveChildUIControl == null ? null : LastActiveChildUIControl.Instance as ICommandTarget;
            if (target != null && target.IsResponsible(command))
            {
                return target.Execute(command);
            }

            return new CommandResult(CommandReturnCodes.Ignored);
        }

        /// <summary>
        /// Unlike the other routing methods, this one has no search-replace case; it returns false
        /// when no active child handles the command.
        /// </summary>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            var target = LastActiveChildUIControl != null ? LastActiveChildUIControl.Instance as ICommandTarget : null;
            return target != null && target.IsResponsible(command) && target.UpdateCommandUI(command, updateUI);
        }

        /// <summary>
        /// Returns null when neither the text box nor an active child takes the command.
        /// </summary>
        public string CreateMacro(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == "IECPL.BlockEditorFrame.SearchReplace")
            {
                return m_TextBox.CreateMacro(command);
            }

            var target = LastActiveChildUIControl != null ? LastActiveChildUIControl.Instance as ICommandTarget : null;
            if (target != null && target.IsResponsible(command))
            {
                return target.CreateMacro(command);
            }

            return null;
        }

        /// <summary>
        /// Falls back to DontTouchUndoStack when no target takes the command.
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == "IECPL.BlockEditorFrame.SearchReplace")
            {
                return m_TextBox.GetUndoBehavior(command);
            }

            var target = LastActiveChildUIControl != null ? LastActiveChildUIControl.Instance as ICommandTarget : null;
            if (target != null && target.IsResponsible(command))
            {
                return target.GetUndoBehavior(command);
            }

            return TargetUndoBehavior.DontTouchUndoStack;
        }

        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == "IECPL.BlockEditorFrame.SearchReplace")
            {
                return m_TextBox.IsResponsible(command);
            }

            var target = LastActiveChildUIControl != null ? LastActiveChildUIControl.Instance as ICommandTarget : null;
            return target != null && target.IsResponsible(command) && target.IsResponsible(command);
        }

        /// <summary>
        /// All three outputs are set to null when no target takes the command.
        /// </summary>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == "IECPL.BlockEditorFrame.SearchReplace")
            {
                m_TextBox.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
                return;
            }

            var target = LastActiveChildUIControl != null ? LastActiveChildUIControl.Instance as ICommandTarget : null;
            if (target != null && target.IsResponsible(command))
            {
                target.GetDescription(command, out simpleDescription, out detailedDescription,
                    out tooltipText);
                return;
            }

            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        /// <summary>
        /// The getter yields null once Dispose has cleared the text box. The setter raises
        /// m_TextIsSettingFromOutSide only around the assignment.
        /// </summary>
        public override string Text
        {
            get
            {
                return m_TextBox?.Text;
            }

            set
            {
                m_TextIsSettingFromOutSide = true;
                m_TextBox.Text = value;
                m_TextIsSettingFromOutSide = false;
            }
        }

        public object GetState(EditorSessionReason reason)
        {
            return ContainedTextBox?.GetState(reason);
        }

        /// <summary>
        /// For a full text change, focus is moved into the text box before its state is applied.
        /// </summary>
        public void ApplyState(object state, EditorSessionReason reason)
        {
            if (reason == EditorSessionReason.FullTextChange)
            {
                ContainedTextBox.Focus();
            }
            ContainedTextBox?.ApplyState(state, reason);
        }

        protected virtual void OnTextChanged()
        {
            if (TextChanged != null)
            {
                TextChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnTextChanging(CancelEventArgs e)
        {
            if (TextChanging != null)
            {
                TextChanging(this, e);
            }
        }

        /// <summary>
        /// Raised from TextBox_KeyDown for plain PageUp and PageDown.
        /// </summary>
        protected virtual void OnPageScroll(ScrollType direction)
        {
            if (PageScroll != null)
            {
                PageScroll(this, new PageScrollEventArgs(direction));
            }
        }

        protected virtual void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fills the whole element with BackColor, then draws the closing line two pixels above the
        /// bottom, from x 0 to Width - 2. A height of 25 puts the line at y 23.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (Brush brush = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
            }

            if (ClosingLine != null)
            {
                e.Graphics.DrawLine(ClosingLine, 0.0f, Height - 2, Width - 2, Height - 2);
            }
        }

        protected virtual CommandTextBoxElement CreateCommandTextBox()
        {
            return new CommandTextBoxElement();
        }


        #region Private Helper Methods

        /// <summary>
        /// Font height rounded up to whole pixels; 14.2 becomes 15.
        /// </summary>
        private int DefaultLineHeight
        {
            get { return (int)Math.Ceiling(m_TextBox.Font.GetHeight()); }
        }

        /// <summary>
        /// Sets the text-box width in its own unscaled units. For example, width 600, LeftGap 14
        /// and ScaleFactor 1.25 give 586 / 1.25 = 468.8, which rounds up to 469. The arrow is
        /// active only when the text has more than one line, and ControlResized reports the
        /// previous size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs eventArgs)
        {
            base.OnSizeChanged(eventArgs);
            if (IsDisposed)
            {
                return;
            }

            var oldSize = m_LastSize;
            m_LastSize = Size;

            m_TextBox.Width = (int)Math.Ceiling((Width - LeftGap) / (float)m_TextBox.ScaleFactor);
            ContentHeight = Size.Height;

            int lineCount = m_TextBox.LineCount;
            m_CollapseArrow.Active = lineCount > 1;

            if (ControlResized != null)
            {
                ControlResized(this,
                    new ControlResizeEventArgs(oldSize, Size));
            }
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            Modified = true;
            OnTextChanged();
        }

        private void TextBox_TextChanging(object sender, CancelEventArgs e)
        {
            OnTextChanging(e);
        }

        /// <summary>
        /// When expanded, the text box gets the unscaled content height plus 5, and the element
        /// gets the content height plus BottomGap, at least 500 wide. A content height of 48 with a
        /// gap of 10 gives an element height of 58. When collapsed, the size is not changed here; a
        /// one-line size is only reported.
        /// </summary>
        private void TextBox_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            if (m_IgnoreResizing)
            {
                return;
            }

            Size oldSize;
            Size requestedSize;
            if (Collapsed == false)
            {
                m_TextBox.Height = e.NewRectangle.Height.GetUnscaledValue() + c_FIVE;
                oldSize = Size;
                var requestedWidth = Math.Max(500, m_TextBox.Size.Width.GetUnscaledValue() + LeftGap);
                requestedSize = new Size(requestedWidth, e.NewRectangle.Size.Height + BottomGap);
                ContentHeight = e.NewRectangle.Size.Height + BottomGap;
                Size = requestedSize;
            }
            else
            {
                oldSize = Size;
                requestedSize = new Size(Size.Width, DefaultLineHeight + BottomGap);
            }

            int lines = m_TextBox.LineCount;
            m_CollapseArrow.Active = lines > 1;
            if (!m_TextIsSettingFromOutSide)
            {
                // A collapsed box stays collapsed while it has several lines and is expanded once
                // it shrinks to one line; text set through Text skips this.
                m_CollapseArrow.Collapsed = lines == 1 && m_CollapseArrow.Collapsed;
            }

            m_IgnoreResizing = true;
            m_IgnoreResizing = false;

            if (ControlResized != null)
            {
                ControlResized(this, new ControlResizeEventArgs(oldSize, requestedSize));
            }
        }

        private void TextBox_DragOver(object sender, DragEventArgs e)
        {
            OnDragOver(e);
        }

        private void TextBox_DragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
        }

        private void TextBox_DragLeave(object sender, EventArgs e)
        {
            OnDragLeave(e);
        }

        /// <summary>
        /// Records the text box as the active child and reports this element to a container parent.
        /// OnGotFocus is raised only when there is no container parent.
        /// </summary>
        protected virtual void TextBox_GotFocus(object sender, EventArgs e)
        {
            LastActiveChildUIControl = m_TextBox;

            var parent = Parent as IActiveUIControlContainer;
            if (parent != null)
            {
                parent.LastActiveChildUIControl = this;
                return;
            }

            OnGotFocus(e);
        }

        /// <summary>
        /// Clearing the active child stops command routing to the text box after focus leaves.
        /// </summary>
        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            LastActiveChildUIControl = null;
        }

        /// <summary>
        /// KeyData includes modifiers, so only unmodified PageUp and PageDown raise PageScroll.
        /// KeyCode ignores modifiers, so any Down arrow expands a collapsed multi-line box, and the
        /// collapse handler is then called directly.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.PageUp:
                    OnPageScroll(ScrollType.PageUp);
                    break;
                case Keys.PageDown:
                    OnPageScroll(ScrollType.PageDown);
                    break;
            }

            if (e.KeyCode != Keys.Down || !(m_TextBox.LineCount > 1 && m_CollapseArrow.Collapsed))
            {
                return;
            }

            m_CollapseArrow.Collapsed = false;
            CollapseArrow_CollapsedChanged(m_CollapseArrow, new EventArgs());
        }


        /// <summary>
        /// Ignored for single-line boxes. Otherwise it refits the bounds, gives focus once if
        /// ForceVisible asked for it, and calls the virtual hook.
        /// </summary>
        private void CollapseArrow_CollapsedChanged(object sender, EventArgs e)
        {
            if (!m_TextBox.Multiline)
            {
                return;
            }
            UpdateBounds();
            if (m_InvokeFocus)
            {
                m_InvokeFocus = false;
                m_TextBox.Focus();
            }
            OnCollapseStateChanged(EventArgs.Empty);
        }


        /// <summary>
        /// Collapsed uses one line height with no extra 5; expanded uses the full content height
        /// plus 5. For example, ContentHeight 60 at ScaleFactor 1.5 gives 40 + 5 = 45 for the text
        /// box, and ceil(67.5) = 68 plus a BottomGap of 10 gives an element height of 78.
        /// </summary>
        private void UpdateBounds()
        {
            bool collapsed = Collapsed;
            int contentHeight = collapsed ? m_TextBox.LineHeight : m_TextBox.ContentHeight;


            int newHeight = (int)Math.Ceiling((contentHeight / m_TextBox.ScaleFactor)) + (collapsed ? 0 : c_FIVE);

            // The height is written only when it differs, and the same holds for Size below.
            if (m_TextBox.Height != newHeight)
            {
                m_TextBox.Height = newHeight;
            }

            var requestedSize = new Size(LeftGap + (int)Math.Ceiling(m_TextBox.Width * m_TextBox.ScaleFactor),
                (int)Math.Ceiling(m_TextBox.Height * m_TextBox.ScaleFactor) + BottomGap);
            if (requestedSize != Size)
            {
                Size = requestedSize;
            }
        }

        /// <summary>
        /// Empty hook, called after each handled collapse change, for derived elements.
        /// </summary>
        protected virtual void OnCollapseStateChanged(EventArgs e)
        {
        }

        /// <summary>
        /// The arrow takes the element's back color.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs eventArgs)
        {
            base.OnBackColorChanged(eventArgs);
            m_CollapseArrow.BackColor = BackColor;
        }

        #endregion
        /// <summary>
        /// These explicit interface members route to the base class members of the same name.
        /// </summary>
        void ICommandTextBox.Activate()
        {
            base.Activate();
        }

        string ICommandTextBox.AccessibleName
        {
            get
            {
                return base.AccessibleName;
            }

            set
            {
                base.AccessibleName = value;
            }
        }

        bool ICommandTextBox.SelectNextUIElement(UIElement uiElt, bool forward)
        {
            return base.SelectNextUIElement(uiElt, forward);
        }

        event EventHandler ITextBoxElement.SizeChanged
        {
            add
            {
                base.SizeChanged += value;
            }

            remove
            {
                base.SizeChanged -= value;
            }
        }

        /// <summary>
        /// Width of the arrow once it exists; before Initialize creates it, 14 scaled pixels.
        /// </summary>
        private int LeftGap
        {
            get
            {
                if (m_CollapseArrow != null)
                {
                    return m_CollapseArrow.Width;
                }

                return DpiAwarenessHelper.GetScaledValue(14);
            }
        }

        /// <summary>
        /// Returns the constant c_LineCount rather than m_TextBox.LineCount.
        /// </summary>
        public int LineCount => c_LineCount;

        /// <summary>
        /// For example, 560 scaled to 700 at 125 percent DPI, then 700 times a host zoom of 1.2
        /// gives 840.
        /// </summary>
        private int GMinWidth
        {
            get
            {
                return (int)Math.Round(c_GMinWidth * HostElementScaleFactor);
            }
        }

        /// <summary>
        /// For example, a stored gap of 10 at a host zoom of 1.5 gives 15.
        /// </summary>
        private int BottomGap
        {
            get
            {
                return (int)Math.Round(m_BottomGap* HostElementScaleFactor);
            }
        }

        /// <summary>
        /// Scale transform of the host element, or 1 when no host element is found.
        /// </summary>
        private float HostElementScaleFactor
        {
            get
            {
                var hostElement = FindHostElement();
                if (hostElement != null)
                {
                    return hostElement.ScaleTransform;
                }
                return 1f;
            }
        }

    }
}
