using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.Filter
{
    /// <summary>
    /// This filter is used for the notification mechanism per client.
    /// This filter triggers if the LinkChanged notification should be relayed to the client.
    /// It filters the corresponding NotificationMessages and returns only the messages,
    /// that are of interest. {X-Ref=CRS_Search_#0(256,1)
    /// </summary>
    internal class FailsafeInfoLinkChangedFilter : ILinkChangedNotificationFilter
    {
        /// <summary>
        /// Determines if the LinkChanged notification should be relayed to the client.
        /// In case of the safety global search these are LinkChanges of the FailsafeInfo where the
        /// related RuntimegroupInfo-Object has been changed.
        /// </summary>
        /// <param name="coreObject">The changed object.</param>
        /// <param name="linkChange">The changed link.</param>
        public bool MatchesFilter(ICoreObject coreObject, ILinkChange linkChange)
        {
            // A null link change or destination never matches; only links whose destination is a
            // RuntimegroupInfo refresh the search.
            return linkChange?.LinkDestination?.IsTypeOf(typeof(RuntimegroupInfo)) == true;
        }
    }
}
