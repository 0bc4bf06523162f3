/*
 * Writes changes to the web server settings as informational events of one EventSource, reached
 * only through the lazily created Logger. Each method checks IsEnabled first, so WriteEvent is
 * skipped while no listener has enabled the source.
 */
using System;
using System.Diagnostics.Tracing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Telemetry
{
    /// <summary>
    /// The event source of the web server settings; its name has to be unique in the process, so only
    /// the single lazy instance is ever created.
    /// </summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class WebserverSettingsEventSource : EventSource, IWebserverSettingsLogger
    {
        /// <summary>
        /// Listeners enable the source by this name.
        /// </summary>
        private const string c_EventSourceName = "Siemens-Simatic-HwConfiguration-XddBusinessLogic-NewSystemPages";

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode creates the instance once, even under concurrent first
        /// reads, and only when Logger is first read.
        /// </summary>
        private static readonly Lazy<IWebserverSettingsLogger> SingletonLogger
            = new Lazy<IWebserverSettingsLogger>(() => new WebserverSettingsEventSource());

        public static IWebserverSettingsLogger Logger
        {
            get
            {
                return SingletonLogger.Value;
            }
        }

        /// <summary>
        /// Private, so Logger is the only way to get an instance.
        /// </summary>
        private WebserverSettingsEventSource()
        {
        }

        /// <summary>
        /// Each WriteEvent id must match its Event attribute id; the five arguments fill {0} to {4}
        /// of Message, in order.
        /// </summary>
        [Event(1, Level = EventLevel.Informational, Message = "System web pages {0} for {1} with {2} in {3} via {4}")]
        public void SystemWebPageEnabledStatus(string status, string orderNumber, string cpuId, string projectId, string source)
        {
            if (IsEnabled())
            {
                WriteEvent(1, status, orderNumber, cpuId, projectId, source);
            }
        }

        [Event(2, Level = EventLevel.Informational, Message = "Default web application {0} set for {1} with {2} in {3} via {4}")]
        public void DefaultWebApplication(string webApplicationName, string orderNumber, string cpuId, string projectId, string source)
        {
            if (IsEnabled())
            {
                WriteEvent(2, webApplicationName, orderNumber, cpuId, projectId, source);
            }
        }
    }
}
