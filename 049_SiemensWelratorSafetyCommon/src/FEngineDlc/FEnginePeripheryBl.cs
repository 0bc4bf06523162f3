using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    /// <summary>
    /// Coordinates module models and the driver service; every module or lifecycle it registers for
    /// events is unregistered again in a finally block, so handlers do not pile up on long-lived
    /// objects.
    /// </summary>
    internal class FEnginePeripheryBl : IFEnginePeripheryBl
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IFDriverService m_FDriverService;
        private readonly IFEngineDlcFactory m_EngineDlcFactory;
        private readonly IModuleEventAdapter m_ModuleEventAdapter;
        private readonly IModuleModelValidation m_ModuleModelValidation;
        private readonly IFailsafeLibraryService m_FailsafeLibraryService;

        public FEnginePeripheryBl(
            IFailsafeObjectFactory failsafeObjectFactory,
            IFDriverService fDriverService,
            IFEngineDlcFactory engineDlcFactory,
            IModuleEventAdapter moduleEventAdapter,
            IModuleModelValidation moduleModelValidation,
            IFailsafeLibraryService failsafeLibraryService)
        {
            // All dependencies are mandatory; a null one fails here instead of at first use.
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException("failsafeObjectFactory");
            m_FDriverService = fDriverService ?? throw new ArgumentNullException("fDriverService");
            m_EngineDlcFactory = engineDlcFactory ?? throw new ArgumentNullException("engineDlcFactory");
            m_ModuleEventAdapter = moduleEventAdapter ?? throw new ArgumentNullException("moduleEventAdapter");
            m_ModuleModelValidation = moduleModelValidation ?? throw new ArgumentNullException("moduleModelValidation");
            m_FailsafeLibraryService = failsafeLibraryService ?? throw new ArgumentNullException("failsafeLibraryService");
        }

        /// <summary>
        /// Raised when the info of a module is changed.
        /// </summary>
        public event ModuleInfoChangedEventHandler ModuleInfoChanged
        {
            // Subscribers attach directly to the adapter, which is the only source of
            // ModuleInfoChanged.
            add { m_ModuleEventAdapter.ModuleInfoChanged += value; }
            remove { m_ModuleEventAdapter.ModuleInfoChanged -= value; }
        }

        /// <summary>
        /// Adds the periphery: the module model is created before the driver data.
        /// </summary>
        /// <exception cref="AlreadyRegisteredException">If the periphery is already registered.</exception>
        public void HandlePeripheryAdded(ICoreObject cpu, ICoreObject periphery)
        {
            ValidateNotAlreadyRegistered(cpu, periphery);
            ExecuteData executeData = GetNewExecuteData(cpu, periphery);
            executeData.LifeCycleAction = (moduleModelLifecycle, core) => moduleModelLifecycle.CreateModuleModel(core);
            executeData.DriverServiceMethod = m_FDriverService.AddPeriphery;
            executeData.FirstCallDriverService = false;
            Execute(executeData);
        }

        /// <summary>
        /// Removes the periphery: the driver data is removed before the module model is deleted.
        /// </summary>
        /// <exception cref="NotRegisteredException">If the periphery is not registered to the f-cpu.</exception>
        public void HandlePeripheryRemoved(ICoreObject cpu, ICoreObject periphery)
        {
            ValidateAlreadyRegistered(cpu, periphery);
            ExecuteData executeData = GetNewExecuteData(cpu, periphery);
            executeData.LifeCycleAction = (moduleModelLifecycle, core) => moduleModelLifecycle.DeleteModuleModel(core);
            executeData.DriverServiceMethod = m_FDriverService.RemovePeriphery;
            executeData.FirstCallDriverService = true;
            Execute(executeData);
        }

        /// <summary>
        /// Exchanges the periphery.
        /// </summary>
        /// <param name="cpu">The f-cpu.</param>
        /// <param name="newPeriphery">The new periphery.</param>
        /// <exception cref="NotRegisteredException">If the periphery is not registered to the f-cpu.</exception>
        public void HandlePeripheryExchange(ICoreObject cpu, ICoreObject newPeriphery)
        {
            // Null arguments and a periphery not registered to this CPU throw before any event
            // handler is attached.
            ValidateAlreadyRegistered(cpu, newPeriphery);
            IFCpu fCpu = m_FailsafeObjectFactory.Create<IFCpu>(cpu);
            IFModule fModule = CreateRegisteredFModule(newPeriphery);
            // An exchange always uses ForHardware, regardless of the caller.
            IModuleModelLifecycle moduleModelLifecycle =
                CreateRegisteredModuleModelLifecycle(fCpu, PeripheryUpdateType.ForHardware);
            try
            {
                // The model is exchanged before the driver data, so the driver service sees the
                // new module model.
                moduleModelLifecycle.ExChangePeriphery(newPeriphery);
                m_FDriverService.ExchangePeriphery(fCpu, fModule);
            }
            finally
            {
                // Runs even when either step throws, so the handlers attached above never outlive
                // the call.
                UnRegister(moduleModelLifecycle, fModule);
            }
        }

        /// <summary>
        /// Attribute of periphery changed.
        /// </summary>
        /// <param name="cpu">The f-cpu.</param>
        /// <param name="periphery">The periphery with attribute.</param>
        /// <param name="attributeName">The name of the changed attribute.</param>
        /// <exception cref="NotRegisteredException">If the periphery is not registered.</exception>
        public void HandlePeripheryAttributeChanged(ICoreObject cpu, ICoreObject periphery, string attributeName)
        {
            // Validation comes before the attributeName check, so null cpu or periphery is
            // reported first.
            ValidateAlreadyRegistered(cpu, periphery);
            if (attributeName == null)
            {
                throw new ArgumentNullException("attributeName");
            }

            IFCpu fCpu = m_FailsafeObjectFactory.Create<IFCpu>(cpu);
            IFModule fModule = CreateRegisteredFModule(periphery);
            IModuleModelLifecycle moduleModelLifecycle =
                CreateRegisteredModuleModelLifecycle(fCpu, PeripheryUpdateType.ForHardware);
            try
            {
                // Only the driver data is updated; the lifecycle is created and registered just so
                // its module info events reach the adapter during the update.
                m_FDriverService.UpdateAttribute(fCpu, fModule, attributeName);
            }
            finally
            {
                UnRegister(moduleModelLifecycle, fModule);
            }
        }

        /// <summary>
        /// Update objectframe for instances an their accesspoints, e.g. I/O-Addresses of changed peripherals.
        /// </summary>
        /// <param name="fCpu">Treated f-cpu.</param>
        /// <param name="cpuHardwareFeedback">Hardwarefeedback of the CPU. Can be null if !<paramref name="peripheryUpdateType"/>./</param>
        /// <param name="peripheryUpdateType">Set to 'ForHardware' for exchange hardware update.</param>
        /// <returns>False if an error occured.</returns>
        public bool Update(
            IFCpu fCpu,
            ICpuHardwareFeedback cpuHardwareFeedback,
            PeripheryUpdateType peripheryUpdateType)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            // The lifecycle is registered before fModules exists; if the early returns are taken,
            // fModules stays null and only the lifecycle is unregistered in the finally block.
            IModuleModelLifecycle moduleModelLifecycle = CreateRegisteredModuleModelLifecycle(fCpu, peripheryUpdateType);
            IEnumerable<IFModule> fModules = null;
            try
            {
                // Nothing to do is treated as success, so true is returned without touching the
                // driver.
                if (!moduleModelLifecycle.NeedsUpdate(fCpu))
                {
                    return true;
                }

                if (!moduleModelLifecycle.CanBeUpdated(fCpu, cpuHardwareFeedback))
                {
                    return false;
                }

                // TryUpdate supplies the modules whose handlers the finally block removes; on
                // failure fModules may still hold modules that get unregistered there.
                if (!moduleModelLifecycle.TryUpdate(fCpu, out fModules))
                {
                    return false;
                }

                // Modules are registered before the driver update so that changes made by the
                // driver raise ModuleInfoChanged.
                fModules.ForEach(m_ModuleEventAdapter.Register);
                return m_FDriverService.Update(
                    fCpu.FailsafeProgram,
                    fModules, 
                    peripheryUpdateType != PeripheryUpdateType.ForHardware);
            }
            finally
            {
                if (fModules != null)
                {
                    UnRegister(moduleModelLifecycle, fModules);
                }
                else
                {
                    UnRegister(moduleModelLifecycle);
                }

                // The blocks cache is cleared on every exit path, including early returns and
                // exceptions.
                m_FailsafeLibraryService.CommonServices.ClearBlocksCache();
            }
        }

        #region Try-Execute-Pattern to execute first create the FModule or the ModuleModel
        /// <summary>
        /// Gets new executedata that are required to execute.
        /// </summary>
        private ExecuteData GetNewExecuteData(ICoreObject cpu, ICoreObject periphery)
        {
            return new ExecuteData { Cpu = cpu, Periphery = periphery, };
        }

        /// <summary>
        /// Executes the operation with the data.
        /// </summary>
        private void Execute(ExecuteData executeData)
        {
            // Throws ArgumentException if any of the four required fields is unset, before any
            // object is created.
            executeData.CheckRequired();
            IFCpu fCpu = m_FailsafeObjectFactory.Create<IFCpu>(executeData.Cpu);
            IModuleModelLifecycle moduleModelLifecycle = null;
            IFModule fModule = null;
            try
            {
                // The flag only sets the order; both the driver call and the lifecycle action
                // always run unless one throws.
                if (executeData.FirstCallDriverService)
                {
                    fModule = ExecuteFDriverServiceCall(executeData, fCpu);
                    moduleModelLifecycle = ExecuteModuleModelLifecycle(executeData, fCpu);
                }
                else
                {
                    moduleModelLifecycle = ExecuteModuleModelLifecycle(executeData, fCpu);
                    fModule = ExecuteFDriverServiceCall(executeData, fCpu);
                }
            }
            finally
            {
                // Either value may still be null if the first step threw; the null-tolerant
                // UnRegister overloads handle that.
                UnRegister(moduleModelLifecycle, fModule);
            }
        }

        /// <summary>
        /// Executes the fdriver method with the fc-cpu and new fmodule
        /// </summary>
        /// <returns>The resulting fmodule</returns>
        private IFModule ExecuteFDriverServiceCall(ExecuteData executeData, IFCpu fCpu)
        {
            IFModule fModule = CreateRegisteredFModule(executeData.Periphery);
            executeData.DriverServiceMethod(fCpu, fModule);
            return fModule;
        }

        /// <summary>
        /// Executes the module model with the f-cpu and new periphery.
        /// </summary>
        /// <returns>The resulting module lifecycle.</returns>
        private IModuleModelLifecycle ExecuteModuleModelLifecycle(ExecuteData executeData, IFCpu fCpu)
        {
            IModuleModelLifecycle moduleModelLifecycle =
                CreateRegisteredModuleModelLifecycle(fCpu, PeripheryUpdateType.ForHardware);
            executeData.LifeCycleAction(moduleModelLifecycle, executeData.Periphery);
            return moduleModelLifecycle;
        }
        #endregion

        #region Handling of register for event handler
        /// <summary>
        /// Creates and registers a new fmodule in the event handler.
        /// </summary>
        private IFModule CreateRegisteredFModule(ICoreObject periphery)
        {
            IFModule fModule = m_FailsafeObjectFactory.Create<IFModule>(periphery);
            m_ModuleEventAdapter.Register(fModule);
            return fModule;
        }

        /// <summary>
        /// Creates and registers a module model lifecycle in the event handler.
        /// </summary>
        private IModuleModelLifecycle CreateRegisteredModuleModelLifecycle(
            IFCpu fCpu, PeripheryUpdateType peripheryUpdateType)
        {
            IModuleModelLifecycle result = m_EngineDlcFactory.CreateModuleModelLifecycle(fCpu, peripheryUpdateType);
            // Registered before it is returned, so every caller must unregister it again.
            m_ModuleEventAdapter.Register(result);
            return result;
        }

        private void UnRegister(IModuleModelLifecycle moduleModelLifecycle, IEnumerable<IFModule> modules)
        {
            UnRegister(moduleModelLifecycle);
            // ToList takes a snapshot, so the sequence is read only once while handlers are
            // removed.
            modules.ToList().ForEach(UnRegister);
        }

        private void UnRegister(IModuleModelLifecycle moduleModelLifecycle, IFModule fModule)
        {
            UnRegister(moduleModelLifecycle);
            UnRegister(fModule);
        }

        /// <summary>
        /// The null checks here let cleanup run on partly built state; the adapter itself throws on
        /// null.
        /// </summary>
        private void UnRegister(IFModule fModule)
        {
            if (fModule != null)
            {
                m_ModuleEventAdapter.UnRegister(fModule);
            }
        }

        private void UnRegister(IModuleModelLifecycle moduleModelLifecycle)
        {
            if (moduleModelLifecycle != null)
            {
                m_ModuleEventAdapter.UnRegister(moduleModelLifecycle);
            }
        }
        #endregion

        #region Validation functions
        /// <summary>
        /// Validates that the params are not empty and the core's are not already existing.
        /// </summary>
        /// <param name="cpu">The fcpu.</param>
        /// <param name="periphery">The fPeriphery.</param>
        /// <exception cref="AlreadyRegisteredException">
        /// If an exception the coreobject is alread registered for an f peripheral.
        /// </exception>
        private void ValidateNotAlreadyRegistered(ICoreObject cpu, ICoreObject periphery)
        {
            Validate(cpu, periphery);
            m_ModuleModelValidation.ValidateNotRegistered(periphery);
        }

        /// <summary>
        /// Validates that the f-cpu ist already registered for the given periphery module.
        /// </summary>
        /// <param name="cpu">The fcpu.</param>
        /// <param name="periphery">The fperiphery.</param>
        /// <exception cref="NotRegisteredException">
        /// If no f-cpu is registered for the given periphery.
        /// </exception>
        private void ValidateAlreadyRegistered(ICoreObject cpu, ICoreObject periphery)
        {
            Validate(cpu, periphery);
            // Throws NotRegisteredException when the periphery is not assigned to this CPU.
            m_ModuleModelValidation.ValidateRegisteredTo(periphery, cpu);
        }

        private void Validate(ICoreObject cpu, ICoreObject periphery)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            if (periphery == null)
            {
                throw new ArgumentNullException("periphery");
            }
        }

        #endregion

        #region private struct ExecuteData
        /// <summary>
        /// A struct is copied by value, so the delegates and flags set by the caller are fixed once
        /// Execute receives it.
        /// </summary>
        private struct ExecuteData
        {
            public Action<IModuleModelLifecycle, ICoreObject> LifeCycleAction { get; set; }

            public Action<IFCpu, IFModule> DriverServiceMethod { get; set; }

            public ICoreObject Cpu { get; set; }

            public ICoreObject Periphery { get; set; }

            public bool FirstCallDriverService { get; set; }

            public void CheckRequired()
            {
                if (Cpu == null)
                {
                    throw new ArgumentException("Cpu");
                }

                if (Periphery == null)
                {
                    throw new ArgumentException("Periphery");
                }

                if (DriverServiceMethod == null)
                {
                    throw new ArgumentException("DriverServiceMethod");
                }

                if (LifeCycleAction == null)
                {
                    throw new ArgumentException("LifeCycleAction");
                }
            }
        }
        #endregion
    }
}
