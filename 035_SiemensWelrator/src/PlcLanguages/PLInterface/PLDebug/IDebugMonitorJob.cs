using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Contract for a cyclic read job; values are added one address at a time with Append.
/// </summary>
[PublicUse()]
public interface IDebugMonitorJob : IDebugJob
{
    /// <summary>
    /// Set this before installing the job, since it controls how reads are grouped on the
    /// controller.
    /// </summary>
    MonitoringOptimizationLevel OptimizeLevel { get; set; }

    /// <summary>
    /// Returns a list of all debug values that belong to the monitoring job. Use the IDebugValueList
    /// </summary>
    IDebugValueList GetValueList();

    /// <summary>
    /// The debug value comes back only through the out parameter; keep it to read results later.
    /// </summary>
    AppendJobResult Append(IDebugDataAddress dataAddress, out IDebugValue debugValue);

    /// <summary>
    /// Pairs with a clone made earlier so the running job can be swapped without losing its values.
    /// </summary>
    void Replace(IDebugMonitorJob cloneJob);
};
