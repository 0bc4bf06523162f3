using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    /// <summary>
    /// Creates the module models for a CPU's periphery, updates them and deletes them, and raises
    /// events around each step.
    /// </summary>
    public interface IModuleModelLifecycle
    {
        /// <summary>
        /// Create Ifmodule and its children
        /// </summary>
        IFModule CreateModuleModel(ICoreObject periphery);

        /// <summary>
        /// Deletes the Ifmodule and his children
        /// </summary>
        void DeleteModuleModel(ICoreObject periphery);

        /// <summary>
        /// Event that is raised after a module info was created.
        /// </summary>
        event EventHandler<ModuleLifeCycleChangedEventArgs> ModuleInfoCreated;

        /// <summary>
        /// Event that is raised before a module info is about to be deleted.
        /// </summary>
        event EventHandler<ModuleLifeCycleChangedEventArgs> ModuleInfoBeforeDelete;

        /// <summary>
        /// Returns false when the update could not be done; fModules holds the modules that were
        /// updated.
        /// </summary>
        bool TryUpdate(IFCpu fCpu, out IEnumerable<IFModule> fModules);
        /// <summary>
        /// Swaps the periphery behind an existing module model without deleting that model.
        /// </summary>
        void ExChangePeriphery(ICoreObject module);

        /// <summary>
        /// Returns if the module model lifecycle needs an update.
        /// </summary>
        /// <param name="fCpu">safety cpu to refresh model-data of</param>
        /// <returns>true - needs update, false - don't needs update</returns>
        bool NeedsUpdate(IFCpu fCpu);
        

        /// <summary>
        /// Returns if the module model lifecycle can be updated.
        /// </summary>
        /// <param name="fCpu">safety cpu which should be updated</param>
        /// <param name="cpuHardwareFeedback">CPU hardware feedback</param>
        /// <returns>True, if F-engine can be updated</returns>
        bool CanBeUpdated(IFCpu fCpu, ICpuHardwareFeedback cpuHardwareFeedback);
    }
}
