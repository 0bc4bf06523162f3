namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port
{
    public interface ITypedModelObjectPNPort
    {
    }
}
