/*
 * Hands out one browsable wrapper per variable table, creating it on first request and caching it
 * until removed. Force tables get a BrowsableForceTable, all others a BrowsableWatchTable.
 * RemoveBrowsableFor drops the cache entry, so the next request builds a new wrapper.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

    internal class BrowsableFactory : IBrowsableFactory
    {
        private IDictionary<IVarTableInternal, BrowsableVarTable> m_BrowsableTables = new Dictionary<IVarTableInternal, BrowsableVarTable>();

        public IBrowsable GetOrCreateBrowsableFor(IVarTableInternal table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            if (table.IsDisposing || table.IsDisposed)
            {
                throw new ArgumentException("Table is already disposed.", "table");
            }
            if (table.Storage == null)
            {
                throw new ArgumentException("Table has no storage!", "table");
            }
            // A table whose storage has no core object gets null and is not cached, so a later
            // call can still create its wrapper once the core object exists.
            if (table.Storage.CoreObject == null)
            {
                return null;
            }
            BrowsableVarTable browsableVarTable;
            if (!m_BrowsableTables.TryGetValue(table, out browsableVarTable))
            {
                // The cast holds because both types CreateBrowsableFor returns derive from
                // BrowsableVarTable.
                browsableVarTable = (BrowsableVarTable)CreateBrowsableFor(table);
                m_BrowsableTables.Add(table, browsableVarTable);
            }
            return browsableVarTable;
        }

        private IBrowsable CreateBrowsableFor(IVarTableInternal table)
        {
            if (table.IsForceTable)
            {
                return new BrowsableForceTable(table);
            }
            return new BrowsableWatchTable(table);
        }

        public void RemoveBrowsableFor(IVarTableInternal table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            // Removing a table that is not cached does nothing.
            m_BrowsableTables.Remove(table);
        }
    }
}
