using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet
{
    public interface ITypedModelObjectNodeIE : ITypedModelObjectBase
    {
        bool IsItIOSystemController { get; }
    }
}
