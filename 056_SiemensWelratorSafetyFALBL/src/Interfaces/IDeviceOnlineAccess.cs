/*
 * Reads and writes a data record by slot and index, each returning a bool.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IDeviceOnlineAccess
    {
        bool ReadDataRecord(byte slotNumber, int index, out List<byte> out_dataRecord);

        bool WriteDataRecord(byte slotNumber, int index, List<byte> dataRecord);
    }
}
