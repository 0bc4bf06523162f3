/*
 * Provides the collection events of a virtual variable table: write handlers are stored and
 * invoked by FireCollectionChangedEvent with the added and deleted lines, while the business-logic
 * update event accepts and discards handlers, so it never fires.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    internal class VirtualVarLineCollectionStorageNotifications : IVarLineCollectionStorageNotifications
    {
        #region IVarLineCollectionStorageNotifications Members

        public event CollectionChanged CollectionChangedWrite
        {
            add { m_CollectionChangedWrite += value; }
            remove { m_CollectionChangedWrite -= value; }
        }

        // Will never be used by virtual variable tables
        public event CollectionChanged CollectionChangedUpdateBL
        {
            add { }
            remove { }
        }

        #endregion

        private event CollectionChanged m_CollectionChangedWrite;

        internal void FireCollectionChangedEvent(IList<IVarLineStorage> addedItems, IList<IVarLineStorage> deletedItems)
        {
            // Firing without subscribers does nothing; either list may be null, as it is for a
            // pure insert or a pure delete.
            if (m_CollectionChangedWrite != null)
                m_CollectionChangedWrite(this, addedItems, deletedItems);
        }
    }
}
