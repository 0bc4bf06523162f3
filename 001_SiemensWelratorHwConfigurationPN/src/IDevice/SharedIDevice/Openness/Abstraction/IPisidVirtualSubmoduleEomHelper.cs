/*
 * Exposes a single get-only shared core object and declares no other members.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness.Abstraction
{
    internal interface IPisidVirtualSubmoduleEomHelper
    {
        ICoreObject SharedObject { get; }
    }
}
