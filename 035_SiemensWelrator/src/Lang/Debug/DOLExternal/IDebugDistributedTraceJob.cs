using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOLExternal
{
    /// <summary>
    /// Interface to create or change a distributed trace job.
    /// </summary>
    [PublicUse]
    public interface IDebugDistributedTraceJob : IDebugCommonTraceJob
    {
        /// <summary>
        /// Gets or sets the broadcast configuration.
        /// </summary>
        BroadcastConfiguration BroadcastConfiguration { get; set; }
    }
}
