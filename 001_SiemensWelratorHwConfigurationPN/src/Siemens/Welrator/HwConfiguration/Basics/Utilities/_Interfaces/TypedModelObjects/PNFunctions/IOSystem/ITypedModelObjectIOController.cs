namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem
{
    public interface ITypedModelObjectIOController
    {
    }
}
