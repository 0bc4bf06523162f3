/*
 * Returns the system diagnostics graph of a PLC object as an in-memory stream.
 */
using System.IO;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    public interface IObjectFrameAccessorService
    {
        MemoryStream GetSysdiagGraph(IRSECoreObject plcCoreObject);
    }
}
