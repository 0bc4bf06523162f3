/*
 * An aspect container with two read-only aspects, a set handler and an interface submodule aspect;
 * the set handler is typed only as ISetHandlerBLAspect, so this container offers writing but no
 * reading through it.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface
{
    internal interface IAddInterfaceSubmoduleBLAspectContainer : IBLAspectContainer
    {
        ISetHandlerBLAspect InterfaceSubmoduleSetHandlerBLAspect { get; }
        IInterfaceSubmoduleBLAspect InterfaceSubmoduleBLAspect { get; }
    }
}
