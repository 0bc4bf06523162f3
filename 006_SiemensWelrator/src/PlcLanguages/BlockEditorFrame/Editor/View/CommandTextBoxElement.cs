using System;

using System.Collections.Generic;

using System.Diagnostics;

using System.Drawing;

using System.Globalization;


using System.Windows.Forms;

using System.ComponentModel;

using Siemens.Automation.Basics;

using Siemens.Automation.CommonServices;

using Siemens.Automation.UI.Controls;

using Siemens.Automation.UI.Controls.WindowlessFramework;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace;

using Siemens.Welrator.PlcLanguages.Utilities;
using TextBox = System.Windows.Forms.TextBox;
using FindReplaceStringHelper = Siemens.Welrator.PlcLanguages.FwData.FindReplaceStringHelper;



namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View

{
  /// <summary>

  /// This is the base implementation for a textboxelement, which supports basic commands such as Copy, Cut, Paste, Delete

  /// It also supports search/Replace functionality

  /// This class is used to display comments etc on the plc language editors.

  /// </summary>

  [DebuggerDisplay("{GetType().ToString()} Text = {Text}")]

  public class CommandTextBoxElement : TextBoxElement, ICommandTextBox, IForceSelection, IEditorSessionState

  {

    #region Constants

    /// <summary>

    /// TextBox Height

    /// </summary>

    private const int c_MaximumContentHeight = 32768;

    private const int c_FIVE = 5;

    private const int c_GMinWidth = 560;

    #endregion

    #region Fields

    private int m_LineHeight = -1;

    private bool m_CompareDifference;

    private Color m_CompareDifferenceColor = Color.White;

    private bool m_Input;

    private BasicTextSelectionDescriptor m_TextBoxSelectionDescriptor;

    private int m_LastSelectionStart = -1;

    private int m_LastSelectionLength = -1;

    #endregion

    #region ctor

    /// <summary>

    /// constructor Initializes a new instance of the <see cref="CommandTextBoxElement"/> class

    /// </summary>

    public CommandTextBoxElement()

    {

      Multiline = true;

    }



    /// <summary>

    /// Releases the resources of the element

    /// </summary>

    /// <param name="disposing">true if managed resources are to be released</param>

    protected override void Dispose(bool disposing)

    {

      base.Dispose(disposing);

    }

    #endregion

    #region Properties



    /// <summary>

    /// Gets the Line count

    /// </summary>

    public int LineCount

    {

      get

      {

        if (!Multiline)

        {

          return 1;

        }

        int contentHeight = ContentHeight;

        // This divides the measured content height by the bare line height. For example, 39 pixels
        // with a measured line of 13 gives 3 lines. Because of integer division, a partial line is
        // dropped.
        return contentHeight / (LineHeight - c_FIVE);

      }

    }



    /// <summary>

    /// Gets the content height

    /// </summary>

    public int ContentHeight

    {

      get

      {

        // We need some buffer because TextRenderer.MeasureText is not always exactly right.

        // Currently we get too small height-values for content-text with line feed in older .NET versions, thats why we

        // have such a hacky workaround by hardcoding the height of an empty line. Will hopefully be fixed in .NET v4.x.

        // Related risk-item/bug (FogBugz case No.71647).

        #region hardcoded workaround for height-problem of MeasureText:

        string controlText = Text ?? string.Empty;

        // The text is split only on "\r\n", so this check looks only at whether the text ends with
        // a line break. Empty text splits into one empty entry, so empty text also gets the extra
        // line added below.
        string[] textLineArray = controlText.Split(new string[] { "\r\n" }, StringSplitOptions.None);

        int fixHeight = 0;

        if (textLineArray[textLineArray.Length - 1].Length == 0)

        {

          // If last line is empty add one-liner height.

          // GetTextSize() returns wrong (size of one pixel too small) height in that case.

          fixHeight += LineHeight - c_FIVE;

        }



        /* Tooltips have no width set, could lead to division by 0. */

        if (Width < 0)

        {

          // A negative width is replaced permanently: assigning Width here resizes the element, so
          // reading this property can change its layout.
          Width = c_GMinWidth;

        }

        #endregion

        // The result is capped at 32768 pixels so that very long text cannot ask for an unbounded
        // element height.
        return Math.Min(c_MaximumContentHeight, (fixHeight + TextRenderer.MeasureText(this.Text, Font, new Size(Width, Height), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak).Height));

      }

    }



    /// <summary>

    /// Gets the Line height

    /// </summary>

    public int LineHeight

    {

      get

      {

        if (m_LineHeight == -1)

        {

          // The measured single-line height is cached with 5 pixels added. Every consumer
          // (LineCount, ContentHeight, OnKeyDown) subtracts the 5 again, so a measured 13 is
          // stored as 18 and used as 13. The cache is cleared in OnFontChanged; a change of Width
          // alone does not re-measure.
          m_LineHeight = TextRenderer.MeasureText("test", Font, new Size(Width, Height), TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl).Height + c_FIVE;

        }

        return m_LineHeight;

      }

    }



    /// <summary>

    /// Gets the associated textbox control

    /// </summary>

    public TextBox RealTextBox

    {

      get

      {

        return AssociatedControl as TextBox;

      }

    }



    #endregion

    #region Members

    #region ITextBoxElement implementation



    #region Events



    /// <summary>

    /// Occures when the text in the textbox changed

    /// </summary>

    public event EventHandler DirectChange;



    /// <summary>

    /// Occures when the contentsize of the control changed

    /// </summary>

    public event ContentsResizedEventHandler ContentsResized;



    /// <summary>

    /// Occures when control is validating

    /// </summary>

    public event CancelEventHandler TextChanging

    {

      add

      {

        // not needed (dummy implementation due to CommandTextBoxLib not in use currently).

      }

      remove

      {

        // not needed (dummy implementation due to CommandTextBoxLib not in use currently).

      }

    }



    /// <summary>

    /// Occures when the text in the textbox is to be scrolled

    /// </summary>

    public event EventHandler<PageScrollEventArgs> PageScroll

    {

      add

      {

        // not needed (dummy implementation due to CommandTextBoxLib not in use currently).

      }

      remove

      {

        // not needed (dummy implementation due to CommandTextBoxLib not in use currently).

      }

    }



    /// <summary>

    /// Occures when the size of the element changed

    /// </summary>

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



    #endregion Events



    #region Properties



    /// <summary>

    /// get/set property for prompt text

    /// </summary>

    MultiLanguageString ICommandTextBox.PromptText

    {

      get

      {

        return PromptText;

      }

      set

      {

        PromptText = value;

      }

    }



    /// <summary>

    /// get/set property for ShowPrompt

    /// </summary>

    bool ICommandTextBox.ShowPromptText

    {

      get

      {

        return ShowPromptText;

      }

      set

      {

        ShowPromptText = value;

      }

    }



    /// <summary>

    /// get/set property for AccessibleName

    /// </summary>

    string ICommandTextBox.AccessibleName

    {

      get

      {

        return AccessibleName;

      }

      set

      {

        AccessibleName = value;

      }

    }



    /// <summary>

    /// get/set property for border color

    /// </summary>

    Color ICommandTextBox.BorderColor

    {

      get

      {

        return BorderColor;

      }

      set

      {

        BorderColor = value;

      }

    }



    /// <summary>

    /// Special property to set/get the selected text.

    /// </summary>

    string ICommandTextBox.SelectedText

    {

      get

      {

        return SelectedText;

      }

      set

      {

        SelectedText = value;

      }

    }



    /// <summary>

    /// get/set property for the selection start

    /// </summary>

    int ITextBoxElement.SelectionStart

    {

      get

      {

        return base.SelectionStart;

      }

      set

      {

        base.SelectionStart = value;

      }

    }



    /// <summary>

    /// get/set property for the selection length

    /// </summary>

    int ITextBoxElement.SelectionLength

    {

      get

      {

        return base.SelectionLength;

      }

      set

      {

        base.SelectionLength = value;

      }

    }



    /// <summary>

    /// get/set property for multiline mode

    /// </summary>

    bool ITextBoxElement.Multiline

    {

      get

      {

        return base.Multiline;

      }

      set

      {

        base.Multiline = value;

      }

    }



    /// <summary>

    /// get/set property for clipviewscreenbounds Delegate for the child control

    /// </summary>

    public ReceiveClipViewScreenBoundsDelegate ReceiveClipViewScreenBounds { get; set; }

    /// <summary>

    /// the text in the textbox differs or not

    /// </summary>

    public bool CompareDifference

    {

      get { return m_CompareDifference; }

      set { m_CompareDifference = value; }

    }



    /// <summary>

    /// the text color to show difference

    /// </summary>

    public Color CompareDifferenceColor

    {

      get { return m_CompareDifferenceColor; }

      set { m_CompareDifferenceColor = value; }

    }



    /// <summary>

    /// Contains the point to screen callback for the child control.

    /// </summary>

    public Func<Point, Point> PointToScreenCalculator { get; set; }



    /// <summary>

    /// Gets or sets a value that is true, if the content was modified.

    /// </summary>

    public bool Modified { get; set; }



    /// <summary>

    /// Gets the parent as UI control

    /// </summary>

    public IUIControl ParentUIControl

    {

      get

      {

        if (Parent != null)

        {

          return new UIControlWindowlessWrapper(Parent);

        }

        return null;

      }

    }



    /// <summary>

    /// Gets the child controls

    /// </summary>

    public IList<IUIControl> ChildControls

    {

      get

      {

        return AbstractUIControlWindowless.CreateChildControlCollection(this);

      }

    }



    /// <summary>

    /// Gets the instance of the control

    /// </summary>

    public object Instance

    {

      get

      {

        return this;

      }

    }



    /// <summary>

    /// Gets the focused child control

    /// </summary>

    public IUIControl ActiveUIControl

    {

      get

      {

        return AbstractUIControlWindowless.FindFocusedUIControl(ChildUIElements);

      }

    }



    /// <summary>

    /// Gets the location relative to the host element

    /// </summary>

    public Point LocationToHostElement

    {

      get

      {

        return LocationToHost;

      }

    }



    /// <summary>

    /// Gets the size of the client area

    /// </summary>

    public Size ClientSize

    {

      get

      {

        Rectangle clientRectangle = ClientRectangle;

        return new Size(clientRectangle.Width, clientRectangle.Height);

      }

    }



    #endregion Properties



    #region Methods



    /// <summary>

    /// SelectAll the content in the textbox

    /// </summary>

    public void SelectAll()

    {

      TextBox textBox = RealTextBox;

      if (textBox != null)

      {

        textBox.SelectAll();

      }

    }



    /// <summary>

    /// Removes a child control

    /// </summary>

    /// <param name="control">The control to be removed</param>

    public void RemoveUIControl(IUIControl control)

    {

      AbstractUIControlWindowless.RemoveUIControlfromCollection(control, ChildUIElements);

    }



    /// <summary>

    /// Adds a child control

    /// </summary>

    /// <param name="control">The control to be added</param>

    public void AddUIControl(IUIControl control)

    {

      AbstractUIControlWindowless.AddUIControlToCollection(control, ChildUIElements);

    }



    /// <summary>

    /// Gets the index of a child control

    /// </summary>

    /// <param name="child">The child control</param>

    /// <returns>The index of the child</returns>

    public int GetChildIndex(IUIControl child)

    {

      return AbstractUIControlWindowless.FindChildIndex(child, ChildUIElements);

    }



    /// <summary>

    /// Converts a point to screen coordinates, using the callback if one is set

    /// </summary>

    /// <param name="point">The point in client coordinates</param>

    /// <returns>The point in screen coordinates</returns>

    public Point CalculatePointToScreen(Point point)

    {

      if (PointToScreenCalculator != null)

      {

        return PointToScreenCalculator(point);

      }

      return PointToScreen(point);

    }



    /// <summary>

    /// Draws the element into the bitmap

    /// </summary>

    /// <param name="bmp">The target bitmap</param>

    /// <param name="targetRectangle">The target rectangle</param>

    public void CorrectDrawToBitmap(Bitmap bmp, Rectangle targetRectangle)

    {

      DrawToBitmap(bmp, targetRectangle);

    }



    /// <summary>

    /// Selects the control (nothing to do)

    /// </summary>

    public void Select()

    {

    }



    /// <summary>

    /// Paints the element

    /// </summary>

    /// <param name="targetBounds">The target bounds</param>

    /// <param name="g">The graphics</param>

    /// <param name="p">The paint event argument</param>

    /// <returns>always true</returns>

    public virtual bool PaintElementAndChildren(Rectangle targetBounds, Graphics g, PaintEventArgs p)

    {

      OnPaint(p);

      return true;

    }



    /// <summary>

    /// Activates the element

    /// </summary>

    public void Activate()

    {

      ActivateUIElement();

    }



    /// <summary>

    /// Selects the next element

    /// </summary>

    /// <param name="uiElt">The current element</param>

    /// <param name="forward">true for forward direction</param>

    /// <returns>true if an element was selected</returns>

    bool ICommandTextBox.SelectNextUIElement(UIElement uiElt, bool forward)

    {

      return base.SelectNextUIElement(uiElt, forward);

    }



    #endregion Methods



    #endregion ITextBoxElement implementation

    #region ICommandTarget Members



    /// <summary>

    /// Executes com commnad for this control

    /// </summary>

    /// <param name="command">The command object</param>

    /// <returns>CommandResult object</returns>

    public CommandResult Execute(ICommand command)

    {

      if (command == null)

      {

        throw new ArgumentNullException("command");

      }

      // Search and replace commands are handled even when the element has no focus, because search
      // routes through all elements. The other commands are handled only while the element is
      // focused. A command with no "Replace" argument is a plain search.
      if (command.CommandID == SearchReplaceHelper.CommandID)

      {

        if (command.Arguments["Replace"] == null)

        {

          return DoSearch(command);

        }

        else

        {

          return DoReplace(command);

        }

      }

      else if (Focused)

      {

        switch (command.CommandID)

        {

          case "Common.Delete":

            if (SelectedText.Length > 0)

            {

              SelectedText = "";

            }

            else

            {

              // With nothing selected, Delete removes the single character after the caret, like
              // the Delete key. At the end of the text the selection stays empty, so nothing is
              // removed, but DirectChange is still raised.
              SelectionLength = 1;

              SelectedText = "";

            }

            OnDirectChange();

            return new CommandResult(CommandReturnCodes.Ok);



          case "Common.Cut":

            Cut();

            OnDirectChange();

            return new CommandResult(CommandReturnCodes.Ok);



          case "Common.Copy":

            Copy();

            return new CommandResult(CommandReturnCodes.Ok);



          case "Common.Paste":

            Paste();

            OnDirectChange();

            return new CommandResult(CommandReturnCodes.Ok);



          default:

            break;

        }

      }

      return new CommandResult(CommandReturnCodes.NotExecuted);

    }



    /// <summary>

    /// Updates the command UI

    /// </summary>

    /// <param name="command">The command</param>

    /// <param name="updateUI">The command UI that is to be updated</param>

    /// <returns>true if the context menu is to be displayed</returns>

    public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)

    {

      if (command == null)

      {

        throw new ArgumentNullException("command");

      }

      if (updateUI == null)

      {

        throw new ArgumentNullException("updateUI");

      }



      if (command.CommandID == SearchReplaceHelper.CommandID)

      {

        if (command.Arguments["Replace"] != null)

        {

          // Replace is enabled only when the current selection equals the "Search" argument
          // exactly, including case.
          updateUI.Enabled = SelectedText == (string)command.Arguments["Search"];

        }

        else

        {

          updateUI.Enabled = true;

        }

        return true;

      }

      else if (Focused)

      {

        switch (command.CommandID)

        {

          case "Common.Delete":

            updateUI.Enabled = true;

            return true;



          case "Common.Cut":

          case "Common.Copy":

            updateUI.Enabled = !string.IsNullOrEmpty(SelectedText);

            return true;



          case "Common.Paste":

            // Paste reports that it is handled but leaves updateUI.Enabled untouched, so the
            // caller's default decides whether it is enabled.
            return true;



          default:

            break;

        }

      }

      return false;

    }



    public string CreateMacro(ICommand command)

    {

      return null;

    }



    /// <summary>

    /// Determines the undo behavior for the command

    /// </summary>

    /// <param name="command">The command</param>

    /// <returns>the TargetUndoBehavior</returns>

    public TargetUndoBehavior GetUndoBehavior(ICommand command)

    {

      if (command == null)

      {

        throw new ArgumentNullException("command");

      }

      if (command.CommandID == SearchReplaceHelper.CommandID)

      {

        // Any edit made through this text box bypasses the editor's undo stack, so search/replace,
        // Delete, Cut and Paste all report that the stack is destroyed. Copy changes nothing.
        return TargetUndoBehavior.DestroysUndoStack;

      }

      else if (Focused)

      {

        switch (command.CommandID)

        {

          case "Common.Copy":

            return TargetUndoBehavior.NoModification;



          case "Common.Delete":

          case "Common.Cut":

          case "Common.Paste":

            return TargetUndoBehavior.DestroysUndoStack;



          default:

            break;

        }

      }

      return TargetUndoBehavior.NoModification;

    }



    /// <summary>

    /// Determine if the control is responsible for this command

    /// </summary>

    /// <param name="command">The command</param>

    /// <returns>true if responsible</returns>

    public bool IsResponsible(ICommand command)

    {

      if (command == null)

      {

        throw new ArgumentNullException("command");

      }

      if (command.CommandID == SearchReplaceHelper.CommandID)

      {

        return true;

      }

      else if (Focused)

      {

        switch (command.CommandID)

        {

          case "Common.Delete":

          case "Common.Cut":

          case "Common.Copy":

          case "Common.Paste":

            return true;

        }

      }

      return false;

    }



    /// <summary>

    /// Gets the description for the given command.

    /// </summary>

    /// <param name="command">The command</param>

    /// <param name="simpleDescription">The simple description</param>

    /// <param name="detailedDescription">The detailed description</param>

    /// <param name="tooltipText">The tooltip text</param>

    public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)

    {

      if (command == null)

      {

        throw new ArgumentNullException("command");

      }

      simpleDescription = null;

      detailedDescription = null;

      tooltipText = null;

    }



    /// <summary>

    /// Doesn't do anything (from Block Book, called when editor opens).

    /// </summary>

    /// <param name="uid"></param>

    public void SelectUId(int uid)

    {

    }



    #endregion

    #region IEditorSessionState Members



    /// <see cref="IEditorSessionState.GotoPosition(Siemens.Automation.Basics.NameObjectCollection)"/>

    public bool GotoPosition(NameObjectCollection positionArguments)

    {

      if (positionArguments != null)

      {

        // Only a null argument is accepted. Any position arguments make this throw instead of
        // being ignored.
        throw new NotSupportedException("This method supports only a 'show last selection-functionality' at the moment. No arguments for GotoPosition supported - please implement this if necessary.");

      }

      ShowLastSelection();



      return true;

    }



    /// <see cref="Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View.IEditorSessionState.GetState"/>

    public object GetState(EditorSessionReason reason)

    {

      if (reason == EditorSessionReason.FocusChange)

      {

        int selectionStart = this.m_LastSelectionStart;

        int selectionLength = this.m_LastSelectionLength;

        // The state is the caret position just after the remembered selection. For example, start
        // 4 and length 3 give 7. With no remembered selection both fields are -1, so the state is
        // -2; ApplyState clamps that to 0.
        return selectionStart + selectionLength;

      }

      return null;

    }



    /// <see cref="Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View.IEditorSessionState.ApplyState"/>

    public void ApplyState(object state, EditorSessionReason reason)

    {

      if (reason == EditorSessionReason.FocusChange && state is int)

      {

        int textCursorPosition = (int)state;

        if (RealTextBox != null)

        {

          // Negative positions, such as the -2 produced when no selection was remembered, are
          // clamped to the start of the text. The selection is collapsed, so only the caret is
          // restored and not the highlighted range.
          RealTextBox.SelectionStart = (textCursorPosition < 0) ? 0 : textCursorPosition;

          RealTextBox.SelectionLength = 0;

        }

      }

    }



    #endregion

    #region Overrides



    /// <summary>

    /// See <see cref="TextBoxElement.InitAssociatedControl()"/>

    /// </summary>

    protected override void InitAssociatedControl()

    {

      base.InitAssociatedControl();

      TextBox textBox = AssociatedControl as TextBox;

      if (textBox != null)

      {

        // This copies the selection held by the element into the newly created TextBox, so
        // activating the element keeps the caret and selection.
        textBox.Select(SelectionStart, SelectionLength);

      }

    }



    /// <summary>

    /// Notification, if the element is deactivated

    /// </summary>

    /// <param name="eventArgs">The event argument</param>

    protected override void OnElementDeActivation(EventArgs eventArgs)

    {

      // Only calculate the selection settings if the textbox was activated before.

      // Currently we do this only to the CommandTextBoxElement since all other elements have the same memorized selections as they are deactivated.

      bool wasElementActivated = RealTextBox != null;

      base.OnElementDeActivation(eventArgs);

      if (wasElementActivated)

      {

        UpdateLastSelection();

        // The last selection is saved first and the live selection is cleared afterwards. In the
        // reverse order the saved selection would always be empty.
        ResetSelection();

      }

    }



    /// <summary>

    /// Sets or gets, if text in the textbox can be change

    /// </summary>

    public new bool ReadOnly

    {

      get

      {

        return base.ReadOnly;

      }

      set

      {

        base.ReadOnly = value;

        if (IsElementActivated)

        {

          TextBox textBox = RealTextBox;

          if (textBox != null)

          {

            textBox.ReadOnly = value;

          }

        }

      }

    }



    /// <summary>

    /// notification if the font in the textbox has changed

    /// </summary>

    /// <param name="eventArgs">The event argument</param>

    protected override void OnFontChanged(EventArgs eventArgs)

    {

      base.OnFontChanged(eventArgs);

      // Clearing the cache forces LineHeight to re-measure with the new font on its next use.
      m_LineHeight = -1;

    }



    /// <summary>

    /// Notification if a Key is pressed

    /// </summary>

    /// <param name="e">The event argument</param>

    protected override void OnKeyDown(KeyEventArgs e)

    {

      if (e.KeyCode == Keys.Return && ContentsResized != null && !ReadOnly)

      {

        // The element is grown by one line before the base class inserts the new line, so the new
        // line is already visible. This happens only when someone listens to ContentsResized and
        // the text is editable. Otherwise the height is left to OnTextChanged or the host.
        Height += LineHeight - c_FIVE;

      }

      base.OnKeyDown(e);

    }



    /// <summary>

    /// Notification if a Key is released

    /// </summary>

    /// <param name="e">The event argument</param>

    protected override void OnKeyUp(KeyEventArgs e)

    {

      base.OnKeyUp(e);

      // Each key release clears m_Input and records the selection, so the next "Current" search
      // starts from where the user last typed or clicked.
      m_Input = false;

      UpdateLastSelection();

    }



    /// <summary>

    /// Notification if the mouse is pressed

    /// </summary>

    /// <param name="e">The event argument</param>

    protected override void OnMouseDown(MouseEventArgs e)

    {

      base.OnMouseDown(e);

      // Recording after the base handler picks up the caret position that the click produced.
      UpdateLastSelection();

    }



    /// <summary>

    /// Notification if the Text in the textbox changed

    /// </summary>

    /// <param name="eventArgs">The event argument</param>

    protected override void OnTextChanged(EventArgs eventArgs)

    {

      base.OnTextChanged(eventArgs);

      // ContentsResized is raised only for a laid-out element (Width > 0) and only when m_Input is
      // not set. A zero content height falls back to the current Height so that listeners never
      // receive an empty rectangle.
      if (ContentsResized != null && !m_Input && Width > 0)

      {

        int w = Width;

        int h = ContentHeight;



        if (w == 0)

        {

          w = Width;

        }

        if (h == 0)

        {

          h = Height;

        }



        ContentsResizedEventArgs resizedEventArgs = new ContentsResizedEventArgs(new Rectangle(Left, Top, w, h));

        ContentsResized(this, resizedEventArgs);

      }

    }



    /// <summary>

    /// Gets or sets the <see cref="Text"/> property.

    /// </summary>

    public override string Text

    {

      get { return base.Text; }

      set

      {

        if (PromptText == null)

        {

          base.Text = value;

        }

        else

        {

          // A value equal to the prompt text is stored as empty. This keeps the displayed prompt
          // from being written back as real content.
          base.Text = PromptText.ToString().Equals(value) ? string.Empty : value;

        }

      }

    }



    #endregion

    #region Support Methods



    /// <summary>

    /// Notification if the the text changed

    /// </summary>

    protected virtual void OnDirectChange()

    {

      if (DirectChange != null)

      {

        DirectChange(this, EventArgs.Empty);

      }

    }



    /// <summary>

    /// Do a search operation

    /// </summary>

    /// <param name="command">The command</param>

    /// <param name="actionType">The action with perform</param>

    /// <returns>The return code of the command</returns>

    protected virtual CommandResult DoSearch(ICommand command, ActionBehaviour actionType = ActionBehaviour.FindNext)

    {

      // Usage and network-routing searches are not handled by comment text boxes, so they are
      // reported as not executed and the search moves on to other targets.
      if ((command.Arguments["Usage"] != null && (bool)command.Arguments["Usage"]) ||

          (command.Arguments["RouteToNetworks"] != null && (bool)command.Arguments["RouteToNetworks"]))

      {

        return new CommandResult(CommandReturnCodes.NotExecuted);

      }



      int start;

      int initialPosition;

      string text = Text ?? string.Empty;



      if ((string)command.Arguments["Start"] == "Top")

      {

        start = 0;

        // A search from the top or bottom discards both the live and the remembered selection, so
        // earlier positions cannot redirect the start below.
        ResetSelection();

        ResetLastSelection();

      }

      else if ((string)command.Arguments["Start"] == "Bottom")

      {

        start = text.Length;

        ResetSelection();

        ResetLastSelection();

      }

      else if ((string)command.Arguments["SearchReplaceOption.Direction"] == "Up")

      {

        if ((string)command.Arguments["Start"] == "Current")

        {

          start = SelectionStart;

          SelectionLength = 0;

        }

        else

        {

          start = SelectionStart;

          if (start > 0)

          {

            // Stepping back one character keeps an upward search from finding again the match that
            // starts at the caret. At position 0 there is nothing before the caret, so the start
            // stays 0.
            start--;

          }

          SelectionLength = 0;

        }

      }

      else

      {

        // A downward search starts after the current selection, so the match that is already
        // selected is skipped.
        start = SelectionStart + SelectionLength;

      }

      // only consider lastselection, it should not override current selection

      if (m_LastSelectionStart != -1 && ((string)command.Arguments["Start"] == "Current"))

      {

        if ((string)command.Arguments["SearchReplaceOption.Direction"] == "Up")

        {

          start = m_LastSelectionStart - 1;

        }

        else if ((string)command.Arguments["SearchReplaceOption.Direction"] == "Down")

        {

          start = m_LastSelectionStart + m_LastSelectionLength;

        }

        ResetLastSelection();

      }



      ResetSelection();

      // These are the bounds checks: a downward search starting at or past the end, or an upward
      // search starting before 0, finds nothing without scanning.
      if ((string)command.Arguments["SearchReplaceOption.Direction"] == "Down" && start >= text.Length)

      {

        return new CommandResult(CommandReturnCodes.NotExecuted);

      }

      if ((string)command.Arguments["SearchReplaceOption.Direction"] == "Up" && start < 0)

      {

        return new CommandResult(CommandReturnCodes.NotExecuted);

      }

      if (command.Arguments["SearchReplaceOption.Direction"] != null && (string)command.Arguments["SearchReplaceOption.Direction"] == "Up")

      {

        initialPosition = Find((string)command.Arguments["Search"], start, ConvertFindOptions(command.Arguments));

      }

      else

      {

        initialPosition = Find((string)command.Arguments["Search"], start, ConvertFindOptions(command.Arguments));



      }



      if (initialPosition < 0)

      {

        return new CommandResult(CommandReturnCodes.NotExecuted);

      }

      if (Parent != null)

      {

        // The parent is focused before this element, so the window is active and the new selection
        // is drawn highlighted.
        Parent.Focus();

      }

      Focus();

      BasicTextSelectionDescriptor tbSelectionDescriptor = new BasicTextSelectionDescriptor(SelectionDescriptorType.Item, SelectionStart, SelectionLength);

      ReturnValues returnVal = new ReturnValues(true, tbSelectionDescriptor, 0, actionType);

      returnVal.SelectionDescriptor.SelectionObject = tbSelectionDescriptor;

      CommandResult result = new CommandResult(CommandReturnCodes.Ok, returnVal);

      return result;

    }



    /// <summary>

    /// Do a replace operation

    /// </summary>

    /// <param name="command">The command</param>

    /// <returns>The return code of the command</returns>

    protected virtual CommandResult DoReplace(ICommand command)

    {

      bool replaceAll = false;

      if (command.Arguments["SearchReplaceOption.ReplaceAll"] != null)

      {

        replaceAll = (bool)command.Arguments["SearchReplaceOption.ReplaceAll"];

      }



      if (!replaceAll)

      {

        return DoReplaceNormal(command);

      }

      else

      {

        return DoReplaceAll(command);

      }

    }



    /// <summary>

    /// Do a replace operation

    /// </summary>

    /// <param name="command">The command</param>

    /// <returns>The return code of the command</returns>

    private CommandResult DoReplaceNormal(ICommand command)

    {

      // If there is neither a current selection nor a remembered one, the first Replace only finds
      // and selects the next match. The actual replacement happens on the following Replace.
      if (!SetSelectedText() && !RestoreLastSelection())

      {

        return DoSearch(command, ActionBehaviour.Replace);

      }



      string findStr = (string)command.Arguments["Search"];

      bool matchCase = (bool)command.Arguments["SearchReplaceOption.MatchCase"];

      string replaceText = (string)command.Arguments["Replace"];

      if (SelectedText != null)

      {

        // The selection is replaced only if it still equals the search string under the requested
        // case rule. A selection the user has changed since the find is left alone and reported as
        // not executed.
        if (matchCase && findStr == SelectedText ||

            !matchCase && SelectedText.Equals(findStr, StringComparison.OrdinalIgnoreCase))

        {

          // this has to be done before the text is changed

          int selectionStart = SelectionStart;



          SelectedText = replaceText;

          // The remembered selection is set to the replacement text so that the next "Current"
          // search continues after it instead of matching inside it.
          SelectionStart = m_LastSelectionStart = selectionStart;

          SelectionLength = m_LastSelectionLength = replaceText.Length;



          // replace-logic must be done in two parts, because this logic triggers change event which causes recomputing of

          // text block.

          string oldText = this.Text ?? string.Empty;

          string newText = FindReplaceStringHelper.Replace(selectionStart, oldText, findStr, replaceText, matchCase);

          this.Text = newText;



          // Clearing SelectedText here collapses the selection. It runs after Text has already
          // been replaced, so it deletes no content only while the selection has been reset by the
          // Text assignment.
          this.SelectedText = String.Empty;//to make the field not in selected state

          Focus();

          OnDirectChange();

          return new CommandResult(CommandReturnCodes.Ok);

        }

      }

      return new CommandResult(CommandReturnCodes.NotExecuted);

    }



    /// <summary>

    /// Convert the options from name value collection to FindOptions

    /// </summary>

    /// <param name="arguments">The arguments of the command</param>

    /// <returns>The converted find options</returns>

    protected virtual FindOptions ConvertFindOptions(Siemens.Automation.Basics.NameObjectCollection arguments)

    {

      FindOptions options = FindOptions.None;

      if (arguments["SearchReplaceOption.MatchCase"] != null && (bool)arguments["SearchReplaceOption.MatchCase"])

      {

        options |= FindOptions.MatchCase;

      }

      if (arguments["SearchReplaceOption.MatchWholeWord"] != null && (bool)arguments["SearchReplaceOption.MatchWholeWord"])

      {

        options |= FindOptions.WholeWord;

      }

      if (arguments["SearchReplaceOption.Direction"] != null && (string)arguments["SearchReplaceOption.Direction"] == "Up")

      {

        options |= FindOptions.Reverse;

      }

      return options;

    }



    /// <summary>

    /// Replaces all occurence of a string with newstring

    /// </summary>

    /// <param name="command">The command</param>

    /// <returns>Success or error</returns>

    private CommandResult DoReplaceAll(ICommand command)

    {

      string findStr = (string)command.Arguments["Search"];

      string replaceText = (string)command.Arguments["Replace"];

      FindOptions options = ConvertFindOptions(command.Arguments);

      if (findStr != null && replaceText != null && Text != null)

      {

        int matchedPos = -1;

        bool MatchCase = (options & FindOptions.MatchCase) != 0;

        bool MatchWholeWord;

        if ((options & FindOptions.WholeWord) != 0)

        {

          MatchWholeWord = true;

        }

        else

        {

          MatchWholeWord = false;

        }

        // Text without replacement is used for check, later it is used to identify if any change occured in text. This is to avoid

        // sending change events in case of no change

        string textWithoutReplacement = this.Text;

        int numberReplaced = 0;



        if (!string.IsNullOrEmpty(textWithoutReplacement))

        {

          string resultText = FindReplaceStringHelper.ReplaceAll(this.Text, findStr, replaceText, out matchedPos, MatchWholeWord, MatchCase);



          // Text is assigned only when the helper changed something, so a replace-all that matches
          // nothing raises no text-changed or DirectChange notifications.
          if (resultText != textWithoutReplacement)

          {

            this.Text = resultText;

            Focus();

            OnDirectChange(); // to force new save data (fix 74.800.4X).



            // to bupass ontextchanged issue in wpfcontent control

            this.Text = resultText;

            if (Int32.TryParse(Convert.ToString(command.Arguments["ReplaceAll.NumberofItemsReplaced"]), out numberReplaced))

            {

              command.Arguments["ReplaceAll.NumberofItemsReplaced"] = numberReplaced += FindReplaceStringHelper.NumberOfItemsReplaced;

            }



          }

        }



        if (matchedPos != -1)

        {

          // This remembers where the match landed after replace-all. ShowLastSelection later
          // selects this range when GotoPosition is called, so the descriptor must describe the
          // replaced text, which is why it uses replaceText.Length.
          m_TextBoxSelectionDescriptor = new BasicTextSelectionDescriptor(SelectionDescriptorType.Item, matchedPos, replaceText.Length);

          BasicArgumentsSelectionDescriptor selectionDescriptor = new BasicArgumentsSelectionDescriptor(SelectionDescriptorType.Item, null, this);

          ReturnValues returnVal = new ReturnValues(true, selectionDescriptor, numberReplaced, ActionBehaviour.FindNext);



          return new CommandResult(CommandReturnCodes.Ok, returnVal); ;

        }

        else

        {

          return new CommandResult(CommandReturnCodes.Ok, new ReturnValues(true, numberReplaced, ActionBehaviour.FindNext));

        }

      }

      return new CommandResult(CommandReturnCodes.NotExecuted);

    }



    #region Selection methods (find..)

    /// <summary>

    /// Finds the given string in the textox. The search starts at the given position and

    /// progresses to the end of the text (or to the beginning in reverse mode).

    /// </summary>

    /// <param name="findStr">The string to be found in the target string</param>

    /// <param name="start">The index of the first character of the target string from which the find operation is to be begin</param>

    /// <param name="options">The finding options to be apply while searching</param>

    /// <returns>index of match or -1 if not found</returns>

    protected virtual int Find(string findStr, int start, FindOptions options)

    {

      if (string.IsNullOrEmpty(Text))

      {

        return -1;

      }

      // The whole text is the range. In reverse mode start is the upper bound and this end value
      // is ignored.
      return Find(findStr, start, Text.Length - 1, options);

    }



    /// <summary>

    ///  Finds the given string in the text

    /// </summary>

    /// <param name="findStr">The string to be found in the target string</param>

    /// <param name="start">The index of the first character of the target string from which the find operation is to be begin</param>

    /// <param name="end">The index of the surrounding character of the target string which will serve as the last address of find operation in the target string</param>

    /// <param name="options">The finding options to be apply while searching</param>

    /// <returns>index of match or -1 if not found</returns>

    protected virtual int Find(string findStr, int start, int end, FindOptions options)

    {

      if (findStr == null)

      {

        throw new ArgumentNullException("findStr");

      }

      // An empty search string never matches, so it returns -1 instead of matching at every
      // position.
      int searchLenght = findStr.Length;

      if (searchLenght == 0)

      {

        return -1;

      }

      string selectionString = Text ?? string.Empty;

      int resultStartPos;

      int selectionLenght = selectionString.Length;

      if (selectionLenght == 0)

      {

        return -1;

      }

      // into case insensitive mode?

      if ((options & FindOptions.MatchCase) == 0)

      {

        // Case-insensitive matching lowers both strings with the current culture and then compares
        // ordinally. Indices stay valid only while lowering keeps the length of the text
        // unchanged.
        selectionString = selectionString.ToLower(CultureInfo.CurrentCulture);

        findStr = findStr.ToLower(CultureInfo.CurrentCulture);

      }

      bool isWholeWordFound = false;

      bool isWholeWord = (options & FindOptions.WholeWord) != 0;

      bool isReverse = (options & FindOptions.Reverse) != 0;

      char[] aktSelectedStrArr = selectionString.ToCharArray();



      if (!isReverse)

      {

        resultStartPos = start;

      }

      else

      {

        // In reverse mode the start becomes the upper bound and the backward scan begins there.
        // The end parameter passed in is overwritten.
        end = start;

        start = 0;

        resultStartPos = end;

      }

      // run around until match

      while (!isWholeWordFound)

      {

        // find start

        resultStartPos = isReverse

                       ? SecureLastIndexOf(selectionString, findStr, resultStartPos, StringComparison.Ordinal)

                       : selectionString.IndexOf(findStr, resultStartPos, StringComparison.Ordinal);



        if (resultStartPos == -1 || !isWholeWord) // no match or no whole word selected?

        {

          break;

        }



        // search string found, word found?

        isWholeWordFound = resultStartPos - 1 < 0 || resultStartPos - 1 >= 0 && !Char.IsLetter(aktSelectedStrArr[resultStartPos - 1]);



        isWholeWordFound &= (resultStartPos + searchLenght >= selectionLenght)

                            || (resultStartPos + searchLenght < selectionLenght && !Char.IsLetter(aktSelectedStrArr[resultStartPos + searchLenght]));



        if (!isWholeWordFound)

        {

          if (isReverse)

          {

            // After a rejected reverse hit, the bound moves back by the search length from the
            // previous bound, not from the hit. Once it drops below 0, the search stops and -1 is
            // returned.
            end -= searchLenght;

            resultStartPos = end;

            if (end < 0)

            {

              break;

            }

          }

          else

          {

            // After a rejected forward hit, the scan resumes one search length further, so
            // overlapping occurrences starting inside the rejected hit are not tried.
            resultStartPos += searchLenght;

          }

        }

      }



      // select found string

      if (resultStartPos >= 0 &&

          (options & FindOptions.NoHighlight) == 0)

      {

        Select(resultStartPos, searchLenght);

      }

      return resultStartPos;

    }



    /// <summary>

    /// Gets the Position From Char Index.

    /// </summary>

    /// <param name="selectionStart">The position to be computed.</param>

    /// <returns>The Point</returns>

    public Point GetPositionFromCharIndex(int selectionStart)

    {

      return new Point(0, 0);

    }



    /// <inheritdoc cref="string.LastIndexOf(string,int,StringComparison)"/>

    private int SecureLastIndexOf(string text, string findStr, int index, StringComparison comparison)

    {

      // An out-of-range index returns -1 instead of letting string.LastIndexOf throw. This covers
      // the bound becoming negative or past the end during reverse whole-word scanning.
      if (index > text.Length)

      {

        return -1;

      }

      if (index < 0)

      {

        return -1;

      }

      int foundIndex = text.LastIndexOf(findStr, index, comparison);

      return foundIndex;

    }



    /// <summary>

    /// Updates the internal last selection from the current active textelement

    /// </summary>

    private void UpdateLastSelection()

    {

      TextBox aktTextBox = RealTextBox;

      if (aktTextBox != null)

      {

        m_LastSelectionStart = aktTextBox.SelectionStart;

        m_LastSelectionLength = aktTextBox.SelectionLength;

      }

    }



    private void ResetLastSelection()

    {

      m_LastSelectionStart = -1;

      m_LastSelectionLength = -1;

    }



    private void ShowLastSelection()

    {

      // if no last search selection ever exists (switched editor new or closed and reopened in session), nothing to do

      if (m_TextBoxSelectionDescriptor == null)

      {

        return;

      }

      // this implicitly calls Focus() on window, so it is placed before the true Focus()-call

      // if window is not focused, no text selection will be visible

      Select(m_TextBoxSelectionDescriptor.SelectionStart, m_TextBoxSelectionDescriptor.SelectionLength);



      Parent.Focus();

      this.Focus();

    }



    /// <summary>

    /// Sets the selected text

    /// </summary>

    /// <returns>true if the SelectedText is set, false otherwise</returns>

    private bool SetSelectedText()

    {

      if (SelectionStart > -1 &&

          SelectionLength > 0 &&

          Text != null &&

          SelectionStart + SelectionLength <= Text.Length)

      {

        // setting the SelectedText to the same value leads to a strange behavior:

        // the second time ("Textbox") does not start at char 29, but empty (start=end="Textbox".Length).

        // that's why we set it to the text at that position

        this.SelectedText = Text.Substring(SelectionStart, SelectionLength);

        return true;

      }

      return false;

    }



    /// <summary>

    /// Cut the selection to the ClipBoard

    /// </summary>

    private void Cut()

    {

      TextBox textBox = RealTextBox;

      if (textBox != null)

      {

        textBox.Cut();

      }

    }



    private void Copy()

    {

      TextBox textBox = RealTextBox;

      if (textBox != null)

      {

        textBox.Copy();

      }

    }



    /// <summary>

    /// Paste the ClipBoard

    /// </summary>

    private void Paste()

    {

      TextBox textBox = RealTextBox;

      if (textBox != null)

      {

        textBox.Paste();

      }

    }



    /// <summary>

    /// Restore the last selection.

    /// </summary>

    /// <returns>true if the selection is set, false otherwise</returns>

    private bool RestoreLastSelection()

    {

      if (m_LastSelectionStart >= 0 && m_LastSelectionLength > 0)

      {

        // The remembered range is selected and then its SelectedText is assigned so that the
        // replace can use it. This assumes the range still fits inside Text.
        Select(m_LastSelectionStart, m_LastSelectionLength);

        // fix 22780: setting the SelectedText is needed, that it can be replaced later. (TextBox-BUG?)

        this.SelectedText = Text.Substring(SelectionStart, SelectionLength);

        return true;

      }

      return false;

    }



    /// <summary>

    /// Resets the selection

    /// </summary>

    private void ResetSelection()

    {

      Select(0, 0);

    }



    /// <summary>

    /// Select the given range

    /// </summary>

    /// <param name="start">Start position</param>

    /// <param name="length">Length of selection</param>

    private void Select(int start, int length)

    {

      SelectionStart = start;

      SelectionLength = length;

    }



    #endregion Selection methods (find..)



    #endregion

    /// <summary>

    /// Control the kind of finding

    /// </summary>

    [Flags]

    protected enum FindOptions

    {

      /// <summary>

      /// No special option

      /// </summary>

      None = 0,

      /// <summary>

      /// Match the case of the search string

      /// </summary>

      MatchCase = 0x1,

      /// <summary>

      /// Reserve the direction of search

      /// </summary>

      Reverse = 0x2,

      /// <summary>

      /// Search for whole words

      /// </summary>

      WholeWord = 0x4,

      /// <summary>

      /// Don't higlight the seach string

      /// </summary>

      NoHighlight = 0x8

    };

    #endregion



    #region IUIControl Members



    bool IUIControl.Focus()

    {

      return base.Focus();

    }



    event EventHandler IUIControl.GotFocus

    {

      add

      {

        base.GotFocus += value;

      }

      remove

      {

        base.GotFocus -= value;

      }

    }

    event EventHandler IUIControl.LostFocus

    {

      add

      {

        base.LostFocus += value;

      }

      remove

      {

        base.LostFocus -= value;

      }

    }

    event CancelEventHandler IUIControl.Validating

    {

      add

      {

        base.Validating += value;

      }

      remove

      {

        base.Validating -= value;

      }

    }



    Graphics IUIControl.CreateGraphics()

    {

      return base.CreateGraphics();

    }



    Rectangle IUIControl.Bounds

    {

      get

      {

        return base.Bounds;

      }

      set

      {

        base.Bounds = value;

      }

    }



    Size IUIControl.Size

    {

      get

      {

        return base.Size;

      }

      set

      {

        base.Size = value;

      }

    }



    int IUIControl.Height

    {

      get

      {

        return Height;

      }

      set

      {

        base.Height = value;

      }

    }



    int IUIControl.Width

    {

      get

      {

        return Width;

      }

      set

      {

        base.Width = value;

      }

    }



    int IUIControl.Top

    {

      get

      {

        return Top;

      }

      set

      {

        base.Top = value;

      }

    }



    bool IUIControl.IsDisposed

    {

      get

      {

        return base.IsDisposed;

      }

    }



    Point IUIControl.PointToScreen(Point point)

    {

      return base.PointToScreen(point);

    }



    Point IUIControl.PointToClient(Point point)

    {

      return base.PointToClient(point);

    }

    void IUIControl.SuspendLayout()

    {

      base.SuspendLayout();

    }

    void IUIControl.ResumeLayout()

    {

      base.ResumeLayout();

    }



    #endregion

  }

}
