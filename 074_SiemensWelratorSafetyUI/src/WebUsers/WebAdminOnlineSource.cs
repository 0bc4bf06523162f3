/*
 * Reads the web server users from the PLC and keeps those that pass an access-right check and a
 * version check. The user list is fetched only when the CPU's fail-safe online service is
 * connected and the CPU type is a Plus variant. IsConnectionAvailable then reports whether that
 * fetch succeeded.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.WebUsers
{
    internal class WebAdminOnlineSource : IWebAdminSource
    {
        public const string NoFAdminAccessRight = "B154";
        private readonly IFCpu m_FCpu;
        private readonly IFOnlineDlc m_OnlineDlc;

        public WebAdminOnlineSource(IFCpu fCpu, IFOnlineDlc mOnlineDlc)
        {
            m_FCpu = fCpu;
            m_OnlineDlc = mOnlineDlc;
        }

        public bool IsConnectionAvailable { get; private set; }

        public IEnumerable<string> GetUsers()
        {
            // Reset first, so a failed or skipped read reports NoOnlineConnection.
            IsConnectionAvailable = false;

            var userList = new List<string>();
            var onlineService = m_OnlineDlc.GetOrCreateFailsafeOnlineService(m_FCpu);
            if (onlineService.FailsafeConnection.IsConnected && m_FCpu.TypeInformation.IsPlus)
            {
                IList<System.Tuple<string, byte[]>> webServerUsers;
                IsConnectionAvailable = onlineService.TryGetWebServerUsers(out webServerUsers);
                foreach (var entry in webServerUsers)
                {
                    // Hex formatting turns each byte into two characters, so Substring(12) skips
                    // the first six bytes. A user is kept only if the remaining hex differs from
                    // NoFAdminAccessRight and bytes 0 and 1 give a valid version.
                    if (BitConverter.ToString(entry.Item2).Replace("-", "").Substring(12) != NoFAdminAccessRight && IsVersionValid(entry.Item2[0], entry.Item2[1]))
                    {
                        userList.Add(entry.Item1);
                    }
                }
            }

            return userList;
        }

        /// <summary>
        /// Rejects major version 0 and exactly version 1.0. For example, 1.1 and 2.0 pass, while
        /// 0.5 and 1.0 fail.
        /// </summary>
        private bool IsVersionValid(ushort majorVersion, ushort minorVersion)
        {
            return majorVersion != 0x00 && !(majorVersion == 0x01 && minorVersion == 0x00);
        }

    }
}
