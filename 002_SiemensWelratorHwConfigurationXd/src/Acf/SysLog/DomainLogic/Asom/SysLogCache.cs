namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    /// <summary>
    /// Plain holder for one syslog cache entry; every member is settable and carries no checks.
    /// </summary>
    internal class SysLogCache : ISysLogCache
    {
        uint ISysLogCache.SyslogNr { get; set; }
        uint[] ISysLogCache.SysLogServers { get; set; }
        ushort ISysLogCache.LAddressRef { get; set; }
        string ISysLogCache.Name { get; set; }
        uint ISysLogCache.Rid { get; set; }
    }
}
