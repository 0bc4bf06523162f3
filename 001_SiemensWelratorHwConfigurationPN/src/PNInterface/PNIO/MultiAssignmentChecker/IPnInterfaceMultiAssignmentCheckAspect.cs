/*
 * Declares read-only facts about an interface that a multi-assignment check reads: shared device
 * capabilities, redundant IM state, the assigned PLCs as both a count and a sequence, and H-system
 * assignment and sync state.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    internal interface IPnInterfaceMultiAssignmentCheckAspect
    {
        bool IsSharedDeviceCapable { get; }
        bool IsProjectIntegratedSharedDeviceCapable { get; }
        bool IsVirtualDeviceIntegratedSharedCapable { get; }
        bool IsRedundantIM { get; }
        int NumberOfAssignedPLCs { get; }
        IEnumerable<ICoreObject> AssignedPLCs { get; }
        bool IsMultiAssigned { get; }
        bool AnyHSystemAssigned { get; }
        bool HSystemSyncCheckRequired { get; }
    }
}
