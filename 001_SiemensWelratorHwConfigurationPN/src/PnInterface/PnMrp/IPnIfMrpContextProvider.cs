namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp
{
    /// <summary>Hands out the shared MRP helpers of a PROFINET interface by the interface type asked for.</summary>
    public interface IPnIfMrpContextProvider
    {
        T GetPnIfMrpContext<T>();
    }
}
