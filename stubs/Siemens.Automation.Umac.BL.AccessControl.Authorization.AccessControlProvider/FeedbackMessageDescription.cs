// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider class
// FeedbackMessageDescription, as the PLC languages name it: a message of the feedback service (its service id, message id
// and parameters), e.g. the access-denied message naming the missing function rights.
using Siemens.Automation.Basics;

namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public class FeedbackMessageDescription
    {
        private readonly MultilingualText[] m_MessageParameters;

        public FeedbackMessageDescription(string serviceId, string messageId, params MultilingualText[] messageParameters)
        {
            ServiceId = serviceId;
            MessageId = messageId;
            m_MessageParameters = messageParameters ?? new MultilingualText[0];
        }

        public string ServiceId { get; }

        public string MessageId { get; }

        public MultilingualText[] GetMessageParameters()
        {
            return (MultilingualText[])m_MessageParameters.Clone();
        }
    }
}
