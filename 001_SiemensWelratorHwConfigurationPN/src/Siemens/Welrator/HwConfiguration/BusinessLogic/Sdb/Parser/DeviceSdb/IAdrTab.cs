using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>The address table of a device SDB: one block per (sub)module address.</summary>
    public interface IAdrTab
    {
        IEnumerable<IAdrBlock> AdrBlocks { get; }
    }
}
