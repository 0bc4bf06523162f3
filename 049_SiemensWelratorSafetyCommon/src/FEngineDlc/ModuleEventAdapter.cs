/*
 * Merges lifecycle events and F-module events into the single ModuleInfoChanged event, tagged with
 * a ModuleChangeState. When a lifecycle reports a new module info, its core goes into
 * m_CreatedCores. The first ModuleChanged for that core is then reported as Created and the core
 * leaves the set; later changes are reported as Changed. While the core is in the set,
 * BeforeModuleChanged is suppressed. A before-delete event from a lifecycle reports BeforeDeleted
 * and drops the core. Each Register adds handlers with +=, so it must be paired with an
 * UnRegister.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Modularity;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    internal class ModuleEventAdapter : IModuleEventAdapter
    {
        /// <summary>
        /// Holds the module-info cores that are waiting for their first ModuleChanged. The set is
        /// keyed by core, not by F-module, so any F-module object that wraps the same core sees the
        /// same state.
        /// </summary>
        private readonly HashSet<ICoreObject> m_CreatedCores;

        /// <summary>
        /// Raised when the info of a module is changed.
        /// </summary>
        public event ModuleInfoChangedEventHandler ModuleInfoChanged;

        public ModuleEventAdapter()
        {
            m_CreatedCores = new HashSet<ICoreObject>();
        }

        public void Register(IModuleModelLifecycle moduleModelLifecycle)
        {
            if (moduleModelLifecycle == null)
            {
                throw new ArgumentNullException("moduleModelLifecycle");
            }

            moduleModelLifecycle.ModuleInfoBeforeDelete += ModuleModelLifecycleModuleInfoBeforeDelete;
            moduleModelLifecycle.ModuleInfoCreated += ModuleModelLifecycleModuleInfoCreated;
        }

        public void Register(IFModule fModule)
        {
            if (fModule == null)
            {
                throw new ArgumentNullException("fModule");
            }

            fModule.ModuleChanged += ModuleModuleChanged;
            fModule.BeforeModuleChanged += ModuleBeforeModuleChanged;
        }

        /// <summary>
        /// Removing an event handler that was never added is a no-op in C#, so unregistering an
        /// object that was not registered has no effect.
        /// </summary>
        public void UnRegister(IModuleModelLifecycle moduleModelLifecycle)
        {
            if (moduleModelLifecycle == null)
            {
                throw new ArgumentNullException("moduleModelLifecycle");
            }

            moduleModelLifecycle.ModuleInfoBeforeDelete -= ModuleModelLifecycleModuleInfoBeforeDelete;
            moduleModelLifecycle.ModuleInfoCreated -= ModuleModelLifecycleModuleInfoCreated;
        }

        public void UnRegister(IFModule fModule)
        {
            if (fModule == null)
            {
                throw new ArgumentNullException("fModule");
            }

            fModule.ModuleChanged -= ModuleModuleChanged;
            fModule.BeforeModuleChanged -= ModuleBeforeModuleChanged;
        }

        /// <summary>
        /// The sender must be an IFModule; any other sender throws ArgumentException.
        /// </summary>
        private void ModuleModuleChanged(object sender, EventArgs e)
        {
            IFModule fModule = sender as IFModule;
            if (fModule == null)
            {
                throw new ArgumentException("sender must be of type IFModule");
            }

            var moduleInfoCore = fModule.GetAdditionalCoreObject(AdditionalCoreObjects.ModuleInfo);
            // HashSet.Remove tests for the core and clears it in one step. For example, after
            // CreateModuleModel raises ModuleInfoCreated, the first ModuleChanged gives Created
            // and the next one gives Changed.
            if (m_CreatedCores.Remove(moduleInfoCore))
            {
                InvokeEvent(fModule, ModuleChangeState.Created);
            }
            else
            {
                InvokeEvent(fModule, ModuleChangeState.Changed);
            }
        }

        private void ModuleBeforeModuleChanged(object sender, EventArgs e)
        {
            IFModule fModule = sender as IFModule;
            if (fModule == null)
            {
                throw new ArgumentException("sender must be of type IFModule");
            }

            var moduleInfoCore = fModule.GetAdditionalCoreObject(AdditionalCoreObjects.ModuleInfo);
            // Contains is used here, not Remove, so the core stays pending. The ModuleChanged that
            // follows can then still report Created.
            if (!m_CreatedCores.Contains(moduleInfoCore))
            {
                InvokeEvent(fModule, ModuleChangeState.BeforeChanged);
            }
        }

        private void ModuleModelLifecycleModuleInfoCreated(
            object sender, ModuleLifeCycleChangedEventArgs e)
        {
            ICoreObject moduleInfoCore = e.FModule.GetAdditionalCoreObject(AdditionalCoreObjects.ModuleInfo);
            // Adding a core that is already in the set leaves the set unchanged.
            m_CreatedCores.Add(moduleInfoCore);
        }

        private void ModuleModelLifecycleModuleInfoBeforeDelete(
            object sender, ModuleLifeCycleChangedEventArgs e)
        {
            // BeforeDeleted is raised whether or not the core was still pending. The core is
            // removed afterwards, so a later module info that reuses it starts fresh.
            InvokeEvent(e.FModule, ModuleChangeState.BeforeDeleted);
            var moduleInfoCore = e.FModule.GetAdditionalCoreObject(AdditionalCoreObjects.ModuleInfo);
            m_CreatedCores.Remove(moduleInfoCore);
        }

        private void InvokeEvent(IFModule fModule, ModuleChangeState moduleChangeState)
        {
            // With no subscribers, nothing is raised.
            if (ModuleInfoChanged != null)
            {
                ModuleInfoChanged(this, new ModuleInfoChangedEventArgs(fModule, moduleChangeState));
            }
        }
    }
}
