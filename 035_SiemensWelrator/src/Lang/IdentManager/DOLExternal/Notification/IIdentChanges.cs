using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// Access to ident changes.
    /// </summary>
    [PublicUse]
    public interface IIdentChanges
    {
        /// <summary>
        /// Get all the ident ids that have changed since the notification entry with the specified notification id / cookie. 
        /// </summary>
        /// <param name="notificationId">the notification cookie</param>
        /// <returns>the ident ids with changes</returns>
        IEnumerable<int> GetChangedIdents(IIdentManagerCookie notificationId);

        /// <summary>
        /// Get all the ident ids that have changed since the notification entry with the specified notification id / cookie. 
        /// </summary>
        /// <param name="changeTypes">the change types to filter for</param>
        /// <returns>the ident ids with changes</returns>
        IEnumerable<int> GetChangedIdents(IdentChangeTypes changeTypes);

        /// <summary>
        /// Gets all ids of changed idents since the last getIdentChanges call.
        /// </summary>
        /// <param name="extendedChangeTypes">the change types to filter for</param>
        /// <returns>the ident ids with changes</returns>
        IEnumerable<int> GetChangedIdents(ExtendedIdentChangeTypes extendedChangeTypes);

        /// <summary>
        /// Get all the merged idents, where ident ids have been merged together.
        /// </summary>
        /// <param name="notificationId">the notification cookie</param>
        /// <returns>the merged items</returns>
        IEnumerable<MergedIdents> GetMergedIdents(IIdentManagerCookie notificationId);

        /// <summary>
        /// Gets the change types for a changed ident id.
        /// </summary>
        /// <param name="refId">the ident id</param>
        /// <returns>cumulated change types</returns>
        IdentChangeTypes GetChangeTypes(int refId);

        /// <summary>
        /// Gets the extended change types for a changed ident id.
        /// </summary>
        ///  <param name="refId">the ident id</param>
        /// <returns>the types of changes</returns>
        ExtendedIdentChangeTypes GetExtendedChangeTypes(int refId);

        /// <summary>
        /// Get the source of the change notification.
        /// </summary>
        /// <returns>source of changes</returns>
        IIdentManagerExternal GetSourceOfEvent();
    }
}
