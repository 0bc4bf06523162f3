// Stands in for the host framework's access control manager of the user management: it keeps the deny
// tokens registered with it (each with the service and message that report a denied access) until their
// registration is disposed.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.Umac.BL.AccessControl.Authorization
{
    public class AccessControlManager : IAccessControlManager
    {
        readonly List<string> m_Denied = new List<string>();

        /// <summary>The deny tokens registered now: token, service, message and its argument.</summary>
        public IEnumerable<string> DeniedAccesses
        {
            get { lock (m_Denied) { return m_Denied.ToArray(); } }
        }

        public IDisposable RegisterDenyAccessToken(string accessToken, string serviceId, string messageId, string messageArgument)
        {
            string denied = $"{accessToken} ({serviceId}: {messageId} {messageArgument})";
            lock (m_Denied)
            {
                m_Denied.Add(denied);
            }
            return new Registration(() => { lock (m_Denied) { m_Denied.Remove(denied); } });
        }

        sealed class Registration : IDisposable
        {
            Action m_Remove;

            internal Registration(Action remove) => m_Remove = remove;

            public void Dispose()
            {
                m_Remove?.Invoke();
                m_Remove = null;
            }
        }
    }
}
