/*
 * Chooses the multi-assignment checker for an interface from the flags of its check aspect.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks.SharedMultiAssignmentCheck;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.ConsistencyChecks.MultiAssignmentConfigCheck.Checkers;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    /// <summary>
    /// Erzeugt in Abhaengigkeit von Interface Eigenschaften die Checker
    /// </summary>
    internal class SpecificMultiAssignmentCheckerFactory
    {
        public IMultiAssignmentChecker Create(ICoreObject interfaceSubmodule, IPnInterfaceMultiAssignmentCheckAspect ioDeviceAspect)
        {
            // Redundant interface modules take precedence over every other flag: multi-assigned
            // ones get R2ConfigChecker, and the rest get R1ConfigChecker.
            if (ioDeviceAspect.IsRedundantIM)
            {
                return ioDeviceAspect.IsMultiAssigned ? 
                    new R2ConfigChecker() : 
                    (IMultiAssignmentChecker)new R1ConfigChecker();
            }
            
            if (ioDeviceAspect.IsMultiAssigned)
            {
                // Order matters here. An assigned H system selects S2ConfigChecker even when the
                // interface is project-integrated shared device capable. Only without an H system
                // does shared capability select SharedMultiAssignmentConfigChecker; otherwise
                // S2ConfigChecker is used as well.
                if (ioDeviceAspect.AnyHSystemAssigned)
                {
                    return new S2ConfigChecker(ioDeviceAspect.HSystemSyncCheckRequired);
                }

                if (ioDeviceAspect.IsProjectIntegratedSharedDeviceCapable)
                {
                    return new SharedMultiAssignmentConfigChecker(new PnIoSharedConsistencySupportAspect(interfaceSubmodule));
                }
                
                return new S2ConfigChecker(ioDeviceAspect.HSystemSyncCheckRequired);
            }

            // Fallback ist fuer den Fall von !MultiAssigned, d.h. dass immer true zurueckgegeben wird.
            return new FallbackMultiAssignmentChecker();
        }
    }
}
