/*
 * Reports the warnings of the transfer module helpers through one EventSource instance, Logger.
 * Each public method is one event, and its attribute gives the event's id, level and message. A
 * method writes its event only while a listener has enabled the source.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    using System.Diagnostics.Tracing;

    /// <summary>The events of the transfer module helpers: values they can't read or that are out of the expected range, and what they use instead.</summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class TransferModuleHelperFunctionsEventSource : EventSource
    {
        /// <summary>
        /// Listeners subscribe by this name, so renaming it detaches any existing listener.
        /// </summary>
        internal const string c_EventSourceName = "Siemens-Welrator-Evvaza-PNFunctions-TransferModule";

        public static TransferModuleHelperFunctionsEventSource Logger { get; } = new TransferModuleHelperFunctionsEventSource();

        /// <summary>
        /// Private, so Logger stays the only instance.
        /// </summary>
        private TransferModuleHelperFunctionsEventSource()
        { }

        /// <summary>
        /// The Event id must match the first argument of WriteEvent in the same method, and the
        /// parameters must fill {0} and {1} in order, or EventSource misreports the event.
        /// </summary>
        [Event(1, Level = EventLevel.Warning, Message = "The {0} of the transfer module is neither input nor output; its output range is used as its length.")]
        public void GetTransferModuleLength(string attributeName)
        {
            // Without a listener the check skips WriteEvent and the cost of packing its arguments.
            if (IsEnabled())
            {
                WriteEvent(1, attributeName);
            }
        }

        [Event(2, Level = EventLevel.Warning, Message = "The {0} of the transfer module can't be read.")]
        public void GetTransferModuleIoType(string attributeName)
        {
            if (IsEnabled())
            {
                WriteEvent(2, attributeName);
            }
        }

        [Event(3, Level = EventLevel.Warning, Message = "The update time for {0} of the routing time is {1} ms.")]
        public void CalculateRequiredRoutingTime_1(string value, int updateTime)
        {
            if (IsEnabled())
            {
                // The string and the int go to the message's {0} and {1} in this order.
                WriteEvent(3, value, updateTime);
            }
        }

        [Event(4, Level = EventLevel.Warning, Message = "The internal forwarding time for {0} of the routing time can't be read; 8 is used.")]
        public void CalculateRequiredRoutingTime_2(string value)
        {
            if (IsEnabled())
            {
                WriteEvent(4, value);
            }
        }

        [Event(5, Level = EventLevel.Warning, Message = "The transferred {0} has {1} heads; the first is used.")]
        public void GetAssignedIODeviceItfs(string item, int headCount)
        {
            if (IsEnabled())
            {
                WriteEvent(5, item, headCount);
            }
        }
    }
}
