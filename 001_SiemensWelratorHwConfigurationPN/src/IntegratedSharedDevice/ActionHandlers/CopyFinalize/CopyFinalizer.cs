/*
 * Decides which shared I/O assignment a copied or moved module or submodule ends up with once the
 * copy is finalized. The item takes the candidate assignment (its own on a move, its source item's
 * on a copy) when that assignment points at the head module or at a connector id its parent has;
 * otherwise it falls back to the head submodule's accessor. A failed precondition leaves the item
 * untouched: null item, neither module nor submodule, no shared I/O assignment attribute, no head
 * module, a head module without shared device support, or no head submodule.
 */
using System.ComponentModel.Design;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Contracts;
using Siemens.Welrator.HwConfiguration.PNFunctions.Contracts.ActionDispatcher;
using Siemens.Welrator.HwConfiguration.PNFunctions.Contracts.ActionDispatcher.Hotspots;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.CopyFinalize.Aspects;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.CopyFinalize
{
    class CopyFinalizer
    {
        public void OnCopyFinalize(ISharedDeviceItemCopyAspect deviceItem)
        {
            if (deviceItem == null)
                return;

            if (!(deviceItem.IsModule || deviceItem.IsSubmodule))
                return;

            if (!deviceItem.HasSharedIOAssignmentAttribute)
                return;

            var headmodule = deviceItem.Headmodule;
            if (headmodule == null)
                return;

            if (!headmodule.IsSharedDeviceSupported)
                return;

            var headSubmodule = headmodule.HeadSubmodule;
            if (headSubmodule == null)
                return;

            // A move has no separate source item, so the item's own accessor is the candidate. The
            // same three-way choice as for copies follows, and the method returns before the copy
            // branch.
            if (deviceItem.IsMoveOperation)
            {
                if (deviceItem.SharedAccessor.AssignmentValue == SharedIoAssignment.HeadModule)
                    deviceItem.SharedAccessor = deviceItem.SharedAccessor;
                else if (deviceItem.SharedAccessor.AssignedIODeviceConnectorId != ObjectId.Null && deviceItem.ParentHasConnector(deviceItem.SharedAccessor.AssignedIODeviceConnectorId))
                    deviceItem.SharedAccessor = deviceItem.SharedAccessor;
                else
                    deviceItem.SharedAccessor = headSubmodule.SharedAccessor;

                return;
            }

            // A null source item skips both candidate branches, so the item always receives the
            // head submodule's accessor.
            var sourceItem = deviceItem.SourceItem;
            // In the normal case, we look for the cloned object as the source.
            if (sourceItem != null && sourceItem.SharedAccessor.AssignmentValue == SharedIoAssignment.HeadModule)
                deviceItem.SharedAccessor = sourceItem.SharedAccessor;
            else if (sourceItem != null && sourceItem.SharedAccessor.AssignedIODeviceConnectorId != ObjectId.Null && deviceItem.ParentHasConnector(sourceItem.SharedAccessor.AssignedIODeviceConnectorId))
                deviceItem.SharedAccessor = sourceItem.SharedAccessor;
            else
                deviceItem.SharedAccessor = headSubmodule.SharedAccessor;
        }
    }
}
