/*
 * A sync domain's typed model object, which extends the domain with the Industrial Ethernet subnet
 * it refers to.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Domains;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Domains
{
    public interface ITypedModelObjectSyncDomain : ITypedModelObjectDomain
    {
        ITypedModelObjectSubnetIE SubnetIE { get; }
    }
}
