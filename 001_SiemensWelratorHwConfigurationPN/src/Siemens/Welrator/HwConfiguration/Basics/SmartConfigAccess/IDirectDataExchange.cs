using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess
{
    /// <summary>A direct data exchange between a publisher and a consumer, as the smart configuration access gives it.</summary>
    public interface IDirectDataExchange : IConfigObject
    {
        /// <summary>Marks the DP master mode of the sender as changing while the exchange is set up.</summary>
        void SetDPMasterModeChanging(IDeviceItem sender);
    }
}
