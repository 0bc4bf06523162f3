/*
 * Supplies the fail-safe web admin user names from the CPU's CpuInformation, which needs no online
 * link. Because of that, every GetUsers call marks the connection as available.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.WebUsers
{
    internal class WebAdminOfflineSource : IWebAdminSource
    {
        private readonly IFCpu m_FCpu;

        public WebAdminOfflineSource(IFCpu fCpu)
        {
            m_FCpu = fCpu;
        }

        /// <summary>
        /// Stays false until GetUsers has run at least once.
        /// </summary>
        public bool IsConnectionAvailable { get; private set; }

        public IEnumerable<string> GetUsers()
        {
            IsConnectionAvailable = true;
            return m_FCpu.CpuInformation.GetFAdminWebUsers();
        }
    }
}
