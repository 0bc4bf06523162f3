using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors
{
    public interface ITypedModelObjectIOConnector : ITypedModelObjectBase
    {
        byte PnIrtSyncRole { get; }

        Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface.ITypedModelObjectPNInterface PNInterface { get; }
    }
}
