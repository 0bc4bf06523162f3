/*
 * Exposes a table's variable lines to a grid as a list of their view objects: indexing,
 * enumeration, copying and lookups all resolve each VarLine to its VarLineView. The constructor
 * subscribes to the underlying collection's insert and delete notices and relays them as the
 * grid's added and removed events. While a suspend counter is above zero these are held back, then
 * raised together when it returns to zero. New rows come from a create command run through the
 * table service's command processor. The class is its own enumerator, so the cursor is one shared
 * field.
 */
using System;
using System.Collections;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Views;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    public class VarLineCollectionView : IDomainGridObjectCollection, IList, ICollection, IEnumerable, IDomainGridObjectCollectionEvents, IEnumerator
    {
        /// <summary>
        /// Casts the stored interface to the concrete class; the constructor already subscribes
        /// through this cast, so a collection of any other IVarLineCollection type throws
        /// InvalidCastException at construction.
        /// </summary>
        internal VarLineCollection VarLineCollection => (VarLineCollection)m_VarLineCollection;

        /// <summary>
        /// Delegates to the concrete collection and is read afresh on each call, so the loops below
        /// see rows added or removed while they run.
        /// </summary>
        internal int Count => VarLineCollection.Count;

        /// <summary>
        /// Cursor for the IEnumerator implementation, where -1 means before the first row; it lives
        /// on the view itself, so all enumerations of this object share one position.
        /// </summary>
        private int Enumerator { get; set; } = -1;

        /// <summary>
        /// Only an index at or past Count gets the service's out-of-range exception; a negative
        /// index is passed on to the underlying collection unchanged.
        /// </summary>
        internal virtual IDomainGridObject this[int index]
        {
            get
            {
                if (VarLineCollection.Count <= index)
                {
                    throw new VatServiceIndexOutOfRangeException();
                }
                // Each stored row is a VarLine, and the grid receives that line's VarLineView
                // rather than the line itself.
                return (IDomainGridObject)((VarLine)VarLineCollection[index]).VarLineView;
            }
        }

        private readonly IVarLineCollection m_VarLineCollection;

        private event DomainGridObjectCollectionEventHandler m_ObjectAddedEvent;

        private event DomainGridObjectCollectionEventHandler m_ObjectRemovedEvent;

        /// <summary>
        /// Nesting depth of SuspendEvents calls; notices are raised at once only while this is not
        /// above zero.
        /// </summary>
        private int m_SuspendEventCounter;

        /// <summary>
        /// Set when an insert notice arrives while suspended, and cleared once it is raised on
        /// resume or by Close.
        /// </summary>
        private bool m_AddedEventDelayed;

        private bool m_RemovedEventDelayed;

        /// <summary>
        /// Position carried by the held-back events; it keeps a real row position only when exactly
        /// one change was held back, otherwise it is -1.
        /// </summary>
        private int m_EventArgPosition = -1;

        /// <summary>
        /// Cleared by IList.Add and IList.Insert while their own command inserts a row, so
        /// OnVarLineInserted skips the added notice for that row.
        /// </summary>
        private bool m_TriggerAddedEvent = true;

        /// <summary>
        /// The handlers attached here are removed by Close; until then the underlying collection
        /// holds a reference to this view through them.
        /// </summary>
        public VarLineCollectionView(IVarLineCollection varLineCollection)
        {
            m_VarLineCollection = varLineCollection;
            m_TriggerAddedEvent = true;
            VarLineCollection.VarLineInsertedEvent += OnVarLineInserted;
            VarLineCollection.VarLineDeletedEvent += OnVarLineDeleted;
        }

        /// <summary>
        /// Relays insert notices unless the row is being created by Add or Insert on this view.
        /// </summary>
        internal void OnVarLineInserted(object sender, int index)
        {
            if (m_TriggerAddedEvent)
            {
                DoTriggerAddedEvent(index);
            }
        }

        /// <summary>
        /// Delete notices have no mute flag and are always passed on, either at once or held back.
        /// </summary>
        internal void OnVarLineDeleted(object sender, int index)
        {
            DoTriggerRemovedEvent(index);
        }

        /// <summary>
        /// Handlers are stored in private events so the trigger and release methods can invoke them
        /// directly.
        /// </summary>
        event DomainGridObjectCollectionEventHandler IDomainGridObjectCollectionEvents.ObjectAddedToCollectionEvent
        {
            add
            {
                m_ObjectAddedEvent = (DomainGridObjectCollectionEventHandler)Delegate.Combine(m_ObjectAddedEvent, value);
            }
            remove
            {
                m_ObjectAddedEvent = (DomainGridObjectCollectionEventHandler)Delegate.Remove(m_ObjectAddedEvent, value);
            }
        }

        event DomainGridObjectCollectionEventHandler IDomainGridObjectCollectionEvents.ObjectRemovedFromCollectionEvent
        {
            add
            {
                m_ObjectRemovedEvent = (DomainGridObjectCollectionEventHandler)Delegate.Combine(m_ObjectRemovedEvent, value);
            }
            remove
            {
                m_ObjectRemovedEvent = (DomainGridObjectCollectionEventHandler)Delegate.Remove(m_ObjectRemovedEvent, value);
            }
        }

        /// <summary>
        /// Decrements first, then checks for release: when the counter reaches zero the held-back
        /// events are raised. The counter is not clamped, so each call must pair with an earlier
        /// SuspendEvents.
        /// </summary>
        void IDomainGridObjectCollectionEvents.ResumeEvents()
        {
            m_SuspendEventCounter--;
            OnSuspendCollectionEventCounterChanged(null, null);
        }

        void IDomainGridObjectCollectionEvents.SuspendEvents()
        {
            m_SuspendEventCounter++;
        }

        /// <summary>
        /// Returns the owning table's core object, or null when the collection, its table or that
        /// core object is missing.
        /// </summary>
        object IDomainGridObjectCollection.Context
        {
            get
            {
                if (VarLineCollection != null && VarLineCollection.Table != null && ((IBusinessLogicObject)VarLineCollection.Table).CoreObject != null)
                {
                    return ((IBusinessLogicObject)VarLineCollection.Table).CoreObject;
                }
                return null;
            }
            set
            {
                throw new VatServiceInvalidOperationException("Setting the IDomainGridObjectCollection's context object is not supported in the VarLineCollection.");
            }
        }

        object IDomainGridObjectCollection.Filter
        {
            get
            {
                return null;
            }
            set
            {
                throw new VatServiceInvalidOperationException("Filtering is not supported by the VarLineCollection objects.");
            }
        }

        object IDomainGridObjectCollection.SortCondition
        {
            get
            {
                return null;
            }
            set
            {
                throw new VatServiceInvalidOperationException("Sorting is not supported by the VarLineCollection objects.");
            }
        }

        IDomainGridObject IDomainGridObjectCollection.this[int index] => this[index];
        
        /// <summary>
        /// Delegates to IList.Contains, so a null or non-VarLineView argument throws rather than
        /// returning false.
        /// </summary>
        bool IDomainGridObjectCollection.Contains(IDomainGridObject value)
        {
            return ((IList)this).Contains(value);
        }

        /// <summary>
        /// Copies the rows from position 'index' to the end into the array starting at element 0.
        /// Example: with 5 rows and index 2, rows 2, 3 and 4 go to array[0], array[1] and array[2],
        /// so the array needs at least 3 elements.
        /// </summary>
        void IDomainGridObjectCollection.CopyTo(IDomainGridObject[] array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array", "Error calling the interface method IDomainGridObjectCollection.CopyTo method. The argument 'array' is null.");
            }
            // The start must be an existing row, so an index equal to Count is rejected and on an
            // empty collection every index is rejected.
            if (index >= Count)
            {
                throw new VatServiceIndexOutOfRangeException("Error calling the interface method IDomainGridObjectCollection.CopyTo method. The argument 'index' (" + index + ") is out of range. The collection only contains ." + Count + " elements.");
            }
            if (index < 0)
            {
                throw new VatServiceIndexOutOfRangeException("Error calling the interface method IDomainGridObjectCollection.CopyTo method. The argument 'index' is negative.");
            }
            if (array.Length < Count - index)
            {
                throw new VatServiceIndexOutOfRangeException("Error calling the interface method IDomainGridObjectCollection.CopyTo method. The size of the argument 'array' is to small to copy " + (Count - index) + " elements.");
            }
            int targetIndex = 0;
            for (int i = index; i < Count; i++)
            {
                array[targetIndex++] = this[i];
            }
        }

        /// <summary>
        /// Returns null without creating anything when the table is missing, its view is detaching,
        /// or no command can be built. Otherwise it passes the position as the 'Index' argument,
        /// adds the attribute value under its id only if both are given, runs the command and
        /// returns the new line's view only when the result is Ok with a return value.
        /// </summary>
        IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index, string attributeId, object value)
        {
            if (VarLineCollection.Table == null)
            {
                return null;
            }
            VarTableView varTableView = VarLineCollection.Table.VarTableView as VarTableView;
            if (varTableView != null && varTableView.Detaching)
            {
                return null;
            }
            ICommand command = CreateNewVarLineCommand();
            if (command == null)
            {
                return null;
            }
            command.Arguments.Add("Index", index);
            if (attributeId != null && value != null)
            {
                command.Arguments.Add(attributeId, value);
            }
            VarLineCollection.Table.Service.CommandProcessor.Execute(command);
            IDomainGridObject domainGridObject = null;
            if (command.CommandResult.ReturnCode == CommandReturnCodes.Ok && command.CommandResult.ReturnValue != null)
            {
                // The command's return value is cast straight to VarLine, so any other type throws
                // here.
                VarLine line = (VarLine)command.CommandResult.ReturnValue;
                domainGridObject = (IDomainGridObject)line.VarLineView;
            }

            return domainGridObject;
        }

        /// <summary>
        /// Create a new VarLine and insert it at given Index
        /// </summary>
        IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index)
        {
            return ((IDomainGridObjectCollection)this).CreateNewItem(index, (string)null, (object)null);
        }

        void IDomainGridObjectCollection.ExecuteQuery()
        {
        }

        /// <summary>
        /// Searches only this flat list of rows, giving the same answer as IndexOf.
        /// </summary>
        int IDomainGridObjectCollection.FindDeep(object value)
        {
            return ((IList)this).IndexOf(value);
        }

        Type IDomainGridObjectCollection.GetAttributeType4NewItem(int index, string attributeId)
        {
            return null;
        }

        IList IDomainGridObjectCollection.GetSupportedAttributeValues4NewItem(int index, string attributeId)
        {
            return null;
        }

        int IDomainGridObjectCollection.IndexOf(IDomainGridObject value)
        {
            return ((IList)this).IndexOf(value);
        }

        /// <summary>
        /// For new rows no attribute is read-only and every attribute is reported as supported,
        /// while no type or value list is offered.
        /// </summary>
        bool IDomainGridObjectCollection.IsAttributeReadOnly4NewItem(int index, string attributeId)
        {
            return false;
        }

        bool IDomainGridObjectCollection.IsAttributeSupported4NewItem(int index, string attributeId)
        {
            return true;
        }

        /// <summary>
        /// Only an int id is looked up, through GetVarLine; an id of any other type yields null.
        /// </summary>
        IDomainGridObject IDomainGridObjectCollection.Lookup(object id)
        {
            if (!(id is int))
            {
                return null;
            }
            
            return (IDomainGridObject)VarLineCollection.GetVarLine((int)id).VarLineView;
        }

        void IDomainGridObjectCollection.Remove(IDomainGridObject value)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Reads go through the bounds-checked indexer, while writes always throw.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new VatServiceInvalidOperationException("Setting the object at a specific index is not supported by the VarLineCollection.");
            }
        }

        bool IList.IsFixedSize => IsFixedSize;

        bool IList.IsReadOnly => IsReadOnly;

        int IList.Add(object value)
        {
            if (value != null)
            {
                throw new NotImplementedException("This part of the method or operation is not implemented.");
            }
            
            // Turns off the added notice for the command's own insert, then turns it back on, also
            // when the command throws.
            m_TriggerAddedEvent = false;
            // Creating at position Count places the new row after all existing rows.
            int count = Count;
            IDomainGridObject newItem;
            try
            {
                newItem = ((IDomainGridObjectCollection)this).CreateNewItem(count);
            }
            finally
            {
                m_TriggerAddedEvent = true;
            }
            // Returns the count taken before the insert, which is the index of the new row when
            // the insert succeeds. -1 is returned if no row was created.
            return newItem != null ? count : -1;
        }

        void IList.Clear()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Unlike IndexOf, which answers -1, this throws for null or for an object that is not a
        /// VarLineView; a view with no line, or a missing collection or list, answers false.
        /// </summary>
        bool IList.Contains(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value", "Error calling the interface method IDomainGridObjectCollection.Contains method. The argument 'value' is null.");
            }
            if (!(value is VarLineView varLineView))
            {
                throw new VatServiceInvalidOperationException("Error calling the interface method IDomainGridObjectCollection.Contains method. The argument 'value' is not a VarLine object.");
            }
            if (varLineView.Line == null)
            {
                return false;
            }
            if (VarLineCollection == null || VarLineCollection.VarLineList == null)
            {
                return false;
            }
            return VarLineCollection.VarLineList.Contains(varLineView.Line);
        }

        /// <summary>
        /// Maps the view to its line and asks the collection for that line's position; null,
        /// foreign objects and views with no line give -1.
        /// </summary>
        int IList.IndexOf(object value)
        {
            if (value == null)
            {
                return -1;
            }
            VarLineView varLineView = value as VarLineView;
            if (varLineView == null)
            {
                return -1;
            }
            if (varLineView.Line == null)
            {
                return -1;
            }
            return VarLineCollection.IndexOf(varLineView.Line);
        }

        /// <summary>
        /// Only a null value is accepted: it creates an empty row at 'index' with the added notice
        /// muted, as Add does, and ignores whether creation succeeded.
        /// </summary>
        void IList.Insert(int index, object value)
        {
            if (value == null)
            {
                m_TriggerAddedEvent = false;
                try
                {
                    ((IDomainGridObjectCollection)this).CreateNewItem(index);
                }
                finally
                {
                    m_TriggerAddedEvent = true;
                }
            }
            else
            {
                throw new NotImplementedException("This part of the method or operation is not implemented.");
            }
        }

        void IList.Remove(object value)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        void IList.RemoveAt(int index)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        int ICollection.Count => Count;

        bool ICollection.IsSynchronized => IsSynchronized;

        object ICollection.SyncRoot => SyncRoot;

        void ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // Copies every row into the array starting at position 'index', and throws the
            // standard argument exceptions.
            if (index > array.Length)
            {
                // An index equal to array.Length passes here and is rejected below only if rows
                // remain, so with 0 rows copying at the end is allowed.
                throw new ArgumentException("Error calling the interface method ICollection.CopyTo method. The argument 'index' (" + index + ") is out of range. The array only contains ." + array.Length + " elements.");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (array.Length - index < Count)
            {
                throw new ArgumentException("Error calling the interface method ICollection.CopyTo method. The size of the argument 'array' is to small to copy " + Count + " elements.");
            }
            int targetIndex = index;
            for (int i = 0; i < Count; i++)
            {
                // SetValue throws if the array's element type cannot hold a view object.
                array.SetValue(this[i], targetIndex++);
            }
        }

        /// <summary>
        /// Reads the row at the shared cursor directly, so reading before MoveNext or after the end
        /// passes -1 or an index at or past Count to the collection.
        /// </summary>
        object IEnumerator.Current => CurrentVarLineView();

        internal IDomainGridObject CurrentVarLineView()
        {
            return (IDomainGridObject)((VarLine)VarLineCollection[Enumerator]).VarLineView;
        }

        /// <summary>
        /// Advances the shared cursor and keeps counting past Count on repeated calls after the
        /// end.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            Enumerator++;
            if (Enumerator < Count)
            {
                return true;
            }
            return false;
        }

        void IEnumerator.Reset()
        {
            Enumerator = -1;
        }

        /// <summary>
        /// Returns this object after resetting the cursor, so starting a second enumeration
        /// restarts any enumeration already running on the same view.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            Enumerator = -1;
            return this;
        }

        internal virtual bool IsFixedSize => VarLineCollection.IsFixedSize;

        internal virtual bool IsReadOnly => VarLineCollection.IsReadOnly;

        internal virtual bool IsSynchronized => VarLineCollection.IsSynchronized;

        /// <summary>
        /// Returns null, so there is no object to lock on for synchronized access.
        /// </summary>
        internal virtual object SyncRoot => null;

        /// <summary>
        /// Raises pending events only when the counter is exactly zero; the added event comes
        /// before the removed one and both carry the same stored position. Example: suspend, delete
        /// at 2, resume gives one removed event with 2; suspend, insert at 3, delete at 5, resume
        /// gives an added and a removed event, both with -1.
        /// </summary>
        private void OnSuspendCollectionEventCounterChanged(object sender, EventArgs e)
        {
            if (m_SuspendEventCounter != 0)
            {
                return;
            }
            if (m_AddedEventDelayed)
            {
                m_AddedEventDelayed = false;
                if (m_ObjectAddedEvent != null)
                {
                    m_ObjectAddedEvent(this, new DomainGridObjectCollectionEventArgs(m_EventArgPosition));
                }
            }
            if (m_RemovedEventDelayed)
            {
                m_RemovedEventDelayed = false;
                if (m_ObjectRemovedEvent != null)
                {
                    m_ObjectRemovedEvent(this, new DomainGridObjectCollectionEventArgs(m_EventArgPosition));
                }
            }
        }

        private void DoTriggerAddedEvent(int position)
        {
            if (m_SuspendEventCounter > 0)
            {
                // Keeps the position only if nothing else is pending; a second held-back change of
                // either kind sets -1, and later changes leave it at -1.
                m_EventArgPosition = ((!m_AddedEventDelayed && !m_RemovedEventDelayed) ? position : (-1));
                m_AddedEventDelayed = true;
                return;
            }
            m_AddedEventDelayed = false;
            if (m_ObjectAddedEvent != null)
            {
                m_ObjectAddedEvent(this, new DomainGridObjectCollectionEventArgs(position));
            }
        }

        private void DoTriggerRemovedEvent(int position)
        {
            if (m_SuspendEventCounter > 0)
            {
                m_EventArgPosition = ((!m_AddedEventDelayed && !m_RemovedEventDelayed) ? position : (-1));
                m_RemovedEventDelayed = true;
                return;
            }
            m_RemovedEventDelayed = false;
            if (m_ObjectRemovedEvent != null)
            {
                m_ObjectRemovedEvent(this, new DomainGridObjectCollectionEventArgs(position));
            }
        }

        /// <summary>
        /// Builds the create-line command by name without running it; CreateNewItem adds the
        /// arguments and executes it.
        /// </summary>
        private ICommand CreateNewVarLineCommand()
        {
            if (VarLineCollection.Table.VarTableView == null)
            {
                return null;
            }
            ICommand command = VarLineCollection.Table.Service.CommandProcessor.CreateCommand("IECPL.VatService.CreateNewVarLine");
            IList commandObjects = new System.Collections.Generic.List<IVarTable>();
            commandObjects.Add(VarLineCollection.Table);
            // The command acts on the owning table alone. The working context comes from the table
            // view, so a missing view gives no command.
            command.CommandObjects = commandObjects;
            command.WorkingContext = VarLineCollection.Table.VarTableView.WorkingContext;
            command.CommandTarget = null;
            return command;
        }

        /// <summary>
        /// Detaches from the collection and resets the suspend and delay state to its initial
        /// values, so pending held-back events are dropped rather than raised.
        /// </summary>
        internal void Close()
        {
            VarLineCollection.VarLineInsertedEvent -= OnVarLineInserted;
            VarLineCollection.VarLineDeletedEvent -= OnVarLineDeleted;
            m_SuspendEventCounter = 0;
            m_AddedEventDelayed = false;
            m_RemovedEventDelayed = false;
            m_EventArgPosition = -1;
            m_TriggerAddedEvent = true;
        }
    }
}
