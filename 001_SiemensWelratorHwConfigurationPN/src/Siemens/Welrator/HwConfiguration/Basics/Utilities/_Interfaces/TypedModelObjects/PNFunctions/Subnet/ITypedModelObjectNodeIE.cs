namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet
{
    public interface ITypedModelObjectNodeIE
    {
    }
}
