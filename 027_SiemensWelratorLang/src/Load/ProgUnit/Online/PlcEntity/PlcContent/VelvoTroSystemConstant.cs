using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro system constant, as its users build and read it.
    /// </summary>
    public class VelvoTroSystemConstant
    {
        public string Name { get; set; }

        public DateTime ModifiedTime { get; set; }

        /// <summary>The unit of the constant's tag table (empty for none).</summary>
        public string HostingUnit { get; set; }

        /// <summary>The names of the units that use the constant.</summary>
        public IEnumerable<string> Units { get; set; }
    }
}
