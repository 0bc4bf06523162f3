using Siemens.Welrator.HwConfiguration.Basics.Basics;
namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>A media-redundancy (MRP) domain of a subnet: a domain whose participants form rings.</summary>
    public interface IAcfMediaRedDomain : IAcfDomain
    {
    }
}
