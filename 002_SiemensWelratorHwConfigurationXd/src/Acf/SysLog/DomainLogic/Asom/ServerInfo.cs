/*
 * Adapts one configured syslog server into the connection data that the container carries, and
 * feeds that data into a SHA1 hash. Address type, address and port are read live from the wrapped
 * server, while the server number, certificate ids and transport settings are stored here. Setting
 * UiTransportType also sets TransportType, so whichever of the two is written last decides the
 * transport that gets hashed.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    internal class ServerInfo : IServerInfo
    {
        internal ServerInfo(ISysLogServer sysLogServer)
        {
            m_SysLogServer = sysLogServer;
        }

        uint IServerInfo.SysLogServerNr { get; set; }

        SysLogAddressType IServerInfo.AddressType => m_SysLogServer.AddressType;

        string IServerInfo.RemoteAddress => m_SysLogServer.Address;

        ushort IServerInfo.RemotePort
        {
            get
            {
                ushort remotePort;
                // A port that is empty, non-numeric or outside 0..65535, such as "70000", yields 0
                // instead of throwing.
                if (!ushort.TryParse(m_SysLogServer.Port, out remotePort)) { return 0; }
                return remotePort;
            }
        }

        TransportType IServerInfo.TransportType
        {
            get
            {
                return m_TransportType;
            }
            set
            {
                m_TransportType = value;
            }
        }

        uint IServerInfo.ClientCertifcateId { get; set; }

        uint[] IServerInfo.TrustedCertificateIds { get; set; }

        Constant.SysLogTransportProtocolTypes IServerInfo.UiTransportType
        {
            get { return m_UiTransportType; }

            set
            {
                m_UiTransportType = value;
                // Keeps the two transport fields in step; setting TransportType directly
                // afterwards does not change UiTransportType.
                SetTransportType(value);
            }
        }

        private void SetTransportType(Constant.SysLogTransportProtocolTypes sysLogTransportProtocolTypes)
        {
            switch (sysLogTransportProtocolTypes)
            {
                // Both TLS variants map to the same TLS_V1_3 transport, so the hash cannot tell
                // them apart; only UiTransportType keeps the difference.
                case Constant.SysLogTransportProtocolTypes.TLSServerAndClientAuthentication:
                case Constant.SysLogTransportProtocolTypes.TLSOnlyServerAuthentication:
                    m_TransportType = TransportType.TLS_V1_3;
                    break;

                case Constant.SysLogTransportProtocolTypes.UDP:
                    m_TransportType = TransportType.UDP;
                    break;

                default:
                    m_TransportType = TransportType.InValid;
                    break;
            }
        }

        void IServerInfo.CalculateHashData(SHA1 sha1)
        {
            byte[] sysLogServerNr = null;
            IServerInfo serverInfo = this;
            // Fields are hashed in a fixed order with no separators, all in platform byte order: 4
            // bytes of server number, the ASCII address, 2 bytes of port, 4 bytes of transport, 4
            // bytes of client certificate, then 4 bytes per trusted id. TransformBlock does not
            // finish the hash, so the caller must call TransformFinalBlock. A null address or null
            // TrustedCertificateIds makes GetBytes or SelectMany throw.
            sysLogServerNr = BitConverter.GetBytes(serverInfo.SysLogServerNr);
            sha1.TransformBlock(sysLogServerNr, 0, sysLogServerNr.Length, null, 0);
            sysLogServerNr = Encoding.ASCII.GetBytes(serverInfo.RemoteAddress);
            sha1.TransformBlock(sysLogServerNr, 0, sysLogServerNr.Length, null, 0);
            sysLogServerNr = BitConverter.GetBytes(serverInfo.RemotePort);
            sha1.TransformBlock(sysLogServerNr, 0, sysLogServerNr.Length, null, 0);
            sysLogServerNr = BitConverter.GetBytes((int)serverInfo.TransportType);
            sha1.TransformBlock(sysLogServerNr, 0, sysLogServerNr.Length, null, 0);
            sysLogServerNr = BitConverter.GetBytes(serverInfo.ClientCertifcateId);
            sha1.TransformBlock(sysLogServerNr, 0, sysLogServerNr.Length, null, 0);
            sysLogServerNr = serverInfo.TrustedCertificateIds.SelectMany(BitConverter.GetBytes).ToArray();
            sha1.TransformBlock(sysLogServerNr, 0, sysLogServerNr.Length, null, 0);
        }

        private ISysLogServer m_SysLogServer;
        private TransportType m_TransportType;
        private Constant.SysLogTransportProtocolTypes m_UiTransportType;
    }
}
