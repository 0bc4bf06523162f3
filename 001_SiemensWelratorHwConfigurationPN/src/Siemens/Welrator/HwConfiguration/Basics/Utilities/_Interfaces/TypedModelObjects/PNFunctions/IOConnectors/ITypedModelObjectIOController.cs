/*
 * An IO controller's typed model object: the connector view plus the IO system reached through
 * MasterToMasterSystem and a flag for the master type.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors
{
    public interface ITypedModelObjectIOController : ITypedModelObjectIOConnector
    {
        ITypedModelObjectIOSystem MasterToMasterSystem { get; }

        /// <summary>Whether the controller is of the master type ("IsMasterType").</summary>
        bool IsMasterType { get; }
    }
}
