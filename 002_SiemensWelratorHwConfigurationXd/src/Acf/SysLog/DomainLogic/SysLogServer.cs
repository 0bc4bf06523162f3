namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// A syslog server as read from and written to the syslog container.
    /// </summary>
    internal class SysLogServer : ISysLogServer
    {
        public int Id { get; set; }

        public string Address { get; set; }

        public string Port { get; set; }

        public SysLogAddressType AddressType { get; set; }
    }
}
