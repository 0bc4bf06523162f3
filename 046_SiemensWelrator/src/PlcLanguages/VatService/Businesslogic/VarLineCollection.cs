/*
 * Keeps an ordered list of VarLine wrappers in step with a var line collection storage, either for
 * a whole var table or for the child lines of a structured line. New and deleted lines are
 * normally sent to the storage, and the handlers that Initialize subscribes to its notifications
 * then create, remove and dispose wrappers, clean up modify and force values, adjust the table's
 * visible client area and fire the inserted, deleted and cleared events. A trailing empty line is
 * tracked as LastEmptyVarLine and is recreated at table level when it is missing.
 * UpdateVarLineCollection realigns a structured line's children with the current members of its
 * data block operand.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Monitoring;
using Siemens.Welrator.PlcLanguages.VatService.Paste;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// List Of VarLines.
    /// </summary>
    internal sealed class VarLineCollection : IVarLineCollection, System.Collections.IEnumerable, IDisposable, IPasteTargetCollection
    {
        /// <summary>
        /// The owning table is taken from the parent's Table in the constructor, so a nested
        /// collection reports the same table as the top-level one; it is set to null by Dispose.
        /// </summary>
        internal VarTableBase Table
        {
            get
            {
                return m_VarTable;
            }
        }

        internal VatService Service
        {
            get
            {
                return m_VatService;
            }

            set
            {
                m_VatService = value;
            }
        }

        internal bool IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }
        }

        internal List<IVarLine> VarLineList
        {
            get
            {
                return m_VarLineList;
            }

            set
            {
                m_VarLineList = value;
            }
        }

        /// <summary>
        /// Gets the parent object of this var line collection.
        /// </summary>
        internal IVatParent Parent
        {
            get
            {
                return m_Parent;
            }

            set
            {
                m_Parent = value;
            }
        }

        /// <summary>
        /// Counts lines recursively: this level's Count plus the CountOfChildren of each line that
        /// has its own child collection. At table level one line is subtracted from this level, so
        /// a table with 4 top lines, one of which has 3 children, gives 4 - 1 + 3 = 6.
        /// </summary>
        internal int CountOfChildren
        {
            get
            {
                int countOfChildren = Count;
                if (Parent is VarTableBase)
                {
                    countOfChildren--;
                }

                for (int count = 0; count < Count; count++)
                {
                    if (((VarLine)this[count]).VarLineCollection != null)
                    {
                        countOfChildren += ((VarLine)this[count]).VarLineCollection.CountOfChildren;
                    }
                }

                return countOfChildren;
            }
        }

        internal bool IsFixedSize
        {
            get { return false; }
        }

        internal bool IsReadOnly
        {
            get
            {
                // Read-only state is not stored here; it is whatever the underlying collection
                // storage reports.
                return m_VarLineCollectionStorage.IsReadOnly;
            }
        }

        internal VarTableInterfaceImplementation VarTableInterfaceImplementation
        {
            get
            {
                return Table;
            }
        }

        internal int Count
        {
            get { return m_VarLineList.Count; }
        }

        internal bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Indexer of the collection.
        /// </summary>
        internal IVarLine this[int index]
        {
            // A null list, which is the state after Dispose, yields null instead of throwing. An
            // index at or past Count throws the service's own out-of-range exception, while a
            // negative index falls through to List<T> and throws its ArgumentOutOfRangeException.
            get
            {
                if (VarLineList == null)
                    return null;
                if (VarLineList.Count <= index)
                {
                    throw new VatServiceIndexOutOfRangeException();
                }
                return VarLineList[index];
            }
        }

        /// <summary>
        /// Gets or sets the last emptyVarLine. This VarLine exists always as the last VarLine,
        /// to make editing possible without execptions while the user may use 'down arrow' key.
        /// </summary>
        internal IVarLine LastEmptyVarLine
        {
            get
            {
                return m_LastEmptyVarLine;
            }

            // Both the previous and the new last empty line get their property adapters reset,
            // because whether a line is the last empty one can change how its properties are
            // presented. Assigning null only resets the old line.
            set
            {
                IVarLineInternal oldEmptyVarLine = m_LastEmptyVarLine as IVarLineInternal;

                m_LastEmptyVarLine = value;

                if (oldEmptyVarLine != null)
                {
                    oldEmptyVarLine.Properties.ResetAndUpdatePropertyAdapters();
                }

                if (m_LastEmptyVarLine is IVarLineInternal emptyVarLine)
                {
                    emptyVarLine.Properties.ResetAndUpdatePropertyAdapters();
                }
            }
        }

        /// <summary>
        /// Nesting counter for clearing: while it is above zero, FireVarLineDeletedEvent suppresses
        /// per-line deleted events, and FireCollectionClearedEvent counts it down and raises the
        /// cleared event once it reaches zero.
        /// </summary>
        private int m_CollectionCleared;

        private VarLineCollectionView m_VarLineCollectionView;

        private IVarLine m_LastEmptyVarLine;

        private IVarLineCollectionStorage m_VarLineCollectionStorage;

        /// <summary>
        /// Constructor for a VarLine Collection
        /// </summary>
        /// <param name="parent">The parent where the VarLine Collection is done for, either a VarTable or a ListElement</param>
        /// <param name="varLineCollectionStorage">corresponding storage</param>
        public VarLineCollection(IVatParent parent, IVarLineCollectionStorage varLineCollectionStorage)
        {
            // Both arguments are required; the table and the service are derived from the parent,
            // so a parent whose Table is not a VarTableBase fails the cast below.
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if (varLineCollectionStorage == null)
            {
                throw new ArgumentNullException(nameof(varLineCollectionStorage));
            }

            m_VarTable = (VarTableBase)parent.Table;
            m_VatService = m_VarTable.Service;

            m_VarLineList = new List<IVarLine>();

            m_Parent = parent;
            m_VarLineCollectionStorage = varLineCollectionStorage;

            // Initialize subscribes to the storage notifications and builds one VarLine wrapper
            // for each stored line, so the list mirrors the storage from construction on.
            Initialize();
        }

        /// <summary>
        /// Fires the VarLineInsertedEvent.
        /// </summary>
        /// <param name="lineNum">line number</param>
        internal void FireVarLineInsertedEvent(int lineNum)
        {
            if (m_VarLineInsertedEvent != null)
            {
                m_VarLineInsertedEvent(this, lineNum);
            }
        }

        /// <summary>
        /// Fires the VarLineDeletedEvent.
        /// </summary>
        /// <param name="lineNum">line number</param>
        internal void FireVarLineDeletedEvent(int lineNum)
        {
            // Deleted events are held back while a clear is in progress, so listeners get one
            // cleared event in place of many single deletions.
            if (m_CollectionCleared == 0)
            {
                if (m_VarLineDeletedEvent != null)
                {
                    m_VarLineDeletedEvent(this, lineNum);
                }
            }
        }

        /// <summary>
        /// Fires the CollectionClearedEvent.
        /// </summary>
        internal void FireCollectionClearedEvent()
        {
            // Without a pending clear this does nothing; with one, only the call that brings the
            // counter to zero raises CollectionClearedEvent.
            if (m_CollectionCleared > 0)
            {
                m_CollectionCleared--;
                if ((m_CollectionCleared == 0) && (m_CollectionClearedEvent != null))
                {
                    m_CollectionClearedEvent();
                }
            }
        }

        /// <summary>
        /// Each call returns a fresh view over this collection; the returned view is not kept in
        /// m_VarLineCollectionView.
        /// </summary>
        internal VarLineCollectionView CreateVarLineCollectionView()
        {
            return new VarLineCollectionView(this);
        }

        /// <summary>
        /// It ensures, that the current lastEmptyVarLine exists.
        /// </summary>
        internal void EnsureThatLastEmptyVarLineExists()
        {
            // A persistent table creates the new empty line through a service command, while a
            // non-persistent table appends it directly to the storage.
            if (CreationOfLastEmptyVarLineNecessary())
            {
                if (Table.IsPersistant)
                {
                    // Create a new VarLine in VatServiceBl via Commands
                    Service.CreateNewLastEmptyLineWithCommand(Table);
                }
                else
                {
                    AppendEmptyVarLine();
                }
            }
            else
            {
                // No line has to be created, yet the tracked line can be unset, for example after
                // OnObjectDeletedWrite cleared it, so the current last line is adopted as the last
                // empty line.
                if (LastEmptyVarLine == null && (Count > 0))
                {
                    LastEmptyVarLine = this[Count - 1];
                }
            }
        }

        #region IVarLineCollection Members

        IVatParent IVarLineCollection.Parent
        {
            get
            {
                return Parent;
            }
        }

        IVarTable IVarLineCollection.Table
        {
            get
            {
                return VarTableInterfaceImplementation;
            }
        }

        int IVarLineCollection.Count
        {
            get { return Count; }
        }

        IVarLine IVarLineCollection.this[int index]
        {
            get { return this[index]; }
        }

        bool IVarLineCollection.DeleteVarLine(IVarLine varLine)
        {
            // A single deletion is wrapped in a one-element list so it takes the same
            // storage-based path as range deletion.
            return DeleteRange(new List<IVarLine>() { varLine });
        }

        bool IVarLineCollection.DeleteAll()
        {
            return DeleteAll();
        }

        IVarLine IVarLineCollection.AppendEmptyVarLine()
        {
            return AppendEmptyVarLine();
        }

        IVarLine IVarLineCollection.InsertNewVarLineAt(int lineNumber)
        {
            return InsertNewVarLineAt(lineNumber);
        }

        IVarLine IVarLineCollection.InsertNewVarLineAt(int lineNumber, bool isCommentLine)
        {
            return InsertNewVarLineAt(lineNumber, isCommentLine);
        }

        int IVarLineCollection.IndexOf(IVarLine varLine)
        {
            return IndexOf(varLine);
        }

        IVarLine IVarLineCollection.GetVarLine(int uid)
        {
            return GetVarLine(uid);
        }

        event CollectionChangedEvent IVarLineCollection.VarLineDeletedEvent
        {
            add { VarLineDeletedEvent += value; }
            remove { VarLineDeletedEvent -= value; }
        }

        event CollectionChangedEvent IVarLineCollection.VarLineInsertedEvent
        {
            add { VarLineInsertedEvent += value; }
            remove { VarLineInsertedEvent -= value; }
        }

        event CollectionClearedEvent IVarLineCollection.CollectionClearedEvent
        {
            add { CollectionClearedEvent += value; }
            remove { CollectionClearedEvent -= value; }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Enumerates the wrapper list itself, in line order.
            return m_VarLineList.GetEnumerator();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // A second call returns at once, so Dispose can be called more than once.
            if (m_IsDisposed)
            {
                return;
            }

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IPasteTargetCollection Members

        int IPasteTargetCollection.VerifyInsertPosition(int insPos)
        {
            return VerifyInsertPosition(insPos);
        }

        IVarLine IPasteTargetCollection.InsertNewVarLineAt(int lineNumber)
        {
            return InsertNewVarLineAt(lineNumber);
        }

        void IPasteTargetCollection.InsertVarLineAt(IVarLine newLine, int currInsertPos)
        {
            // The line is inserted into the wrapper list and the inserted event fires, but nothing
            // is written to the storage here.
            InsertVarLineIntoCollection(newLine, currInsertPos);
        }

        #endregion

        #region "Public methods"

        /// <summary>
        /// Deletes a specified range of VarLines.
        /// </summary>
        /// <param name="varLines">The var lines to be deleted.</param>
        public bool DeleteRange(IList<IVarLine> varLines)
        {
            // A null list throws; an empty list returns true without invoking the force-job
            // limitation handler or touching the storage.
            if (varLines == null)
            {
                throw new ArgumentNullException("varLines");
            }

            if (varLines.Count == 0)
            {
                return true;
            }

            // Any handler registered on the table for the force-job limitation line is invoked
            // before the deletion is passed on.
            VarTableInterfaceImplementation.DeleteForceJobLimitationExceededLineHandlerProperty?.Invoke();

            IList<IVarLineStorage> varLineStoragesToDelete = new List<IVarLineStorage>(varLines.Count);

            // Each line is flagged as deleting before the storage is told, so its own logic can
            // tell it is being removed while the handlers run. This method never edits
            // VarLineList; wrappers are removed only by the delete handlers subscribed to the
            // storage notifications.
            foreach (IVarLine var in varLines)
            {
                ((IVarLineInternal)var).IsDeleting = true;
                IVarLineStorage varLineStorageToDelete = ((IVarLineInternal)var).Storage;
                varLineStoragesToDelete.Add(varLineStorageToDelete);
            }

            m_VarLineCollectionStorage.DeleteRange(varLineStoragesToDelete);

            // The result is true whenever no exception is thrown.
            return true;
        }

        /// <summary>
        /// Deletes all VarLines from this collection.
        /// </summary>
        internal bool DeleteAll()
        {
            // A copy of the list is passed, so removals from VarLineList made by the delete
            // handlers cannot disturb the list being iterated in DeleteRange.
            var varLineList = new List<IVarLine>(VarLineList);
            return DeleteRange(varLineList);
        }

        /// <summary>
        /// Appends an empty VarLine at the end of the collection.
        /// </summary>
        internal IVarLine AppendEmptyVarLine()
        {
            // -1 stands for the end of the collection and is translated by CheckLineNumber inside
            // InsertNewVarLineAt.
            IVarLine appendVarLine = InsertNewVarLineAt(-1);
            return appendVarLine;
        }

        /// <summary>
        /// Inserts a new varLine at the specified position.
        /// </summary>
        internal IVarLine InsertNewVarLineAt(int lineNumber)
        {
            return InsertNewVarLineAt(lineNumber, false);
        }

        /// <summary>
        /// Inserts a new varLine at the specified position.
        /// </summary>
        internal IVarLine InsertNewVarLineAt(int lineNumber, bool isCommentLine)
        {
            // Only a lineNumber greater than the storage count is rejected; -1 passes this check
            // because the count is never below zero.
            if (m_VarLineCollectionStorage.Count < lineNumber)
            {
                throw new VatServiceIndexOutOfRangeException(
                        "Insertion of new VarLine failed, because the lineNumber " + lineNumber + " is out of range.");
            }

            // TFS 778253: Temporary fix for the new line problem.
            lineNumber = CheckLineNumber(lineNumber);

            // The UId comes from the table's storage, so ids are unique across the whole table and
            // not only within this collection.
            int newVarLineId = Table.Storage.GetNextFreeId();
            IVarLineStorage varLineStorage = m_VarLineCollectionStorage.InsertNewItemAt(lineNumber, newVarLineId);
            varLineStorage.IsCommentLine = isCommentLine;

            // The storage insertion may already have produced a wrapper through the notification
            // handlers; looking it up by UId first avoids adding the same line twice.
            IVarLine varLine = GetVarLine(varLineStorage.UId);
            if (varLine == null)
            {
                IValueFormatProvider formatProvider = Table.Service.FormatProviderAccess.DefaultValueFormatProvider;
                varLine = new VarLine(Parent, varLineStorage, formatProvider);
                InsertVarLineIntoCollection(varLine, lineNumber);
            }

            // The client area is widened to the table's top-level line count after every
            // insertion, so the new line lies inside the visible range.
            Table.SetClientArea(Table.CurrentTopRow, Table.VarLineCollection.Count);

            return varLine;
        }

        /// <summary>
        /// Due to a temporary workaround in VarLineCollectionStorage (TFS 778253), this method is needed to keep
        /// compatibility to the rest of the code.
        /// </summary>
        /// <param name="lineNumber">-1 or the index of the varLine to be inserted</param>
        /// <returns>The line number for new empty line.</returns>
        private int CheckLineNumber(int lineNumber)
        {
            // Only -1 is mapped, to the current storage count: with 3 stored lines, -1 becomes 3,
            // and with none it becomes 0. Any other value is returned unchanged.
            if ((lineNumber == -1))
            {
                int linesCount = m_VarLineCollectionStorage.Count;

                if (linesCount == 0)
                {
                    lineNumber = 0;
                }
                else
                {
                    lineNumber = linesCount;
                }
            }

            return lineNumber;
        }

        /// <summary>
        /// If a member is appended to or deleted from an operand, this VarLineCollection has to be updated by calling this method.
        /// </summary>
        /// <returns>The VarLine that has been created due to accessing a new member. This is if a new member has been appended to the operand.</returns>
        internal IVarLine UpdateVarLineCollection(IIdent ident, int uid)
        {
            // This feauture will not be active when the feature flag isn't set.
            if (!VatService.UseStructuredOperands)
            {
                return null;
            }

            IVarLine newSubitem = null;

            // The null check comes after the feature-flag check, so with structured operands
            // disabled a null ident returns null without throwing.
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            // The line is looked up in the whole table by UId, not just in this collection, so the
            // uid may belong to a line at any depth.
            VarLine lineToBeUpdated = (VarLine)Table.GetVarLineByUid(uid);
            if (lineToBeUpdated == null)
            {
                throw new ArgumentException("Invalid UID, cannot find line for UID " + uid, "uid");
            }

            // Do nothing, if the line is merely the VarTable line
            if (lineToBeUpdated.Parent == null)
            {
                return null;
            }

            var accessBlocks = new AccessBlocks();
            // The ident is cast to both IGlobalAccess and ISimaticStorage, so it must implement
            // both; the data block core object is needed later to build idents for new child
            // members.
            ICoreObject dataBlockco = accessBlocks.GetDataBlockCoreObjectFrom((IGlobalAccess)ident);
            IMemberContainer newMemberContainer = ((ISimaticStorage)ident).GetMember();

            // A line without a child collection is not expanded here: if the member now has
            // children, its ident is set again from its current operand and the line itself is
            // returned, not a new child.
            if (lineToBeUpdated.VarLineCollection == null)
            {
                if (newMemberContainer.Children == null || newMemberContainer.Children.Count <= 0)
                    return null;
                lineToBeUpdated.Address.SetIdentWithoutParsing(lineToBeUpdated.Address.Operand);
                return lineToBeUpdated;
            }
            // With no children left, or when CheckNumberOfItems rejects the member count, the
            // whole child collection is deleted, disposed and detached, and null is returned.
            if (newMemberContainer.Children == null || newMemberContainer.Children.Count == 0)
            {
                // The member that lineToBeUpdated belongs to, had been removed from the Var table entirely.
                lineToBeUpdated.VarLineCollection.DeleteAll();
                lineToBeUpdated.VarLineCollection.Dispose();
                lineToBeUpdated.VarLineCollection = null;
                return null;
            }
            else
            {
                if (!VarAddressHandlingExpandStructOperands.CheckNumberOfItems(newMemberContainer))
                {
                    lineToBeUpdated.VarLineCollection.DeleteAll();
                    lineToBeUpdated.VarLineCollection.Dispose();
                    lineToBeUpdated.VarLineCollection = null;
                    return null;
                }
            }

            // Each call to InsertMissingDBItem adds exactly one child, so the loop runs once per
            // missing member: 2 children against 4 members gives two insertions, and only the last
            // inserted child is returned.
            while (lineToBeUpdated.VarLineCollection.Count < newMemberContainer.Children.Count)
            {
                newSubitem = InsertMissingDBItem(lineToBeUpdated, newMemberContainer, dataBlockco);
            }

            // Surplus children are removed in one pass, since DeleteRedundantDBItem collects every
            // extra line before deleting them.
            if (lineToBeUpdated.VarLineCollection.Count > newMemberContainer.Children.Count)
            {
                DeleteRedundantDBItem(lineToBeUpdated, newMemberContainer);
            }

            return newSubitem;
        }

        /// <summary>
        /// Gets the index of the specified VarLine.
        /// </summary>
        internal int IndexOf(IVarLine varLine)
        {
            // A null argument throws; a line that is not in this collection gives -1 from
            // List<T>.IndexOf.
            if (varLine == null)
            {
                throw new ArgumentNullException("varLine");
            }

            return VarLineList.IndexOf(varLine);
        }

        /// <summary>
        /// Returns the corresponding VarLine object to the given UID.
        /// </summary>
        /// <param name="uid">varLine UID</param>
        /// <returns>varLine with the given uid</returns>
        internal VarLine GetVarLine(int uid)
        {
            if (m_VarLineList == null)
            {
                return null;
            }

            // Linear search by UId over this level only; child collections are not searched. The
            // result is null when no line matches or when the match is not a VarLine.
            return m_VarLineList.FirstOrDefault(item => item.UId == uid) as VarLine;
        }

        #endregion

        #region Events

        internal event CollectionChangedEvent VarLineDeletedEvent
        {
            // The backing delegates are combined and removed explicitly so the Fire methods can
            // read the fields directly and Dispose can drop all subscribers by setting them to
            // null.
            add { m_VarLineDeletedEvent = (CollectionChangedEvent)Delegate.Combine(m_VarLineDeletedEvent, value); }
            remove { m_VarLineDeletedEvent = (CollectionChangedEvent)Delegate.Remove(m_VarLineDeletedEvent, value); }
        }

        internal event CollectionChangedEvent VarLineInsertedEvent
        {
            add { m_VarLineInsertedEvent = (CollectionChangedEvent)Delegate.Combine(m_VarLineInsertedEvent, value); }
            remove { m_VarLineInsertedEvent = (CollectionChangedEvent)Delegate.Remove(m_VarLineInsertedEvent, value); }
        }

        internal event CollectionClearedEvent CollectionClearedEvent
        {
            add { m_CollectionClearedEvent = (CollectionClearedEvent)Delegate.Combine(m_CollectionClearedEvent, value); }
            remove { m_CollectionClearedEvent = (CollectionClearedEvent)Delegate.Remove(m_CollectionClearedEvent, value); }
        }

        #endregion

        #region Private methods

        internal void Dispose(bool cleanManagedResources)
        {
            // The flag is set first, so delete handlers that check IsDisposed return early while
            // the rest of the teardown runs.
            m_IsDisposed = true;

            // Unsubscribing from both storage notifications stops the handlers from touching this
            // collection after disposal; the storage reference is released only inside this
            // branch.
            if (m_VarLineCollectionStorage.StorageNotifications != null)
            {
                m_VarLineCollectionStorage.StorageNotifications.CollectionChangedUpdateBL -= OnCollectionChangedUpdateBL;
                m_VarLineCollectionStorage.StorageNotifications.CollectionChangedWrite -= OnCollectionChangedWrite;
                m_VarLineCollectionStorage = null;
            }

            m_LastEmptyVarLine = null;

            // Dispose VarLines
            if (m_VarLineList != null)
            {
                // The lines are disposed from a snapshot, so changes to m_VarLineList during a
                // line's Dispose cannot disturb the loop.
                var varLineList = new List<IVarLine>(m_VarLineList);

                for (int i = 0; i < varLineList.Count; i++)
                {
                    ((VarLine)varLineList[i]).Dispose();
                }
                m_VarLineList.Clear();
                m_VarLineList = null;
                varLineList.Clear();
            }

            if (m_VarLineCollectionView != null)
            {
                m_VarLineCollectionView.Close();
            }
            m_VarLineCollectionView = null;

            m_VarLineInsertedEvent = null;
            m_VarLineDeletedEvent = null;
            m_CollectionClearedEvent = null;
            // All event subscribers and the clear counter are dropped, so no event can fire from a
            // disposed collection.
            m_CollectionCleared = 0;

            m_VarTable = null;
        }

        /// <summary>
        /// Initializes this VarLineCollection by setting local variables and filling the collection.
        /// </summary>
        private void Initialize()
        {
            // This check repeats the constructor's null check on the parent because Initialize
            // depends on the parent and the table it yields.
            if (Parent == null)
            {
                throw new VatServiceInvalidOperationException("Given line should be a VarTable or a VarLine object with a valid core object..");
            }

            if (m_VarLineCollectionStorage.StorageNotifications != null)
            {
                // Update Businesslogic
                m_VarLineCollectionStorage.StorageNotifications.CollectionChangedUpdateBL += OnCollectionChangedUpdateBL;

                // Update Write
                m_VarLineCollectionStorage.StorageNotifications.CollectionChangedWrite += OnCollectionChangedWrite;
            }

            // The wrapper list is rebuilt from scratch with one VarLine for each stored line, in
            // storage order, all sharing the service's default value format provider.
            int varLineCount = m_VarLineCollectionStorage.Count;

            VarLineList = new List<IVarLine>(varLineCount);

            IValueFormatProvider formatProvider = Table.Service.FormatProviderAccess.DefaultValueFormatProvider;

            for (int varLineIndex = 0; varLineIndex < varLineCount; varLineIndex++)
            {
                IVarLineStorage varLineStorage = m_VarLineCollectionStorage[varLineIndex];
                IVarLine varLine = new VarLine(Parent, varLineStorage, formatProvider);
                // The list starts empty, so each index equals the current Count and the line is
                // appended.
                if (varLineIndex == VarLineList.Count)
                {
                    VarLineList.Add(varLine);
                }
                else
                {
                    VarLineList[varLineIndex] = varLine;
                }
            }

            if (varLineCount > 0)
            {
                // The last loaded line becomes the last empty line whether or not it is empty;
                // EnsureThatLastEmptyVarLineExists decides later whether a new one is needed.
                LastEmptyVarLine = VarLineList[varLineCount - 1];
            }
        }

        /// <summary>
        /// Checks if the creation of the last empty Var is necessary.
        /// </summary>
        /// <returns>True if it is necessary, otherwise false.</returns>
        private bool CreationOfLastEmptyVarLineNecessary()
        {
            // No empty line is added for a missing table, for a force status table, or for a
            // nested collection whose parent is a VarLine; a trailing empty line is kept only in
            // ordinary top-level tables.
            if (Table == null)
            {
                return false;
            }

            if (Table is VarTableForceStatus)
            {
                return false;
            }

            if (Parent is VarLine)
            {
                return false;
            }

            // A new empty line is needed when the storage holds no lines or when its last line has
            // content.
            if (m_VarLineCollectionStorage.Count == 0)
            {
                return true;
            }
            //Check if the last line is empty
            if (!(m_VarLineCollectionStorage[m_VarLineCollectionStorage.Count - 1].IsEmpty))
            {
                return true;
            }
            return false;
        }

        internal int VerifyInsertPosition(int insPos)
        {
            // Positions inside 0..Count-1 are kept. Any other position goes to the end, just
            // before a trailing empty line: with 5 lines and an empty last line, 9 becomes 4; with
            // a filled last line it becomes 5; with no lines it becomes 0.
            if ((insPos < 0) || (insPos >= Count))
            {
                if (Count == 0)
                {
                    insPos = 0;
                }
                else
                {
                    var lastTag = (IVarLineInternal)m_VarLineList[Count - 1];
                    if (lastTag.IsEmpty)
                    {
                        insPos = Count - 1;
                    }
                    else
                    {
                        insPos = Count;
                    }
                }
            }
            return insPos;
        }

        /// <summary>
        /// Updates VatSM if the member container contains new members and thus a new variable needs to be created.
        /// </summary>
        /// <param name="parentLine">The parent variable line for the children.</param>
        /// <param name="member">A member container that has one more children, than the collection</param>
        /// <param name="dataBlockCoreObject">The core object of the data block.</param>
        /// <returns>The newly created child.</returns>
        private VarLine InsertMissingDBItem(VarLine parentLine, IMemberContainer member, ICoreObject dataBlockCoreObject)
        {
            // Precondition: the container has more children than parentLine has child lines,
            // otherwise indexing member.Children below goes out of range.
            if (member.Children == null)
            {
                throw new ArgumentException("The given member container has no children.", nameof(member));
            }

            var memberIndex = 0;
            IMember currentMember;
            // Child lines and members are walked side by side, comparing each member name with the
            // last dot-separated part of the line's display tag. The first mismatch is where the
            // missing member goes: members A, B, C against lines x.A, x.C stop at index 1. If all
            // lines match, the new line goes at the end.
            for (; memberIndex < parentLine.VarLineCollection.Count; memberIndex++)
            {
                currentMember = member.Children[memberIndex];
                IVarLine currentVarLine = parentLine.VarLineCollection[memberIndex];

                var variableNames = ((VarLineStorage)currentVarLine).DisplayTagString.Split(new char[] { Convert.ToChar(".") });
                if (currentMember.Name != variableNames[variableNames.Length - 1])
                {
                    break;
                }
            }

            // The new child is inserted into the parent line's own collection, not into this one.
            var childLine = (VarLine)parentLine.VarLineCollection.InsertNewVarLineAt(memberIndex);

            currentMember = member.Children[memberIndex];
            // The child's ident is built from the data block core object and the member at the
            // insertion point, using the new line's own cross-reference location, and is set
            // without parsing.
            IGlobalAccess subitemIdent = childLine.Table.IdentAccess.CreateGlobalAccess(dataBlockCoreObject, currentMember, childLine.Address.XRefLocation);
            childLine.Address.SetIdentWithoutParsing(subitemIdent);

            return childLine;
        }

        /// <summary>
        /// Deletes a child of the var line collection, if the child does not exist anymore in the member container.
        /// </summary>
        /// <param name="parentLine">The parent var line object.</param>
        /// <param name="member">The member container, that has one children less than the collection.</param>
        private void DeleteRedundantDBItem(VarLine parentLine, IMemberContainer member)
        {
            List<IVarLine> deletedSubitems = new List<IVarLine>();
            IMemberContainer currentMember;
            int memberIndex = 0;
            int varLineIndex = 0;

            // Two cursors walk members and lines. On a name mismatch the line is marked for
            // deletion and the member cursor steps back, so the same member is compared with the
            // next line: members A, C against lines A, B, C marks B.
            for (; member.Children != null && memberIndex < member.Children.Count; memberIndex++, varLineIndex++)
            {
                currentMember = member.Children[memberIndex];
                IVarLine currentVarLine = parentLine.VarLineCollection[varLineIndex];

                var variableNames = ((VarLineStorage)currentVarLine).DisplayTagString.Split(new char[] { Convert.ToChar(".") });
                if (currentMember.Name != variableNames[variableNames.Length - 1])
                {
                    // If this happens, then the current line is a member that needs to be deleted.
                    deletedSubitems.Add(currentVarLine);
                    memberIndex--; // To iterate over the same member container line again, as varLineIndex is iterated next.
                }
            }

            // Lines left over after all members have been matched are surplus and are also marked.
            while (varLineIndex < parentLine.VarLineCollection.Count)
            {
                deletedSubitems.Add(parentLine.VarLineCollection[varLineIndex]);
                varLineIndex++;
            }

            // All marked lines are deleted in one storage call, so the delete notifications arrive
            // as one batch.
            parentLine.VarLineCollection.DeleteRange(deletedSubitems);
        }

        /// <summary>
        /// Updates the VarTables when elements are added/deleted.
        /// </summary>
        private void OnCollectionChangedUpdateBL(object sender, IList<IVarLineStorage> addedItems, IList<IVarLineStorage> deletedItems)
        {
            // Deletions are handled before additions, so deleted wrappers are already gone when
            // the added ones are placed at their current storage positions.
            if (deletedItems != null)
            {
                OnObjectDeletedUpdateBL(deletedItems);
            }

            if (addedItems != null)
            {
                OnObjectAddedUpdateBL(addedItems);
            }
        }

        /// <summary>
        /// Updates the VarTables when elements that need to be written are added/deleted.
        /// </summary>
        private void OnCollectionChangedWrite(object sender, IList<IVarLineStorage> addedItems, IList<IVarLineStorage> deletedItems)
        {
            if (deletedItems != null)
            {
                OnObjectDeletedWrite(deletedItems);
            }

            if (addedItems != null)
            {
                OnObjectAddedWrite(addedItems);
            }
        }

        private void OnObjectAddedUpdateBL(IList<IVarLineStorage> addedItems)
        {
            if (addedItems == null)
            {
                throw new ArgumentNullException("addedItems");
            }

            // Nothing is added while the table is disposed or being disposed, so no new wrappers
            // are created during teardown.
            if ((Table.IsDisposed) || (Table.IsDisposing))
            {
                return;
            }

            if (addedItems.Count == 0)
            {
                return;
            }

            IValueFormatProvider formatProvider = Table.Service.FormatProviderAccess.DefaultValueFormatProvider;

            foreach (IVarLineStorage varLineStorage in addedItems)
            {
                // Each added line goes into the wrapper list at the index it now has in the
                // storage, keeping both lists in the same order. This handler does not look up an
                // existing wrapper by UId first, unlike OnObjectAddedWrite.
                int lineNum = m_VarLineCollectionStorage.IndexOf(varLineStorage);
                IVarLine varLine = new VarLine(Parent, varLineStorage, formatProvider);
                VarLineList.Insert(lineNum, varLine);
                // Move lastEmptyVarLine to the end if we inserted at that position.
                if (varLine.LineNum == VarLineList.Count - 1 && VarLineList.Count > 0
                    && ((VarLine)VarLineList[VarLineList.Count - 1]).IsEmpty)
                {
                    LastEmptyVarLine = VarLineList[VarLineList.Count - 1];
                }

                ((VarLine)varLine).TryToLinkToForceStatusTable();
                FireVarLineInsertedEvent(varLine.LineNum);
            }

            // The bottom row is set to Count - 1, the index of the last line, once the whole batch
            // has been added.
            Table.SetClientArea(Table.CurrentTopRow, Table.VarLineCollection.Count - 1);
        }

        /// <summary>
        /// Updates the VarTables when elements are deleted.
        /// </summary>
        /// <param name="deletedItems">varlines to be deleted.</param>
        private void OnObjectDeletedUpdateBL(IList<IVarLineStorage> deletedItems)
        {
            if (deletedItems == null)
            {
                throw new ArgumentNullException("deletedItems");
            }

            if (deletedItems.Count == 0)
            {
                return;
            }

            if (IsDisposed)
            {
                return;
            }

            if ((Table.IsDisposed) || (Table.IsDisposing))
            {
                return;
            }

            if (deletedItems.Count == 0)
            {
                return;
            }

            // Set when a deleted line had a link to a force status line, so that the offline force
            // job is updated once after the whole batch, not once per line.
            bool isRestartOfOfflineForceRequiredAfterDelete = false;

            foreach (IVarLineStorage varLineStorage in deletedItems)
            {
                // The wrapper is found by UId; the modify value is removed only if it is checked,
                // while a force value is removed in every case.
                VarLine varLine = GetVarLine(varLineStorage.UId);
                varLine.IsDeleting = true;
                var modVal = varLine.ModifyValue as IVarValueInternal;
                if ((modVal != null) && (modVal.Checked))
                {
                    Table.RemoveModifyValue((VarValue)modVal, true);
                }

                var val = varLine.ForceValue as IVarValueInternal;
                if (val != null)
                {
                    // The link between the deleted line and its referenced line goes both ways, so
                    // both ends are cleared before the force value is removed.
                    if (varLine.ReferencedLine != null)
                    {
                        ((VarLine)varLine.ReferencedLine).ReferencedLine = null;
                        varLine.ReferencedLine = null;
                        isRestartOfOfflineForceRequiredAfterDelete = true;
                    }

                    Table.RemoveForceValue((VarValue)val, true);
                }
                    
                // The index is read before removal so the deleted event reports the position the
                // line had.
                var varLineIndex = VarLineList.IndexOf(varLine);
                VarLineList.Remove(varLine);

                // Only a top-level collection adjusts the client area. The bottom row shrinks by
                // one; when top and bottom are equal and the top is above 0, both move up by one,
                // so top 3 and bottom 3 become 2 and 2.
                if (Parent is VarTableBase)
                {
                    if (Table.CurrentTopRow < Table.CurrentBottomRow)
                    {
                        Table.SetClientArea(Table.CurrentTopRow, Table.CurrentBottomRow - 1);
                    }
                    else if (Table.CurrentTopRow > 0)
                    {
                        Table.SetClientArea(Table.CurrentTopRow - 1, Table.CurrentBottomRow - 1);
                    }
                }

                FireVarLineDeletedEvent(varLineIndex);

                // If the tracked last empty line was deleted, the line now at the end takes over
                // the role, or none when the list is empty.
                if (varLine == LastEmptyVarLine)
                {
                    LastEmptyVarLine = null;
                    if (LastEmptyVarLine == null && VarLineList.Count > 0)
                    {
                        LastEmptyVarLine = VarLineList[VarLineList.Count - 1];
                    }
                }

                // The wrapper is disposed only after it has been removed from the list and the
                // event has fired, so listeners still see a live line.
                varLine.Dispose();
            }

            // Called once per batch; it raises the cleared event only when a pending clear counts
            // down to zero.
            FireCollectionClearedEvent();

            if (isRestartOfOfflineForceRequiredAfterDelete)
            {
                (Table as IForceTable)?.UpdateOfflineForceJob();
            }
        }

        /// <summary>
        /// Updates the VarTables when elements that need to be written are added.
        /// </summary>
        private void OnObjectAddedWrite(IList<IVarLineStorage> addedItems)
        {
            if (addedItems == null)
            {
                throw new ArgumentNullException("addedItems");
            }

            if (addedItems.Count == 0)
            {
                return;
            }

            if ((Table.IsDisposed) || (Table.IsDisposing))
            {
                return;
            }

            IValueFormatProvider formatProvider = Table.Service.FormatProviderAccess.DefaultValueFormatProvider;

            foreach (var varLineStorage in addedItems)
            {
                int lineNum = m_VarLineCollectionStorage.IndexOf(varLineStorage);
                // A storage index more than one past the end of the wrapper list means the two
                // lists are out of step, and an exception is thrown instead of inserting at a
                // wrong place.
                if (lineNum > VarLineList.Count)
                {
                    throw new VatServiceIndexOutOfRangeException("Adding the line at the index "
                        + lineNum + " was not possible, as the table only contains "
                        + VarLineList.Count + " elements.");
                }

                // A wrapper already created for this UId, for example by InsertNewVarLineAt, is
                // reused, so only unknown lines get new wrappers.
                IVarLine varLine = GetVarLine(varLineStorage.UId);
                if (varLine == null)
                {
                    varLine = new VarLine(Parent, varLineStorage, formatProvider);
                    // -1 or an index equal to Count appends; any other index inserts in the
                    // middle. The inserted event reports lineNum as given, so it can be -1.
                    if (-1 == lineNum || lineNum == VarLineList.Count)
                    {
                        VarLineList.Add(varLine);
                        FireVarLineInsertedEvent(lineNum);
                    }
                    else
                    {
                        VarLineList.Insert(lineNum, varLine);
                        FireVarLineInsertedEvent(lineNum);
                    }
                }

                // Move lastEmptyVarLine to the end if we inserted at that position.
                if (lineNum == VarLineList.Count - 1 && VarLineList.Count > 0
                    && ((VarLine)VarLineList[VarLineList.Count - 1]).IsEmpty)
                {
                    LastEmptyVarLine = VarLineList[VarLineList.Count - 1];
                }

                // The client area is only set when it is still at 0 to 0, as in a freshly loaded
                // table; otherwise the visible range stays as it was.
                if (Table.CurrentTopRow == 0 && Table.CurrentBottomRow == 0)
                {
                    Table.SetClientArea(Table.CurrentTopRow, Table.VarLineCollection.Count - 1);
                }
            }
        }

        /// <summary>
        /// Updates the VarTables when elements that need to be written are deleted.
        /// </summary>
        /// <param name="deletedItems">varlines to be deleted.</param>
        private void OnObjectDeletedWrite(IList<IVarLineStorage> deletedItems)
        {
            if (deletedItems == null)
            {
                throw new ArgumentNullException("deletedItems");
            }

            if (deletedItems.Count == 0)
            {
                return;
            }

            if (IsDisposed)
            {
                return;
            }

            // Monitoring jobs are told before any line changes and are confirmed after the batch,
            // so the restart reflects the lines that remain.
            Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();

            // The import-mode flag is read once before the loop and decides at the end whether an
            // empty last line is restored.
            bool isOpnsImportmode = ((IVatServiceFunctions)Table.Service).IsOpnsImportmode;

            foreach (IVarLineStorage varLineStorage in deletedItems)
            {
                VarLine varLine = GetVarLine(varLineStorage.UId);

                // Lines without a wrapper are skipped, but the client area below is still reduced
                // for them.
                if (varLine != null)
                {
                    varLine.IsDeleting = true;

                    var modVal = varLine.ModifyValue as IVarValueInternal;
                    if ((modVal != null) && (modVal.Checked))
                    {
                        Table.RemoveModifyValue((VarValue)modVal, true);
                    }

                    var forceValue = varLine.ForceValue as IVarValueInternal;
                    VarOfflineForceJob affectedOfflineForceJob = null;
                    if (forceValue != null)
                    {
                        if (varLine.ReferencedLine != null)
                        {
                            // The offline force job is captured before the link and the force
                            // value are removed, so it can be rebuilt after the line is gone.
                            affectedOfflineForceJob = ((VarValue)forceValue).VarJob as VarOfflineForceJob;
                            ((VarLine)varLine.ReferencedLine).ReferencedLine = null;
                            varLine.ReferencedLine = null;
                        }
                        Table.RemoveForceValue((VarValue)forceValue, true);
                    }

                    // Unlike the business-logic handler, this handler also removes the line's
                    // contained idents and recycles the UIds of the line and of its user value
                    // storage, so the table storage can hand them out again.
                    varLine.RemoveContainedIdents();

                    int varLineIndex = VarLineList.IndexOf(varLine);

                    if (-1 != varLineIndex)
                    {
                        VarLineList.Remove(varLine);
                        FireVarLineDeletedEvent(varLineIndex);
                    }

                    Table.Storage.RecycleObjectId(varLine.UId);
                    if (varLine.Storage.UserValueStorage != null)
                    {
                        Table.Storage.RecycleObjectId(varLine.Storage.UserValueStorage.UId);
                    }

                    // The last empty line is only cleared here; EnsureThatLastEmptyVarLineExists
                    // after the loop adopts or creates a new one.
                    if (varLine == LastEmptyVarLine)
                    {
                        LastEmptyVarLine = null;
                    }

                    varLine.Dispose();

                    // The rebuild runs after the line is disposed, so the rebuilt job no longer
                    // includes it.
                    affectedOfflineForceJob?.RebuildVarOfflineForceJob();
                }

                // Same shrink-or-shift rule as the business-logic handler, but applied for every
                // deleted item, whether the parent is a table or a line.
                if (Table.CurrentTopRow < Table.CurrentBottomRow)
                {
                    Table.SetClientArea(Table.CurrentTopRow, Table.CurrentBottomRow - 1);
                }
                else if (Table.CurrentTopRow > 0)
                {
                    Table.SetClientArea(Table.CurrentTopRow - 1, Table.CurrentBottomRow - 1);
                }
            }

            // During import mode no empty line is added, so importing does not leave extra empty
            // lines between imported ones.
            if (!isOpnsImportmode)
            {
                // Make sure one empty VarLine exists in every Table.
                EnsureThatLastEmptyVarLineExists();
            }

            Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
            FireCollectionClearedEvent();
        }

        /// <summary>
        /// Insert varline into VarLineCollection 
        /// </summary>
        /// <param name="varLine">varline</param>
        /// <param name="lineNum">line number</param>
        private void InsertVarLineIntoCollection(IVarLine varLine, int lineNum)
        {
            // Precondition: lineNum must lie in 0..Count, as List<T>.Insert throws otherwise; the
            // storage is not updated here.
            if (varLine == null)
            {
                throw new ArgumentNullException("varLine");
            }

            VarLineList.Insert(lineNum, varLine);
            FireVarLineInsertedEvent(lineNum);
        }

        #endregion //private methods

        #region private variables

        /// <summary>
        /// Any parent object of this var line collection (branch or table).
        /// </summary>
        private IVatParent m_Parent;

        /// <summary>
        /// The var table.
        /// </summary>
        private VarTableBase m_VarTable;
        /// <summary>
        /// The vat service manager.
        /// </summary>
        private VatService m_VatService;

        /// <summary>
        /// Whether this collection has been disposed.
        /// </summary>
        private bool m_IsDisposed;

        private List<IVarLine> m_VarLineList;

        private CollectionChangedEvent m_VarLineDeletedEvent;
        private CollectionChangedEvent m_VarLineInsertedEvent;
        private CollectionClearedEvent m_CollectionClearedEvent;

        #endregion

    }
}
