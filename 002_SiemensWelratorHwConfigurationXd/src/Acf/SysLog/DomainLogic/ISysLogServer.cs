namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// One syslog server of a CPU: its id, address (of the given type) and port, as the container
    /// stores them.
    /// </summary>
    internal interface ISysLogServer
    {
        int Id { get; set; }

        string Address { get; set; }

        string Port { get; set; }

        SysLogAddressType AddressType { get; set; }
    }
}
