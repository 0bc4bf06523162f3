/*
 * One syslog server connection. Number, transport type, UI transport type and certificate IDs are
 * read-write; address type, address and port are read-only. CalculateHashData takes a SHA1
 * instance.
 */
using System.Security.Cryptography;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    interface IServerInfo
    {
        uint SysLogServerNr { get; set; }
        SysLogAddressType AddressType { get; }
        string RemoteAddress { get; }
        ushort RemotePort { get; }
        TransportType TransportType { get; set; }
        Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant.SysLogTransportProtocolTypes UiTransportType { get; set; }
        uint ClientCertifcateId { get; set; }
        uint[] TrustedCertificateIds { get; set; }
        void CalculateHashData(SHA1 sha1);
    }
}
