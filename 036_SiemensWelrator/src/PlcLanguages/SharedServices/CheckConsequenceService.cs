using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Block;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Common;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.PlcTypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.PlcLanguages.SharedServices
{
    /// <summary>
    /// The CheckConsequenceService provides services to check the consequences of ident changes for different kind of purposes. That means
    /// it provides a method for checking a given ident and it allows to subscribe for consequences for changes in blocks.
    /// The notification will be handled in the CheckConsequenceNotificationService.
    /// </summary>
    internal class CheckConsequenceService : DlcBase, ICheckConsequenceService
    {
        #region Fields
        /// <summary>
        /// One notification service per ident manager. Both maps are always added to and removed
        /// from together.
        /// </summary>
        private IDictionary<IIdentManager, ICheckConsequenceNotificationService> m_NotificationServices;
        /// <summary>
        /// Counts the callers of GetNotificationService that have not yet released the service.
        /// </summary>
        private IDictionary<ICheckConsequenceNotificationService, int> m_NotificationServiceUsages;

        #endregion Fields

        #region Constructors
        public CheckConsequenceService()
        {
            m_NotificationServiceUsages = new Dictionary<ICheckConsequenceNotificationService, int>();
            m_NotificationServices = new Dictionary<IIdentManager, ICheckConsequenceNotificationService>();
        }
        #endregion Constructors

        public CheckConsequenceResult CheckConsequence(int refId, System.Type identType, IdentStates identState)
        {
            return CheckConsequenceResult.Nothing;
        }

        /// <summary>
        /// This method checks the consequences of an ident change for a given ident and the extended change type of thid ident.
        /// The parameter isInBlockingList with value true signs that the ident is contained in a renumber or rename blocking list.
        /// </summary>
        public CheckConsequenceResult CheckConsequence(System.Type identType, ExtendedIdentChangeTypes extChangeTypes, bool isInBlockingList)
        {
            // Pure table lookup by ident type, change kinds and blocking-list membership.
            return CheckConsequenceTables.GetResult(identType, extChangeTypes, isInBlockingList);
        }

        /// <summary>
        /// This method checks the combined consequences of all ident changes which are reported for the given notification cookie.
        /// </summary>
        public CheckConsequenceResult CheckConsequence(IIdentChanges identChanges, IIdentManagerCookie notificationCookie)
        {
            if (notificationCookie == null)
                throw new System.ArgumentNullException("notificationCookie");
            if (identChanges == null)
                throw new System.ArgumentNullException("identChanges");

            // With no changed idents, Nothing is returned.
            CheckConsequenceResult consequence = CheckConsequenceResult.Nothing;

            // Idents are resolved in the ident manager that owns the cookie, because the changes
            // are reported per cookie.
            IBaseIdentManager identManagerDoL = notificationCookie.IdentManager;

            //' every IIdentChanges contains the DOL and the list of changed idents
            //' therefore we must get the original list of blocking idents from the 
            //' DOL which sent us the notification
            // DOl of notification interest = first level (IdentManagerImpl)
            IEnumerable<int> changedIdents = identChanges.GetChangedIdents(notificationCookie);
            // The blocking lists come from the compile information of the object behind the event
            // source, not from the cookie's ident manager.
            ICompileInformation internalCompileInformation = InternalUtilities.GetLanguageService<ICompileInformation>(Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetIECPLObject(((IBaseIdentManager)identChanges.GetSourceOfEvent()).ExternalContext.ContextObject));
            var blockRenumberingList = internalCompileInformation.RenumberBlockingIdentsList;
            var renameBlockingIdentsList = internalCompileInformation.RenameBlockingIdentsList;
            foreach (int refId in changedIdents)
            {
                IIdent ident = identManagerDoL.Get(refId);
                ExtendedIdentChangeTypes changeTypes = identChanges.GetExtendedChangeTypes(refId);
                // && binds tighter than ||, so this reads as renumber-list hit || (rename list
                // present && key match). A null list counts as not containing. The rename list is
                // matched on key only.
                bool isInBlockingList = (blockRenumberingList != null && blockRenumberingList.Contains(refId)) ||
                                        renameBlockingIdentsList != null &&
                                        renameBlockingIdentsList.Any(keyValuePair => keyValuePair.Key == refId);

                // Flags are combined with OR. For example, one ident giving X and another giving Y
                // yields X | Y.
                consequence |= CheckConsequence(ident.GetType(), changeTypes, isInBlockingList);
            }

            return consequence;
        }

        public ICheckConsequenceNotificationService GetNotificationService(IIdentManager identManager)
        {
            // The same ident manager always gets the same instance. Every call raises the usage
            // count and needs a matching ReleaseNotificationService.
            if (m_NotificationServices.ContainsKey(identManager))
            {
                ICheckConsequenceNotificationService notificationService = m_NotificationServices[identManager];
                m_NotificationServiceUsages[notificationService]++;

                return notificationService;
            }

            // The first request starts the usage count at 1.
            CheckConsequenceNotificationService service = new CheckConsequenceNotificationService(identManager, this);
            m_NotificationServices.Add(identManager, service);
            m_NotificationServiceUsages.Add(service, 1);

            return service;
        }

        /// <summary>
        /// The <c>ICheckConsequenceNotificationService</c> is released.
        /// </summary>
        /// <param name="service">A reference to the <c>ICheckConsequenceNotificationService</c> to release.
        /// <exception cref="System.ArgumentNullException"><c>service</c> is a <c>null</c> reference.
        /// </exception>
        public void ReleaseNotificationService(ICheckConsequenceNotificationService service)
        {
            if (service == null)
            {
                throw new System.ArgumentNullException("service");
            }

            // A service that was already removed, for example by its own Dispose, is ignored.
            if (service.SubscriptionParent != null && m_NotificationServices.ContainsKey(service.SubscriptionParent))
            {
                // Only the last release removes the entry. Obtained three times, the count goes 3
                // to 2, then 2 to 1, and the third release removes it.
                if (m_NotificationServiceUsages[service] > 1)
                {
                    m_NotificationServiceUsages[service]--;
                    return;
                }

                // Only drops the map entries. The service is not disposed here.
                RemoveNotificationService(service.SubscriptionParent);
            }
        }

        /// <summary>
        /// This method removes an ICheckConsquenceNotificationService from the CheckConsequenceService
        /// </summary>
        internal void RemoveNotificationService(IIdentManager identManager)
        {
            // An unknown ident manager is a no-op, so a release after Dispose has no effect.
            if (m_NotificationServices.ContainsKey(identManager))
            {
                ICheckConsequenceNotificationService service = m_NotificationServices[identManager];
                m_NotificationServices.Remove(identManager);
                m_NotificationServiceUsages.Remove(service);
            }
        }
    }
}
