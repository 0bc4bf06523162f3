using System.Runtime.CompilerServices;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Compare.DOLExternal.HighLevelCompare;


namespace Siemens.Welrator.Lang.Compare.DOLExternal.HighLevelCompare
{
    /// <summary>
    /// extension point for a client to control the enabling state of synchronization actions
    /// </summary>
    [PublicUse]
    public interface ISyncActionsExtensionPoint
    {
        /// <summary>
        /// Computes whether a synchronization action should be enabled for
        /// a given pair of browsables
        /// </summary>
        /// <param name="left">left browsable in DualHierarchyView</param>
        /// <param name="right">right browsable in DualHierarchyView</param>
        /// <param name="action">synchronization action</param>
        /// <returns>Synchronization action state</returns>
        ClientSyncActionState EnableSyncActionsFor(IBrowsable left, IBrowsable right, SyncAction action);
    }
}
