/*
 * Plain data holder for one syslog cache entry: a syslog number, an array of server values, an
 * address reference, a name and a Rid, all freely settable.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    internal class SysLogCache : ISysLogCache
    {
        public uint SyslogNr { get; set; }
        public uint[] SysLogServers { get; set; }
        public ushort LAddressRef { get; set; }
        public string Name { get; set; }
        public uint Rid { get; set; }
    }
}
