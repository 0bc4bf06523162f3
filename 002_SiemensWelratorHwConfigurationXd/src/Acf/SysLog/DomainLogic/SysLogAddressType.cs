namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// How a syslog server's address is given (stored by name in the syslog container).
    /// </summary>
    internal enum SysLogAddressType
    {
        IP
    }
}
