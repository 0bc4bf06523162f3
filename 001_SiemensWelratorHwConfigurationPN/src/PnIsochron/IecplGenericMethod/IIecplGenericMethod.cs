namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod
{
    public interface IIecplGenericMethod
    {
    }
}
