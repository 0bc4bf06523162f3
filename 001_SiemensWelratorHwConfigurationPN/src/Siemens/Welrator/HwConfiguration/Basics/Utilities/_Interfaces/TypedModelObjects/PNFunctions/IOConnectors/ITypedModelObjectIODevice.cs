/*
 * An IO device's typed model object: the connector view plus the IO system reached from its head
 * module, an SDB update time and a frame class.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors
{
    public interface ITypedModelObjectIODevice : ITypedModelObjectIOConnector
    {
        ITypedModelObjectIOSystem HeadModuleToMasterSystem { get; }

        long PnIoSdbUpdateTime { get; }

        long PnIoFrameClass { get; }
    }
}
