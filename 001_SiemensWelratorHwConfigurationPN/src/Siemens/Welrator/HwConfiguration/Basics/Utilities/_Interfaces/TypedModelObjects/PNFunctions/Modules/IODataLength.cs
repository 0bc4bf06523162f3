namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules
{
    public interface IODataLength
    {
    }
}
