/*
 * Declares the handlers that the hardware configuration calls when CPUs and their peripheries
 * change. The periphery handlers receive the CPU as sender and the module inside the event
 * arguments. Exchange events carry both the old and the new object.
 */
using System;
using Siemens.Automation.ObjectFrame.Events;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The F-engine's handlers of the hardware configuration's events on CPUs and peripheries.
    /// </summary>
    public interface IFEngine
    {
        /// <summary>
        /// Handlers with this signature can be attached directly to a core-object event.
        /// </summary>
        void HandleAnyChangeableControllerTargetInitialized(object sender, CoreObjectEventArgs eventArgs);

        /// <summary>Raised when HandleAnyChangeableControllerTargetInitialized passes a controller target on (FEngineDlc raises it there).</summary>
        event EventHandler<CoreObjectEventArgs> AnyChangeableControllerTargetInitialized;

        void HandleCpuAdded(object sender, EventArgs eventData);

        void HandleCpuAttributeChanged(object sender, CpuAttributeChangedEventArgs eventData);

        void HandleCpuExchanged(object sender, CpuExchangedEventArgs eventData);

        void HandleCpuRemoved(object sender, EventArgs eventData);

        /// <summary>
        /// The sender here is the CPU core object itself rather than an arbitrary event source.
        /// </summary>
        void HandleHwcnUpdate(object cpuObject, CpuUpdateEventArgs eventData);

        void HandlePeripheryAdded(object cpuAsCoreObject, PeripheryEventArgs eventData);

        /// <summary>
        /// The caller compares the old and new values in the arguments; Mode distinguishes an undo
        /// from an ordinary edit.
        /// </summary>
        void HandlePeripheryAttributeChanged(object cpuAsCoreObject, PeripheryAttributeChangedEventArgs eventData);

        /// <summary>
        /// Both modules come from PeripheryExchangedEventArgs, so the handler can move data from
        /// the old one to the new one.
        /// </summary>
        void HandlePeripheryExchanged(object cpuAsCoreObject, PeripheryExchangedEventArgs eventData);

        void HandlePeripheryMoved(object cpuAsCoreObject, PeripheryEventArgs eventData);

        void HandlePeripheryRemoved(object cpuAsCoreObject, PeripheryEventArgs eventData);
    }
}
