using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.Filter
{
    /// <summary>
    /// This filter is used for the notification mechanism per client.
    /// This filter triggers if the AttributeChanged notification should be relayed to the client.
    /// It filters the corresponding NotificationMessages and returns only the messages,
    /// that are of interest.{X-Ref=CRS_Search_#0(258,1)
    /// </summary>
    internal class RuntimegroupChangedNameFilter : IAttributeChangedNotificationFilter
    {
        /// <summary>
        /// Determines if the AttributeChanged notification should be relayed to the client.
        /// In case of the safety global search these are AttributeChanges of the Runtimegroups
        /// where the name have been changed.
        /// </summary>
        /// <param name="coreObject">The changed object.</param>
        /// <param name="changedAttributes">The changed attributes.</param>
        bool IAttributeChangedNotificationFilter.MatchesFilter(
            ICoreObject coreObject,
            IEnumerable<IAttributeChange> changedAttributes)
        {
            // Matches only the Name attribute of the ICoreAttributes set; an empty change list
            // never matches.
            return changedAttributes.Any(t =>
                t.AttributeSetInfo.Name == "ICoreAttributes"
                && t.AttributeName == "Name");
        }
    }
}
