using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro unit block info, as its users build and read it.
    /// </summary>
    public class VelvoTroUnitBlockInfo
    {
        /// <summary>The numbers of the unit's blocks by block class.</summary>
        public Dictionary<BlockClass, List<int>> BlockNumbers { get; set; }

        /// <summary>How many organization blocks of each kind the unit holds.</summary>
        public Dictionary<string, int> OBCardinality { get; set; }
    }
}
