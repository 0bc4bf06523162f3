/*
 * Extends IBLAspect with registering an ICommandTarget together with an IDlc facade;
 * UnregisterCommandTarget takes no argument, so it cannot name which target to drop.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface
{
    public interface ICommandBLAspect : IBLAspect
    {
        void RegisterCommandTarget(ICommandTarget commandTarget, IDlc hwcnBasicsFacade);
        void UnregisterCommandTarget();
    }
}
