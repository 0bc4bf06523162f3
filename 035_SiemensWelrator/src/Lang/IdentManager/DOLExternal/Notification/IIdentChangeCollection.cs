using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// Identm-._net interface for adIdentModule-implementation.
    /// Provider of global ident changes notified by the ident broker
    /// </summary>
    [PublicUse]
    public interface IIdentChangeCollection
    {
        /// <summary>
        /// Get identMerges.
        /// </summary>
        /// <returns>all existing formerly used IIdentMergeInfo</returns>
        IEnumerable<IIdentMergeInfo> GetIdentMerges();

        /// <summary>
        /// Gets the ident manager. Only for internal purposes and tests!
        /// </summary>
        IIdentManagerExternal IdentManager { get; }
    }
}
