/*
 * Publishes six event counts into an EventStatistics object as text properties, each pairing a
 * localized label with the count's text. InitializeStatistics adds all six at zero.
 * ResetStatistics clears the properties first and then does the same, so a reset ends with zero
 * entries in place rather than an empty object. AddStatistics adds the six in a fixed order,
 * starting with the total event count and ending with numberOfTo.
 */
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Interfaces.Events;

namespace Siemens.TechTrace.Device.Plc.Common
{
    internal class EventStatisticsHelper : IEventStatisticsHelper
    {
        public EventStatisticsHelper(EventStatistics eventStatistics)
        {
            m_EventStatistics = eventStatistics;
        }

        public void InitializeStatistics()
        {
            AddStatistics(0, 0, 0, 0, 0, 0);
        }

        public void ResetStatistics()
        {
            // Clearing must come before re-initializing; in the opposite order the zero entries
            // just added would be removed.
            m_EventStatistics.ClearProperties();
            InitializeStatistics();
        }

        public void AddStatistics(
            int eventsCount, int mcCommandsCount, int abortedCommandsCount, int numberOfErrors,
            int numberOfAlarms, int numberOfTo)
        {
            AddTextProperty(s_TotalNumberOfEventsText, eventsCount);
            AddTextProperty(s_NumberOfMcCommandsText, mcCommandsCount);
            AddTextProperty(s_NumberOfAbortedCommandsText, abortedCommandsCount);
            AddTextProperty(s_NumberOfErrorsText, numberOfErrors);
            AddTextProperty(s_NumberOfAlarmsText, numberOfAlarms);
            AddTextProperty(s_NumberOfToText, numberOfTo);
        }

        /// <summary>
        /// The label is resolved with the culture captured once when the type was initialized, so a
        /// later change of CurrentUICulture does not change the label language.
        /// </summary>
        private void AddTextProperty(MultiLanguageString resource, int value)
        {
            var textProperty = EventTextProperty.CreateTextProperty(resource.ToString(s_CultureInfo),
                value.ToString());
            m_EventStatistics.AddProperty(textProperty);
        }

        private readonly EventStatistics m_EventStatistics;
        /// <summary>
        /// Static initializers run in textual order, so this field and the culture must stay above
        /// the resource strings that read them; moved below, those strings would be built with a
        /// null type.
        /// </summary>
        private static readonly System.Type s_ResourceType = typeof(Resources);
        private static readonly CultureInfo s_CultureInfo = CultureInfo.CurrentUICulture;
        private static readonly MultiLanguageString s_NumberOfAbortedCommandsText =
            new MultiLanguageString("EventStatistics_NumberOfAbortedCommands", s_ResourceType);
        private static readonly MultiLanguageString s_NumberOfAlarmsText =
            new MultiLanguageString("EventStatistics_NumberOfAlarms", s_ResourceType);
        private static readonly MultiLanguageString s_NumberOfErrorsText =
            new MultiLanguageString("EventStatistics_NumberOfErrors", typeof(Resources));
        private static readonly MultiLanguageString s_NumberOfMcCommandsText =
            new MultiLanguageString("EventStatistics_NumberOfMotionControlCommands", s_ResourceType);
        private static readonly MultiLanguageString s_NumberOfToText =
            new MultiLanguageString("EventStatistics_NumberOfTechnologyObjects", s_ResourceType);
        private static readonly MultiLanguageString s_TotalNumberOfEventsText =
            new MultiLanguageString("EventStatistics_TotalNumberOfEvents", s_ResourceType);
    }
}
