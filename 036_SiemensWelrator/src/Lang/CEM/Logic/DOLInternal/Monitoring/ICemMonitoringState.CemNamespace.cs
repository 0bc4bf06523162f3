/*
 * Disposable monitoring state that hands out the matrix state and single element values, chosen by
 * model id and MonitorValueDetail, and can Refresh.
 */
using System;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Monitoring
{
    public interface ICemMonitoringState : IDisposable
    {
        ICemMatrixState TryGetMatrixState();
        IOnlineValue TryGetElementState(ICemModelId modelId, MonitorValueDetail detail);
        void Refresh();
    }
}
