/*
 * StartReading takes a result callback and an upload connection and returns the read job id
 * through an out parameter. Buffers are then taken one at a time through
 * GetNextTODiagnosticsResultBuffer.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using System;

namespace Siemens.Welrator.Lang.TisServer
{
    /// <summary>
    /// Abstract an Onlineservicejob for capturing the Ablaufdiagnose content
    /// </summary>
    public interface ITisTODiagnosticsReader : IDisposable
    {
        Siemens.Welrator.PlcLanguages.TisServer.TisResult StartReading(
            Siemens.Welrator.PlcLanguages.TisServer.TisResultHandler callback,
            IOMSConnection uploadConnection,
            out ulong readJobId);

        ITisProfilingResultBuffer GetNextTODiagnosticsResultBuffer();
    }
}
