// Stand-in for the host framework: the short form of Siemens.Automation.CommonServices.ILocationNavigator's Goto
// (no message cell to show at the location).
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    public static class LocationNavigatorExtensions
    {
        public static void Goto(this ILocationNavigator locationNavigator, IWorkingContext workingContext)
        {
            locationNavigator.Goto(workingContext, null);
        }
    }
}
