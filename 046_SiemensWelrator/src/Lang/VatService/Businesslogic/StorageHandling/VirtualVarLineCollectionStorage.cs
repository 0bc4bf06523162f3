/*
 * Keeps the lines of a variable table in memory only: the collection starts with one blank line
 * whose id comes from the owning table, and it supports ordered insert, batch delete, lookup by
 * position or UId and gathering the line comments. Lines created here are built without an XML
 * item, so they carry no notifications of their own. Inserts and deletes are announced through the
 * write event of VirtualVarLineCollectionStorageNotifications, and lines are matched by UId
 * through VarLineStorage.Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    internal class VirtualVarLineCollectionStorage : IVarLineCollectionStorage
    {
        private readonly List<IVarLineStorage> m_VarLineStorages = new List<IVarLineStorage>();

        private readonly VirtualVarLineCollectionStorageNotifications m_Notifications;

        private readonly Func<IVarTableStorage> m_GetTableObjectFunc;

        public IVarLineCollectionStorageNotifications StorageNotifications
        {
            get
            {
                return m_Notifications;
            }
        }

        /// <summary>
        /// Creates a virtual VarLineStorage for an empty and readonly variable table.
        /// </summary>
        public VirtualVarLineCollectionStorage(Func<IVarTableStorage> getTableObjectFunc)
        {
            m_GetTableObjectFunc = getTableObjectFunc;
            m_VarLineStorages = new List<IVarLineStorage>();

            // The table delegate is called during construction, so it must already return a table;
            // the initial blank line takes the table's next free id.
            var tableStorage = getTableObjectFunc(); 
            var currId = tableStorage.GetNextFreeId();

            m_VarLineStorages.Add(new VarLineStorage(null, currId, getTableObjectFunc));

            m_Notifications = new VirtualVarLineCollectionStorageNotifications();
        }

        #region IVarLineCollectionStorage Members

        /// <summary>
        /// The IsReadOnly method is used by the .NET framework by data binding. Since we have no variable tables which are
        /// set to read only, this method always returns false.
        /// </summary>
        /// <value>
        /// Always false.
        /// </value>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public void DeleteRange(IList<IVarLineStorage> varLinesToDelete)
        {
            if (varLinesToDelete == null) throw new ArgumentNullException("varLinesToDelete");

            foreach (var varLineOfPreDelete in varLinesToDelete)
            {
                // Removal matches lines by UId; lines that are not present are skipped silently.
                // The event still receives the whole given list and fires once for the batch, with
                // null for the added lines.
                m_VarLineStorages.Remove(varLineOfPreDelete);
            }

            m_Notifications.FireCollectionChangedEvent(null, varLinesToDelete);
        }
        
        public void Insert(int index, IVarLineStorage varLineStorage)
        {
            if (varLineStorage == null) throw new ArgumentNullException("varLineStorage");

            // A line whose UId is already present is ignored: nothing is inserted and no event
            // fires.
            if (m_VarLineStorages.Contains(varLineStorage))
                return;

            // An index of -1 means append; any other index outside 0 to Count throws. For example,
            // with 3 lines, index 3 appends and index 4 throws.
            if (-1 == index)
                index = m_VarLineStorages.Count;

            if (index < 0 || index > m_VarLineStorages.Count)
                throw new VatServiceIndexOutOfRangeException();

            m_VarLineStorages.Insert(index, varLineStorage);

            m_Notifications.FireCollectionChangedEvent(new List<IVarLineStorage>() { varLineStorage }, null);
        }

        public int IndexOf(IVarLineStorage varLineStorage)
        {
            return m_VarLineStorages.IndexOf(varLineStorage);
        }

        public int IndexOf(int uid)
        {
            var varLineStorage = GetStorageByUId(uid);
            // An unknown UId gives a null storage here, so the result is -1.
            return m_VarLineStorages.IndexOf(varLineStorage);
        }

        public int Count
        {
            get { return m_VarLineStorages.Count; }
        }

        public DateTime LastChanged
        {
            // Each read returns the current time, so the collection always reports itself as just
            // changed.
            get { return DateTimeExtensions.EnhancedUtcNow; }
        }

        public bool Contains(IVarLineStorage varLineStorage)
        {
            return m_VarLineStorages.Contains(varLineStorage);
        }

        public IVarLineStorage this[int index]
        {
            get { return m_VarLineStorages[index]; }
        }
        
        
        /// <summary>
        /// Inserts a new line storage at given position.
        /// </summary>
        /// <param name="index">If index is set to -1 the new line storage is appended at the end.</param>
        /// <param name="lineUid">UId of new line storage.</param>
        /// <returns>New line storage.</returns>
        public IVarLineStorage InsertNewItemAt(int index, int lineUid)
        {
            // If a line with this UId already exists, Insert returns silently, and the new line is
            // returned even though it is not in the collection.
            var item = new VarLineStorage(null, lineUid, m_GetTableObjectFunc);

            Insert(index, item);

            return item;
        }

        private IVarLineStorage GetStorageByUId(int uid)
        {
            if (m_VarLineStorages == null)
                return null;

            return m_VarLineStorages.FirstOrDefault(item => item.UId == uid);
        }


        public Dictionary<int, ICoreTextDataAccess> GetLineComments()
        {
            // Keys are the line UIds, which stay unique because Insert rejects duplicates; a line
            // without a comment maps to null.
            var lineComments = new Dictionary<int, ICoreTextDataAccess>(m_VarLineStorages.Count);
            for (var i = 0; i < m_VarLineStorages.Count; i ++)
                lineComments.Add(m_VarLineStorages[i].UId, m_VarLineStorages[i].Comment);

            return lineComments;
       }
        #endregion
    
        /// <summary>
        /// Returns all line storages in UI order.
        /// </summary>
        public IEnumerable<IVarLineStorage> GetAllLineStorages()
        {
            // The caller gets the live list, so later inserts and deletes show through it.
            return m_VarLineStorages;
        }
    }
}
