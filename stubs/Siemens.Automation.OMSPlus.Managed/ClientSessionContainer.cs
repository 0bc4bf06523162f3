// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ClientSessionContainer, as the PLC
// languages name it: the client sessions of an OMS+ root, created for an address and destroyed again.
using System.Collections.Generic;

namespace Siemens.Automation.OMSPlus.Managed
{
    public class ClientSessionContainer
    {
        private readonly List<ClientSession> m_Sessions = new List<ClientSession>();

        /// <summary>Creates a session for the address (one connected to no device here).</summary>
        public Error CreateSession(OMS_ACE_Addr address, ref ClientSession session)
        {
            if (address == null || address.Address == null)
            {
                return new Error { CodeNumber = -1, DebugInfo = "No address for the session." };
            }
            session = new ClientSession();
            m_Sessions.Add(session);
            return new Error();
        }

        /// <summary>Destroys the session; the reference is cleared.</summary>
        public Error DestroySession(ref ClientSession session)
        {
            if (session != null)
            {
                m_Sessions.Remove(session);
                session.Dispose();
                session = null;
            }
            return new Error();
        }
    }
}
