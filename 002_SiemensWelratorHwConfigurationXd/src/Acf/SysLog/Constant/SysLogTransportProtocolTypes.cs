/*
 * None is 0, so a default value reads as None; UDP is 3.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant
{
    enum SysLogTransportProtocolTypes
    {
        None = 0,
        TLSServerAndClientAuthentication = 1,
        TLSOnlyServerAuthentication = 2,
        UDP = 3
    }
}
