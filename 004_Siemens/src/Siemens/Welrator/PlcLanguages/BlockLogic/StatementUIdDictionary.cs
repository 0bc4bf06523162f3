/*
 * Indexes statements by their UId and, separately, by their RealStatUId so that all statements
 * sharing an id can be found quickly. Add records each statement together with its position under
 * both ids. The two lookups return statements whose recorded position is at or after a start
 * index. A PlusStatement keeps RealStatUId at -1 unless SetRealStatement ran for a TCS statement,
 * so most statements collect under key -1 in the second map. The ids are read when Add runs, so a
 * UId changed afterwards is still found under its old key.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics.Collections.Generic;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    // (Delegatee -> Superiour) Sequences contain Statements
    // (Superior -> Delegatee) Statements have UIds
    // We need a quick reference to the uids of all contained statements and their sequences
    // DisplayProgramElements gets its map by its statements
	internal class StatementUIdDictionary
	{
		#region Members

        /// <summary>
        /// Each value lists (position, statement) pairs in the order they were added. The lists are
        /// not sorted by position, and duplicate UIds simply extend the list.
        /// </summary>
        private readonly PEDictionary<int, List<Tuple<int, IPlusStatement>>> m_UIdDictionary;
        private readonly PEDictionary<int, List<Tuple<int, IPlusStatement>>> m_RealUIdDictionary;
		#endregion

		#region Constructor

		public StatementUIdDictionary()
		{
            m_UIdDictionary = new PEDictionary<int, List<Tuple<int, IPlusStatement>>>();
            m_RealUIdDictionary = new PEDictionary<int, List<Tuple<int, IPlusStatement>>>();
        }
		
		#endregion

		#region Methods
        public void Add(int index, IPlusStatement statement)
        {
            Add(statement.UId, index, statement, m_UIdDictionary);
            Add(statement.RealStatUId, index, statement, m_RealUIdDictionary);
        }

        public List<IPlusStatement> GetStatementListFromUId(int uid, int startIndex)
        {
            return GetStatementList(uid, startIndex, m_UIdDictionary);
        }

        public List<IPlusStatement> GetStatementListFromRealStatementUId(int realStatUid, int startIndex)
        {
            return GetStatementList(realStatUid, startIndex, m_RealUIdDictionary);
        }

        // Methods
        private static void Add(int uid, int index, IPlusStatement statement, PEDictionary<int, List<Tuple<int, IPlusStatement>>> map)
        {
            List<Tuple<int, IPlusStatement>> idxToStatement;
            // The first statement seen for an id creates that id's list; each later one is
            // appended to it.
            if (map.TryGetValue(uid, out idxToStatement))
            {
                idxToStatement.Add(new Tuple<int, IPlusStatement>(index, statement));
            }
            else
            {
                idxToStatement = new List<Tuple<int, IPlusStatement>>();
                idxToStatement.Add(new Tuple<int, IPlusStatement>(index, statement));
                map.Add(uid, idxToStatement);
            }
        }

        private static List<IPlusStatement> GetStatementList(int uid, int startIndex, PEDictionary<int, List<Tuple<int, IPlusStatement>>> map)
        {
            // A new list is built on every call, so callers can change it without touching the
            // index; an unknown id yields an empty list.
            var result = new List<IPlusStatement>();
            List<Tuple<int, IPlusStatement>> idxToStatement;
            if (!map.TryGetValue(uid, out idxToStatement))
            {
                return result;
            }

            foreach (var idxUid in idxToStatement)
            {
                // For example, entries recorded at positions 2, 5 and 9 with startIndex 5 give the
                // statements at 5 and 9, in the order they were added.
                if (idxUid.Item1 >= startIndex)
                {
                    result.Add(idxUid.Item2);
                }
            }
            return result;
        }
		#endregion
	}
}
