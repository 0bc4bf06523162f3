/*
 * A copy-time view of a shared device item: module and submodule flags, whether it has the shared
 * IO assignment attribute, its head module and source item, a move flag, and a parent connector
 * test.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.CopyFinalize.Aspects
{
    internal interface ISharedDeviceItemCopyAspect : ISharedModuleCopyAspect
    {
        bool IsModule { get; }
        bool IsSubmodule { get; }
        bool HasSharedIOAssignmentAttribute { get; }
        bool ParentHasConnector(ObjectId connectorId);
        IHeadmoduleCopyAspect Headmodule { get; }
        ISharedModuleCopyAspect SourceItem { get; }
        bool IsMoveOperation { get; }
    }
}
