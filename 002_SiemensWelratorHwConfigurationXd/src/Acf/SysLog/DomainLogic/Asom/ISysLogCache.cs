/*
 * Read-write cache record: number, an array of server numbers, LAddressRef, name and Rid.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    interface ISysLogCache
    {
         uint SyslogNr { get; set; }
         uint[] SysLogServers { get; set; }
         ushort LAddressRef { get; set; }
         string Name { get; set; }
         uint Rid { get; set; }
    }   
}
