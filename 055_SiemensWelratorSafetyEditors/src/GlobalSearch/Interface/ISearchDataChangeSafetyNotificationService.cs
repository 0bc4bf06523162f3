/*
 * Search data change notification service that can also unregister its events on detach.
 */
using Siemens.Automation.SearchReplace.BL;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.Interface
{
    internal interface ISearchDataChangeSafetyNotificationService : ISearchDataChangeNotificationService
    {
        void UnregisterEventsByDetach();
    }
}
