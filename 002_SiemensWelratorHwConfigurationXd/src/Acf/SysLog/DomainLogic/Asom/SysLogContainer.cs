/*
 * Collects syslog caches and syslog servers in two in-memory lists and exposes them through
 * explicitly implemented ISysLogContainer members. Nothing is read back from storage here; callers
 * fill the container through the two Add methods. ParamsIdent is recomputed on every read. It is a
 * SHA-1 digest over the logging flag followed by each server's own hash contribution. Caches and
 * the auto-accept flag are not fed into the digest, so changing them leaves ParamsIdent unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    internal class SysLogContainer : ISysLogContainer
    {
        /// <summary>
        /// Insertion order is kept; caches are only stored and enumerated, never hashed.
        /// </summary>
        private IList<ISysLogCache> m_SysLogCaches;
        /// <summary>
        /// Servers are hashed in this list's order, so the same servers added in a different order
        /// give a different ParamsIdent.
        /// </summary>
        private IList<ISysLogAsomServer> m_SysLogServers;

        internal SysLogContainer()
        {
            m_SysLogCaches = new List<ISysLogCache>();
            m_SysLogServers = new List<ISysLogAsomServer>();
        }

        bool ISysLogContainer.IsLoggingEnabled { get; set; }

        bool ISysLogContainer.IsSysLogAutoAcceptEnabled { get; set; }

        /// <summary>
        /// No caching: each read hashes the current flag and servers again.
        /// </summary>
        byte[] ISysLogContainer.ParamsIdent
        {
            get
            {
                return CalculateParamsIdent();
            }
        }

        IEnumerable<ISysLogCache> ISysLogContainer.SysLogCaches
        {
            get
            {
                return m_SysLogCaches;
            }
        }

        IEnumerable<ISysLogAsomServer> ISysLogContainer.SysLogServers
        {
            get
            {
                return m_SysLogServers;
            }
        }

        string ISysLogContainer.Name { get { return "SyslogContainer"; } }

        /// <summary>
        /// Accepts null and duplicates without checks and reports true in every case.
        /// </summary>
        bool ISysLogContainer.AddSysLogCache(ISysLogCache sysLogCache)
        {
            m_SysLogCaches.Add(sysLogCache);
            return true;
        }

        bool ISysLogContainer.AddSysLogServer(ISysLogAsomServer sysLogServer)
        {
            m_SysLogServers.Add(sysLogServer);
            return true;
        }

        private byte[] CalculateParamsIdent()
        {
            byte[] retryValue;
            byte[] sha1HashData = null;

            using (SHA1 sha1 = SHA1.Create())
            {
                CalculateHashofSyslogContainer(sha1);
                // Finishing with an empty final block closes the digest after the incremental
                // TransformBlock calls; Hash is only valid after this step.
                sha1.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
                sha1HashData = sha1.Hash;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // Copies the 20-byte SHA-1 digest into a fresh array; the null branch below would
                // yield an empty array.
                using (BinaryWriter bw = new BinaryWriter(ms, Encoding.ASCII))
                {
                    if (sha1HashData != null)
                    {
                        bw.Write(sha1HashData);
                    }
                    bw.Close();
                    retryValue = ms.ToArray();
                }
            }
            return retryValue;
        }

        private void CalculateHashofSyslogContainer(SHA1 sha1)
        {
            // BitConverter turns a bool into a single byte, 1 for true and 0 for false, so this
            // adds exactly one byte before the server data.
            byte[] sys_log = BitConverter.GetBytes(((ISysLogContainer)this).IsLoggingEnabled);
            // A null output buffer makes TransformBlock only update the hash state without copying
            // the input anywhere.
            sha1.TransformBlock(sys_log, 0, sys_log.Length, null, 0);
            foreach (ISysLogAsomServer syslogAsomServer in m_SysLogServers)
            {
                // Each server writes its own fields into the same running SHA-1 instance, which
                // must not be finalized until all servers are done.
                syslogAsomServer.CalculateHashData(sha1);
            }
        }
    }
}
