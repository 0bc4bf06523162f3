/*
 * A copy-time view of a head module: whether it supports shared devices, and the aspect of its
 * head submodule.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.CopyFinalize.Aspects
{
    internal interface IHeadmoduleCopyAspect
    {
        bool IsSharedDeviceSupported { get; }
        ISharedModuleCopyAspect HeadSubmodule { get; }
    }
}
