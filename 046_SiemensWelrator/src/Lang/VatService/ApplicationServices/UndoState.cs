using Siemens.Automation.CommonServices.Undo;
using System;
using System.Linq.Expressions;

namespace Siemens.Welrator.Lang.VatService.ApplicationServices
{
    /// <summary>
    /// UndoState class providing information about the state of the undo manager
    /// </summary>
    internal class UndoState : IUndoState
    {
        /// <summary>
        /// Reads the redo stack of the undo manager.
        /// Argument: undo manager object. The compiled access function is cached on first use.
        /// Result: Redo stack object
        /// </summary>
        private Func<object, object> m_UndoManagerReadRedoStackAccess;

        /// <summary>
        /// Reads stack count.
        /// Argument: the stack container. The compiled access function is cached on first use.
        /// </summary>
        private Func<object, int> m_UndoManagerReadStackCountAccess;

        /// <summary>
        /// Gets the undo manager.
        /// </summary>
        /// <value>
        /// The undo manager.
        /// </value>
        private IUndoManager UndoManager { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoState" /> class.
        /// </summary>
        /// <param name="undoManager">The undo manager.</param>
        /// <exception cref="ArgumentNullException">undoManager</exception>
        public UndoState(IUndoManager undoManager)
        {
            if (undoManager == null)
            {
                throw new ArgumentNullException("undoManager");
            }
            UndoManager = undoManager;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is undo redo active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is undo redo active; otherwise, <c>false</c>.
        /// </value>
        public bool IsUndoRedoActive
        {
            get
            {
                var undoManagerState = UndoManager.UndoActionPhase;
                // Only the two executing phases count as active; every other phase reads as false.
                return (undoManagerState == UndoActionPhase.ExecutingUndo)
                       || (undoManagerState == UndoActionPhase.ExecutingRedo);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is undo-redo persistence active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is undo-redo persistence active; otherwise, <c>false</c>.
        /// </value>
        public bool IsUndoRedoInPersistenceActive
        {
            get
            {
                var undoManagerState = UndoManager.UndoActionPhase;
                // Only an undo counts here, so a running redo reads as false even though
                // IsUndoRedoActive is true for it.
                return (undoManagerState == UndoActionPhase.ExecutingUndo);
            }
        }

        /// <summary>
        /// Occurs when undo is in execute state
        ///</summary>      
        public event UndoEventHandler Executing
        {
            // Handlers are attached straight to the undo manager, so removing one through this
            // event has to pass the same delegate instance.
            add { UndoManager.Executing += value; }
            remove { UndoManager.Executing -= value; }
        }

        /// <summary>
        /// Occurs when undo is executed
        /// </summary>
        public event UndoEventHandler Executed    
        {
            add { UndoManager.Executed += value; }
            remove { UndoManager.Executed -= value; }
        }

        /// <summary>
        /// Gets the current size of the redo stack.
        /// </summary>
        public int RedoStackSize
        {
            get
            {
                if (m_UndoManagerReadRedoStackAccess == null)
                {
                    // The accessor is built against the runtime type of this UndoManager and then
                    // cached, so every later call must pass an object of that same type; the
                    // Convert inside the compiled lambda throws InvalidCastException for any other
                    // type.
                    m_UndoManagerReadRedoStackAccess = ReadFieldAccessor.CreateObjectReadAccessor<object, object>("m_RedoStack", this.UndoManager);
                }

                var redoStackContainer = m_UndoManagerReadRedoStackAccess(this.UndoManager);

                if (m_UndoManagerReadStackCountAccess == null)
                {
                    // Likewise bound to the runtime type of the first redo stack read, so a later
                    // stack of a different type makes the cast fail. If m_RedoStack is null on
                    // first use, GetType throws NullReferenceException.
                    m_UndoManagerReadStackCountAccess = ReadFieldAccessor.CreateFieldReadAccessor<object, int>("Count", redoStackContainer);
                }

                // Reads the member named Count directly on the stack object, so a stack holding
                // three steps gives 3 without copying or enumerating it.
                var redoStackCount = m_UndoManagerReadStackCountAccess(redoStackContainer);
                return redoStackCount;
            }
        }

        /// <summary>
        /// Builds compiled accessors that read a property or field of an object.
        /// </summary>
        private class ReadFieldAccessor
        {
            /// <summary>
            /// Creates an accessor reading a value type property or field.
            /// </summary>
            /// <param name="propertyName">Name of the property or field.</param>
            /// <param name="targetObject">Object whose runtime type holds the member; if null, <typeparamref name="T1"/> is used.</param>
            public static Func<T1, T2> CreateFieldReadAccessor<T1, T2>(string propertyName, object targetObject = null)
                where T1 : class
                where T2 : struct
            {
                var targetType = targetObject != null ? targetObject.GetType() : typeof(T1);
                var container = Expression.Parameter(typeof(T1), "container");
                // PropertyOrField looks up the member by name on targetType and throws
                // ArgumentException when no such property or field exists. The Convert lets a
                // lambda typed on T1 reach members declared only on the runtime type.
                var member = Expression.PropertyOrField(Expression.Convert(container, targetType), propertyName);
                // The outer Convert turns the member value into T2; when the member is already of
                // type T2 it is only a type check, with no numeric conversion.
                var lambda = Expression.Lambda(Expression.Convert(member, typeof(T2)), container);
                // Compile is costly, so callers keep the delegate instead of building it on every
                // read.
                return (Func<T1, T2>)lambda.Compile();
            }

            /// <summary>
            /// Creates an accessor reading a reference type property or field.
            /// </summary>
            /// <param name="propertyName">Name of the property or field.</param>
            /// <param name="targetObject">Object whose runtime type holds the member; if null, <typeparamref name="T1"/> is used.</param>
            public static Func<T1, T2> CreateObjectReadAccessor<T1, T2>(string propertyName, object targetObject = null)
                where T1 : class
                where T2 : class
            {
                var targetType = targetObject != null ? targetObject.GetType() : typeof(T1);
                var container = Expression.Parameter(typeof(T1), "container");
                var member = Expression.PropertyOrField(Expression.Convert(container, targetType), propertyName);
                // With T2 a reference type, a member value of an incompatible type makes the
                // accessor throw InvalidCastException when it is called, not when it is built.
                var lambda = Expression.Lambda(Expression.Convert(member, typeof(T2)), container);
                return (Func<T1, T2>)lambda.Compile();
            }
        }
    }
}
