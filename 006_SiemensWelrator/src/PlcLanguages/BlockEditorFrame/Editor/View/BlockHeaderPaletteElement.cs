/*
 * Shows a block's title and an editable, collapsible comment box as the header above a block
 * editor. Setting BlockEditorLogic subscribes to the code block's property changes and calls
 * UpdateData, which copies the header title and comment into the UI. User edits go the other way.
 * TextChanging and title changes ask ContentsChanging listeners first, and validation then builds
 * a header-change command and runs it through the command processor before refreshing.
 * m_SuppressUpdate and m_IsValidatingFlag stop these two paths from re-entering each other.
 * InitChildContainer must run before BlockEditorLogic is set, because UpdateData and the setter
 * use m_CommentHost without a null check.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Siemens.Automation.CommonServices.UI;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Host;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Navigation;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Interactive;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Actions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.UIControls;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.CommonServices.EditorControls.TextBox;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Automation.CommonServices.EditorControls.Host;
using Siemens.Welrator.PlcLanguages.GlobalSearch;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
  /// <summary>
  /// Palette element showing the block title and the block comment in the block editor header
  /// </summary>
  public class BlockHeaderPaletteElement : LanguagePaletteBaseElement, IBlockHeaderPalette, ILanguagePaletteBase
  {

    /// <summary>
    /// Height of the comment part alone. GetExpandedSize adds HeaderHeight to it, and both
    /// size-changed handlers refresh it.
    /// </summary>
    private int m_CommentWantedHeight;

    /// <summary>
    /// Static, so every instance shares the one prompt string, which CommentDefault creates on
    /// first use.
    /// </summary>
    private static MultiLanguageString s_CommentDefault;

    /// <summary>
    /// Tested at the start of ValidateComment and held through its using scope, so a nested
    /// validation caused by the executed command returns at once.
    /// </summary>
    private readonly Flag m_IsValidatingFlag = new Flag();

    /// <summary>
    /// Created in InitChildContainer. Most members dereference it directly, so they need
    /// InitChildContainer to have run first.
    /// </summary>
    private IBlockHeaderCommentHost m_CommentHost;
    /// <summary>
    /// Common logic for the block views
    /// </summary>
    private BlockEditorLogicBase m_BlockEditorLogic;

    /// <summary>
    /// Supress the auomatical update of the control caused by a data change if the function
    /// was caused by it's own UI.
    /// </summary>
    private bool m_SuppressUpdate;

    /// <summary>
    /// Taken from the language service container and may be null. Only its "ReadOnly" setting is
    /// read here.
    /// </summary>
    private IDisplaySettings m_DisplaySettings;

    /// <summary>
    /// Set in the BlockEditorLogic setter. The PageUp/PageDown handlers call it without a null
    /// check, so they need the logic to be set first.
    /// </summary>
    private INavigationManager m_NavigationManager;

    /// <summary>
    /// Raised by OnContentsChanging before a title or comment edit is accepted. A listener that
    /// sets Cancel rejects the edit.
    /// </summary>
    public event CancelEventHandler ContentsChanging;

    /// <summary>
    /// Host of the comment text box
    /// </summary>
    protected IBlockHeaderCommentHost CommentHost
    {
      get
      {
        return m_CommentHost;
      }
      set
      {
        m_CommentHost = value;
      }
    }

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public BlockHeaderPaletteElement() : base(true)
    {
      // WantedSize depends on Collapsed, so each collapse or expand asks the owner for a new
      // layout.
      CollapsedChanged += This_CollapsedChanged;
      // TitleBox and HeaderElement come from the base class and are checked because they may not
      // exist at this point.
      if (TitleBox != null)
      {
        TitleBox.PageScroll += TitleBox_PageScroll;
      }
      if (HeaderElement != null)
      {
        HeaderElement.KeyDown += HeaderElement_KeyDown;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Detaching from the code block stops its PropertyChanged event from holding a reference
        // to this element after disposal.
        if (m_BlockEditorLogic != null)
        {
          m_BlockEditorLogic.CodeBlock.PropertyChanged -= CodeBlock_PropertyChanged;
        }

        // Detaches the comment host and text box handlers, so a disposed element no longer reacts
        // to the host.
        if (null != m_CommentHost)
        {
          m_CommentHost.SizeChanged -= CommentElement_SizeChanged;
          m_CommentHost.CommentTextBox.GotFocus -= CommentBox_GotFocus;
          m_CommentHost.CommentTextBox.TextValidated -= CommentTextBox_Validated;
          m_CommentHost.CommentTextBox.SizeChanged -= CommentBox_SizeChanged;
          m_CommentHost.CommentTextBox.DragOver -= CommentBox_DragOver;
          m_CommentHost.CommentTextBox.TextChanging -= CommentBox_TextChanging;
          m_CommentHost.CommentTextBox.PageScroll -= CommentBox_PageScroll;
          m_CommentHost.CommentTextBox.ContainedTextBoxMouseMove -= CommentTextBox_MouseMove;
        }

        if (null != m_DisplaySettings)
        {
          m_DisplaySettings.SettingChanged -= DisplaySettings_SettingChanged;
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Init member UIElements and set this.ChildContainer
    /// </summary>
    public void InitChildContainer()
    {
      m_CommentHost = (IBlockHeaderCommentHost)new BlockHeaderCommentHost();
      // Starts the host at the text box width and 25 pixels high, scaled for the current DPI.
      m_CommentHost.Size = new Size(m_CommentHost.CommentTextBox.Width, DpiAwarenessHelper.GetScaledValue(25));
      m_CommentHost.SizeChanged += CommentElement_SizeChanged;
      m_CommentHost.CommentTextBox.GotFocus += CommentBox_GotFocus;
      m_CommentHost.CommentTextBox.TextValidated += CommentTextBox_Validated;
      m_CommentHost.CommentTextBox.SizeChanged += CommentBox_SizeChanged;
      m_CommentHost.CommentTextBox.DragOver += CommentBox_DragOver;
      m_CommentHost.CommentTextBox.ContainedTextBoxMouseMove += CommentTextBox_MouseMove;
      m_CommentHost.CommentTextBox.TextChanging += CommentBox_TextChanging;
      m_CommentHost.CommentTextBox.PageScroll += CommentBox_PageScroll;
      m_CommentHost.CommentTextBox.KeyDown += CommentTextBox_KeyDown;

      this.MultiLanguageCaption = new MultiLanguageString("HeadingBlockTitle", typeof(GeneralResources));

      // The element height is the comment height plus the header strip. For example, a comment of
      // 25 and a HeaderHeight of 20 give 45.
      m_CommentWantedHeight = m_CommentHost.Height;
      base.Height = m_CommentWantedHeight + HeaderHeight;

      // Goes through the ChildContainer property below, which resizes this element to fit the
      // child plus the header.
      ChildContainer = m_CommentHost.Instance as UIElement;
    }

    /// <summary>
    /// Handle up/down key on comment field
    private void CommentTextBox_KeyDown(object sender, KeyEventArgs e)
    {
      HandleNavigation_KeyDown(e);
    }

    /// <summary>
    /// Handle mouse dragging (for scrolling), the text box view forwards such
    /// an event, but couldn't scroll as the block editor has the scroll bars.
    /// </summary>
    private void CommentTextBox_MouseMove(object sender, MouseEventArgs e)
    {
      // Returns without scrolling when the editor control does not support auto-scroll.
      IAutoScroll autoScroll = m_BlockEditorLogic.BlockEditorControlBase as IAutoScroll;
      if (autoScroll == null)
      {
        return;
      }

      // Converts the location to screen coordinates in the sender's coordinate space when the
      // sender is a UIElement, otherwise in this element's.
      Point mousePositionOnScreen = (sender is UIElement) ?
                                      ((UIElement)sender).PointToScreen(e.Location) :
                                      PointToScreen(e.Location);

      // A non-zero Button means a mouse button is held, so auto-scroll treats the move as a drag.
      autoScroll.Process(mousePositionOnScreen, (e.Button != 0), false, (sender is IUIControl) ? (IUIControl)sender : null);
    }

    /// <summary>
    /// Default string when title is empty - will be shown in gray
    /// </summary>
    public MultiLanguageString CommentDefault
    {
      get
      {
        return s_CommentDefault ?? (s_CommentDefault = new MultiLanguageString("HeadingBlockCommentDefault", typeof(GeneralResources)));
      }
    }

    /// <summary>
    /// Update the content of the header data
    /// </summary>
    private void UpdateData()
    {
      // Avoid endless recursion
      if (m_SuppressUpdate)
      {
        return;
      }

      // The prompt is assigned only the first time, while PromptText is still null.
      if (m_CommentHost.CommentTextBox.PromptText == null)
      {
        // Let the text field show the gray 'Insert comment here' string
        m_CommentHost.CommentTextBox.PromptText = this.CommentDefault;
      }

      if (HasTitle)
      {
        this.Title = this.m_BlockEditorLogic.CodeBlock.Header.Title;
      }

      // The box is rewritten only when its text differs from the block's comment, so an unchanged
      // comment keeps its caret. A null current text always forces a rewrite.
      string currentCommentText = m_CommentHost.CommentTextBox.Text;
      string newCommentText = m_BlockEditorLogic.CodeBlock.Header.Comment;
      if (currentCommentText == null ||
          !String.Equals(currentCommentText, newCommentText, StringComparison.InvariantCulture))
      {
        // The selection is read before the text is replaced, because replacing it may move the
        // caret.
        int currentSelectionStart = m_CommentHost.CommentTextBox.SelectionStart;
        int currentSelectionLength = m_CommentHost.CommentTextBox.SelectionLength;

        // An empty or null block comment leaves the box empty, so the gray prompt text is shown
        // instead.
        if (String.IsNullOrEmpty(newCommentText))
        {
          m_CommentHost.CommentTextBox.Text = string.Empty;
        }
        else
        {
          m_CommentHost.SetCommentText(newCommentText);
        }
        // A negative start means there was no caret, so the whole new text is selected instead.
        // For example, a new comment "Motor" gives start 0 and length 5.
        if (currentSelectionStart >= 0)
        {
          ///m_CommentHost.CommentTextBox upd/downdate may destroy current caret position
          ///and consequently current selection settings too. Restore both by using
          ///claculated currentSelectionStart/currentSelectionLength.
          m_CommentHost.CommentTextBox.SelectionStart = currentSelectionStart;
          m_CommentHost.CommentTextBox.SelectionLength = currentSelectionLength;
        }
        else
        {
          m_CommentHost.CommentTextBox.SelectionStart = 0;
          m_CommentHost.CommentTextBox.SelectionLength = m_CommentHost.CommentTextBox.Text.Length;
        }
      }
      // Clearing Modified makes the refresh count as unchanged, so the next validation does not
      // turn it into a command.
      m_CommentHost.CommentTextBox.Modified = false;
    }

    /// <summary>
    /// Handle up/down key on header title, comment field
    private void HandleNavigation_KeyDown(KeyEventArgs e)
    {
      // It's the user keyboard responsibility to handle the event
      if (e.Handled)
      {
        // It's the user keyboard responsibility to handle the event
        return;
      }

      // PageUp and PageDown move to the previous or next item in the current block. Handled is set
      // only when such an item exists, so at the first or last item the key is not consumed. Other
      // keys are left untouched.
      Keys key = e.KeyData;
      switch (key)
      {
        case Keys.PageUp:
          NavigationResult result = m_NavigationManager.Navigate(NavigationScope.CurrentBlock, NavigationType.Prev);
          e.Handled = (result == NavigationResult.Exist);
          break;

        case Keys.PageDown:
          NavigationResult result1 = m_NavigationManager.Navigate(NavigationScope.CurrentBlock, NavigationType.Next);
          e.Handled = (result1 == NavigationResult.Exist);
          break;
      }
    }

    /// <summary>
    /// used at navigation to make the comment visible, if it is collapsed
    /// </summary>
    public void ForceVisible(bool toTitle)
    {
      // Expands the header, asks the owner to scroll to the top-left of the document, and then
      // focuses the title or the comment.
      Collapsed = false;

      OnScrollToPointRequest(new ScrollToRequestArgs(ScrollType.Document, new Point(0, 0),
                             ScrollAnchorType.TopLeft, false));

      if (toTitle)
      {
        TitleBox.Focus();
      }
      else
      {
        m_CommentHost.Focus();
        m_CommentHost.CommentTextBox.PositCaret(new Point(0, m_CommentHost.Height));
      }
    }

    /// <summary>
    /// Navigate in block editor header
    /// </summary>
    /// <param name="arguments"></param>
    /// <param name="scrollHandler"></param>
    /// <returns></returns>
    public bool GotoPosition(NameObjectCollection arguments, IScrollHandler scrollHandler)
    {
      return GotoGSR(arguments, scrollHandler);
    }

    /// <summary>
    /// The wanted size of the control.
    /// </summary>
    public override Size WantedSize
    {
      get
      {
        // Collapsed, it keeps the base width and shows only the header strip. Expanded, it is 300
        // DPI-scaled pixels wide and as tall as the header plus the comment.
        Size size = Collapsed ? new Size(base.WantedSize.Width, HeaderHeight) : GetExpandedSize();
        return size;
      }
    }

    /// <summary>
    /// Reading returns the computed WantedSize. Writing forwards to the WantedSize setter inherited
    /// from the base class.
    /// </summary>
    public override Size ContentSize
    {
      get
      {
        return WantedSize;
      }
      set
      {
        WantedSize = value;
      }
    }

    /// <summary>
    /// Request a new layout/sizeupdate
    /// </summary>
    public override event EventHandler RequestResize;

    /// <summary>
    ///  A scrollupdate is requested.
    /// </summary>
    public override event EventHandler<ScrollToRequestArgs> ScrollToRequest;

    /// <summary>
    /// Place the caret position of the best matching UI element in the passed UI Element.
    /// If a point is outside the block view buuble the caret will be reset to the
    /// title box.
    /// </summary>
    /// <param name="newPosition">The new position</param>
    public override void PositCaret(Point newPosition)
    {
      // Points above the comment's top edge in screen coordinates focus this element, and all
      // other points go to the comment box. For example, with the comment's top at screen y 400, y
      // 380 focuses the element and y 420 places the caret in the comment. If the host is not a
      // UIElement, the rectangle is empty with top 0.
      if (m_CommentHost != null)
      {
        UIElement _commentCollapsableTextBox = m_CommentHost.Instance as UIElement;
        Rectangle commentTextRectScreen = _commentCollapsableTextBox != null ? _commentCollapsableTextBox.RectangleToScreen(m_CommentHost.Bounds) : Rectangle.Empty;
        if (newPosition.Y < commentTextRectScreen.Top)
        {
          Focus();
        }
        else
        {
          m_CommentHost.CommentTextBox.PositCaret(newPosition);
        }
      }
    }

    /// <summary>
    /// Get comment box
    /// </summary>
    public ICollapsableTextBox CommentBox
    {
      get
      {
        // Throws a NullReferenceException if InitChildContainer has not run.
        return m_CommentHost.CommentTextBox;
      }
    }

    /// <summary>
    /// Ensure all elements of header are readonly/ not readonly
    /// </summary>
    public bool ReadOnly
    {
      get
      {
        // Reports only the title box's state. The setter applies the value to both boxes.
        return TitleBox.ReadOnly;
      }
      set
      {
        TitleBox.ReadOnly = value;
        m_CommentHost.CommentTextBox.ReadOnly = value;
      }
    }

    public Size GetExpandedSize()
    {
      return new Size(DpiAwarenessHelper.GetScaledValue(300), m_CommentWantedHeight + HeaderHeight);
    }

    /// <summary>
    /// Returns false only when there is no comment box. Otherwise it returns true.
    /// </summary>
    protected override bool GotoAndSelectComment(int selectionStart, int selectionLength, IScrollHandler scrollHandler)
    {
      if (m_CommentHost == null || m_CommentHost.CommentTextBox == null)
      {
        return false;
      }

      ICollapsableTextBox commentTextBox = m_CommentHost.CommentTextBox;
      // A negative start or a zero length counts as having no range, so the whole comment is
      // scrolled into the centre instead of selected. For example, start 4 with length 0 takes
      // this branch.
      if (selectionStart < 0 || selectionLength <= 0)
      {
        // use whole control region to scroll
        Rectangle commentRegion = new Rectangle(PointToScreen(commentTextBox.Location), commentTextBox.Size);
        scrollHandler.InvokeScrollTo(new ScrollToRequestArgs(ScrollType.Regions, commentRegion, ScrollAnchorType.Center, true, false, true));

        // Allow scroll before layouting
        commentTextBox.ForceVisible();
      }
      else
      {
        // With a valid range, it selects the matched text and relies on ForceVisible to bring it
        // into view.
        commentTextBox.SelectionStart = selectionStart;
        commentTextBox.SelectionLength = selectionLength;

        // Allow scroll before layouting
        commentTextBox.ForceVisible();
      }

      return true;
    }

    /// <summary>
    /// Global search uses this key to route a match in the block comment to this element.
    /// GSRTitleKey below does the same for the title.
    /// </summary>
    protected override string GSRCommentKey
    {
      get
      {
        return GlobalSearchNavigationArgumentConstants.MatchedFieldName_BlockComment;
      }
    }

    protected override string GSRTitleKey
    {
      get
      {
        return GlobalSearchNavigationArgumentConstants.MatchedFieldName_BlockTitle;
      }
    }

    /// <summary>
    /// Uses the same PageUp/PageDown navigation as HandleNavigation_KeyDown but does not test
    /// e.Handled first, and other keys go to the base class.
    /// </summary>
    protected override void OnTitleElementKeyDown(KeyEventArgs e)
    {
      Keys key = e.KeyData;
      switch (key)
      {
        case Keys.PageUp:
          NavigationResult result = m_NavigationManager.Navigate(NavigationScope.CurrentBlock, NavigationType.Prev);
          e.Handled = (result == NavigationResult.Exist);
          break;

        case Keys.PageDown:
          NavigationResult result1 = m_NavigationManager.Navigate(NavigationScope.CurrentBlock, NavigationType.Next);
          e.Handled = (result1 == NavigationResult.Exist);
          break;

        default:
          base.OnTitleElementKeyDown(e);
          break;
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Navigation runs first, but the base handler is called even when the key was consumed.
      HandleNavigation_KeyDown(e);
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Checks, if the actual Point is near the title control
    /// and process it.
    /// </summary>
    ///
    /// <param name="position">The actual point</param>
    ///
    /// <returns>True if processed.</returns>
    protected override bool CheckDragScrolling(Point position)
    {
      // Requires the editor control to support auto-scroll, because the cast result is used
      // directly.
      IAutoScroll autoScroll = m_BlockEditorLogic.BlockEditorControlBase as IAutoScroll;
      return autoScroll.Process(position, true);
    }

    /// <summary>
    /// OnRequestResize and OnScrollToPointRequest raise their events only when there are
    /// subscribers.
    /// </summary>
    protected virtual void OnRequestResize()
    {
      if (RequestResize != null)
      {
        RequestResize(this, EventArgs.Empty);
      }
    }

    protected virtual void OnScrollToPointRequest(ScrollToRequestArgs args)
    {
      if (ScrollToRequest != null)
      {
        ScrollToRequest(this, args);
      }
    }

    protected override bool OnTitleChanging()
    {
      try
      {
        // Suppressing UpdateData while listeners are asked stops a refresh they trigger from
        // overwriting the title being edited. The base check runs only when the listeners allow
        // the change.
        m_SuppressUpdate = true;
        return OnContentsChanging() && base.OnTitleChanging();
      }
      finally
      {
        m_SuppressUpdate = false;
      }
    }
    protected override void OnTitleChanged()
    {
      base.OnTitleChanged();

      // Records the title change as a command holding the new and old titles, so it can be undone.
      // Only a successful command refreshes the UI from the block.
      ICommandProcessor commandProcessor = (ICommandProcessor)m_BlockEditorLogic.LanguageServiceContainer.GetLanguageService(typeof(ICommandProcessor));

      ICommand command = BlockHeaderChange.BuildCommand(commandProcessor, m_BlockEditorLogic, BlockHeaderChange.ChangeType.BlockTitle, Title, OldTitle);
      commandProcessor.Execute(command);
      if (command.CommandResult.ReturnCode == CommandReturnCodes.Success)
      {
        UpdateData();
        return;
      }
    }

    public override void OnCurrentGUILanguageChange()
    {
      base.OnCurrentGUILanguageChange();

      // Refreshes the title, comment and prompt after the user interface language changes.
      UpdateData();
    }
    /// <summary>
    /// Returns the title box and the comment host (not its inner text box), each only when present.
    /// </summary>
    public override System.Collections.Generic.List<IUIControl> GetChildUIControls()
    {
      System.Collections.Generic.List<IUIControl> childControls = new System.Collections.Generic.List<IUIControl>();

      if (TitleBox != null)
      {
        childControls.Add(this.TitleBox as IUIControl);
      }

      if (null != m_CommentHost.CommentTextBox)
      {
        childControls.Add(this.m_CommentHost as IUIControl);
      }

      return childControls;
    }

    protected override void OnDragOver(DragEventArgs drgevent)
    {
      IAutoScroll autoScroll = m_BlockEditorLogic.BlockEditorControlBase as IAutoScroll;
      // The base drag handling runs only when auto-scroll did not take the drag.
      if (!autoScroll.Process(new Point(drgevent.X, drgevent.Y), true))
      {
        base.OnDragOver(drgevent);
      }
    }

    /// <summary>
    /// Returns true when no one listens or no listener cancels. The block is marked dirty only when
    /// listeners exist and none cancels, so with no subscribers nothing is marked.
    /// </summary>
    protected virtual bool OnContentsChanging()
    {
      if (ContentsChanging != null)
      {
        CancelEventArgs e = new CancelEventArgs();

        ContentsChanging(this, e);
        if (!e.Cancel)
        {
          m_BlockEditorLogic.SetDirty(BlockLogic.TimestampRelevance.Implicitly);
        }

        // If e.Cancel is true, the change has been rejected!
        return (e.Cancel == false);
      }
      return true;
    }

    public override void ValidateData()
    {
      // Needed for title change validation
      base.ValidateData();

      ValidateComment();
    }

    /// <summary>
    /// Like the delete, paste and cut overrides below, this always returns false for this element.
    /// </summary>
    protected override bool ReactToCopy
    {
      get
      {
        return false;
      }
    }

    protected override bool ReactToDelete
    {
      get
      {
        return false;
      }
    }

    protected override bool ReactToPaste
    {
      get
      {
        return false;
      }
    }

    protected override bool ReactToCut
    {
      get
      {
        return false;
      }
    }

    private void ValidateComment()
    {
      if (m_IsValidatingFlag)
      {
        return;
      }

      using (m_IsValidatingFlag.Set())
      {
        // Stops when the editor is being disposed or the block, its core object or its deleted
        // state rules out an edit.
        if (m_BlockEditorLogic.BlockEditorControlBase.Disposing || m_BlockEditorLogic.CodeBlock == null || m_BlockEditorLogic.CodeBlock.CoreObject == null || m_BlockEditorLogic.CodeBlock.CoreObject.IsDeleted)
        {
          return;
        }

        // Only issue change if something changed compared to the last control
        // validations as the validate can be called by the command processor
        // from changes caused by the command it executed itself.
        if (m_CommentHost.CommentTextBox.Modified)
        {
          ICommandProcessor commandProcessor = (ICommandProcessor)m_BlockEditorLogic.LanguageServiceContainer.GetLanguageService(typeof(ICommandProcessor));
          // A null text is sent as an empty comment, and the text box's OldText serves as the
          // previous value for undo.
          ICommand command = BlockHeaderChange.BuildCommand(commandProcessor, m_BlockEditorLogic,
                                                            BlockHeaderChange.ChangeType.BlockComment,
                                                            (m_CommentHost.CommentTextBox.Text ?? string.Empty),
                                                            m_CommentHost.CommentTextBox.OldText);
          // update to do not record the same command twice
          m_CommentHost.CommentTextBox.OldText = m_CommentHost.Text;

          commandProcessor.Execute(command);

          if (command.CommandResult.ReturnCode == CommandReturnCodes.Success)
          {
            // Resets the box from the block, which also clears Modified.
            UpdateData();
            return;
          }
        }
      }
    }
    #region event handler

    private void CommentBox_GotFocus(object sender, EventArgs e)
    {
      // Remembers the comment as the focused child, and GetState reads this to save which part had
      // focus.
      LastActiveChildUIControl = m_CommentHost;
    }

    private void CommentTextBox_Validated(object sender, EventArgs e)
    {
      ValidateComment();
    }

    private void CommentBox_SizeChanged(object sender, EventArgs e)
    {
      // Uses the inner text box's height, while CommentElement_SizeChanged uses the host's.
      // Whichever fires last sets m_CommentWantedHeight.
      m_CommentWantedHeight = m_CommentHost.CommentTextBox.Height;
      if (RequestResize != null)
      {
        RequestResize(this, EventArgs.Empty);
      }
    }

    private void This_CollapsedChanged(object sender, EventArgs e)
    {
      OnRequestResize();
    }

    private void CommentBox_DragOver(object sender, DragEventArgs e)
    {
      CheckDragScrolling(new Point(e.X, e.Y));
    }

    private void DisplaySettings_SettingChanged(object sender, DisplaySettingChangedEventArgs argument)
    {
      // Only the "ReadOnly" setting is handled. A null value repaints the comment without changing
      // it and leaves the title alone. A non-null value is applied to each box whose state
      // differs.
      if (argument.Name == "ReadOnly")
      {
        if (argument.Value == null || (bool)m_CommentHost.CommentTextBox.ReadOnly != (bool)argument.Value)
        {
          if (argument.Value != null)
          {
            m_CommentHost.CommentTextBox.ReadOnly = (bool)argument.Value;
          }
          m_CommentHost.CommentTextBox.Invalidate();
        }

        if (argument.Value != null && TitleBox.ReadOnly != (bool)argument.Value)
        {
          TitleBox.ReadOnly = (bool)argument.Value;
          TitleBox.Invalidate();
        }
      }
    }

    private void CommentBox_TextChanging(object sender, CancelEventArgs e)
    {
      try
      {
        m_SuppressUpdate = true;

        // A rejection from ContentsChanging cancels the keystroke. The suppression stops listeners
        // from triggering UpdateData during the edit.
        e.Cancel = !OnContentsChanging();
      }
      finally
      {
        m_SuppressUpdate = false;
      }
    }

    private void CommentBox_PageScroll(object sender, PageScrollEventArgs e)
    {
      // Forwards the page-scroll direction to the owner as a scroll request, because the scroll
      // bars belong to the block editor. The title box handler below does the same.
      OnScrollToPointRequest(new ScrollToRequestArgs(e.Direction, Point.Empty, false, true));
    }

    private void TitleBox_PageScroll(object sender, PageScrollEventArgs e)
    {
      OnScrollToPointRequest(new ScrollToRequestArgs(e.Direction, Point.Empty, false, true));
    }

    private void HeaderElement_KeyDown(object sender, KeyEventArgs e)
    {
      // Starts at NoNext, so for any other key, and when no target exists, Handled ends up false
      // and overwrites any earlier value.
      NavigationResult navigationResult = NavigationResult.NoNext;
      Keys key = e.KeyData;
      switch (key)
      {
        case Keys.PageUp:
          navigationResult = m_NavigationManager.Navigate(NavigationScope.CurrentBlock,
                                                          NavigationType.Prev);
          break;

        case Keys.PageDown:
          navigationResult = m_NavigationManager.Navigate(NavigationScope.CurrentBlock,
                                                          NavigationType.Next);
          break;
      }

      e.Handled = (navigationResult == NavigationResult.Exist);
    }

    #endregion event handler

    /// <summary>
    /// Hides the base property so that setting the child also sizes this element for the header. A
    /// null value throws.
    /// </summary>
    public new UIElement ChildContainer
    {
      get
      {
        return base.ChildContainer;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }

        // The child's height is saved because assigning it to the base may change it. It is
        // restored after this element is sized. For example, a child of 25 and a scaled
        // HeaderHeight of 20 give an element height of 45, with the child back at 25.
        int childContainerOldHeight = value.Height;
        int newHeight = value.Height + DpiAwarenessHelper.GetScaledValue(HeaderHeight);

        // Set the proper size from the properties widht and height.
        base.ChildContainer = value;

        // To ensure that the blank stuff (WantedSize) is added to the height.
        base.Size = new Size(base.Width, newHeight);

        // restore childs below height.
        value.Height = childContainerOldHeight;
      }
    }

    private void CodeBlock_PropertyChanged(string property)
    {
      // Only title, comment and modified-state changes refresh the header. Other properties are
      // ignored.
      if (property == "Title" || property == "Comment" || property == "Modified")
      {
        UpdateData();
      }
    }

    /// <summary>
    /// Adjust the height of the header element to the size of its child
    /// </summary>
    private void CommentElement_SizeChanged(object sender, EventArgs e)
    {
      // ContentSize is read before and after the container height changes, and the size-changed
      // event is raised only when the height actually differs.
      m_CommentWantedHeight = m_CommentHost.Size.Height;
      if (this.ContainerHeight != m_CommentWantedHeight)
      {
        Size oldSize = this.ContentSize;

        ContainerHeight = m_CommentWantedHeight;

        Size newSize = this.ContentSize;
        this.OnContentSizeChanged(new ControlResizeEventArgs(oldSize, newSize));
      }
    }

    /// <summary>
    /// Common logic for the block views
    /// </summary>
    public BlockEditorLogicBase BlockEditorLogic
    {
      get
      {
        return m_BlockEditorLogic;
      }
      // Rejects null, listens to the block, and fills the UI. It then applies the "ReadOnly"
      // display setting to the comment, and to the title only if one exists, and fetches the
      // navigation manager.
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value", "Invalid block logic");
        }

        m_BlockEditorLogic = value;
        m_BlockEditorLogic.CodeBlock.PropertyChanged += CodeBlock_PropertyChanged;
        UpdateData();

        m_DisplaySettings = m_BlockEditorLogic.LanguageServiceContainer.GetLanguageService(typeof(IDisplaySettings)) as IDisplaySettings;
        if (m_DisplaySettings != null)
        {
          m_DisplaySettings.SettingChanged += DisplaySettings_SettingChanged;
          m_CommentHost.CommentTextBox.ReadOnly = (bool)m_DisplaySettings["ReadOnly"];
        }

        m_NavigationManager = m_BlockEditorLogic.LanguageServiceContainer.GetLanguageService(typeof(INavigationManager)) as INavigationManager;
        if (HasTitle && m_DisplaySettings != null)
        {
          TitleBox.ReadOnly = (bool)m_DisplaySettings["ReadOnly"];
        }
      }
    }

    /// <summary>
    /// Show maps to SessionSave and Hide to ViewSwitch, and any other reason yields null. Because
    /// GetState handles only SessionSave and UndoRedo, Hide also yields null.
    /// </summary>
    public object GetSession(SessionReason sessionReason)
    {
      switch (sessionReason)
      {
        case SessionReason.Show:
          return GetState(EditorSessionReason.SessionSave);
        case SessionReason.Hide:
          return GetState(EditorSessionReason.ViewSwitch);
      }

      return null;
    }

    /// <summary>
    /// Uses the same mapping as GetSession. Other reasons leave the element unchanged.
    /// </summary>
    public void RestoreSession(object session, SessionReason sessionReason)
    {
      switch (sessionReason)
      {
        case SessionReason.Show:
          ApplyState(session, EditorSessionReason.SessionSave);
          break;
        case SessionReason.Hide:
          ApplyState(session, EditorSessionReason.ViewSwitch);
          break;
      }
    }

    /// <summary>
    /// Saves which part had focus. No recorded child means the header, the comment host means the
    /// comment with its text box state, and the extra element means the title with its own state if
    /// it has one. Any other child, or any other reason, gives null.
    /// </summary>
    public object GetState(EditorSessionReason reason)
    {
      switch (reason)
      {
        case EditorSessionReason.SessionSave:
        case EditorSessionReason.UndoRedo:
          {
            IUIControl lastActiveChildUiControl = LastActiveChildUIControl;
            if (lastActiveChildUiControl == null)
            {
              return new SessionState(null, PaletteComponent.Header, null);
            }

            if (lastActiveChildUiControl.Instance == m_CommentHost)
            {
              object commentState = ((IEditorSessionState)m_CommentHost.CommentTextBox).GetState(reason);
              return new SessionState(null, PaletteComponent.Comment, commentState);
            }

            if (lastActiveChildUiControl.Instance == ExtraElement)
            {
              object titleState = (ExtraElement as IEditorSessionState)?.GetState(reason);
              return new SessionState(null, PaletteComponent.Title, titleState);
            }

            return null;
          }
      }

      return null;
    }

    /// <summary>
    /// Ignores any state that is not a SessionState. Otherwise it focuses the saved part and, for
    /// the comment or title, restores that part's own state.
    /// </summary>
    public void ApplyState(object state, EditorSessionReason reason)
    {
      switch (reason)
      {
        case EditorSessionReason.SessionSave:
        case EditorSessionReason.UndoRedo:
          {
            var sessionState = state as SessionState;
            if (sessionState == null)
            {
              return;
            }

            switch (sessionState.FocusedComponent)
            {
              case PaletteComponent.Comment:
                {
                  m_CommentHost.CommentTextBox.Focus();
                  ((IEditorSessionState)m_CommentHost.CommentTextBox).ApplyState(sessionState.ComponentUndoState, reason);
                  break;
                }
              case PaletteComponent.Header:
                HeaderElement.Focus();
                break;
              case PaletteComponent.Title:
                {
                  ExtraElement.Focus();
                  (ExtraElement as IEditorSessionState)?.ApplyState(sessionState.ComponentUndoState, reason);
                  break;
                }
            }
            break;
          }
      }
    }

    /// <summary>
    /// Forwards the interface's SizeChanged event to the base control's event.
    /// </summary>
    event EventHandler ILanguagePaletteBase.SizeChanged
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
  }
}
