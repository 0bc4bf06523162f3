using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Tech.TODiagnostics.BusinessLogic
{
    /// <summary>Makes the diagnostics buffer of the device's technology objects, as read by the TO diagnostics job, into
    /// the entries shown; false when the buffer holds none it can read.</summary>
    public interface ITODiagnosticsResultBufferHandler
    {
        bool CreateTODiagnosticsResultBuffer(IDebugProfilingResultBuffer debugResultBuffer, out ITODiagnosticsResultBuffer resultBuffer);
    }
}
