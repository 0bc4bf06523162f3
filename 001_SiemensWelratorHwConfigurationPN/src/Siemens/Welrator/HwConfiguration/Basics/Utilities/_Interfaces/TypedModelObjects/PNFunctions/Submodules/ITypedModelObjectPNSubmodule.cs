namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules
{
    public interface ITypedModelObjectPNSubmodule
    {
    }
}
