/*
 * Keeps a list of syslog servers in insertion order, with the id acting as the key. Adding refuses
 * a null server or a duplicate id, and removing or updating finds the entry by id, not by
 * reference. Each method's bool result tells whether the list changed.
 */
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// The syslog servers of a container, kept in order; a server is known by its id.
    /// </summary>
    internal class SysLogServerStore : ISysLogServerStore
    {
        private readonly List<ISysLogServer> m_SysLogServers = new List<ISysLogServer>();

        public int Count
        {
            get { return m_SysLogServers.Count; }
        }

        /// <summary>
        /// This returns the live list, not a copy. Changing the store while a caller enumerates it
        /// makes the enumeration throw.
        /// </summary>
        public IEnumerable<ISysLogServer> SysLogServers
        {
            get { return m_SysLogServers; }
        }

        public bool AddSysLogServer(ISysLogServer sysLogServer)
        {
            // For example, adding id 2 when ids 1 and 2 are already present leaves the list
            // unchanged and returns false.
            if (sysLogServer == null || m_SysLogServers.Any(server => server.Id == sysLogServer.Id))
            {
                return false;
            }
            m_SysLogServers.Add(sysLogServer);
            return true;
        }

        public bool RemoveSysLogServer(ISysLogServer sysLogServer)
        {
            int index = sysLogServer == null ? -1 : m_SysLogServers.FindIndex(server => server.Id == sysLogServer.Id);
            if (index < 0)
            {
                return false;
            }
            m_SysLogServers.RemoveAt(index);
            return true;
        }

        public bool UpdateSysLogServer(ISysLogServer sysLogServer)
        {
            int index = sysLogServer == null ? -1 : m_SysLogServers.FindIndex(server => server.Id == sysLogServer.Id);
            if (index < 0)
            {
                return false;
            }
            // The entry keeps its position. The given object replaces the stored one, even if it
            // is a different instance that only shares the id.
            m_SysLogServers[index] = sysLogServer;
            return true;
        }
    }
}
