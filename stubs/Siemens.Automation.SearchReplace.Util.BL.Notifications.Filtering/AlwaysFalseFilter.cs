// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering class
// AlwaysFalseFilter: a filter that lets no change of its kind through.
namespace Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;

    public class AlwaysFalseFilter : IObjectCreatedNotificationFilter, IObjectDeletedNotificationFilter, ILinkChangedNotificationFilter, IAttributeChangedNotificationFilter
    {
        public bool MatchesFilter(ICoreObject coreObject)
        {
            return false;
        }

        public bool MatchesFilter(ICoreObject coreObject, ILinkChange linkChange)
        {
            return false;
        }

        public bool MatchesFilter(ICoreObject coreObject, IEnumerable<IAttributeChange> changedAttributes)
        {
            return false;
        }
    }
}
