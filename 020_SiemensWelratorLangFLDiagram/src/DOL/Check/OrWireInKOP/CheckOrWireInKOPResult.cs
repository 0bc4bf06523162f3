/*
 * Holds a repair run's UId lists: ORs counted as repaired and ORs with errors; Repair creates both
 * as empty lists.
 */
#region Using Directives
using System.Collections.Generic;
#endregion Using Directives

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.OrWireInKOP
{
    internal class CheckOrWireInKOPResult
    {
        #region Construction
        public CheckOrWireInKOPResult()
        {
        }
        #endregion Construction


        #region Properties

        public IList<int> OrsWithError { get; set; }

        public IList<int> OrsRepaired { get; set; }

        #endregion Properties
    }
}
