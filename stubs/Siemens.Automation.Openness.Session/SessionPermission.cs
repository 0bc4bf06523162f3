// Stand-in for the host framework: Siemens.Automation.Openness.Session class SessionPermission, what the open interface
// session of a working context may reach. The host here runs no system client, so its sessions reach public data only.
using Siemens.Automation.Openness.ObjectModel;

namespace Siemens.Automation.Openness.Session
{
    public class SessionPermission
    {
        private readonly PublicationLevel m_SessionLevel;

        public SessionPermission(PublicationLevel sessionLevel)
        {
            m_SessionLevel = sessionLevel;
        }

        /// <summary>
        /// True when the session may reach data published at <paramref name="level"/> (public data, or data of the
        /// session's own level) for the feature <paramref name="featureId"/>.
        /// </summary>
        public bool GrantAccess(PublicationLevel level, string featureId)
        {
            return level == PublicationLevel.Public || level == m_SessionLevel;
        }
    }
}
