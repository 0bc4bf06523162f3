/*
 * Debug job contract: request the matrix state or one element's detail value; Start yields a
 * monitoring state and Cancel ends the job.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Monitoring
{
    public interface ICemDebugJob
    {
        AppendJobResult RequestMatrixState();
        AppendJobResult RequestDetailState(Logic.Model.ICemModelId modelId, MonitorValueDetail monitoringDetail);
        ICemMonitoringState Start();
        void Cancel();
    }
}
