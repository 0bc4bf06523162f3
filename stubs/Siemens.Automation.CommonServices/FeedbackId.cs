// Stands in for the host framework's Siemens.Automation.CommonServices class FeedbackId: names one message of
// the feedback service by the id of the service that owns its texts and the id of the message.
using System;

namespace Siemens.Automation.CommonServices
{
    public class FeedbackId : IComparable<FeedbackId>
    {
        public FeedbackId(string serviceId, string messageId)
        {
            ServiceId = serviceId;
            MessageId = messageId;
        }

        public string ServiceId { get; }

        public string MessageId { get; }

        public int CompareTo(FeedbackId other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(ServiceId, other.ServiceId);
            return result != 0 ? result : string.CompareOrdinal(MessageId, other.MessageId);
        }

        public override bool Equals(object obj)
        {
            return obj is FeedbackId other && CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            return (ServiceId ?? string.Empty).GetHashCode() ^ (MessageId ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return ServiceId + ":" + MessageId;
        }
    }
}
