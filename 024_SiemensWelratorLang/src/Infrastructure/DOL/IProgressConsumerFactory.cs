using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Welrator.Lang.Platform.DOLInternal;

namespace Siemens.Welrator.Lang.Infrastructure.DOL
{
    /// <summary>
    /// Creates progress consumers wrapping TIA progress infrastructure 
    /// </summary>
    /// <param name="progress"></param>
    /// <returns>A progress consumer associated with the given TIA progress</returns>
    internal delegate ISplFiniteProgressConsumer CreateSplFiniteProgressConsumer(IProgress progress, int steps);

    /// <summary>
    /// Creates progress consumers wrapping TIA progress infrastructure 
    /// </summary>
    /// <param name="progress"></param>
    /// <returns>A progress consumer associated with the given TIA progress</returns>
    internal delegate ISplInfiniteProgressConsumer CreateSplInfiniteProgressConsumer(IProgress progress);
}
