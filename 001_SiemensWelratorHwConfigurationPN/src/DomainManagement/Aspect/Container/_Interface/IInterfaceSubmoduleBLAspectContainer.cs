/*
 * An aspect container with one read-only member, the domain aspect of an interface submodule,
 * through which its media redundancy and sync domains can be reached.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface
{
    internal interface IInterfaceSubmoduleBLAspectContainer : IBLAspectContainer
    {
        IDomainInterfaceSubmoduleBLAspect DomainInterfaceSubmoduleBLAspect { get; }
    }
}
