/*
 * Describes the result of comparing offline and online data. A status object exposes the compare
 * state, whether that state is valid, and a details object, and it raises StatusChanged when these
 * change. The details carry the engineering-version explanation and the snapshot, status and
 * structure capabilities.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Online
{
    using System;
    using Automation.DomainModel;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    #region Publicly accessible and usable API

    [PublicUse]
    public interface IOfflineOnlineStatus
    {
        OnlineCompareState CompareState { get; }
        bool StateValid { get; }
        IOfflineOnlineStatusDetails StatusDetails { get; }
        event EventHandler<OfflineOnlineStatusEventArgs> StatusChanged;
    }

    [PublicUse]
    public interface IOfflineOnlineStatusDetails
    {
        OnlineCompareState CompareState { get; }
        CompareStateExplanation StateExplanation { get; }
        bool IsCompareStateValid { get; }
        bool IsSnapshotPossible { get; }
        bool IsStatusPossible { get; }
        bool IsIdenticalStructure { get; }
        DateTime TISStatusSignature { get; }
    }

    /// <summary>
    /// IncompatibleEsVersion (3) contains the DifferentEsVersion bit (1). A test such as (x &amp;
    /// DifferentEsVersion) != 0 is therefore true for both, so only a comparison against 3 picks
    /// out the incompatible case.
    /// </summary>
    [PublicUse]
    [Flags]
    public enum CompareStateExplanation
    {
        None = 0,
        DifferentEsVersion = 1,
        IncompatibleEsVersion = 3,
        EqualEsVersion = 4
    }

    [PublicUse]
    public enum NotificationType
    {
        None,
        Upload,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Ongoing = 2,
    };

    [PublicUse]
    public interface INotification
    {
        event EventHandler<NotificationEventArgs> Notify;

        /// <summary>
        /// An upload notification is raised through its own event, separate from Notify.
        /// </summary>
        event EventHandler<NotificationEventArgs> NotifyUpload;
    }

    #endregion
}
