// Stands in for the host framework's Siemens.Automation.DomainServices.Online.FingerprintData interface IFingerprintDataProvider, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.Online.FingerprintData
{
    public interface IFingerprintDataProvider
    {
    }
}
