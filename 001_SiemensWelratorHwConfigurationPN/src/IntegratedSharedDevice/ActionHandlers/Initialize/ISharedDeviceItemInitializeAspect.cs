/*
 * An initialization view of a shared device item: submodule, module and port flags, whether it has
 * the shared IO assignment attribute, whether it belongs to an integrated-shared-capable device,
 * and its default connected IO connector id.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.Initialize.Aspects;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.Initialize
{
    internal interface ISharedDeviceItemInitializeAspect
    {
        bool IsSubmodule { get; }
        bool IsModule { get; }
        bool IsPort { get; }
        bool HasSharedIOAssignmentAttribute { get; }
        bool BelongsToIntegratedSharedCapableIODevice { get; }
        SharedAccessResult SharedAccessor { get; set; }
        /// <summary>
        /// Nullable, so a missing PDev result stays distinct from any real SharedAccessResult
        /// value.
        /// </summary>
        SharedAccessResult? PDevSharedAccessResult { get; }
        ObjectId DefaultConnectedIoConnector { get; }
        ISharedDeviceItemInitializeAspect HeadSubModule { get; }
    }
}
