// Stands in for the host framework's Siemens.Automation.DomainServices.Online.FingerprintData interface IFingerprintDataItem, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.Online.FingerprintData
{
    public interface IFingerprintDataItem
    {
    }
}
