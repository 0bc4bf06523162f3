using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>A parameter data block of a device SDB: its offset in the table (as address blocks name it) and its records.</summary>
    public interface IParameterDatenblock
    {
        int BlockOffset { get; }

        IEnumerable<IDataset> Datasets { get; }
    }
}
