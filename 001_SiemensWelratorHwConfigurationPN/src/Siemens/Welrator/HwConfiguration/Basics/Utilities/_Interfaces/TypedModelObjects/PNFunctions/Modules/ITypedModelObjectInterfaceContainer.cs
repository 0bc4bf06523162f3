using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Modules;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules
{
    public interface ITypedModelObjectInterfaceContainer : ITypedModelObjectModule
    {
    }
}
