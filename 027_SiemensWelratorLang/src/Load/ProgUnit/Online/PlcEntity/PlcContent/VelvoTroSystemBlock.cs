using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro system block, as its users build and read it.
    /// </summary>
    public class VelvoTroSystemBlock
    {
        /// <summary>The block's id on the PLC.</summary>
        public uint Rid { get; set; }

        /// <summary>The library type of the block.</summary>
        public string TypeGuid { get; set; }

        /// <summary>The library version of the block.</summary>
        public string VersionGuid { get; set; }

        /// <summary>The names of the units that use the block.</summary>
        public IEnumerable<string> Units { get; set; }
    }
}
