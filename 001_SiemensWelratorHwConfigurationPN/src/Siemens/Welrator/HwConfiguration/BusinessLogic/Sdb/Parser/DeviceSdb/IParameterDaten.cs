using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>The parameter data table of a device SDB: its blocks.</summary>
    public interface IParameterDaten
    {
        IEnumerable<IParameterDatenblock> ParameterDatenBlocks { get; }
    }
}
