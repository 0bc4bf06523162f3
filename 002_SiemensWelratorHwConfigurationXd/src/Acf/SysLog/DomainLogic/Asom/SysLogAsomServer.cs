/*
 * Holds at most one connection ServerInfo for a syslog server and passes hashing through to it.
 */
using System.Security.Cryptography;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    internal class SysLogAsomServer : ISysLogAsomServer
    {
        internal SysLogAsomServer()
        {
        }

        IServerInfo ISysLogAsomServer.ConnectionServerInfo => m_ServerInfo;

        bool ISysLogAsomServer.AddConnectionServerInfo(IServerInfo serverInfo)
        {
            // Every ServerInfo added is numbered 1 and replaces any earlier one. The method always
            // returns true, and a null argument throws here.
            serverInfo.SysLogServerNr = 1;
            m_ServerInfo = serverInfo;
            return true;
        }

        void ISysLogAsomServer.CalculateHashData(SHA1 sha1)
        {
            if (m_ServerInfo != null)
            {
                m_ServerInfo.CalculateHashData(sha1);
            }
        }

        private IServerInfo m_ServerInfo;
    }
}
