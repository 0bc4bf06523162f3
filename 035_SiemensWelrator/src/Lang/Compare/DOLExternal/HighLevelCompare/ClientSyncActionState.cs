using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Compare.DOLExternal.HighLevelCompare
{
    /// <summary>
    /// Returned by a sync extension point. NotInDomain means this client does not govern the block,
    /// as distinct from an explicit Enabled or Disabled.
    /// </summary>
    [PublicUse]
    public enum ClientSyncActionState
    {
        /// <summary>
        /// The block is not governed by the controlling client
        /// </summary>
        NotInDomain,
        /// <summary>
        /// The synchronization action should be enabled
        /// </summary>
        Enabled,
        /// <summary>
        /// The synchronization action should be disabled
        /// </summary>
        Disabled,
        // As the safety editors' sync behaviour (055) names them: an enabled action, and one not shown at all.
        IsEnabled = Enabled,
        IsHidden = 3
    }
}
