/*
 * Keeps the compile messages of one declaration in a dictionary keyed by member property and
 * member ID, shows each visible message in the storage manager's feedback context and reports
 * changes through the declaration's event broker. Set adds, replaces or clears one entry, while
 * RemoveAll and the refresh methods remove groups of entries and then work out which
 * modified-state flags the declaration should get. A refresh is mark and sweep:
 * PrepareRefreshErrors or PrepareReload mark entries for deletion, setting an equal message again
 * clears its mark, and RefreshErrorsDone removes what is still marked. PrepareStoring, Reloaded
 * and ResetErrorStore manage the dirty flag and undo version around storing and reloading, and
 * CheckAndRepair checks stored entries against the current member structure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
// The kind of external type a member is inside (IMember.InsideExternal) is the public TypeDataKind.
using MemberInsideExternal = Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
  /// <summary>
  /// The error store maintains all errors of a declaration and will be accessed by the event broker 
  /// as well as the user (i.e. the ManagedCompiler)
  /// </summary>
  [DebuggerDisplay("Count = {Count}")]
  sealed internal class ErrorStore : IErrorStore
  {
    /// <summary>
    /// Member ID that tags client messages; a refresh started by PrepareRefreshErrors keeps marked
    /// messages with this ID, while Reloaded removes them as well.
    /// </summary>
    public static readonly MemberID ClientError = new MemberID(20);

    /// <summary>
    /// Shared empty dictionary that Errors returns while m_Errors is null, so readers need no null
    /// check; only m_Errors is ever written.
    /// </summary>
    private static readonly PEDictionary<ErrorKey, CompilerMessage> s_EmptyErrors = new PEDictionary<ErrorKey, CompilerMessage>();

    #region construction

    readonly IDeclaration m_Declaration;

    readonly IStorageManager m_StorageManager;

    /// <summary>
    /// The list of error are made available
    /// </summary>
    PEDictionary<ErrorKey, CompilerMessage> m_Errors;

    internal ErrorStore(IStorageManager storageManager)
    {
      // A shadow storage manager is refused, so every store has a real declaration and feedback
      // context source.
      if (storageManager is StorageManagerShadow)
        throw new BlockInterfaceException("The error store is not supported in shadow context at the moment.");
      m_StorageManager = storageManager;
      m_Declaration = storageManager.Declaration;
    }
    #endregion

    /// <summary>
    /// Read from the storage manager on each use and may be null, so every feedback call below is
    /// guarded.
    /// </summary>
    IFeedbackContext FeedbackContext => m_StorageManager.FeedbackContext;

    /// <summary>
    /// The list of error are made available here since there are many places where its required to protect it against NULL
    /// </summary>
    PEDictionary<ErrorKey, CompilerMessage> Errors => m_Errors ?? s_EmptyErrors;

    public int Count => Errors.Count;

    /// <summary>
    /// For debug inspection only
    /// </summary>
    public PEDictionary<ErrorKey,CompilerMessage> DebugView => m_Errors;

    /// <summary>
    /// Set by any change to the entries; cleared only by PrepareStoring and Reloaded.
    /// </summary>
    public bool IsDirty 
    { 
      get; 
      private set; 
    }

    /// <summary>
    /// Counts stores since the last reset; PrepareStoring, Reloaded and ResetErrorStore are the
    /// only writers.
    /// </summary>
    public ushort UndoVersion 
    { 
      get; 
      private set; 
    }

    private void RaiseChangedEvent(ErrorKey key, ICompileMessage error)
    {
      m_Declaration.EventBroker.RaiseErrorsChangedEvent(key, error);
    }

    /// <summary>
    /// ResetErrorStore uses this to skip change events when no client listens.
    /// </summary>
    bool ClientsRegistered => m_Declaration.EventBroker.ErrorStoreClientsRegistered;

    /// <summary>
    /// Adds every non-hidden message to the current feedback context inside one bulk logging gate;
    /// without entries or a context nothing happens.
    /// </summary>
    public void UpdateFeedbackContext()
    {
      IFeedbackContext feedbackContext = FeedbackContext;
      if (m_Errors != null && feedbackContext != null)
        using (feedbackContext.CreateBulkLoggingGate())
          foreach (CompilerMessage message in m_Errors.Values)
            if (!message.Hidden)
              message.AddTo(feedbackContext, null);
    }

    /// <summary>
    /// A null error means clear; an empty ID or a None property sends it to RemoveAll, which treats
    /// None as all properties and an ID as a path prefix.
    /// </summary>
    public void Set(MemberID memberID, MemberProperty propertyName, ICompileMessage error, bool raiseEvent = true)
    {
      if (error == null)
      {
        if (memberID.IsEmpty() || propertyName == MemberProperty.None)
        {
          RemoveAll(memberID, propertyName);
          return;
        }
        // Nothing can be cleared from an empty store, so no event or dirty flag follows.
        if (Count == 0)
          return;
      }
      if (propertyName == MemberProperty.None)
        throw new ArgumentException("argument 'propertyName' should not have value 'None'!");
      // Name and Type messages are kept per member path, so an error reported on an indexed
      // element is stored under the ID that OnlyIdPath returns.
      if (MemberUtilities.HasAny(propertyName, MemberProperty.Name | MemberProperty.Type) && memberID.HasIndices)
        memberID = memberID.OnlyIdPath();
      Set(new ErrorKey(propertyName, memberID), error, raiseEvent);
    }

    /// <summary>
    /// Handles three cases: store or replace a message, remove the message at the key, or return at
    /// once when clearing a key that has no entry.
    /// </summary>
    private void Set(ErrorKey errorKey, ICompileMessage error, bool raiseEvent = true)
    {
      IFeedbackContext feedbackContext = FeedbackContext;
      bool log = true;
      if (error != null)
      {
        CompilerMessage compilerMsg = (CompilerMessage)error;
        log = !compilerMsg.Hidden;
        if (m_Errors == null)
          m_Errors = new PEDictionary<ErrorKey, CompilerMessage>();
        else if (m_Errors.TryGetValue(errorKey, out var found))
        {
          // The same instance, or the same member with equal text, keeps the existing entry and
          // only clears its deletion mark, so a refresh keeps it without a new event or dirty
          // flag.
          if ((object)found == (object)compilerMsg || found.MemberID == errorKey.MemberID && found.EqualsText(compilerMsg))
          {
            found.MarkedForDeletion = false;
            return;
          }
          else if (feedbackContext != null)
            found.RemoveFrom(feedbackContext);
        }
        // The message's goto location is taken from the key, so it points at the member and
        // property it is stored under.
        compilerMsg.SetGotoLocation(m_Declaration, errorKey.MemberID, errorKey.MemberProperty);
        m_Errors[errorKey] = (CompilerMessage)error;
        // Hidden messages are stored but are neither logged nor announced, because log stays false
        // for them.
        if (log && feedbackContext != null)
          error.AddTo(feedbackContext, null);
      }
      else if (Errors.TryGetValue(errorKey, out CompilerMessage found))
      {
        if (feedbackContext != null)
          found.RemoveFrom(feedbackContext);
        m_Errors.Remove(errorKey);
      }
      else
        return;
      // For removals log is still true, so clearing a key raises an event with a null error when
      // raiseEvent is set.
      if (log & raiseEvent)
        RaiseChangedEvent(errorKey, error);
      IsDirty = true;
    }

    /// <summary>
    /// Reduces the ID to its path only when the last index is null, then hides hidden messages by
    /// returning null for them.
    /// </summary>
    public ICompileMessage GetError(MemberID memberID, MemberProperty propertyName)
    {
      if (m_Errors != null)
      {
        if (MemberUtilities.HasAny(propertyName, MemberProperty.Name | MemberProperty.Type) && memberID.HasIndices && memberID.LastIndex == null)
          memberID = memberID.OnlyIdPath();
        ErrorKey key = new ErrorKey(propertyName, memberID);
        if (m_Errors.TryGetValue(key, out CompilerMessage error) && !error.Hidden)
          return error;
      }
      return null;
    }

    /// <summary>
    /// Copies the matching messages into a new collection, so later changes to the store do not
    /// affect it.
    /// </summary>
    public ICompileMessageCollection GetErrors(MemberProperty propertyName)
    {
      ErrorCollection errorCollection = new ErrorCollection();
      foreach (KeyValuePair<ErrorKey, CompilerMessage> kvp in EnumerateErrors(propertyName))
        errorCollection.Add(kvp.Value);
      return errorCollection;
    }

    /// <summary>
    /// Returns the key with each DefaultValue message so callers can tell which member each value
    /// error belongs to.
    /// </summary>
    public ICollection<KeyValuePair<ErrorKey, ICompileMessage>> GetValueErrors()
    {
      return EnumerateErrors(MemberProperty.DefaultValue)
        .Select(kvp => new KeyValuePair<ErrorKey, ICompileMessage>(kvp.Key, kvp.Value)).ToList();
    }

    public bool HasError(MemberProperty propertyName)
    {
      return EnumerateErrors(propertyName).Any();
    }

    /// <summary>
    /// Matches entries whose property is contained in the given flags, so a combined flag value
    /// selects several properties; None selects nothing.
    /// </summary>
    private IEnumerable<KeyValuePair<ErrorKey, CompilerMessage>> EnumerateErrors(MemberProperty propertyName)
    {
      if (propertyName == MemberProperty.None)
        return Enumerable.Empty<KeyValuePair<ErrorKey, CompilerMessage>>();
      return Errors.Where(kvp => propertyName.Has(kvp.Key.MemberProperty));
    }

    /// <summary>
    /// With an empty ID every entry of the given properties goes; otherwise only entries whose
    /// member ID starts with the ID's path, which covers the member, its elements and its
    /// sub-members.
    /// </summary>
    public void RemoveAll(MemberID id, MemberProperty propertyName)
    {
      if (m_Errors == null)
        return;
      if (propertyName == MemberProperty.None)
        propertyName = MemberProperty.AllProperties;
      // Matches are collected first because the dictionary cannot change while it is being
      // enumerated.
      List<KeyValuePair<ErrorKey,CompilerMessage>> entriesToRemove = new List<KeyValuePair<ErrorKey, CompilerMessage>>(16);
      if (id.IsEmpty())
        entriesToRemove.AddRange(EnumerateErrors(propertyName));
      else
        foreach (KeyValuePair<ErrorKey, CompilerMessage> item in m_Errors)
          if (propertyName.Has(item.Key.MemberProperty))
            if (item.Key.MemberID.StartsWithIdPath(id))
              entriesToRemove.Add(item);
      RemoveErrors(entriesToRemove);
      // The dirty flag is set once a dictionary exists, even when no entry matched.
      IsDirty = true;
    }

    /// <summary>
    /// Removes each entry from the feedback context and the dictionary and raises an event for it,
    /// collecting the removed properties in changedProperty.
    /// </summary>
    private void RemoveErrors(IEnumerable<KeyValuePair<ErrorKey,CompilerMessage>> entriesToRemove)
    {
      MemberProperty changedProperty = MemberProperty.None;
      foreach (KeyValuePair<ErrorKey, CompilerMessage> entry in entriesToRemove)
      {
        if (FeedbackContext != null)
          entry.Value.RemoveFrom(FeedbackContext);
        m_Errors.Remove(entry.Key);
        RaiseChangedEvent(entry.Key, null);
        changedProperty |= entry.Key.MemberProperty;
      }
      // During undo the declaration state is left unchanged.
      if (BlockInterfaceContext.IsUndoActive) return;
      InterfaceState newState = InterfaceState.ModifiedTypes | InterfaceState.ModifiedNames | InterfaceState.ModifiedInitialData;
      // Drops from changedProperty every property that still has an entry; for example removing a
      // Name and a Value error while another Value error remains leaves Name, giving
      // ModifiedNames, and if nothing is left the state stays unchanged.
      if (m_Errors != null)
      {
        foreach (ErrorKey key in m_Errors.Keys)
        {
          changedProperty &= ~key.MemberProperty;
          if (changedProperty == MemberProperty.None)
            return;
        }
        newState = InterfaceState.None;
        if (changedProperty.Has(MemberProperty.Name))
          newState |= InterfaceState.ModifiedNames;
        if (changedProperty.Has(MemberProperty.Type))
          newState |= InterfaceState.ModifiedTypes;
        if (changedProperty.Has(MemberProperty.Value))
          newState |= InterfaceState.ModifiedInitialData; 
      }
      // Without a dictionary all three modified flags are applied.
      m_Declaration.Set(newState, false);
    }

    #region Preparing / Reloading / Unloading

    /// <summary>
    /// This method needs to be called before the data can be stored in the declaration
    /// </summary>
    /// <returns>false, if there are no errors</returns>
    public bool PrepareStoring() {
      // Example: a store without errors takes UndoVersion from 0 to 1 and resets it to 0; with
      // errors 0 becomes 1 and is kept; a later store without errors moves 1 to 2, which is kept
      // only while a view context exists.
      IsDirty = false;
      UndoVersion = (ushort)(UndoVersion + 1);
      bool result = Count != 0;
      if (!result)
      {
        // An empty dictionary is released so Errors falls back to the shared empty one.
        m_Errors = null;
        if (UndoVersion != 2 || m_StorageManager.ViewContext == null)
          UndoVersion = 0; // reset the undo version to unused
      }
      return result;
    }

    /// <summary>
    /// Marks every entry; Reloaded later removes those not set again during the reload, client
    /// messages included.
    /// </summary>
    public void PrepareReload()
    {
      if (m_Errors == null)
        return;
      foreach (CompilerMessage error in m_Errors.Values)
        error.MarkedForDeletion = true;
    }

    public void Reloaded(int undoVersion)
    {
      // With None, RemoveErrors may still change the state, but the final per-property state step
      // is skipped.
      RefreshErrorsDone(MemberProperty.None);
      UndoVersion = (ushort)undoVersion;
      IsDirty = false;
    }

    /// <summary>
    /// Clearing happens only when a feedback context exists, and it raises no events.
    /// </summary>
    public void UnloadErrorStore()
    {
      if (FeedbackContext != null)
        ResetErrorStore(false);
    }

    /// <summary>
    /// Removes every message from the feedback context, raises events only when asked and clients
    /// are registered, then drops the dictionary and sets UndoVersion to 0.
    /// </summary>
    public void ResetErrorStore(bool raiseEvents = true)
    {
      if (m_Errors != null)
      {
        raiseEvents &= ClientsRegistered;
        foreach (KeyValuePair<ErrorKey, CompilerMessage> error in m_Errors)
        {
          if (FeedbackContext != null)
            error.Value.RemoveFrom(FeedbackContext);
          if (raiseEvents)
            RaiseChangedEvent(error.Key, null);
        }
        m_Errors = null;
        UndoVersion = 0;
      }
    }
    #endregion

    #region Id change management

    /// <summary>
    /// Moves the messages of a renumbered member and of everything under its path to keys with the
    /// new ID; nothing happens without a match.
    /// </summary>
    public void OnMemberIdChange(MemberID oldID, uint newId)
    {
      if (m_Errors == null)
        return;
      // Collected first so the dictionary can be changed in the second loop.
      var errors = new List<KeyValuePair<ErrorKey,CompilerMessage>>(16);
      foreach (var kvp in m_Errors)
        if (kvp.Key.MemberID.StartsWithIdPath(oldID))
          errors.Add(kvp);
      if (errors.Count == 0)
        return;
      foreach (KeyValuePair<ErrorKey, CompilerMessage> kvp in errors)
      {
        ErrorKey errorKey = kvp.Key;
        m_Errors.Remove(errorKey);
        // The id is replaced at the last level of the old path, e.g. old id depth 3 changes
        // element 2 of the path; errors of the member's elements and sub-members move with it.
        errorKey = new ErrorKey(errorKey.MemberProperty, errorKey.MemberID.ReplaceID(oldID.Depth - 1, newId));
        // A message already stored at the new key is overwritten, so it is first taken out of the
        // feedback context; moved messages raise no events.
        if (FeedbackContext != null && m_Errors.TryGetValue(errorKey, out CompilerMessage existingMsg))
          existingMsg.RemoveFrom(FeedbackContext);
        CompilerMessage compilerMsg = kvp.Value;
        compilerMsg.SetGotoLocation(m_Declaration, errorKey.MemberID, errorKey.MemberProperty);
        m_Errors[errorKey] = compilerMsg;
      }
      IsDirty = true;
    }
    #endregion

    #region Errors

    /// <summary>
    /// With resetErrors set, marks the entries of toCheck; disposing the returned object runs the
    /// sweep, so errors set again inside the using scope survive and marked client messages are
    /// kept.
    /// </summary>
    public OnDisposeDo PrepareRefreshErrors(MemberProperty toCheck, bool resetErrors = true)
    {
      if (resetErrors)
      {
        foreach (KeyValuePair<ErrorKey, CompilerMessage> kvp in EnumerateErrors(toCheck))
          kvp.Value.MarkedForDeletion = true;
      }
      return OnDispose.Invoke(() => RefreshErrorsDone(toCheck, removeAlsoClientErrors: false));
    }

    /// <summary>
    /// If marked entries were removed, RemoveErrors has already updated the state and the method
    /// returns; otherwise, when toCheck has no errors left, the declaration gets the state for
    /// toCheck.
    /// </summary>
    private void RefreshErrorsDone(MemberProperty toCheck, bool removeAlsoClientErrors = true)
    {
      if (m_Errors != null)
      {
        List<KeyValuePair<ErrorKey, CompilerMessage>> entriesToRemove = new List<KeyValuePair<ErrorKey, CompilerMessage>>();
        foreach (KeyValuePair<ErrorKey,CompilerMessage> kvp in m_Errors)
        {
          CompilerMessage msg = kvp.Value;
          if (msg.MarkedForDeletion)
            if (removeAlsoClientErrors || msg.MemberID != ClientError)
              entriesToRemove.Add(kvp);
        }
        if (entriesToRemove.Count != 0)
        {
          RemoveErrors(entriesToRemove);
          IsDirty = true;
          return;
        }
      }
      if (toCheck != MemberProperty.None &&  !HasError(toCheck) )
        m_Declaration.Set(GetCompileState(toCheck), false);
    }

    /// <summary>
    /// Returns true when the entries and the declaration state agree; with repair set, stale
    /// entries are removed and state flags are set, and the callbacks report what was wrong.
    /// </summary>
    public bool CheckAndRepair(bool repair = true, Action<string, string> logMember = null, Action<InterfaceState, InterfaceState> logState = null)
    {
      Declaration declaration = m_StorageManager.Declaration as Declaration;
      if (m_Errors == null)
      {
        // With no entries, a checked declaration that is not error free is inconsistent unless it
        // is an empty type block or know-how protected; repair clears Checked and the type-unknown
        // flag and makes the result true.
        if (!declaration.Has(InterfaceState.IsErrorFree) && declaration.Has(InterfaceState.Checked) &&
            !IsEmptyUDT(declaration) && !declaration.IsKnowHowProtected)
        {
          if (logState != null)
            logState(declaration.CompileState & ~InterfaceState.Checked, declaration.CompileState);
          if (repair)
          {
            declaration.Reset(InterfaceState.Checked);
            declaration.CoreObject.GetAttributeSet<IMakeData>().InterfaceTypeUnknown = false;
          }
          return repair;
        }
        return true;
      }
      TargetEnvironment env = declaration.PLC.Environment;
      // In the two simulation environments the entries are not checked.
      if (env == TargetEnvironment.SIM_Sim || env == TargetEnvironment.SIM_Opn)
        return true;
      List<ErrorKey> entriesToRemove = new List<ErrorKey>(4);
      MemberDataView dataView = Utilities.CreateDataView(declaration, ViewElements.GroupOfMembers | ViewElements.Application);
      IMemberStructuralView structure = declaration.CreateStructuralView(ViewElements.GroupOfMembers | ViewElements.Application);
      InterfaceState state = InterfaceState.None;
      // Stays true only while every kept Value entry is a non-error message; then
      // ModifiedDataImportValues is added.
      bool gotDataChanges = true; // at this point valid initial values
      bool isInterfaceTypeUnknown = false;

      foreach (ErrorKey key in m_Errors.Keys)
      {
        IMemberView view = structure;
        switch (key.MemberProperty)
        {
        case MemberProperty.Name:
          state |= InterfaceState.ModifiedNames;
          break;
        case MemberProperty.Type:
          state |= InterfaceState.ModifiedTypes;
          if (!isInterfaceTypeUnknown)
            isInterfaceTypeUnknown |= IsInterfaceTypeUnknown(m_Errors[key]);
          break;
        case MemberProperty.Value:
          state |= InterfaceState.ModifiedInitialData;
          view = dataView;
          break;
        // Entries of any other property are always removed.
        default:
          entriesToRemove.Add(key);
          logMember?.Invoke(key.MemberID.ToString(), key.MemberProperty.ToString());
          continue;
        }
        // Name and Type entries are stored without indices, so one that has indices is removed.
        if (key.MemberProperty != MemberProperty.Value)
        {
          if (key.MemberID.HasIndices)
          {
            entriesToRemove.Add(key);
            logMember?.Invoke(key.MemberID.ToString(), key.MemberProperty.ToString());
            continue;
          }
        }
        IMember found = ((IMemberRoot)view).Find(key.MemberID);
        if (found == null)
        {
          // A missing member removes the entry, except a Type error on the root.
          if (key.MemberID != MemberID.Root || key.MemberProperty != MemberProperty.Type)
          {
            entriesToRemove.Add(key);
            logMember?.Invoke(key.MemberID.ToString(), key.MemberProperty.ToString());
          }
        }
        else if (key.MemberProperty == MemberProperty.Value)
        {
          if (!found.CanHaveValue())
          {
            entriesToRemove.Add(key);
            logMember?.Invoke(key.MemberID.ToString(), key.MemberProperty.ToString());
          }
          else
            gotDataChanges = gotDataChanges && !m_Errors[key].Error;
        }
        else if (found.InsideExternal > MemberInsideExternal.NamesOnly)
        {
          entriesToRemove.Add(key);
          logMember?.Invoke(key.MemberID.ToString(), key.MemberProperty.ToString());
        }
      }
      InterfaceState compileState = declaration.CompileState;
      if (repair)
      {
        foreach (ErrorKey key in entriesToRemove)
          Set(key, null);
        if (state.Has(InterfaceState.ModifiedInitialData) && gotDataChanges)
          state |= InterfaceState.ModifiedDataImportValues;
        // Checked is set only for a declaration that is not error free and only in a user
        // operation context.
        if (!declaration.Has(InterfaceState.IsErrorFree) && GlobalContext.CurrentContext == OperationContext.User)
          declaration.Set(InterfaceState.Checked, false);
        declaration.Set(state);
        declaration.CoreObject.GetAttributeSet<IMakeData>().InterfaceTypeUnknown = isInterfaceTypeUnknown;
      }
      // Any removed entry makes the result false; otherwise it is true only when the old compile
      // state already held every flag found.
      if (entriesToRemove.Count != 0)
        return false;
      if ((compileState & state) == state)
        return true;
      logState?.Invoke(state, compileState);
      return false;
    }


    public InterfaceState GetCompileState(ICompileMessageInternal msg)
    {
      return GetCompileState(msg.ColumnId, msg.Error);
    }

    /// <summary>
    /// Accepts a single property only; combined or other values throw NotSupportedException, and a
    /// Value message that is not an error gives ModifiedDataImportValues.
    /// </summary>
    public InterfaceState GetCompileState(MemberProperty property, bool isError = true)
    {
      switch (property)
      {
      case MemberProperty.Name:
          return InterfaceState.ModifiedNames;
        case MemberProperty.Type:
          return InterfaceState.ModifiedTypes;
        case MemberProperty.Value:
          return isError ? InterfaceState.ModifiedInitialData : InterfaceState.ModifiedDataImportValues;
        case MemberProperty.None:
        case MemberProperty.SortingOrder:
          return InterfaceState.None;
        default:
          throw new NotSupportedException();
        }
    }

    /// <summary>
    /// True only for Type messages with one of three message IDs; CheckAndRepair stores the result
    /// on the make data.
    /// </summary>
    public bool IsInterfaceTypeUnknown(ICompileMessageInternal msg)
    {
      if (msg.ColumnId == MemberProperty.Type && (msg.FeedbackMessageId == "MsgTypeUnknown" || msg.FeedbackMessageId == "MsgTypeRecursion" || msg.FeedbackMessageId == "MsgTypeDimensionConstNotFound"))
        return true;
      return false;
    }
    #endregion

    /// <summary>
    /// An empty type block is one whose compile state is exactly ModifiedTypes, whose family is the
    /// type block family and whose root has no members.
    /// </summary>
    private static bool IsEmptyUDT(IDeclaration decl)
    {
      return decl.CompileState == InterfaceState.ModifiedTypes && decl.BlockTypeFamily == BlockTypeFamily.TypeBlockFamily && decl.RootPart.TotalMemberCount == 0;
    }

    /// <summary>
    /// Yields every stored message, hidden ones included, unlike GetError.
    /// </summary>
    public IEnumerator<ICompileMessage> GetEnumerator()
    {
      return Errors.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
