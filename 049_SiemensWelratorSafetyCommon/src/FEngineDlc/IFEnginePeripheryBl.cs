/*
 * Contract for reacting to a CPU's periphery changes. Additions, removals, exchanges and attribute
 * changes arrive as core objects, while Update works on the F-CPU model with hardware feedback and
 * a periphery update type. Slot changes are reported through ModuleInfoChanged.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    public interface IFEnginePeripheryBl
    {
        void HandlePeripheryAdded(ICoreObject cpu, ICoreObject periphery);
        void HandlePeripheryRemoved(ICoreObject cpu, ICoreObject periphery);
        /// <summary>
        /// Exchange receives only the new periphery, not the one it replaces.
        /// </summary>
        void HandlePeripheryExchange(ICoreObject cpu, ICoreObject newPeriphery);
        void HandlePeripheryAttributeChanged(ICoreObject cpu, ICoreObject periphery, string attributeName);
        bool Update(IFCpu fCpu, ICpuHardwareFeedback cpuHardwareFeedback, PeripheryUpdateType peripheryUpdateType);
        
        /// <summary>
        /// Raised when changes to slots of the safety peripheral device occurred.
        /// </summary>
        event ModuleInfoChangedEventHandler ModuleInfoChanged;
    }
}
