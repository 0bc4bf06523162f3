using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// Ident merge information. 
    /// </summary>
    [PublicUse]
    public interface IIdentMergeInfo
    {
        /// <summary>
        /// Gets merge target. 
        /// </summary>
        uint MergeTarget { get; }

        /// <summary>
        /// Gets merged idents. 
        /// </summary>
        IList<IIdent> MergedIdents { get; }
    }
}
