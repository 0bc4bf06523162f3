// Stands in for the host framework's Siemens.Automation.DomainServices.Online.FingerprintData interface IFingerprintDataProvider, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.Online.FingerprintData
{
    public interface IFingerprintDataProvider
    {
        /// <summary>The fingerprint data of the quick compare the device gives through the connection.</summary>
        System.Collections.Generic.IList<IFingerprintDataItem> GetFingerprintData(Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection);
    }
}
