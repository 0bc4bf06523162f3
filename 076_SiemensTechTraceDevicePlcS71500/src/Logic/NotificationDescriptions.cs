namespace Siemens.TechTrace.Device.Plc.S71500.Logic
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

    /// <summary>
    /// The changes of the ident manager's idents that the S7-1500 trace configurations follow.
    /// </summary>
    internal static class NotificationDescriptions
    {
        /// <summary>A tag deleted, renamed, or changed in what the trace reads of it (address, type, structure).</summary>
        internal const IdentChangeTypes Configuration1500NotificationChangeTypes =
            IdentChangeTypes.ObjectDeleted | IdentChangeTypes.RecheckIdent | IdentChangeTypes.NameChanged;
    }
}
