/*
 * Contract implemented by EventStatisticsHelper for seeding, resetting and adding the six event
 * count statistics.
 */
using Siemens.Automation.Basics;

namespace Siemens.TechTrace.Device.Plc.Common
{
    internal interface IEventStatisticsHelper
    {
        void InitializeStatistics();
        void ResetStatistics();

        void AddStatistics(int eventsCount, int mcCommandsCount, int abortedCommandsCount, int numberOfErrors,
            int numberOfAlarms, int numberOfTo);
    }
}
