namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp
{
    public interface IPnIfMrpContextProvider
    {
    }
}
