/*
 * Holds the system library's persistence together with its core context, four cached IECPL query
 * expressions and a block data cache. Assigning LibPersistence, including through the constructor,
 * derives LibCoreContext from it and clears all four queries and the cache, which drops anything
 * cached for a previous persistence. GetQueryFromOption maps a QueryOptions value to its cached
 * query.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    internal class SysLibResourceManagerData : ISysLibResourceManagerData
    {
        private ICorePersistence m_LibPersistence;

        public ICoreContext LibCoreContext { get; private set; }

        public IQueryExpression IecplBlockDataQuery { get; set; }

        public IQueryExpression IecplObQuery { get; set; }

        public PEDictionary<PlcLibraryPartInformation, ICoreObject[]> BlockDataCache { get; set; }

        public IQueryExpression IecplInstructionDataQuery { get; set; }

        public IQueryExpression IecplLibraryTypeDataQuery { get; set; }

        public ICorePersistence LibPersistence
        {
            get { return m_LibPersistence; }
            set 
            {
                m_LibPersistence = value;
                // A null persistence leaves LibCoreContext null as well.
                LibCoreContext = value == null 
                    ? null : value.LibraryContext;
                IecplInstructionDataQuery = null;
                IecplLibraryTypeDataQuery = null;
                IecplBlockDataQuery = null;
                IecplObQuery = null;
                BlockDataCache = null;
            }
        }

        public SysLibResourceManagerData(ICorePersistence libPersistence)
        {
            LibPersistence = libPersistence;
        }

        internal IQueryExpression GetQueryFromOption(QueryOptions queryOption)
        {
            // The result is null until the matching property has been set, and again after each
            // persistence change. A QueryOptions value without a case here throws
            // NotImplementedException.
            switch(queryOption)
            {
                case QueryOptions.IecplObQuery:
                    return IecplObQuery;

                case QueryOptions.IecplBlockDataQuery:
                    return IecplBlockDataQuery;

                case QueryOptions.IecplInstructionDataQuery:
                    return IecplInstructionDataQuery;

                case QueryOptions.IecplLibraryTypeDataQuery:
                    return IecplLibraryTypeDataQuery;

                default:
                    throw new System.NotImplementedException();
            }
        }
    }
}
