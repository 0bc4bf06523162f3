/*
 * Edits formatted text inside a rich text control that works with an owning FormattedTextControl.
 * The owner decides which character ranges are fields, and this control keeps the caret and
 * selection out of their interiors by widening keyboard and mouse selections to whole fields.
 * Typing '%', '<tag' or '<textlist' selects the trigger text and posts a private window message;
 * its handler raises FieldSelectionEvent with a screen position, so the field editor opens after
 * the current text change finishes. Each text change that is not suppressed ends in
 * UpdateUndoStack, which pushes a snapshot of the owner's fragment list onto a bounded undo stack.
 * Undo and Redo move snapshots between two stacks and hand them back to the owner, and commands
 * are forwarded to the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Text;
using IMessage = System.Windows.Forms.Message;
using RichTextBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RichTextBox;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// Rich text box for formatted text with fields and multi-level undo.
    /// </summary>
    public class FormattedRichTextBox : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RichTextBox, ICommandTarget,
    Siemens.Welrator.Hmi.Utah.Common.Services.IControlUndoSupport
    {
    #region Member Variables

    /// <summary>
    /// Message id seen by the previous WndProc call; the IME_SETCONTEXT case compares it with the
    /// registered query message.
    /// </summary>
    private int previousMessage;
    /// <summary>
    /// Receiver of ICommandTarget.OnCommand calls; set to the attached control in the constructor
    /// and cleared on Dispose, after which commands return false.
    /// </summary>
    private ICommandTarget forwardTarget;
    /// <summary>
    /// Owner that reports field ranges through IsIndexInField, supplies fragment-list snapshots for
    /// undo and applies restored snapshots; it is used without null checks, so it must be set.
    /// </summary>
    private FormattedTextControl fmtTextControl;
    /// <summary>
    /// Client coordinates of the left-button press and the latest mouse move; Point.Empty means no
    /// drag is in progress, and ProcessSelection does nothing unless both are set.
    /// </summary>
    private Point startSelectionPoint;
    private Point endSelectionPoint;
    /// <summary>
    /// Event mask read in StopRepaint and written back in StartRepaint.
    /// </summary>
    private IntPtr eventMask;

    /// <summary>
    /// Posted rather than sent, with the screen point packed into WParam as X in the high 16 bits
    /// and Y in the low 16 bits.
    /// </summary>
    const WindowsMessages WM_SHOW_FIELD_EDITOR = WindowsMessages.USER + 42;   //user defined event for opening fieldselection

    #endregion

        #region Redo/Undo Members

        /// <summary>
        /// Action id used for undo naming; set to UID_TYPING by key handling, by SetUndoID from the
        /// owner, or from a snapshot during Undo/Redo, and stored into every pushed snapshot.
        /// </summary>
        private int undoId;

        /// <summary>
        /// Action ids; GetActionMlName maps each to a transaction name, and any other value maps to
        /// the unknown name.
        /// </summary>
        public const int UID_UNKNOWN    = 0;
        public const int UID_TYPING = 1;
        public const int UID_DELETE = 2;
        public const int UID_DRAGDROP   = 3;
        public const int UID_CUT        = 4;
        public const int UID_PASTE      = 5;

        /// <summary>
        /// Capacity passed to both DoubleStack instances.
        /// </summary>
        private const int StackSize = 100;

        /// <summary>
        /// One undo step: the action id in force when the change happened and the owner's cloned
        /// fragment list, whose entries ConvertToFragmentList unwraps as TextFieldWrapper items.
        /// </summary>
        private struct UndoStackInfo
        {
            public int UndoIDofRichTextBox;
            public IList FragmentList;
            public UndoStackInfo(int undoIDofRichTextBox, IList fragementList )
            { UndoIDofRichTextBox = undoIDofRichTextBox; FragmentList = fragementList; }
        }

        int lastUndoIdOfRichTextBox = UID_TYPING;
        /// <summary>
        /// Baseline taken by ClearUndo; Undo restores it once no snapshot is left on the undo
        /// stack.
        /// </summary>
        IList initialUndoValue;
        DoubleStack undoStack = new DoubleStack(StackSize);
        DoubleStack redoStack = new DoubleStack(StackSize);
        /// <summary>
        /// True only while Undo or Redo hands a snapshot to the owner, so the owner-driven change
        /// that follows is not pushed as a new undo step.
        /// </summary>
        bool actionTriggeredByUndoRedo = false;
        /// <summary>
        /// Kinds of action behind the current change; UpdateUndoStack compares the current kind
        /// with the previous one to decide between pushing and replacing a snapshot.
        /// </summary>
        const int UndoRedoAction_Unknown =              0;
        const int UndoRedoAction_KeyPressed =           1;
        const int UndoRedoAction_Undo =                 2;
        const int UndoRedoAction_Redo =                 3;
        const int UndoRedoAction_SetByFormattedTextControl = 4;
        int currentUndoRedoAction = UndoRedoAction_Unknown;
        int lastUndoRedoAction = UndoRedoAction_Unknown;

        #endregion // Member Variables

    #region Contruction/Destruction

    /// <summary>
    /// The same owner serves as field/undo partner and as command forward target; the argument must
    /// not be null.
    /// </summary>
    public FormattedRichTextBox(FormattedTextControl fmtTextControlToAttach)
    {
        fmtTextControl = fmtTextControlToAttach;
        forwardTarget = fmtTextControlToAttach;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            forwardTarget = null;
        }
        base.Dispose (disposing);
    }

    #endregion

    #region connect with FormattedTextControl

    public event System.EventHandler FieldSelectionEvent;

    public bool FmtTextEnabled
    { get; set; }

    /// <summary>
    /// The current format info.
    /// </summary>
    public FontStyle SupportedFontStyle
    { get; set; }

    public bool SuppressEvents
    { get; set; }

    public Formats SupportedFormats
    {
        get { return FontStyleToFormat(SupportedFontStyle); }
        set { SupportedFontStyle = FormatToFontStyle(value); }
    }

    public Point RTBScrollPos
    {
        get
        {
            Point pt = new Point();
            User32.SendMessage(Handle, WindowsMessages.RICHEDIT_HSCROLL_POS, (IntPtr)0, ref pt);
            return pt;
        }
        set
        {
            // EM_SETSCROLLPOS
            User32.SendMessage(Handle, WindowsMessages.USER + 222, (IntPtr)0, ref value);
        }
    }

    /// <summary>
    /// Forces single-line mode when any ancestor is a GridControl.Grid. Multiline and ScrollBars
    /// are only assigned when they differ from the wanted pair: multiline with vertical bars, or
    /// single-line with none.
    /// </summary>
    public void EnableMultiline(bool b)
    {
        bool isInGrid = false;

        Control parent = Parent;
        // Walks up the parent chain until a grid is found or the top is reached.
        while (!isInGrid)
        {
            if (parent == null)
            {
                break;
            }
            if (parent is GridControl.Grid)
            {
                isInGrid = true;
                break;
            }
            parent = parent.Parent;
        }

        if (isInGrid)
        {
            b = false;
        }

        if (Multiline != b || (b == true && ScrollBars != RichTextBoxScrollBars.Vertical) ||
            (b == false && ScrollBars != RichTextBoxScrollBars.None))
        {
            Multiline = b;
            if (b)
            {
                ScrollBars = RichTextBoxScrollBars.Vertical;
            }
            else
            {
                ScrollBars = RichTextBoxScrollBars.None;
            }
        }
    }

    /// <summary>
    /// Sets the font style for the current selection only.
    /// </summary>
    /// <param name="style">The new FontStyle.</param>
    public void SetSelFontStyle(FontStyle style)
    {
        // Holds SelectionLength despite its name; an empty selection leaves styles unchanged.
        int selstart = SelectionLength;
        if (selstart == 0)
        {
            return;
        }

        // SelectionFont is null when the selection mixes fonts; each character is then restyled
        // separately, keeping its own family and size.
        if (SelectionFont != null)
        {
            // The requested style is ANDed with SupportedFontStyle, so unsupported flags are
            // dropped; e.g. Bold|Italic with only Bold supported yields Bold.
            SelectionFont = new Font(SelectionFont, style & SupportedFontStyle);
        }
        else
        {
            int iOldPos = SelectionStart;

            SuppressEvents = true;
            try
            {
                // Redraw is off and events are suppressed during the per-character loop, so the
                // one-character selections neither flicker nor trigger field handling or undo
                // snapshots.
                User32.SendMessage(Handle, WindowsMessages.SETREDRAW, 0, 0);

                for (int i = iOldPos; i < iOldPos + selstart; i++)
                {
                    Select(i, 1);
                    SelectionFont = new Font(SelectionFont, style & SupportedFontStyle);
                }
                
                // Restores the original selection before redraw is re-enabled.
                Select(iOldPos, selstart);
                User32.SendMessage(Handle, WindowsMessages.SETREDRAW, 1, 0);
            }
            finally
            {
                SuppressEvents = false;
            }

            // Raised once after the loop so field checks and one undo snapshot cover the whole
            // change, then the parent repaints.
            OnTextChanged(EventArgs.Empty);
            Parent.Invalidate(true);
        }
    }

    /// <summary>
    /// Sets all selected characters to capital (not contained in a field) or not capital.
    /// </summary>
    /// <param name="b">Capital or no capital.</param>
    public void SetSelCapital(bool b)
    {
        // Layout is suspended, and LockWindowUpdate holds painting until the finally block
        // releases it.
        SuspendLayout();

        try
        {
            User32.LockWindowUpdate(this.Handle);
            int start = this.SelectionStart;
            int length = this.SelectionLength;
            int fieldStart = 0;
            int fieldEnd = 0;
            // Replaces the selected characters one at a time with their upper- or lower-case form
            // and then restores the original selection; each replacement is a text change, so
            // OnTextChanged and undo recording run per character.
            for (int i = start; i < start + length; i++)
            {
                // IsIndexInField returns 0 for indexes outside any field; characters inside fields
                // keep their case.
                if (fmtTextControl.IsIndexInField(i, ref fieldStart, ref fieldEnd) == 0)
                {
                    this.SelectionStart = i;
                    this.SelectionLength = 1;

                    if (b)
                    {
                        this.SelectedText = this.SelectedText.ToUpper();
                    }
                    else
                    {
                        this.SelectedText = this.SelectedText.ToLower();
                    }
                }
            }

            this.SelectionStart = start;
            this.SelectionLength = length;
        }
        finally
        {
            User32.LockWindowUpdate(IntPtr.Zero);
        }

        ResumeLayout();
    }

    #endregion

    #region ITextControl Members

    /// <summary>
    /// Sets a text into the current RichTextBox.
    /// </summary>
    /// <param name="text">The text that should be displayed.</param>
    /// <returns></returns>
    public bool SetText(string text)
    {
        // Inserts text at the caret or over the selection, in regular style and the control's fore
        // color.
        return SetText(text, FontStyle.Regular, ForeColor);
    }

    public bool SetText(string text, Color selectionColor)
    {
        return SetText(text, FontStyle.Regular, selectionColor);
    }

    /// <summary>
    /// Must be paired with StartRepaint; a second StopRepaint before StartRepaint overwrites the
    /// saved mask.
    /// </summary>
    public void StopRepaint()
    {
        User32.SendMessage(Handle, WindowsMessages.SETREDRAW, 0, IntPtr.Zero);
        eventMask = User32.SendMessage(Handle, WindowsMessages.EM_GETEVENTMASK, 0, IntPtr.Zero);
    }

    public void StartRepaint()
    {
        User32.SendMessage(Handle, WindowsMessages.EM_SETEVENTMASK, 0, eventMask);
        User32.SendMessage(Handle, WindowsMessages.SETREDRAW, 1, IntPtr.Zero);
        Invalidate();
    }

    /// <summary>
    /// Sets a text into the current RichTextBox.
    /// </summary>
    /// <param name="text">The text that should be displayed.</param>
    /// <returns></returns>
    public bool SetText(string text, FontStyle style)
    {
        return SetText(text, style, ForeColor);
    }

    /// <summary>
    /// Always reports success; the work is done by the font-taking overload, using the control's
    /// own font.
    /// </summary>
    public bool SetText(string text, FontStyle style, Color selectioncolor)
    {
        SetText(Font, text, style, selectioncolor);
        return true;
    }

    #endregion

    #region RTB InputControl Members

    /// <summary>
    /// Wraps the selection font of the base RichTextBox.
    /// </summary>

    new private Font SelectionFont
    {
        get
        {
            return base.SelectionFont;
        }
        set
        {
            base.SelectionFont = value;
        }
    }
    /// <summary>
    /// Sets the insertion font and color with events suppressed, then replaces the selection with
    /// the text outside the suppression, so field triggers and undo apply. Afterwards the selection
    /// font and color are reset to the control defaults, so the next typing does not take the
    /// inserted style.
    /// </summary>
    public bool SetText(Font font, string text, FontStyle style, Color selectioncolor)
    {
        SuppressEvents = true;
        try
        {
            SelectionFont = FontGenerator.GenerateFont(font, style);

            SelectionColor = selectioncolor;

        }

        finally
        {
            SuppressEvents = false;
        }

        SelectedText = text;

        SelectionColor = ForeColor;
        SelectionFont = FontGenerator.GenerateFont(Font, Font.Style);
        Invalidate();
        return true;
    }

    /// <summary>
    /// Deletes the selected text.
    /// </summary>
    public void DeleteSelectedText()
    {
        // With no selection, checks the position after the caret. If it lies inside a field, the
        // whole field is only selected and left for a further delete; otherwise the single
        // character after the caret is removed. A caret at the end falls through to the else
        // branch, where replacing the empty selection removes nothing.
        if(SelectionLength == 0 && (SelectionStart < TextLength))
        {
            ProcessCursorPosition(SelectionStart + 1);
            if(SelectionLength == 0)
            {
                SelectionLength = 1;
                SelectedText = "";
            }
        }
        else
        {
            SelectedText = "";
        }
    }

    /// <summary>
    /// Gets the current font style.
    /// </summary>
    /// <returns></returns>
    public Formats GetFormats(int index)
    {
        // Reads the style of the single character at index by briefly selecting it with events
        // suppressed, restores the saved selection, then maps FontStyle flags to Formats the same
        // way as FontStyleToFormat.
        SuppressEvents = true;
        try
        {
            int iSelStart = 0;
            int iSelEnd = 0;

            // save current selection
            GetSel(ref iSelStart, ref iSelEnd);
            // Length from the two EM_GETSEL positions, since Select takes a start and a length.
            int iSelLength = Math.Abs(iSelEnd - iSelStart);

            // select current key
            this.Select(index, 1);

            // get formats
            FontStyle style = GetFontStyle();

            // reset selection
            this.Select(iSelStart, iSelLength);

            Formats format = Formats.None;
            if ((style & FontStyle.Bold) > 0)
            {
                format |= Formats.Bold;
            }

            if ((style & FontStyle.Underline) > 0)
            {
                format |= Formats.Underline;
            }

            if ((style & FontStyle.Italic) > 0)
            {
                format |= Formats.Italic;
            }

            if ((style & FontStyle.Strikeout) > 0)
            {
                format |= Formats.StrikeOut;
            }

            return format;
        }
        finally
        {
            SuppressEvents = false;
        }
    }

    /// <summary>
    /// Inserts a printable character, or a carriage return in multiline mode, over the selection;
    /// other control characters, and any call with bRichText false, are ignored.
    /// </summary>
    public void KeyPressed(char ch, bool bRichText)
    {
        if (!IsDisposed)
        {
            if (!char.IsControl(ch) || (Multiline && ch == '\r'))
            {
                if (bRichText)
                {
                    SelectedText = ch.ToString();
                }
            }
        }
    }

    #endregion ITextControl

    #region Event Handling

    /// <summary>
    /// Raises the <see cref="System.Windows.Forms.RichTextBox.KeyDown"/> event.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (IsDisposed)
        {
            return;
        }

        // Every path marks the coming change as typing, so UpdateUndoStack merges it with the
        // previous keystroke's snapshot.
        if (!FmtTextEnabled)
        {
            currentUndoRedoAction = UndoRedoAction_KeyPressed;
            undoId = UID_TYPING;
            base.OnKeyDown(e);

            return;
        }

        // The index checked is one before the caret, or 0 at the start. If it lies inside a field
        // that began earlier, the whole field is selected and the key is swallowed, so the next
        // Backspace deletes the field as a unit. The KeyDown event is not raised on this path
        // either way.
        if (e.KeyCode == Keys.Back)
        {
            int iStart = SelectionStart;
            if (iStart > 0)
            {
                iStart--;
            }
            if (ProcessCursorPosition(iStart))
            {
                e.Handled = true;
            }
            currentUndoRedoAction = UndoRedoAction_KeyPressed;
            undoId = UID_TYPING;
            return;
        }

        currentUndoRedoAction = UndoRedoAction_KeyPressed;
        undoId = UID_TYPING;
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Gets the current selection.
    /// </summary>
    /// <param name="startposSelection">Beginning of the selection.</param>
    /// <param name="endPosSelection">End of the selection.</param>
    /// <returns></returns>
    public int GetSel(ref int startposSelection, ref int endPosSelection)
    {
        // Both positions are passed by reference to EM_GETSEL and overwritten with the selection
        // start and end.
        IntPtr iStart = (IntPtr)startposSelection;
        IntPtr iEnd = (IntPtr)endPosSelection;

        int lResult = User32.SendMessage(Handle, WindowsMessages.EM_GETSEL, ref iStart, ref iEnd);
        startposSelection = (int)iStart;
        endPosSelection = (int)iEnd;
        return lResult;
    }

    /// <summary>
    /// Sets the selection.
    /// </summary>
    /// <param name="startposSelection">Beginning of the selection.</param>
    /// <param name="endPosSelection">End of the selection.</param>
    /// <returns></returns>
    private int SetSel(int startposSelection, int endPosSelection)
    {
        // EM_SETSEL takes the anchor first and the caret end second, so swapping the arguments
        // decides which side the caret ends on; OnKeyUp relies on this for right-to-left
        // selections.
        IntPtr iStart = (IntPtr)startposSelection;
        IntPtr iEnd = (IntPtr)endPosSelection;

        return User32.SendMessage(Handle, WindowsMessages.EM_SETSEL, iStart, iEnd);
    }

    /// <summary>
    /// Handles cursor position.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnKeyUp(KeyEventArgs e)
    {
        if (IsDisposed)
        {
            return;
        }

        // Without formatted text, key-up is plain; with it, only keys other than the handled arrow
        // cases reach base.OnKeyUp, and Backspace key-up raises no KeyUp event at all.
        if (!FmtTextEnabled)
        {
            base.OnKeyUp(e);
            return;
        }

        //Key shift + right was pressed
        if (e.KeyCode == Keys.Right && e.Shift)
        {
            // Shift+Right: when either end of a non-empty selection lies inside a field but not at
            // its start, that end moves to the field's end. Example: selection 3..5 with a field
            // 4..8 gives 3..8. If the start end moved, the selection is reapplied with its ends
            // swapped.
            int startpos = 0;
            int endpos = 0;

            GetSel(ref startpos, ref endpos);

            int newstartpos = startpos;
            int newendpos = endpos;

            if (startpos - endpos != 0)
            {
                int recentStartpos = 0;
                int recentStartposEnd = 0;
                int recentEndpos = 0;
                int recentEndposEnd = 0;
                bool recentStartposInField = (fmtTextControl.IsIndexInField(startpos,
                    ref recentStartpos, ref recentStartposEnd) > 0);
                bool recentEndPosInField = (fmtTextControl.IsIndexInField(endpos,
                    ref recentEndpos, ref recentEndposEnd) > 0);

                bool bRightToLeftSelection = false;
                if (recentStartposInField && recentStartpos != startpos)
                {
                    newstartpos = recentStartposEnd;
                    bRightToLeftSelection = true;
                }
                if (recentEndPosInField && endpos != recentEndpos)
                {
                    newendpos = recentEndposEnd;
                }

                if (startpos != newstartpos || endpos != newendpos)
                {
                    if(bRightToLeftSelection == false)
                    {
                        SetSel(newstartpos, newendpos);
                    }
                    else
                    {
                        SetSel(newendpos, newstartpos);
                    }
                }
            }
        }
            //Key shift + left was pressed
        else if (e.KeyCode == Keys.Left && e.Shift)
        {
            // Shift+Left: if the start lies in a field and is not its end, the selection is reset
            // from the old end back to the field start, with the caret at the field start. If the
            // end lies in a field and is not its end, the length is cut so the selection ends at
            // that field's start.
            int fieldStart = 0;
            int fieldEnd = 0;

            int endpos = SelectionStart + SelectionLength;
            int startpos = SelectionStart;

            if (fmtTextControl.IsIndexInField(startpos, ref fieldStart, ref fieldEnd) > 0 && startpos != fieldEnd)
            {
                SetSel(endpos, fieldStart);
            }

            if (fmtTextControl.IsIndexInField(endpos, ref fieldStart, ref fieldEnd) > 0 && endpos != fieldEnd)
            {
                endpos = fieldStart;
                SelectionLength = endpos - startpos;
            }
        }
        else if (e.KeyCode != Keys.Back)
        {
            //move to the left right if required
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                Multiline && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
            {
                ProcessCursorPosition(SelectionStart);
            }
            else
            {
                base.OnKeyUp(e);
            }
        }
    }

    /// <summary>
    /// Shows the fieldselection.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnTextChanged(EventArgs e)
    {
        if (IsDisposed)
        {
            return;
        }

        // Suppressed changes return before base.OnTextChanged and UpdateUndoStack, so they neither
        // raise TextChanged nor create undo steps.
        if (SuppressEvents)
        {
            return;
        }

        //check for special symbol for fieldselection
        Siemens.Welrator.Hmi.Utah.Common.Base.FieldTypes supportedFields = fmtTextControl.SupportedFields;
        if (FmtTextEnabled && supportedFields != FieldTypes.None)
        {
            bool bOpenFieldEditor = false;
            // At the start of the text i is -1 and the '%' check is skipped.
            int i = (SelectionStart - 1);     //last character written
            if (((supportedFields & FieldTypes.Tag) != 0) && (i >= 0))
            {
                if (Text[i] == '%')
                {
                    SelectionStart = i;
                    SelectionLength = 1;
                    bOpenFieldEditor = true;
                }
            }

            if (!bOpenFieldEditor)
            {
                // Keyword triggers are matched on the text before the caret. Example: '<tag' typed
                // so that the caret is at 10 selects 6..10, so the editor can replace those four
                // characters.
                string sSubStr = Text.Substring(0, SelectionStart);

                if (((supportedFields & FieldTypes.Tag) != 0) && sSubStr.EndsWith("<tag"))
                {
                    bOpenFieldEditor = true;

                    SelectionStart -= 4;
                    SelectionLength = 4;
                }
                else if (((supportedFields & FieldTypes.TextList) != 0) && sSubStr.EndsWith("<textlist"))
                {
                    bOpenFieldEditor = true;

                    SelectionStart -= 9;
                    SelectionLength = 9;
                }
            }

            // Only a focused control opens the editor; posting lets this change, including its
            // undo snapshot, finish before the message is handled.
            if (bOpenFieldEditor && Focused)
            {
                Point p = PointToScreen(GetPositionFromCharIndex(SelectionStart));

                // Example: the point (300, 120) packs to 300 * 65536 + 120, and WndProc recovers X
                // with a right shift of 16 and Y with the 0xffff mask.
                User32.PostMessage(Handle, WM_SHOW_FIELD_EDITOR,
                    (IntPtr)((p.X << 16) | ((p.Y) & 0xffff)), IntPtr.Zero);
            }
        }

        base.OnTextChanged(e);

        // Reached by every change that is not suppressed, whether or not formatted text is
        // enabled.
        UpdateUndoStack();
    }

    /// <summary>
    /// Overloaded window proc for message handling.
    /// </summary>
    /// <param name="m"></param>
    protected override void WndProc(ref IMessage m)
    {
        WindowsMessages windowsMessage = (WindowsMessages)m.Msg;

        switch (windowsMessage)
        {
            //handle user message for opening the field selection
            case WM_SHOW_FIELD_EDITOR:      
                if (FieldSelectionEvent != null )
                {
                    // Unpacks the point packed by the posting code and passes the selected trigger
                    // or field text with its formats.
                    FieldSelectionEvent(this, new FieldSelectionEventArgs(SelectionStart, 
                        new Point((int)m.WParam >> 16, (int)m.WParam & 0xffff), Text.Substring(SelectionStart, SelectionLength),
                        FontStyleToFormat(this.GetFontStyle())));
                }
                // A snapshot attempt follows even when no handler is attached.
                UpdateUndoStack();
                break;                

            case WindowsMessages.IME_SETCONTEXT:
                    // Passed to the base window procedure unless the previous message was the
                    // registered query message; RegisterWindowMessage returns the same id for the
                    // same name on every call.
                    int iIMEquery = User32.RegisterWindowMessage("MSIMEQueryPosition");
                    if (previousMessage != iIMEquery)
                    base.WndProc(ref m);
                    break;
            default:
                    base.WndProc(ref m);
               
                    break;
        }

        // Recorded after every message, including the custom one.
        previousMessage = m.Msg;
    }

    protected override void OnMouseCaptureChanged(EventArgs e)
    {
        base.OnMouseCaptureChanged(e);

        // Losing mouse capture ends any drag, so both stored points are cleared.
        startSelectionPoint = Point.Empty;
        endSelectionPoint = Point.Empty;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button == MouseButtons.Left)
        {
            startSelectionPoint = new Point(e.X, e.Y);
        }
    }

    protected override void OnSelectionChanged(EventArgs e)
    {
        if (IsDisposed)
        {
            return;
        }

        if (!SuppressEvents)
        {
            base.OnSelectionChanged(e);
        }
        // When the selection collapses to a caret, the insertion color resets to the fore color,
        // even while events are suppressed.
        if (SelectionLength == 0)
        {
            SelectionColor = ForeColor;
        }
    }

    protected void ProcessSelection()
    {
        // Widens the selection spanned by the stored drag points over fields through
        // DetermineNewSelection; returns early when no drag is active.
        if (startSelectionPoint == Point.Empty || endSelectionPoint == Point.Empty)
        {
            return;
        }

        int newSelectionStart = SelectionStart;
        int newSelectionLength = SelectionLength;
        int indexStart = GetCharacterIndexForSelection(startSelectionPoint);
        int indexEnd = GetCharacterIndexForSelection(endSelectionPoint);

        DetermineNewSelection(ref newSelectionStart, ref newSelectionLength, ref indexStart, ref indexEnd);

        SelectionStart = newSelectionStart;
        SelectionLength = newSelectionLength;
    }

    /// <summary>
    /// Orders the two indexes so indexStart &lt;= indexEnd, takes that range, then widens it. A
    /// start inside a field moves to the field start and takes the field's length; an end inside a
    /// field but not at its start extends to the field end. An end exactly at a field start keeps
    /// the larger length, and equal indexes leave the outputs unchanged. Example: range 2..6 with
    /// field 5..9 gives start 2, length 7.
    /// </summary>
    private void DetermineNewSelection(ref int newSelectionStart, ref int newSelectionLength, ref int indexStart, ref int indexEnd)
    {
        int startposNew = 0;
        int endposNew = 0;
        if (indexStart > indexEnd)
        {
            int iTemp = indexEnd;
            indexEnd = indexStart;
            indexStart = iTemp;
        }

        if (indexStart != indexEnd)
        {
            newSelectionStart = indexStart;
            newSelectionLength = indexEnd - indexStart;

            //check which selection is "dangerous" (in a field), select the whole field and ignore the other side
            if (fmtTextControl.IsIndexInField(indexStart, ref startposNew, ref endposNew) > 0)
            {
                int lenNew = endposNew - startposNew;
                newSelectionStart = startposNew;
                newSelectionLength = lenNew;
            }
            // startposNew and endposNew are reused here for the field at the end.
            if (fmtTextControl.IsIndexInField(indexEnd, ref startposNew, ref endposNew) > 0)
            {
                if (indexEnd != startposNew)
                {
                    int lenNew = endposNew - newSelectionStart;
                    newSelectionLength = lenNew;
                }
                else
                {
                    int lenNew = indexEnd - newSelectionStart;
                    if (lenNew > newSelectionLength)
                    {
                        newSelectionLength = lenNew;
                    }
                }
            }

            // Restores reach when the start field's length replaced the range's length; e.g. range
            // 3..12 with field 1..4 gives start 1 and length 3, which is extended here to 11 so
            // the selection still reaches 12.
            int iSelEnd = newSelectionStart + newSelectionLength;
            if (indexEnd > iSelEnd)
            {
                newSelectionLength = indexEnd - newSelectionStart;
            }
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (IsDisposed)
        {
            return;
        }

        // Records the latest drag point, then shows an arrow cursor over field characters and an
        // I-beam elsewhere.
        if (FmtTextEnabled)
        {
            endSelectionPoint = new Point(e.X, e.Y);
            int indexAtMouse = GetIndexForSelectionFromMouseEventArgs(e);

            int startpos = 0;
            int endpos = 0;
            if (fmtTextControl.IsIndexInField(indexAtMouse, ref startpos, ref endpos) > 0)
            {
                Cursor = Cursors.Arrow;
            }
            else
            {
                Cursor = Cursors.IBeam;
            }
        }
        base.OnMouseMove(e);
    }

    /// <summary>
    /// Processes selection.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (IsDisposed)
        {
            return;
        }

        // A left-button release ends the drag and corrects the selection through
        // DoProcessSelection instead of the base handler, so MouseUp is not raised for left clicks
        // while formatted text is enabled.
        if (FmtTextEnabled)
        {
            if (e.Button == MouseButtons.Left)
            {
                startSelectionPoint = Point.Empty;
                endSelectionPoint = Point.Empty;
                DoProcessSelection(e);

            }
            else
            {
                base.OnMouseUp(e);
            }
        }
        else
        {
            base.OnMouseUp(e);
        }
    }

    /// <summary>
    /// A drag selection is widened over fields by DetermineNewSelection. A click inside a field,
    /// after its first character, selects the whole field and posts the field-editor message.
    /// </summary>
    private void DoProcessSelection(MouseEventArgs e)
    {
        int iSelectionStart = SelectionStart;
        int iSelectionLength = SelectionLength;
        int iSelectionEnd = SelectionStart + SelectionLength;

        int newSelectionStart = iSelectionStart;
        int newSelectionLength = iSelectionLength;

        //selection
        if (iSelectionLength > 0)
        {
            DetermineNewSelection(ref newSelectionStart, ref newSelectionLength, ref iSelectionStart, ref iSelectionEnd);

            SelectionStart = newSelectionStart;
            SelectionLength = newSelectionLength;
        }
            //single click
        else
        {
            int index = GetIndexForSelectionFromMouseEventArgs(e);
            int fieldStart = 0;
            int fieldEnd = 0;
            if (fmtTextControl.IsIndexInField(index, ref fieldStart, ref fieldEnd) > 0
                && fieldStart < index)
            {
                SelectionStart = fieldStart;
                SelectionLength = (fieldEnd - fieldStart);
                ShowFieldSelectionDropDown();
            }
        }
    }

    /// <summary>
    /// Jumps to the right side.
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private bool ProcessCursorPosition(int pos)
    {
        // Only acts when there is no selection. If pos lies inside a field that starts before pos,
        // the whole field is selected and true is returned; a position at a field's start or
        // outside fields returns false. Example: with field 4..9, pos 6 selects from 4 with length
        // 5.
        if (SelectionLength == 0)
        {
            int startpos = pos;
            int endpos = pos;
            if (fmtTextControl.IsIndexInField(pos, ref startpos, ref endpos) > 0
                && startpos < pos)
            {
                SelectionStart = startpos;
                SelectionLength = (endpos - startpos);
                return true;
            }
        }
        return false;
    }

    private int GetLineLengthFromCharacterIndex(int index)
    {
        IntPtr charIndex = (IntPtr)index;
        return User32.SendMessage(Handle, WindowsMessages.EM_LINELENGTH, charIndex, IntPtr.Zero);
    }

    private int GetLineFromCharacterIndex(int index)
    {
        IntPtr charIndex = (IntPtr)index;
        return User32.SendMessage(Handle, WindowsMessages.EM_LINEFROMCHAR, charIndex, IntPtr.Zero);
    }

    /// <summary>
    /// End of the line holding index: the line's first character index plus the length from
    /// EM_LINELENGTH.
    /// </summary>
    private int GetLastCharacterIndexFromCharacterIndex(int index)
    {
        int lineIndex = GetLineFromCharacterIndex(index);
        int lineLength = GetLineLengthFromCharacterIndex(index);
        return GetFirstCharIndexFromLine(lineIndex) + lineLength;
    }

    private int GetIndexForSelectionFromMouseEventArgs(MouseEventArgs e)
    {
        Point position = new Point(e.X, e.Y);
        return GetCharacterIndexForSelection(position);
    }

    private int GetCharacterIndexForSelection(Point pos)
    {
        int charIndex = GetCharIndexFromPosition(pos);
        int lastCharIndex = GetLastCharacterIndexFromCharacterIndex(charIndex);
        Point endLinePosition = GetPositionFromCharIndex(lastCharIndex);

        // A point past the x position of the line end maps to the line-end index, i.e. the
        // position after the line's last character.
        if (pos.X > endLinePosition.X)
        {
            charIndex = lastCharIndex;
        }

        return charIndex;
    }

    /// <summary>
    /// Shows the fields dialog.
    /// </summary>
    private void ShowFieldSelectionDropDown()
    {
        // Same packing and posting as in OnTextChanged, but without the focus check.
        Point p = PointToScreen(GetPositionFromCharIndex(SelectionStart));

        User32.PostMessage(Handle, WM_SHOW_FIELD_EDITOR,
                (IntPtr)((p.X << 16) | ((p.Y) & 0xffff)), IntPtr.Zero);
    }

    #endregion

    #region Fonts

    public FontStyle GetFontStyle()
    {
            // Regular when the selection mixes fonts and SelectionFont is null.
            return (SelectionFont != null) ? SelectionFont.Style : FontStyle.Regular;
    }

    /// <summary>
    /// Maps each of the four Formats flags to its FontStyle flag; other Formats bits are dropped.
    /// </summary>
    public static FontStyle FormatToFontStyle(Formats formats)
    {
        FontStyle fs = FontStyle.Regular;
        if ((formats & Formats.Bold) != 0)
        {
            fs |= FontStyle.Bold;
        }

        if ((formats & Formats.Underline) != 0)
        {
            fs |= FontStyle.Underline;
        }

        if ((formats & Formats.Italic) != 0)
        {
            fs |= FontStyle.Italic;
        }

        if ((formats & Formats.StrikeOut) != 0)
        {
            fs |= FontStyle.Strikeout;
        }

        return fs;
    }

    /// <summary>
    /// Inverse of FormatToFontStyle for the same four flags.
    /// </summary>
    public static Formats FontStyleToFormat(FontStyle fontStyle)
    {
        Formats format = Formats.None;

        if ((fontStyle & FontStyle.Bold) != 0)
        {
            format |= Formats.Bold;
        }

        if ((fontStyle & FontStyle.Underline) != 0)
        {
            format |= Formats.Underline;
        }

        if ((fontStyle & FontStyle.Italic) != 0)
        {
            format |= Formats.Italic;
        }

        if ((fontStyle & FontStyle.Strikeout) != 0)
        {
            format |= Formats.StrikeOut;
        }

        return format;
    }

    #endregion Fonts

    #region IControlUndoSupport Members

    #region Public Members

    /// <summary>
    /// Lets the owner name the next change; UpdateUndoStack then pushes a fresh snapshot instead of
    /// merging with typing, unless Undo or Redo caused the change.
    /// </summary>
    public void SetUndoID(int newUndoID)
    {
        currentUndoRedoAction = UndoRedoAction_SetByFormattedTextControl;
        undoId = newUndoID;
    }

    bool Services.IControlUndoSupport.CanRedo
    {
        get
        {
            return  redoStack.Count > 0;
        }
    }

    bool Services.IControlUndoSupport.CanUndo
    {
        get
        {
            if(undoStack.Count > 0)
                return true;
            return false;
        }
    }

    /// <summary>
    /// A keystroke after a keystroke replaces the top snapshot (operation 2), so a run of typing
    /// forms one undo step. A first keystroke, or an owner-set change not caused by Undo/Redo,
    /// pushes a new snapshot (operation 1); other kinds push nothing. currentUndoRedoAction is not
    /// reset, so it stays in force until key handling, SetUndoID, Undo, Redo or ClearUndo sets it
    /// again.
    /// </summary>
    private void UpdateUndoStack()
    {
        if (currentUndoRedoAction == UndoRedoAction_KeyPressed)
        {
            // New typing discards the redo history.
            redoStack.Clear();
        }

        int recentUndoIdAtRichTextBox = undoId;
        int operationToDo = 0;

        if (currentUndoRedoAction == UndoRedoAction_KeyPressed)
        {
            if (lastUndoRedoAction == UndoRedoAction_KeyPressed)
            {
                operationToDo = 2;
            }
            else if (lastUndoRedoAction != UndoRedoAction_KeyPressed)
            {
                operationToDo = 1;
            }
        }
        else if (currentUndoRedoAction == UndoRedoAction_SetByFormattedTextControl && !actionTriggeredByUndoRedo)
        {
            operationToDo = 1;
        }

        switch (operationToDo)
        {
            case 1:
                undoStack.Push(new UndoStackInfo(recentUndoIdAtRichTextBox, fmtTextControl.CloneCurrentFragmentList()));
                break;

            case 2:
                {
                    // The top entry is the previous keystroke's snapshot, since the last action
                    // was also a keystroke; it is replaced by the current state.
                    undoStack.Pop();
                    undoStack.Push(new UndoStackInfo(recentUndoIdAtRichTextBox, fmtTextControl.CloneCurrentFragmentList()));
                    break;
                }
        }
        
        lastUndoRedoAction = currentUndoRedoAction;
        lastUndoIdOfRichTextBox = recentUndoIdAtRichTextBox;
    }

    /// <summary>
    /// Empties both stacks and takes the owner's current state as the baseline that Undo falls back
    /// to; resetting the action kinds makes the next keystroke push a new step.
    /// </summary>
    void Services.IControlUndoSupport.ClearUndo()
    {
        undoStack.Clear();
        redoStack.Clear();
        initialUndoValue = fmtTextControl.CloneCurrentFragmentList();
        lastUndoIdOfRichTextBox = UID_TYPING;
        lastUndoRedoAction = UndoRedoAction_Unknown;
        currentUndoRedoAction = UndoRedoAction_Unknown;
    }

    /// <summary>
    /// Expects a non-empty redo stack. The top redo snapshot moves back onto the undo stack and its
    /// fragments go to the owner, while the flag keeps the resulting owner change from being pushed
    /// again.
    /// </summary>
    void Services.IControlUndoSupport.Redo()
    {
        UndoStackInfo undoInfo = (UndoStackInfo)redoStack.Pop();
        undoStack.Push(undoInfo);
        IList infoList = ConvertToFragmentList(undoInfo.FragmentList);
        currentUndoRedoAction = UndoRedoAction_Redo;
        actionTriggeredByUndoRedo = true;

        try
        {
            undoId = undoInfo.UndoIDofRichTextBox;
            fmtTextControl.SetTextFragmentList(infoList, true);
        }
        finally
        {
            actionTriggeredByUndoRedo = false;
        }
    }

    /// <summary>
    /// The top undo snapshot holds the current state, so it moves to the redo stack, and the owner
    /// gets the new top, or the ClearUndo baseline with the typing id when none remains. Example:
    /// with snapshots A, B, C, Undo moves C to redo and restores B.
    /// </summary>
    void Services.IControlUndoSupport.Undo()
    {
        redoStack.Push(undoStack.Pop());
        
        UndoStackInfo undoInfo;
        if(undoStack.Count > 0)
        {
            undoInfo = (UndoStackInfo)undoStack.Peek();
        }
        else
        {
            undoInfo = new UndoStackInfo();
            undoInfo.FragmentList = initialUndoValue;
            undoInfo.UndoIDofRichTextBox = UID_TYPING;
        }
        IList undoList = ConvertToFragmentList(undoInfo.FragmentList);

        actionTriggeredByUndoRedo = true;
        try
        {
            currentUndoRedoAction = UndoRedoAction_Undo;
            undoId = undoInfo.UndoIDofRichTextBox;
            fmtTextControl.SetTextFragmentList(undoList, true);
        }
        finally
        {
            actionTriggeredByUndoRedo = false;
        }
    }

    /// <summary>
    /// Unwraps each TextFieldWrapper into its Fragment in a new list; an element of any other type
    /// makes the foreach cast throw.
    /// </summary>
    private static IList ConvertToFragmentList(IList textfieldWrapperlist )
    {
        IList fragmentList = new ArrayList();
        foreach (TextFieldWrapper twrapper in textfieldWrapperlist)
        {
            fragmentList.Add(twrapper.Fragment);
        }
        return fragmentList;
    }

    string Services.IControlUndoSupport.RedoActionName
    {
        get
        {
            // Empty text when nothing can be redone; otherwise the resolved transaction name.
            if (!CanRedo)
            {
                return "";
            }

            return GetActionMlName(false, this).ToString();
        }
    }

    string Services.IControlUndoSupport.UndoActionName
    {
        get
        {
            if (!CanUndo)
            {
                return "";
            }

            return GetActionMlName(true, this).ToString();
        }
    }

    Services.MultiLanguageString Siemens.Welrator.Hmi.Utah.Common.Services.IControlUndoSupport.RedoActionMlName
    {
        get
        {
            if (!CanRedo)
            {
                return new Services.MultiLanguageString("");
            }

            return GetActionMlName(false, this);
        }
    }

    Services.MultiLanguageString Siemens.Welrator.Hmi.Utah.Common.Services.IControlUndoSupport.UndoActionMlName
    {
        get
        {
            if (!CanUndo)
            {
                return new Services.MultiLanguageString("");
            }

            return GetActionMlName(true, this);
        }
    }

    bool Services.IControlUndoSupport.MultiLevelUndo
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// The control itself, which implements ISynchronizeInvoke, so undo callers can marshal onto
    /// its UI thread.
    /// </summary>
    System.ComponentModel.ISynchronizeInvoke Services.IControlUndoSupport.SynchronizeInvoke
    {
        get
        {
            return this;
        }
    }

    public virtual bool HasValidInitialMultiLevelUndoAction
    {
        get
        {
            // False only while undoId is UID_UNKNOWN, the id GetActionMlNameID returns for this
            // control.
            return (GetActionMlNameID(true, this) != UID_UNKNOWN);
        }
    }

    #endregion // Public Members

    #region Private Members

    /// <summary>
    /// Returns undoId for any non-null control, whatever the undo flag, so undo and redo names come
    /// from the same id.
    /// </summary>
    private int GetActionMlNameID(bool undo, Control wrappedCtrl)
    {
        if (wrappedCtrl != null)
        {
            return undoId;
        }
        else
        {
            return UID_UNKNOWN;
        }
    }

    private Services.MultiLanguageString GetActionMlName(bool undo, Control wrappedCtrl)
    {
        // Maps the id to a transaction-name key wrapped with the resource type; unmapped ids use
        // CtrlUnknown. E.g. UID_PASTE (5) gives CtrlPaste.
        string actionName = Services.CommonTransactionNames.CtrlUnknown;

        if (wrappedCtrl != null)
        {
            switch (GetActionMlNameID(undo, wrappedCtrl))
            {
                case UID_TYPING:
                    {
                        actionName = Services.CommonTransactionNames.CtrlTyping;
                        break;
                    }

                case UID_DELETE:
                    {
                        actionName = Services.CommonTransactionNames.CtrlDelete;
                        break;
                    }

                case UID_DRAGDROP:
                    {
                        actionName = Services.CommonTransactionNames.CtrlDragDrop;
                        break;
                    }

                case UID_CUT:
                    {
                        actionName = Services.CommonTransactionNames.CtrlCut;
                        break;
                    }

                case UID_PASTE:
                    {
                        actionName = Services.CommonTransactionNames.CtrlPaste;
                        break;
                    }

                default:
                    {
                        actionName = Services.CommonTransactionNames.CtrlUnknown;
                        break;
                    }
            }
        }

        return new Services.MultiLanguageString(actionName, Services.CommonTransactionNames.ResourceType);
    }
    #endregion // Private Members

    #region IControlUndoSupport Members
    bool Services.IControlUndoSupport.SupportsMultiLanguageNames
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// This control's own TextChanged and ModifiedChanged are hooked only while handlers exist: on
    /// the first add, and unhooked when the last handler is removed. Removing with a new delegate
    /// works because delegates to the same method on the same instance compare equal.
    /// </summary>
    public event System.EventHandler UndoContextChanged
    {
        add
        {
            bool firstadd = (undoContextChanged == null);
            undoContextChanged += value;
            if (firstadd)
            {
                TextChanged += new System.EventHandler(WrappedCtrl_Changed);
                ModifiedChanged += new System.EventHandler(WrappedCtrl_Changed);
            }
        }
        remove
        {
            undoContextChanged -= value;
            if (undoContextChanged == null)
            {
                TextChanged -= new System.EventHandler(WrappedCtrl_Changed);
                ModifiedChanged -= new System.EventHandler(WrappedCtrl_Changed);
            }
        }
    }

    private void WrappedCtrl_Changed(Object sender,
            System.EventArgs args)
    {
        if (undoContextChanged != null)
        {
            undoContextChanged(this, args);
        }
    }

    private event System.EventHandler undoContextChanged;

    public event System.EventHandler UndoContextReset;

    public void OnUndoContextReset(EventArgs args)
    {
        if (UndoContextReset != null)
        {
            UndoContextReset(this, args);
        }
    }

    #endregion

    #endregion // IControlUndoSupport Members

    #region ICommandTarget members

    /// <summary>
    /// Handles the Command from Host.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="cmdArgs"></param>
    /// <returns></returns>
    bool ICommandTarget.OnCommand(object sender, CommandArgs cmdArgs)
    {
        // False after Dispose or without a target; otherwise the attached control's result.
        return (forwardTarget != null) && forwardTarget.OnCommand(sender, cmdArgs);
    }

    #endregion
}
}
