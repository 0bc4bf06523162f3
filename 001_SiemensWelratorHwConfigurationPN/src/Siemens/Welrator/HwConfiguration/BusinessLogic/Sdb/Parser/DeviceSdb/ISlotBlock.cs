using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>A slot of a device's configuration record: its number, the module's ident number, its submodules and its bytes.</summary>
    public interface ISlotBlock
    {
        int Slot_Nr { get; }

        uint ModuleIdentNumber { get; }

        IEnumerable<ISubmoduleDescription> SubmoduleDescriptions { get; }

        byte[] GetCompleteDataBlock();
    }
}
