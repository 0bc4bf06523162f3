/*
 * Declares a business-logic aspect, derived from IBLAspect, with one bool-returning operation on a
 * domain core object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    interface IInterfaceSubmoduleBLAspect : IBLAspect
    {
        bool AddInterfaceSubmodule(ICoreObject domain);
    }
}
