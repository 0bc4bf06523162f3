using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>The configuration record of a device: one block per slot.</summary>
    public interface IConfiguration
    {
        IEnumerable<ISlotBlock> SlotBlocks { get; }
    }
}
