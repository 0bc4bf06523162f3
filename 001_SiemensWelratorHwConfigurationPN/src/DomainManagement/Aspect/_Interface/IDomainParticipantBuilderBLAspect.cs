/*
 * Declares adding an interface submodule to the given domain, with a bool result.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    internal interface IDomainParticipantBuilderBLAspect
    {
        bool AddInterfaceSubmodule(ICoreObject domain);
    }
}
