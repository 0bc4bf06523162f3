using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnStationNumberProvider
{
    /// <summary>
    /// Works out the station number of a PROFINET interface (also through shared device relations, see
    /// <see cref="IPnStationNumberProviderHelper"/>); a service of the working context.
    /// </summary>
    public interface IPnStationNumberProvider
    {
        int GetPnStationNumber(ICoreObject pnInterface);
    }
}
