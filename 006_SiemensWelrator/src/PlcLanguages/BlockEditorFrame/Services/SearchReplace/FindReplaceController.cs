#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Properties;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace
{
  /// <summary>
  /// This class will coordinate the different find/replace actions.
  /// </summary>
  public class FindReplaceController : FindReplaceConnectorBase, IDisposable
  {
    private List<IFindReplaceActions> m_FindReplaceActions;

    /// <summary>
    /// The active find/replace action.
    /// </summary>
    private IFindReplaceActions m_ActiveActions;

    private readonly IExtendedFindReplaceMessageBoxHelper m_MessageBoxHelper;

    /// <summary>
    /// includes the last find text
    /// </summary>
    private string m_LastFindText = string.Empty;

    /// <summary>
    /// include the active editor service. Will be used to register to event "ActiveViewChanged"
    /// for getting the active editor information.
    /// </summary>
    private readonly IActiveEditorService m_ActiveEditorService;

    private readonly IDynamicActiveViewFrameDetourFactory m_DetourFactory;

    private Action ActionAfterEditorSwitched { get; set; }
    private bool m_ReplaceMode;
    /// <summary>
    /// Summed by replace-all over all actions and read by LogReplaceAllMessage, so it must be
    /// complete before EndOfEditorReached is called.
    /// </summary>
    private int m_NumberOfItemsReplaced;
    /// <summary>
    /// True means the next wrap question is asked even if nothing has been found yet. It is set to
    /// false after the user agrees to wrap, and back to true when the pass ends.
    /// </summary>
    private bool m_StartFromBeginning = true;

    /// <summary>
    /// active find/replace handler action if view has changed
    /// </summary>
    private IFindReplaceActions m_PreviousActiveActions;

    private const string c_BlockEditorFrameFeedback = "BlockEditorFrameFeedback";
    private FoundState m_FoundState;
    private ICommandProcessor m_CommandProcessor;
    public ICommandProcessor CommandProcessor
    {
      get => m_CommandProcessor;
      set => m_CommandProcessor = value;
    }

    /// <summary>
    /// defines if find/replace should continue looking for results in another editor
    /// </summary>
    private bool m_Continue;

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="findReplaceActions">
    /// an array of findReplaceActions. Can NOT contain null values. Must
    /// have at least one item (check is automatically done)
    /// </param>
    /// <param name="activeEditorService">
    /// the (global) activeEditor service
    /// </param>
    public FindReplaceController
    (
      IList<IFindReplaceActions> findReplaceActions,
      IActiveEditorService activeEditorService,
      IExtendedFindReplaceMessageBoxHelper messageBoxHelper,
      IDynamicActiveViewFrameDetourFactory detourFactory)
    {
      // Perform some checks.
      if (findReplaceActions == null) throw new ArgumentNullException("findReplaceActions");
      
      m_DetourFactory = detourFactory ?? throw new ArgumentNullException("detourFactory");

      // Null entries are dropped and the rest are sorted by Index. This order is the order in
      // which find/replace moves on to the next or previous editor when it wraps.
      m_FindReplaceActions = findReplaceActions
                              .ExcludeNull<IFindReplaceActions>()
                              .OrderBy(x => x.Index)
                              .ToList();
      // The same m_FoundState object goes into every args built by CreateFindReplaceEventArgs, so
      // a Reset through any args affects the next search as well.
      m_FoundState = FoundState.Instance();

      if (m_FindReplaceActions.Count == 0)
        throw new ArgumentException("array must have at least one non-null item", "findReplaceActions");

      // Index values must be unique because they define the editor order. A duplicate throws, and
      // actions earlier in the loop have already been registered at that point.
      HashSet<int> indices = new HashSet<int>();
      foreach (IFindReplaceActions item in m_FindReplaceActions)
      {
        if (indices.Contains(item.Index))
          throw new ArgumentException("two or more actions have the same Index", "findReplaceActions");
        indices.Add(item.Index);
        RegisterViewEvents(item);
      }

      m_ActiveEditorService = activeEditorService ?? throw new ArgumentNullException("activeEditorService");
      m_ActiveEditorService.ActiveViewChanged += this.ActiveEditorService_ActiveEditorChanged;

      m_MessageBoxHelper = messageBoxHelper ?? throw new ArgumentNullException("messageBoxHelper");

      // Initialize settings.
      this.MatchCase = false;
      this.WholeWordsOnly = false;
      this.FindInSubstructures = false;
      this.FindInHiddenTexts = true;
      this.UseWildcards = false;
      this.UseRegEx = false;
    }

    /// <summary>
    /// All actions of the current list are unregistered before the list is replaced, and all
    /// actions of the new list are registered below.
    /// </summary>
    public void SetFindReplaceAction(IList<IFindReplaceActions> findReplaceActions)
    {
      foreach (IFindReplaceActions item in m_FindReplaceActions)
      {
        UnRegisterViewEvents(item);
      }

      if (findReplaceActions == null) throw new ArgumentNullException("findReplaceActions");

      m_FindReplaceActions = findReplaceActions
        .ExcludeNull<IFindReplaceActions>()
        .OrderBy(x => x.Index)
        .ToList();

      // When this throws, the old list has already been replaced and its actions
      // unregistered.
      if (m_FindReplaceActions.Count == 0)
        throw new ArgumentException("array must have at least one non-null item", "findReplaceActions");

      foreach (IFindReplaceActions item in m_FindReplaceActions)
      {
        RegisterViewEvents(item);
      }
    }

    /// <summary>
    /// registers relevant view events
    /// </summary>
    /// <param name="action"></param>
    private void RegisterViewEvents(IFindReplaceActions action)
    {
      // Register a link to this object.
      action.SharedFindReplaceDataContainerBase = this;
      // Register to events, so that we'll get informed when
      // the end of the view has been reached.
      action.EndOfEditorReached += this.Action_EndOfEditorReached;
      action.StartOfEditorReached += this.Action_StartOfEditorReached;
      // Register to event if settings have been changed
      action.FindReplaceOptionsChanged += this.Action_FindReplaceOptionsChanged;

      // remove views from list, when they are closed
      action.Disposed += this.Action_Disposed;
    }

    /// <summary>
    /// unregisters previously registered view events
    /// </summary>
    /// <param name="action"></param>
    private void UnRegisterViewEvents(IFindReplaceActions action)
    {
      // Remove the link to this object.
      action.SharedFindReplaceDataContainerBase = null;
      // Unregister from the start/end of view events.
      action.EndOfEditorReached -= this.Action_EndOfEditorReached;
      action.StartOfEditorReached -= this.Action_StartOfEditorReached;
      // Unregister from the settings changed event
      action.FindReplaceOptionsChanged -= this.Action_FindReplaceOptionsChanged;

      // Unregister from the closed event
      action.Disposed -= this.Action_Disposed;
    }

    public void Dispose()
    {
      // Dispose of this object.
      this.Dispose(true);

      // Suppress 'garbage collection' call for this object.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose of this object. Override for custom dispose behaviour.
    /// </summary>
    /// <param name="disposing">Indicates, whether the dispose is called
    /// by Dispose() or the Garbage Collector.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (m_FindReplaceActions != null)
        {
          foreach (IFindReplaceActions item in m_FindReplaceActions)
            UnRegisterViewEvents(item);
          m_FindReplaceActions.Clear();
          m_FindReplaceActions = null;
        }

        m_ActiveEditorService.ActiveViewChanged -= this.ActiveEditorService_ActiveEditorChanged;
      }
    }

    /// <summary>
    /// gets / sets the feedback service
    /// </summary>
    public IFeedbackService FeedbackService
    {
      get;
      set;
    }

    /// <summary>
    /// Whenever a search/replace button is clicked, invoke
    /// the appropriate action.
    /// </summary>
    /// <param name="args">Event arguments.</param>
    protected override void OnButtonClicked(ButtonClickedEventArgs args)
    {
      // Call base implementation.
      base.OnButtonClicked(args);

      // Buttons not listed here are handled by the base call only.
      switch (args.ButtonClicked)
      {
        case FindReplaceButton.FindNext:
          this.InvokeFindNext();
          break;

        case FindReplaceButton.ReplaceNext:
          m_ReplaceMode = true;
          this.InvokeReplaceNext();
          break;

        case FindReplaceButton.ReplaceAll:
          this.InvokeReplaceAll();
          break;
      }

      // m_ReplaceMode is true only while ReplaceNext is being handled. The start/end handlers and
      // the continue loops read it to choose between find and replace, so it is cleared after
      // every button.
      m_ReplaceMode = false;
    }

    /// <summary>
    /// Update search dialog when the active editor has changed.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="args">Event arguments.</param>
    private void ActiveEditorService_ActiveEditorChanged
    (
      object sender,
      ActiveViewEventArgs args)
    {
      // Check, that there actually is a new active editor.
      if (args.View != null)
      {
        // The active action must be updated first, because UpdateSearchReplaceOptions reads
        // m_ActiveActions.
        this.UpdateActiveActions(args.View);
        this.UpdateSearchReplaceOptions();
      }
    }

    /// <summary>
    /// Handle if the action has reached the beginning of the editor text.
    /// Action asks if we want to continue with FindLast.
    /// </summary>
    /// <param name="sender">
    /// Event sender
    /// </param>
    /// <param name="args">
    /// event arguments
    /// </param>
    private void Action_StartOfEditorReached
    (
      object sender,
      FindReplaceEventArgs args)
    {
      // check that action is still available. User can close the action at any time
      if (!(sender is IFindReplaceActions action)) return;

      // Get active find/replace action.
      int index = m_FindReplaceActions.IndexOf(action);

      // it is the first action in the list
      if (index == 0)
      {
        // If the user declines to wrap, the active action stays unchanged and nothing more is
        // searched.
        if (!this.StartOfEditorReached(args)) return;

        // wrap around at the start of the list
        index = m_FindReplaceActions.Count;
      }

      // Remembered so the old action can be restored if the active view does not change during the
      // find below.
      m_PreviousActiveActions = m_ActiveActions;

      // index -1 because we got StartOfEditorReached event.
      m_ActiveActions = m_FindReplaceActions[index - 1];

      // Request finding or replacing in new editor.
      if (m_ReplaceMode) InvokeReplaceLast();
      else               InvokeFindLast();

      // if a new view was successfully opened, m_PreviousActiveActions will be 
      // reset to null
      if (m_PreviousActiveActions != null) m_ActiveActions = m_PreviousActiveActions;
      // UpdateActiveActions also sets this to null, which is how a view switch during
      // InvokeFindLast/InvokeReplaceLast keeps the new action active.
      m_PreviousActiveActions = null;
    }

    /// <summary>
    /// Handle if the action has reached the end of the editor text.
    /// Action asks if we want to continue in the next editor.
    /// </summary>
    /// <param name="sender">
    /// Event sender
    /// </param>
    /// <param name="args">
    /// event arguments
    /// </param>
    private void Action_EndOfEditorReached
    (
      object sender,
      FindReplaceEventArgs args)
    {
      // check that action is still available. User can close the action at any time
      if (!(sender is IFindReplaceActions action)) return;

      // Get active find/replace action.
      int index = m_FindReplaceActions.IndexOf(action);

      // it is the last action in the list
      if (index == m_FindReplaceActions.Count - 1)
      {
        // if user doesn't want to wrap search
        if (!this.EndOfEditorReached(args))
        {
          // A false m_Continue ends the do/while loop in InvokeFindNext/InvokeReplaceNext.
          m_Continue = false;
          return;
        }

        // wrap around at the end of the list to 'start' again
        index = -1;
      }

      // Unlike the start-of-editor case, nothing is searched here. The loop in
      // InvokeFindNext/InvokeReplaceNext sees m_Continue and runs FindFirst/ReplaceFirst on the
      // newly selected action.
      m_Continue = true;
      m_PreviousActiveActions = m_ActiveActions;

      // index + 1 because we got EndOfEditorReached event.
      m_ActiveActions = m_FindReplaceActions[index + 1];
    }

    /// <summary>
    /// Called whenever any of the find/replace settings has been changed.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="eventArgs">Event arguments.</param>
    private void Action_FindReplaceOptionsChanged(object sender, EventArgs eventArgs)
    {
      this.UpdateSearchReplaceOptions();
    }

    /// <summary>
    /// remove views from list when they are closed
    /// </summary>
    /// <param name="sender">
    /// (view that was closed)
    /// </param>
    /// <param name="eventArgs"></param>
    private void Action_Disposed(object sender, EventArgs eventArgs)
    {
      IFindReplaceActions viewInfo = sender as IFindReplaceActions;
      if (viewInfo == null)
        return;

      if (m_FindReplaceActions == null)
        return;

      // Remove returns false if the action is not in the list. Nothing else is changed in that
      // case.
      if (m_FindReplaceActions.Remove(viewInfo) == false)
        return;

      // A closed active action is cleared, so the Invoke methods and UpdateSearchReplaceOptions
      // return early until another view becomes active.
      if (this.m_ActiveActions == viewInfo)
        this.m_ActiveActions = null;

      // Unregister to events.
      viewInfo.EndOfEditorReached -= this.Action_EndOfEditorReached;
      viewInfo.StartOfEditorReached -= this.Action_StartOfEditorReached;

      viewInfo.Disposed -= this.Action_Disposed;

      // With no actions left there is nothing to activate, so the controller stops listening to
      // view changes.
      if (m_FindReplaceActions.Count == 0)
      {
        // no more views in list, no refresh possible or needed
        m_ActiveEditorService.ActiveViewChanged -= this.ActiveEditorService_ActiveEditorChanged;
      }
    }

    private bool StartOfEditorReached(FindReplaceEventArgs args)
    {
      return HandleMessageBox(args);
    }

    private bool EndOfEditorReached(FindReplaceEventArgs args)
    {
      return HandleMessageBox(args);
    }

    private bool HandleMessageBox(FindReplaceEventArgs args)
    {
      // check for replace all
      if (args.State == FindReplaceEventArgs.ActionState.ReplaceAll)
      {
        this.LogReplaceAllMessage(args);
        return false;
      }

      // The helper gets ReplaceNext when a replace text is set, and the default value for a plain
      // find.
      Actions actions = default(Actions);

      // check for replace
      if (args.ReplaceText != null)
      {
        actions = Actions.ReplaceNext;
      }

      // The question is asked when this pass found something, or on the first wrap of a search.
      // After a wrap with no hit, the search ends without asking again.
      bool hasFound = HasFound(args);
      // found. ask the user to keep searching from the beginning
      if (hasFound || m_StartFromBeginning)
      {
        // Reset before asking so that the next pass records its own hits.
        args.FoundStatus.Reset();
        if (m_MessageBoxHelper.AskKeepSearchingFromBeginning(actions))
        {
          // Stays false until this pass reaches an end again, so an empty second pass ends without
          // the question.
          m_StartFromBeginning = false;
          return true;
        }

        if (hasFound)
          m_MessageBoxHelper.ShowSearchingFinished(actions);
        else
          m_MessageBoxHelper.ShowSearchingFinishedNoItemsFound(actions);
      }
      else
      {
        // not found and searching from beginning. Will happen after the first search result has been
        // replaced

        m_StartFromBeginning = true;
        m_MessageBoxHelper.ShowSearchingFinishedNoItemsFound(actions);
        return false;
      }

      // Resets the state so that the next search will ask again at its first wrap.
      m_StartFromBeginning = true;
      return false;
    }

    private void LogReplaceAllMessage(FindReplaceEventArgs args)
    {
      IEnumerable<IAdjustedReplacedItem> adjustedItems = args.AdjustedReplacedItems;
      if (adjustedItems == null)
      {
        // Without adjusted items only the replaced count is shown. The context title is swapped
        // for this message and restored afterwards so the default context keeps its own title.
        MultiLanguageString titleString = FeedbackService.DefaultContext?.TitleMultiLanguageString;
        FeedbackService.DefaultContext.TitleMultiLanguageString = new MultiLanguageString("Msg_FindAndReplace", typeof(FeedbackResources));
        FeedbackService.DefaultContext.Log(c_BlockEditorFrameFeedback, "ReplaceAllFinished", DisplayStrategy.MessageBoxOk,
          new MessageCellParameters(null, m_NumberOfItemsReplaced.ToString()));
        FeedbackService.DefaultContext.TitleMultiLanguageString = titleString;

        return;
      }

      if (FeedbackService != null)
      {

        IFeedbackBuilder logBuilder = new FeedbackBuilder()
          .SetServiceId(c_BlockEditorFrameFeedback)
          .SetDisplayStrategy(DisplayStrategy.MessageBoxOkCancelTable);

        // Each adjusted item becomes one logged row with its location, and the table is shown once
        // after all rows are logged.
        foreach (IAdjustedReplacedItem item in adjustedItems)
        {
          logBuilder
            .SetLocationNavigator(item.LocationNavigator)
            .SetArguments(args.ReplaceText, item.ChangedString)
            .SetMessageId("MSG_REPLACE_ALL_ADJUSTED_LOG")
            .Build()
            .Log(FeedbackService.DefaultContext);
        }

        m_MessageBoxHelper.ShowReplaceAllAdjusted(FeedbackService);
      }
    }

    /// <summary>
    /// Get the find/replace arguments.
    /// </summary>
    /// <returns></returns>
    private FindReplaceEventArgs CreateFindReplaceEventArgs()
    {
      // Initialize the event arguments.
      FindReplaceEventArgs args = new FindReplaceEventArgs
      {
        State = FindReplaceEventArgs.ActionState.Find,
        Direction = (this.SearchDirection == SearchDirection.Down
            ? FindReplaceEventArgs.SearchDirection.Downwards
            : FindReplaceEventArgs.SearchDirection.Upwards),
        MatchCase = this.MatchCase,
        Text = this.FindText,
        WholeWord = this.WholeWordsOnly,
        FindInHiddenText = this.FindInHiddenTexts,
        UseWildCards = this.UseWildcards,
        UseRegularExpressions = this.UseRegEx,
        FoundStatus = m_FoundState
      };

      // Scope values not listed here leave args.Scope at its default.
      switch (this.SearchScope)
      {
        case SearchScope.CurrentSelection:
          args.Scope = FindReplaceEventArgs.SearchScope.CurrentSelection;
          break;

        case SearchScope.Local:
          args.Scope = FindReplaceEventArgs.SearchScope.Local;
          break;

        case SearchScope.CompleteDocument:
          args.Scope = FindReplaceEventArgs.SearchScope.CompleteDocument;
          break;
      }

      return args;
    }

    /// <summary>
    /// invokes find next on the active find/replace action
    /// </summary>
    private void InvokeFindNext()
    {
      // If nothing is active, we can't do anything.
      if (m_ActiveActions == null) return;

      FindReplaceEventArgs args = this.CreateFindReplaceEventArgs();

      // detect new search and mark as 'not found'
      if (args.Text != m_LastFindText)
      {
        args.FoundStatus.Reset();
        m_LastFindText = args.Text;
      }

      // The detour is created for the frame that is active when the search starts, and it stays in
      // place for the whole loop even when m_ActiveActions switches to another editor.
      using (var detour = m_DetourFactory.Create(m_ActiveActions.View.ViewFrame))
      {
        // Each pass either finds within the current editor, or reaches its end. At the end, the
        // handler either sets m_Continue and switches editor, so the next pass starts at the top
        // of that editor, or stops the loop.
        do
        {
          if (m_Continue)
          {
            m_Continue = false;
            if (m_ReplaceMode)
              InvokeReplaceFirst();
            else
              InvokeFindFirst();
          }
          else
          {
            m_ActiveActions.FindNext(args);
          }
        }
        while (m_Continue);
      }

      ActionAfterEditorSwitched = null;
    }

    /// <summary>
    /// invokes search first on the active editor.
    /// </summary>
    private void InvokeFindFirst()
    {
      // If nothing is active, we can't do anything.
      if (m_ActiveActions == null) return;
      FindReplaceEventArgs args = this.CreateFindReplaceEventArgs();
      args.State = FindReplaceEventArgs.ActionState.Find;
      // Entering a new editor from its start always searches downward, whatever direction is set
      // in the dialog.
      args.Direction = FindReplaceEventArgs.SearchDirection.Downwards;
      using (var detour = m_DetourFactory.Create(m_ActiveActions.View.ViewFrame))
      {
        m_ActiveActions.FindFirst(args);
      }

      // set focus to input area
      SplitterMover.Instance.MoveToPosition(m_ActiveActions.View.ViewFrame, SplitterMove.ToInputSplitter);
    }

    /// <summary>
    /// invokes find last on the active editor.
    /// </summary>
    private void InvokeFindLast()
    {
      // If nothing is active, we can't do anything.
      if (m_ActiveActions == null) return;

      // Create event args.
      FindReplaceEventArgs args = this.CreateFindReplaceEventArgs();

      // state must be set to 'Find'
      args.State = FindReplaceEventArgs.ActionState.Find;
      // Entering a new editor from its end always searches upward, whatever direction is set in
      // the dialog.
      args.Direction = FindReplaceEventArgs.SearchDirection.Upwards;

      // Find the last entry.
      using (var detour = m_DetourFactory.Create(m_ActiveActions.View.ViewFrame))
      {
        m_ActiveActions.FindLast(args);
      }

      // set focus to treeview
      SplitterMover.Instance.MoveToPosition(m_ActiveActions.View.ViewFrame, SplitterMove.ToTreeSplitter);
    }

    /// <summary>
    /// Invoke replace next on the active find/replace action. Construct the arguments with the replace text.
    /// </summary>
    private void InvokeReplaceNext()
    {
      // If nothing is active, we can't do anything.
      if (m_ActiveActions == null) return;

      // Initialize the event arguments.
      FindReplaceEventArgs args = this.CreateFindReplaceEventArgs();
      args.State = FindReplaceEventArgs.ActionState.Replace;
      args.ReplaceText = this.ReplaceWithText;

      using (var detour = m_DetourFactory.Create(m_ActiveActions.View.ViewFrame))
      {
        do
        {
          if (m_Continue)
          {
            m_Continue = false;
            // m_ReplaceMode is true here when called from a ReplaceNext click, so the next editor
            // continues with replace, not find.
            if (m_ReplaceMode)
              InvokeReplaceFirst();
            else
              InvokeFindFirst();
          }
          else
          {
            m_ActiveActions.ReplaceNext(args);
          }
        }
        while (m_Continue);
      }

      ActionAfterEditorSwitched = null;
    }

    /// <summary>
    /// invokes replace last on the active editor.
    /// </summary>
    private void InvokeReplaceLast()
    {
      // If nothing is active, we can't do anything.
      if (m_ActiveActions == null) return;

      // Create event args.
      FindReplaceEventArgs args = this.CreateFindReplaceEventArgs();

      // state must be set to 'Replace'
      args.State = FindReplaceEventArgs.ActionState.Replace;
      args.ReplaceText = this.ReplaceWithText;

      // Replace the last entry.
      using (var detour = m_DetourFactory.Create(m_ActiveActions.View.ViewFrame))
      {
        m_ActiveActions.ReplaceLast(args);
      }
    }

    /// <summary>
    /// invokes replace first on the active editor.
    /// </summary>
    private void InvokeReplaceFirst()
    {
      // If nothing is active, we can't do anything.
      if (m_ActiveActions == null) return;

      // Create event args.
      FindReplaceEventArgs args = this.CreateFindReplaceEventArgs();

      // state must be set to 'Replace'
      args.State = FindReplaceEventArgs.ActionState.Replace;
      args.ReplaceText = this.ReplaceWithText;

      // Replace the first entry.
      using (var detour = m_DetourFactory.Create(m_ActiveActions.View.ViewFrame))
      {
        m_ActiveActions.ReplaceFirst(args);
      }

      // set focus to input area
      SplitterMover.Instance.MoveToPosition(m_ActiveActions.View.ViewFrame, SplitterMove.ToInputSplitter);
    }

    /// <summary>
    /// Invoke replace all on the active find/replace action. Construct the arguments with the replace text.
    /// </summary>
    private void InvokeReplaceAll()
    {
      FindReplaceEventArgs findReplaceArgs = this.CreateFindReplaceEventArgs();
      findReplaceArgs.ReplaceText = this.ReplaceWithText;
      findReplaceArgs.State = FindReplaceEventArgs.ActionState.ReplaceAll;

      // The count is reset inside the action so each run, whether direct or through the command,
      // starts from zero. Actions run in Index order, and the final call only reports the result,
      // because its ReplaceAll state makes HandleMessageBox log and return false.
      Action replaceAllAction = () =>
      {
        this.m_NumberOfItemsReplaced = 0;
        foreach (IFindReplaceActions actions in m_FindReplaceActions)
        {
          this.m_NumberOfItemsReplaced += actions.ReplaceAll(findReplaceArgs);
        }
        this.EndOfEditorReached(findReplaceArgs);

        ActionAfterEditorSwitched = null;
      };

      // With no active action, the first action by Index supplies the frame. This needs at least
      // one registered action.
      IFindReplaceActions activeAction = m_ActiveActions ?? m_FindReplaceActions.FirstOrDefault();
      if (activeAction == null) return;

      using (var detour = m_DetourFactory.Create(activeAction.View.ViewFrame))
      {
        // With a command processor the whole replace-all runs as a single undoable command.
        // Without one it runs directly.
        if (CommandProcessor != null)
        {
          ICommand cmd = CommandProcessor.CreateCommand(ReplaceAllCommand.CommandID);
          cmd.CommandTarget = new ReplaceAllCommand();
          NameObjectCollection args = new NameObjectCollection
          {
            { ReplaceAllCommand.cReplaceAllAction_ID, replaceAllAction }
          };
          cmd.Arguments = args;
          CommandProcessor.Execute(cmd);
        }
        else
        {
          replaceAllAction();
        }
      }
    }

    /// <summary>
    /// Update search replace options
    /// </summary>
    private void UpdateSearchReplaceOptions()
    {
      // check if there is an active/registered action
      if (m_ActiveActions == null) return;

      // Assume that all options are disabled and then set them as needed.
      this.DisabledButtons = FindReplaceDisabledButton.All & ~(FindReplaceDisabledButton.FindNext | FindReplaceDisabledButton.ReplaceNext | FindReplaceDisabledButton.ReplaceAll);

      if (m_ActiveActions.ReadOnly)
      {
        // Disable replace function.
        DisabledButtons |= FindReplaceDisabledButton.ReplaceAll | FindReplaceDisabledButton.ReplaceNext;
      }

      SetSearchOptions();
    }

    /// <summary>
    /// Set the options for the find/replace dialog depending on the active actions.
    /// </summary>
    private void SetSearchOptions()
    {
      // Enable only restricted options if the actions do not support the full set.
      AbstractFindReplaceActions abstractAction = m_ActiveActions as AbstractFindReplaceActions;
      // Without an AbstractFindReplaceActions the base options are cleared, and the loop below
      // still runs. Only Direction and Scope, plus the always-set options, get true there.
      if (abstractAction == null)
      {
        // check if no action is registered or if it is registered but the action is null 
        // so no action for this type of editor/window
        base.MatchCase = false;
        base.FindInSubstructures = false;
        base.FindInHiddenTexts = false;
        base.UseWildcards = false;
        base.UseRegEx = false;
        /* fall through */
      }

      foreach (string optionName in Enum.GetNames(typeof(FindReplaceOption)))
      {
        FindReplaceOption option = (FindReplaceOption)Enum.Parse(typeof(FindReplaceOption), optionName);
        // All is skipped, and every other option is set one by one.
        if (option != FindReplaceOption.All)
        {
          if (option == FindReplaceOption.Regex || option == FindReplaceOption.BlockFind)
          {
            // Regex and BlockFind always get true, whatever the active action supports.
            base.SetSearchOptions(option, true, true);
          }
          else if (option == FindReplaceOption.FindInFoldedCode)
          {
            // allow always folded code search since we expand before each step
            base.SetSearchOptions(option, true, !m_ActiveActions.ReadOnly);
          }
          else
          {
            // adjust according to registered action options since they are not part of find/replace
            if (abstractAction != null)
              this.SetSearchOptions(option, true, GetEnabledFindReplaceOption(abstractAction, ToAbstractFindReplaceOption(option)));
            else
            {
              // editor/window without action, things like local selection are not supported since the 
              // editor is not included in the find/replace mechanism
              bool setValue = false;
              if (option == FindReplaceOption.Direction || option == FindReplaceOption.Scope)
                setValue = true;

              base.SetSearchOptions(option, true, setValue);
            }
          }
        }
      }
    }

    private AbstractFindReplaceActions.FindReplaceOptions ToAbstractFindReplaceOption(FindReplaceOption option)
    {
      // Names are matched ignoring case, so a dialog option whose name differs only in case maps
      // directly. Case and FindInHiddenText are mapped explicitly, and any other unmatched name
      // throws.
      string name = Enum.GetName(typeof(FindReplaceOption), option);

      AbstractFindReplaceActions.FindReplaceOptions abstractOption;
      if (Enum.TryParse(name, ignoreCase: true, out abstractOption))
        return abstractOption;

      switch (option)
      {
        case FindReplaceOption.Case:
          return AbstractFindReplaceActions.FindReplaceOptions.Case;
        case FindReplaceOption.FindInHiddenText:
          return AbstractFindReplaceActions.FindReplaceOptions.FindInHiddenText;
      }

      throw new InvalidOperationException("unexpected enum value");
    }

    /// <summary>
    /// determines if an option (str, glob, constant, ...) is
    /// enabled by the given actions.
    /// </summary>
    /// <param name="option">
    /// the option to check. use constants like StructuredText,
    /// GlobalVariables, ..., and combinations like StructuredText | Constants
    /// </param>
    /// <returns>
    /// true: at least one referenced option is enabled by the given actions.
    /// false: none of the referenced options is enabled.
    /// </returns>
    private static bool GetEnabledFindReplaceOption(AbstractFindReplaceActions actions, AbstractFindReplaceActions.FindReplaceOptions option)
    {
      // Bitwise flag test. A combined option is enabled if any one of its bits is enabled by the
      // actions.
      var enabled = actions.EnabledFindReplaceOptions & option;
      return (enabled != 0);
    }

    /// <summary>
    /// Change active find/replace action, when active view has been changed. Active view must be the current registered
    /// one.
    /// </summary>
    /// <param name="currentActiveView">
    /// the current active view
    /// </param>
    private void UpdateActiveActions(IView currentActiveView)
    {
      // Clearing this tells Action_StartOfEditorReached that the view changed during its find, so
      // the new action is kept.
      m_PreviousActiveActions = null;

      if ((m_ActiveActions != null) && (m_ActiveActions.View == currentActiveView))
      {
        return;
      }

      // A view with no registered action leaves m_ActiveActions null, and the Invoke methods and
      // option updates then do nothing.
      IFindReplaceActions actionToActivate = m_FindReplaceActions.Find(
        delegate(IFindReplaceActions item)
      {
        return item.View == currentActiveView;
      });

      // set to active (can be null, when user can activate a view, for which actions are dynamically registered)
      m_ActiveActions = actionToActivate;
    }

    /// <summary>
    /// Has at least one search result been found for the previous search?
    /// </summary>
    /// <returns></returns>
    private static bool HasFound(FindReplaceEventArgs args)
    {
      // A null args or a null FoundStatus counts as not found.
      return args != null && args.FoundStatus != null && args.FoundStatus.HasFound;
    }

    private class ReplaceAllCommand : ICommandTarget
    {
      internal const string CommandID = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace.ReplaceAllCommand";
      internal const string cReplaceAllAction_ID = "ReplaceAllAction_ID";

      /// <summary>
      /// This target accepts any command it is attached to. It is attached only to the replace-all
      /// command created above.
      /// </summary>
      public bool IsResponsible(ICommand command)
      {
          return true;
      }

      public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
      {
          return true;
      }

      public CommandResult Execute(ICommand command)
      {
        // The replace-all delegate must be in the arguments under cReplaceAllAction_ID, otherwise
        // the command throws before anything is replaced.
        var args = command.Arguments ?? throw new ArgumentException("the command has to provide arguments");
        
        if (!args.TryGetValue(cReplaceAllAction_ID, out Action doReplaceAll))
          throw new ArgumentException("the arguments have to provide an IReplaceAllInvokable instance");

        doReplaceAll();

        return new CommandResult(CommandReturnCodes.Succeeded);
      }

      public TargetUndoBehavior GetUndoBehavior(ICommand command)
      {
        // This is what makes the replace-all undoable as one step.
        return TargetUndoBehavior.UndoableCommand;
      }

      public string CreateMacro(ICommand command)
      {
        return String.Empty;
      }

      public void GetDescription(ICommand command, out MultiLanguageString simpleDescription,
          out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
      {
        detailedDescription = tooltipText = null;
        simpleDescription = new MultiLanguageString("DescriptionReplaceAll", typeof(CommandResources));
      }
    }
  }
}
