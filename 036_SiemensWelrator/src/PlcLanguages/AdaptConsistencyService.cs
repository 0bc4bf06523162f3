/*
 * Keeps one consistency checker per registered core object in step with an undo/redo stack.
 * AdaptConsistencyService listens to an IUndoStackAdapter's UndoStackChanged event. The nested
 * ReflectingUndoStackAdapter produces that event from an IUndoUISupport StackChangedEvent by
 * reading the sender's m_Breaking, m_UndoStack and m_RedoStack members through compiled expression
 * accessors. Callers register objects through CreateConsistencyChecker. On each stack change the
 * service either prunes checkers of deleted objects when the stack is broken, or has every checker
 * update its business logic; Dispose detaches both subscriptions and clears the checkers.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages
{
  /// <summary>
  /// This class provides services to keep the consistency checkers of registered
  /// <see cref="Siemens.Automation.ObjectFrame.ICoreObject"/> instances up to date
  /// when operations are undone or redone.
  ///
  /// For this purpose this class listens to an <see cref="IUndoStackAdapter"/>. Core
  /// objects can be registered by their own.
  /// </summary>
  public class AdaptConsistencyService : IDisposable
  {
    #region Methods

    /// <summary>
    /// Adapts IUndoUISupport to IUndoStackAdapter; it is created only by the IUndoUISupport
    /// constructor of the outer service, which disposes it.
    /// </summary>
    private class ReflectingUndoStackAdapter : IUndoStackAdapter, IDisposable
    {
      private static class ReadFieldAccessor
      {
        /// <summary>
        /// Compiles c =&gt; (T2)((RuntimeType)c).member, where RuntimeType is targetObject's type
        /// or T1. The inner cast is needed because a member cannot be looked up on Object. An
        /// unknown name makes System.Linq.Expressions.Expression.PropertyOrField throw ArgumentException.
        /// </summary>
        public static Func<T1, T2> CreateFieldReadAccessor<T1, T2>(String propertyName, Object targetObject = null)
          where T1 : class
          where T2 : struct
        {
          Type containerType = (targetObject != null) ? targetObject.GetType() : typeof(T1);
          ParameterExpression container = System.Linq.Expressions.Expression.Parameter(typeof(T1), "container");
          return (Func<T1, T2>)System.Linq.Expressions.Expression.Lambda(
                                                  System.Linq.Expressions.Expression.Convert(
                                                                      System.Linq.Expressions.Expression.PropertyOrField(System.Linq.Expressions.Expression.Convert(container, containerType), propertyName),
                                                                      typeof(T2)
                                                                    ),
                                                  new ParameterExpression[] { container }
                                                ).Compile();
        }

        /// <summary>
        /// Same compiled cast-and-read as CreateFieldReadAccessor, but for a reference-typed
        /// result, so the outer Convert is a reference cast; it is used for the two stack members.
        /// </summary>
        public static Func<T1, T2> CreateObjectReadAccessor<T1, T2>(String propertyName, Object targetObject = null)
          where T1 : class
          where T2 : class
        {
          Type containerType = (targetObject != null) ? targetObject.GetType() : typeof(T1);
          ParameterExpression container = System.Linq.Expressions.Expression.Parameter(typeof(T1), "container");
          return (Func<T1, T2>)System.Linq.Expressions.Expression.Lambda(
                                                  System.Linq.Expressions.Expression.Convert(
                                                                      System.Linq.Expressions.Expression.PropertyOrField(System.Linq.Expressions.Expression.Convert(container, containerType), propertyName),
                                                                      typeof(T2)
                                                                    ),
                                                  new ParameterExpression[] { container }
                                                ).Compile();
        }
      }

      #region Fields

      public event EventHandler<UndoStackChangedEventArgs> UndoStackChanged;

      private IUndoUISupport m_UndoUISupport;

      /// <summary>
      /// Each accessor is compiled lazily on the first stack change from that sender's runtime
      /// type, then reused for every later call; Dispose drops them.
      /// </summary>
      private Func<Object, Boolean> m_UndoManagerReadBreakingFieldAccess = null;
      private Func<Object, Object> m_UndoManagerReadRedoStackAccess = null;
      private Func<Object, Object> m_UndoManagerReadUndoStackAccess = null;
      private Func<Object, Int32> m_UndoManagerReadStackCountAccess = null;

      #endregion Fields

      #region Constructors

      public ReflectingUndoStackAdapter(IUndoUISupport undoUISupport)
      {
        m_UndoUISupport = undoUISupport;
        // Subscribing here ties this adapter to undoUISupport until Dispose unhooks it.
        m_UndoUISupport.StackChangedEvent += this.OnStackChanged;
      }

      #endregion Constructors

      #region Methods

      public void Dispose()
      {
        // Unsubscribing before nulling the field is what stops undoUISupport from calling this
        // handler after disposal.
        m_UndoUISupport.StackChangedEvent -= this.OnStackChanged;
        m_UndoUISupport = null;
        m_UndoManagerReadBreakingFieldAccess = null;
        m_UndoManagerReadRedoStackAccess = null;
        m_UndoManagerReadUndoStackAccess = null;
        m_UndoManagerReadStackCountAccess = null;
      }

      private void RaiseUndoStackChanged(Boolean stackBroken, Int32 undoStackSize, Int32 redoStackSize)
      {
        // Skipping when no handler is attached avoids a NullReferenceException when raising.
        if (this.UndoStackChanged != null)
        {
          UndoStackChangedEventArgs undoStackChangedEventArgs = new UndoStackChangedEventArgs(stackBroken, undoStackSize, redoStackSize);
          this.UndoStackChanged(this, undoStackChangedEventArgs);
        }
      }

      private void OnStackChanged(Object sender, EventArgs e)
      {
        // The sender is the target of every accessor read and its runtime type drives accessor
        // compilation, so a null sender is ignored.
        if (sender == null) { return; }

        Automation.Basics.IDlc dlc = sender as Automation.Basics.IDlc;
        // A sender that is an IDlc whose working context makes IsScopeNotOffline return true is
        // ignored, and no event is raised for it.
        if (dlc != null && ((Utilities.IIecplWorkingContextScopeFacade)Utilities.IecplUtilitiesFacade.Instance).IsScopeNotOffline(dlc.WorkingContext)) { return; }

        if (e == null) { return; }

        if (m_UndoManagerReadBreakingFieldAccess == null)
        {
          m_UndoManagerReadBreakingFieldAccess = ReadFieldAccessor.CreateFieldReadAccessor<Object, Boolean>("m_Breaking", sender);
        }
        Boolean breaking = m_UndoManagerReadBreakingFieldAccess(sender);

        // The sizes stay 0 when the stack is breaking, so breaking true yields event args (true,
        // 0, 0).
        Int32 undoStackSize = 0;
        Int32 redoStackSize = 0;

        if (!breaking)
        {
          if (m_UndoManagerReadRedoStackAccess == null)
          {
            m_UndoManagerReadRedoStackAccess = ReadFieldAccessor.CreateObjectReadAccessor<Object, Object>("m_RedoStack", sender);
          }
          Object redoStackRef = m_UndoManagerReadRedoStackAccess(sender);

          if (m_UndoManagerReadUndoStackAccess == null)
          {
            m_UndoManagerReadUndoStackAccess = ReadFieldAccessor.CreateObjectReadAccessor<Object, Object>("m_UndoStack", sender);
          }
          Object undoStackRef = m_UndoManagerReadUndoStackAccess(sender);

          if (m_UndoManagerReadStackCountAccess == null)
          {
            // Compiled from the undo stack object's runtime type, then applied to both the undo
            // and the redo stack objects.
            m_UndoManagerReadStackCountAccess = ReadFieldAccessor.CreateFieldReadAccessor<Object, Int32>("Count", undoStackRef);
          }
          undoStackSize = m_UndoManagerReadStackCountAccess(undoStackRef);
          redoStackSize = m_UndoManagerReadStackCountAccess(redoStackRef);
        }

        // Raised for every change that passed the filters above, whether breaking or not.
        this.RaiseUndoStackChanged(breaking, undoStackSize, redoStackSize);
      }

      #endregion Methods
    }

    #endregion Methods

    #region Properties

    /// <summary>
    /// Created lazily by CreateConsistencyChecker; until then it is null, which the indexer and the
    /// handler treat as no registered objects.
    /// </summary>
    private Dictionary<ICoreObject, ConsistencyChecker> m_ConsistencyCheckers;
    private IUndoStackAdapter m_UndoStackAdapter;

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Wraps the support object in an adapter that this service owns and disposes.
    /// </summary>
    public AdaptConsistencyService (IUndoUISupport undoUISupport) : this(new ReflectingUndoStackAdapter(undoUISupport)) { }

    public AdaptConsistencyService(IUndoStackAdapter undoStackAdapter)
    {
      // The service is driven only by this adapter's event, so a null adapter is rejected.
      if (undoStackAdapter == null) { throw new ArgumentNullException("undoStackAdapter"); }

      m_UndoStackAdapter = undoStackAdapter;
      m_UndoStackAdapter.UndoStackChanged += this.OnUndoStackChanged;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Lookup only: returns null for an unregistered object or before any registration, and never
    /// creates a checker; a null key throws.
    /// </summary>
    public ConsistencyChecker this[ICoreObject coreObject]
    {
      get
      {
        if (coreObject == null) { throw new ArgumentNullException("coreObject"); }

        if (m_ConsistencyCheckers == null) { return null; }
        if (!m_ConsistencyCheckers.ContainsKey(coreObject)) { return null; }

        return m_ConsistencyCheckers[coreObject];
      }
    }

    /// <summary>
    /// Registers at most one checker per core object; a repeated call returns the existing checker
    /// and ignores the new delegates. A null argument throws ArgumentException naming that
    /// argument.
    /// </summary>
    public ConsistencyChecker CreateConsistencyChecker(ICoreObject coreObject,
                                                       ReadCurrentObjectTimestamp readCurrentObjectTimestamp,
                                                       UpdateBusinessLogicConsistency updateBusinessLogicConsistency)
    {
      if (coreObject == null) { throw new ArgumentException("Argument is null", "coreObject"); }
      if (readCurrentObjectTimestamp == null) { throw new ArgumentException("Argument is null", "readCurrentObjectTimestamp"); }
      if (updateBusinessLogicConsistency == null) { throw new ArgumentException("Argument is null", "updateBusinessLogicConsistency"); }

      if (m_ConsistencyCheckers == null)
      {
        m_ConsistencyCheckers = new Dictionary<ICoreObject, ConsistencyChecker>();
      }
      if (m_ConsistencyCheckers.ContainsKey(coreObject))
      {
        return m_ConsistencyCheckers[coreObject];
      }

      ConsistencyChecker consistencyChecker = new ConsistencyChecker(coreObject, readCurrentObjectTimestamp, updateBusinessLogicConsistency);
      m_ConsistencyCheckers.Add(coreObject, consistencyChecker);
      return consistencyChecker;
    }

    /// <summary>
    /// Dispatches on the event args: a broken stack prunes checkers, otherwise every checker
    /// updates business logic.
    /// </summary>
    private void OnUndoStackChanged(Object sender, UndoStackChangedEventArgs e)
    {
      if (sender == null) { return; }
      if (e == null) { return; }
      if (m_ConsistencyCheckers == null) { return; }

      if (e.StackBroken)
      {
        // Keys are collected here and removed after the loop, because removing from a Dictionary
        // while enumerating it throws InvalidOperationException. Example: with three checkers and
        // one deleted object, that checker clears its events and is removed, the other two clear
        // old intervals, and two entries remain.
        List<ICoreObject> objectTriplesTobeDeleted = new List<ICoreObject>();
        foreach (KeyValuePair<ICoreObject, ConsistencyChecker> consistencyChecker in m_ConsistencyCheckers)
        {
          if (consistencyChecker.Key.IsDeleted)
          {
            consistencyChecker.Value.ClearEvents();
            objectTriplesTobeDeleted.Add(consistencyChecker.Key);
          }
          else
          {
            consistencyChecker.Value.ClearOldIntervalls();
          }
        }
        foreach (ICoreObject coreObject in objectTriplesTobeDeleted)
        {
          m_ConsistencyCheckers.Remove(coreObject);
        }
        objectTriplesTobeDeleted.Clear();
      }
      else
      {
        // With an empty redo stack, each checker clears its newer intervals before updating; while
        // redo entries remain, the checkers only update.
        if (e.RedoStackSize == 0)
        {
          foreach (KeyValuePair<ICoreObject, ConsistencyChecker> consistencyChecker in m_ConsistencyCheckers)
          {
            consistencyChecker.Value.ClearNewerIntervalls();
            consistencyChecker.Value.UpdateBusinessLogic();
          }
        }
        else
        {
          foreach (KeyValuePair<ICoreObject, ConsistencyChecker> consistencyChecker in m_ConsistencyCheckers)
          {
            consistencyChecker.Value.UpdateBusinessLogic();
          }
        }
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path does any work, and the class has no finalizer.
    /// </summary>
    private void Dispose(Boolean disposing)
    {
      if (disposing)
      {
        if (m_UndoStackAdapter != null)
        {
          m_UndoStackAdapter.UndoStackChanged -= this.OnUndoStackChanged;
          // Only the internally created adapter is disposed; an adapter passed in by the caller is
          // left for the caller to dispose.
          ReflectingUndoStackAdapter ownedAdapter = m_UndoStackAdapter as ReflectingUndoStackAdapter;
          if (ownedAdapter != null) { ownedAdapter.Dispose(); }
          m_UndoStackAdapter = null;
        }
        if (m_ConsistencyCheckers != null)
        {
          // Events are cleared on each checker before the map is emptied and released.
          foreach (KeyValuePair<ICoreObject, ConsistencyChecker> consistencyChecker in m_ConsistencyCheckers)
          {
            consistencyChecker.Value.ClearEvents();
          }
          m_ConsistencyCheckers.Clear();
          m_ConsistencyCheckers = null;
        }
      }
    }

    #endregion Methods
  }
}
