/*
 * Validates a multi-assignment configuration for one IO device or virtual device interface
 * submodule. It delegates to a checker that SpecificMultiAssignmentCheckerFactory chooses on each
 * call from a fresh PnInterfaceMultiAssignmentCheckAspect.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    internal class MultiAssignmentChecker : IMultiAssignmentChecker
    {
        private readonly ICoreObject m_InterfaceSubmodule;

        public MultiAssignmentChecker(ICoreObject ioDeviceOrVirtualDeviceInterfaceSubmodule)
        {
            // A null submodule is rejected here, so IsValid can hand the field to the factory and
            // the aspect without checks.
            m_InterfaceSubmodule = ioDeviceOrVirtualDeviceInterfaceSubmodule ?? throw new ArgumentNullException(nameof(ioDeviceOrVirtualDeviceInterfaceSubmodule));
        }

        public IMultiAssignmentCheckResultDto IsValid(IMultiAssignmentConfigurationDto config)
        {
            var checker = new SpecificMultiAssignmentCheckerFactory()
                .Create(m_InterfaceSubmodule, new PnInterfaceMultiAssignmentCheckAspect(m_InterfaceSubmodule));

            return checker.IsValid(config);
        }
    }
}
