using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem
{
    public interface ITypedModelObjectIOController : ITypedModelObjectIOConnector
    {
        ITypedModelObjectIOSystem MasterToMasterSystem { get; }
    }
}
