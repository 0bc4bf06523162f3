/*
 * Consistency checks for a syslog configuration. One covers the whole configuration, and two take
 * a server and check its address and port. Three take the UI transport protocol type and check the
 * client certificate, trusted certificate and client-server settings.
 */
using Siemens.Welrator.HwConfiguration.Basics.CSharpUtilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Compile
{
    interface ISysLogContainerCleanChecker
    {
        bool IsSyslogConfigurationConsistent();
        bool IsSyslogServerAddressConsistent(ISysLogAsomServer syslogServer);
        bool IsSyslogServerPortConsistent(ISysLogAsomServer syslogServer);
        bool IsSyslogClientCertificateConfigurationConsistent(SysLogTransportProtocolTypes UiTransportType);
        bool IsSyslogTrustedCertificateOnlyConsistent(SysLogTransportProtocolTypes UiTransportType);
        bool IsSyslogClientAndServerConfigurationConsistent(SysLogTransportProtocolTypes UiTransportType);
    }
}
