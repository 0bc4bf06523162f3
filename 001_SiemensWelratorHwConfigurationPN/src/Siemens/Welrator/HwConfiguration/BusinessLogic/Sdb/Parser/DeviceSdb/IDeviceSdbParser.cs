using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>
    /// The parser of a device's SDBs (the DLC the SDB parser part offers): reads an address table, a parameter data
    /// table or a configuration record from the bytes at the offset with the length.
    /// </summary>
    public interface IDeviceSdbParser
    {
        IAdrTab InitAdrTab(byte[] data, int offset, int length);

        IParameterDaten InitParameterDaten(byte[] data, int offset, int length);

        IConfiguration InitConfiguration(byte[] data, int offset, int length);
    }
}
