/*
 * Subscribes to three notification channels of an ident notification service. It stores a snapshot
 * of every delivered change set in one list per channel. Subscribe must precede any event; it
 * returns a disposable that calls Unsubscribe. Subscribe and Unsubscribe each throw when called
 * twice in a row, and the handlers throw if an event arrives while unsubscribed.
 * TransformWriteIdentChanges_ToAdaptResults turns the write-channel snapshots into per-network
 * operand update lists. It resolves ref ids through the injected lookup function and uses each
 * ident's cross-reference locations.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using IOperandUpdateList = System.Collections.Generic.List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Notification
{
    /// <summary>
    /// Helper class for tests to subscribe for IdentManager notifications using the particular CUs.
    /// </summary>
    public sealed class IdentManagerEventCollector
    {
        /// <summary>
        /// Creates an IIdentManagerEventCollector with the given notification service.
        /// </summary>
        public IdentManagerEventCollector([NotNull] INotificationServiceIdent notService,
                                          [NotNull] Func<int, IIdent> getIdentFunc)
        {
            if (notService == null)
                throw new ArgumentNullException(nameof(notService));

            if (getIdentFunc == null)
                throw new ArgumentNullException(nameof(getIdentFunc));

            _notService = notService;
            _getIdentFunc = getIdentFunc;

            // The lists start empty and are cleared only by DropAllReceivedEvents, so snapshots
            // pile up across repeated subscribe cycles.
            _readIdentChanges = new List<IdentChangeSnapshot>();
            _writeIdentChanges = new List<IdentChangeSnapshot>();
            _updateBlIdentChanges = new List<IdentChangeSnapshot>();

            IsSubscribed = false;
        }
        #region Private Fields

        [NotNull] private readonly INotificationServiceIdent _notService;
        [NotNull] private readonly Func<int, IIdent> _getIdentFunc;
        /// <summary>
        /// The cookies are null except between Subscribe and Unsubscribe. Each handler passes its
        /// channel's cookie back to the service when it builds a snapshot.
        /// </summary>
        [CanBeNull] private IIdentManagerCookie _readCookie;
        [CanBeNull] private IIdentManagerCookie _writeCookie;
        [CanBeNull] private IIdentManagerCookie _updateCookie;
        [NotNull] [ItemNotNull] private readonly IList<IdentChangeSnapshot> _readIdentChanges;
        [NotNull] [ItemNotNull] private readonly IList<IdentChangeSnapshot> _writeIdentChanges;
        [NotNull] [ItemNotNull] private readonly IList<IdentChangeSnapshot> _updateBlIdentChanges;

        #endregion

        #region Properties

        [NotNull]
        [ItemNotNull]
        public IEnumerable<IdentChangeSnapshot> ReadIdentChanges { get { return _readIdentChanges; } }

        [NotNull]
        [ItemNotNull]
        public IEnumerable<IdentChangeSnapshot> WriteIdentChanges { get { return _writeIdentChanges; } }

        [NotNull]
        [ItemNotNull]
        public IEnumerable<IdentChangeSnapshot> UpdateBlIdentChanges { get { return _updateBlIdentChanges; } }

        /// <summary>
        /// Is EventCollector subscribed?
        /// </summary>
        public bool IsSubscribed { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Subscribes IdentManagerEventCollector to Notifications from IdentManager.
        /// Must be unsubscribed via returned IDisposable.
        /// </summary>
        [NotNull]
        public IDisposable Subscribe()
        {
            // The guard stops a second Subscribe from overwriting the cookies. Overwritten cookies
            // would leave the earlier subscriptions with no cookie to unsubscribe with.
            if (IsSubscribed)
                throw new IdentManagerException("already subscribed");

            // The flag is set before the three subscriptions, so any notification delivered from
            // then on passes the handlers' IsSubscribed check.
            IsSubscribed = true;

            // All three channels use the same change-type mask. Only the notification type and
            // handler differ, and they decide which list receives each snapshot.
            _readCookie = _notService.SubscribeForIdentsOfParent(NotificationType.Attribute,
                                                                 (IdentChangeTypes)0xFFFFFF,
                                                                 HandleReadNotifications);
            _writeCookie = _notService.SubscribeForIdentsOfParent(NotificationType.Object,
                                                                  (IdentChangeTypes)0xFFFFFF,
                                                                  HandleWriteNotifications);
            _updateCookie = _notService.SubscribeForIdentsOfParent(NotificationType.Concurrent,
                                                                   (IdentChangeTypes)0xFFFFFF,
                                                                   HandleUpdateBLNotifications);

            // Callers should use either this disposable or Unsubscribe, not both, because
            // Unsubscribe throws once the collector is no longer subscribed.
            return OnDispose.Invoke(Unsubscribe);
        }

        /// <summary>
        /// Call unsubscribe on the notification service using the cookies, and
        /// clear the cookies.
        /// </summary>
        public void Unsubscribe()
        {
            if (!IsSubscribed)
                throw new IdentManagerException("already unsubscribed");

            // The flag is cleared before the service calls. If one unsubscribe call throws, the
            // flag already reads false while the remaining cookies stay set.
            IsSubscribed = false;

            _notService.UnsubscribeNotification(_readCookie);
            _readCookie = null;
            _notService.UnsubscribeNotification(_writeCookie);
            _writeCookie = null;
            _notService.UnsubscribeNotification(_updateCookie);
            _updateCookie = null;
        }

        public AdaptionResult TransformWriteIdentChanges_ToAdaptResults()
        {
            // Keyed by network id. Each network collects the distinct update infos of every ident
            // referenced in it.
            var ht = new Dictionary<int, IOperandUpdateList>();

            foreach (var ic in this.WriteIdentChanges)
            {
                foreach (var item in ic.ChangedIdents)
                {
                    // An attribute change names the changed ref id and passes -1 as the second ref
                    // id, where the merge case passes the target ref id.
                    var info = new OperandUpdateInfo(SyntaxCheckReason.IdentAttributeChange, item.RefId, -1,
                                                     item.IdentChangeTypes, item.ExtendedIdentChangeTypes);

                    // Ref ids the lookup cannot resolve return null and are skipped, so their
                    // changes produce no update.
                    var ident = _getIdentFunc(item.RefId);
                    if (ident != null)
                    {
                        //Adapt the networks where the Symbol is participating
                        AddAdaptedIdentsHt(info, ht, ((IIdentXRefInfo)ident).Locations);
                    }
                }

                foreach (var item in ic.MergedIdents)
                {
                    // Locations come from the merge target, not from the deleted idents. Example:
                    // target 10 with deleted ids 11 and 12, used in networks 1 and 2, adds two
                    // IdentMerge updates to each of networks 1 and 2.
                    var targetIdent = _getIdentFunc(item.TargetIdentRefId);
                    if (targetIdent != null)
                    {
                        //Adapt the networks where the Symbol is participating
                        foreach (var deletedRefId in item.DeletedIdentRefId)
                        {
                            var info = new OperandUpdateInfo(SyntaxCheckReason.IdentMerge, deletedRefId,
                                                             item.TargetIdentRefId, IdentChangeTypes.None, ExtendedIdentChangeTypes.None);
                            AddAdaptedIdentsHt(info, ht, ((IIdentXRefInfo)targetIdent).Locations);
                        }
                    }
                }
            }
            // A new result is returned even when no write events arrived. In that case its
            // dictionary is empty, and it is not the shared AdaptionResult.Empty.
            return new AdaptionResult(ht);
        }
        #endregion

        #region Public Methods - Housekeeping

        /// <summary> Delete all data as if no notifications had been received </summary>
        public void DropAllReceivedEvents()
        {
            // Only the stored snapshots are dropped. Cookies and IsSubscribed are untouched, so an
            // active subscription keeps collecting.
            _writeIdentChanges.Clear();
            _readIdentChanges.Clear();
            _updateBlIdentChanges.Clear();
        }

        /// <summary> Merge data from another collector into this one </summary>
        public void AddChangesFrom([NotNull] IdentManagerEventCollector imec)
        {
            // Appends the other collector's snapshot objects themselves, so both collectors then
            // refer to the same snapshots. A null imec fails on the first property read.
            _writeIdentChanges.AddRange(imec.WriteIdentChanges);
            _readIdentChanges.AddRange(imec.ReadIdentChanges);
            _updateBlIdentChanges.AddRange(imec.UpdateBlIdentChanges);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Concurrent channel: stores a snapshot built with the update cookie. The notification
        /// type and change-type arguments are not used.
        /// </summary>
        private void HandleUpdateBLNotifications(NotificationType arg1, IdentChangeTypes arg2, IIdentChanges arg3)
        {
            if (!IsSubscribed)
                throw new InvalidOperationException("Cannot handle Read event on unsubscribed IMEC instance");

            _updateBlIdentChanges.Add(IdentChangeSnapshot.FromIIdentChanges(arg3, _updateCookie));
        }

        /// <summary>
        /// Object channel: stores a snapshot built with the write cookie. Only these snapshots feed
        /// TransformWriteIdentChanges_ToAdaptResults.
        /// </summary>
        private void HandleWriteNotifications(NotificationType arg1, IdentChangeTypes arg2, IIdentChanges arg3)
        {
            if (!IsSubscribed)
                throw new InvalidOperationException("Cannot handle Read event on unsubscribed IMEC instance");

            _writeIdentChanges.Add(IdentChangeSnapshot.FromIIdentChanges(arg3, _writeCookie));
        }

        /// <summary>
        /// Attribute channel: stores a snapshot built with the read cookie.
        /// </summary>
        private void HandleReadNotifications(NotificationType arg1, IdentChangeTypes arg2, IIdentChanges arg3)
        {
            if (!IsSubscribed)
                throw new InvalidOperationException("Cannot handle Read event on unsubscribed IMEC instance");

            _readIdentChanges.Add(IdentChangeSnapshot.FromIIdentChanges(arg3, _readCookie));
        }

        /// <summary>
        /// Collects the networks in which the CIO operand with the given access information is participating.
        /// </summary>
        public static void AddAdaptedIdentsHt(OperandUpdateInfo info, Dictionary<int, List<OperandUpdateInfo>> myAdaptedIdentsHt,
                                              IEnumerable<CrossRefLocation> locations)
        {
            var operandUpdateInfo = info;

            foreach (var item in locations)
            {
                // If an equal entry is already in the network's list, the info is not added again,
                // so an ident that occurs several times in one network yields a single entry.
                // Equality is decided by OperandUpdateInfo's Equals.
                if (myAdaptedIdentsHt.ContainsKey(item.NetId))
                {
                    var value = myAdaptedIdentsHt[item.NetId];

                    if (!value.Contains(operandUpdateInfo))
                        value.Add(operandUpdateInfo);
                }
                else
                {
                    // The first location seen for a network creates that network's list with this
                    // info as its only element.
                    var networkInfos = new List<OperandUpdateInfo>
                    {
                        operandUpdateInfo
                    };
                    myAdaptedIdentsHt.Add(item.NetId, networkInfos);
                }
            }
        }

        #endregion
    }
}
