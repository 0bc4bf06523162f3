using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity
{
    /// <summary>
    /// The velvo tro unit container, as its users build and read it.
    /// </summary>
    public class VelvoTroUnitContainer
    {
        /// <summary>The software units of the PLC content.</summary>
        public IEnumerable<VelvoTroUnit> Units { get; set; } = Enumerable.Empty<VelvoTroUnit>();
    }
}
