using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;

// ReSharper disable InconsistentlySynchronizedField

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc
{
    /// <summary>
    /// Dlc that manages opaque nod headmodules and there related modules.
    /// This class is used to decouple afs module views and opaque network declaration code semanticaly.
    /// </summary>
    public sealed class FailsafeNoDilService : IFailsafeNoDilService, IDlc, IDisposable
    {
        /// <summary>
        /// A headmodule with related modules are identified completly including a removeset of these modules. Because AF4 onlyy supports a single headmodule removeset a static 
        /// member is needed. 
        /// </summary>
        private static volatile IFailsafeNoDilHeadModule s_HeadModule;

        /// <summary>
        /// Set in Attach and cleared in Detach. PostAttach reads this field directly and so skips
        /// the detach check that the WorkingContext property makes.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Once this or the detach flag is set, reading WorkingContext throws
        /// ObjectDisposedException. No other member here checks these flags.
        /// </summary>
        private bool m_PreDetachCalled;

        private bool m_DetachCalled;

        /// <summary>
        /// Only keeps Dispose from running its body twice. Nothing else reads it.
        /// </summary>
        private bool m_IsDisposed;

        /// <summary>
        /// Gets the current working context.
        /// </summary>
        /// <value>
        /// The current working context.
        /// </value>
        public IWorkingContext WorkingContext
        {
            get { CheckForDetach(); return m_WorkingContext; }
        }

        /// <summary>
        /// Gets the full qualified class name.
        /// </summary>
        /// <value>
        /// The class name.
        /// </value>
        public string ClassName
        {
            get { return this.GetType().FullName; }
        }

        /// <summary>
        /// Determines whether the DLC can be PreDetached or Detached. The HD should implment the verification only. PreDetach and
        /// Detach functionality is handled by the associated HD.
        /// </summary>
        /// <value>
        /// Checks whether the DLC can be PreDetached or Detached.
        /// </value>
        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.UnloadAlways; }
        }

        /// <summary>
        /// Stays null until PostAttach has run. Creating a head module before then fails on this
        /// property.
        /// </summary>
        private INoDilFactoryProvider FactoryProvider { get; set; }

        /// <summary>
        /// Also set only in PostAttach. The query, navigation and connection-type methods all go
        /// through it.
        /// </summary>
        private IUtilityController UtilityController { get; set; }

        /// <summary>
        /// Guards creation and release of the static head module. Because it is static, all
        /// instances, including clones, take the same lock.
        /// </summary>
        private static readonly object s_LockO = new object();

        /// <summary>
        /// Private: inside this class, new instances come only from Clone.
        /// </summary>
        private FailsafeNoDilService()
        {
        }

        /// <summary>
        /// Attach is called when the DLC is loaded. This is the synchronous part of the two phase initialization of the DLC.
        /// </summary>
        /// <param name="workingContext">The working context for the DLC.</param>
        /// <returns>
        /// true, if the attach is successful; otherwise, false.
        /// </returns>
        /// <exception cref="DlcManagerException">In case the DLC load fails.</exception>
        /// <exception cref="ArgumentNullException">In case the passed working context is null.</exception>
        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            return true; //Attach() done.
        }

        /// <summary>
        /// This is the asynchronous part of the two phase initialization of the DLC.
        /// If a DLC needs another DLC in Attach(), this can lend to a deadlock. The new DLC will attach in a handler in the attaching
        /// thread. To avoid the deadlock this second attaching is done in PostAttach() - which is called asynchronously in its own task.
        /// </summary>
        public void PostAttach()
        {
            // Must run before any method that uses FactoryProvider or UtilityController. The
            // as-cast yields null if the loaded DLC is not an INoDilFactoryProvider, and then the
            // next line throws.
            FactoryProvider = m_WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Hwcn.BusinessLogic.Dlc.NoDilFactoryProvider") as INoDilFactoryProvider;
            INoDilControllerFactory controllerFactory = FactoryProvider.GetFactory<INoDilControllerFactory>();
            // The utility controller is bound to this instance's working context, not to that of
            // the factory provider.
            UtilityController = controllerFactory.CreateUtilityController<IUtilityController>(m_WorkingContext);
        }

        /// <summary>
        /// Is called when the system unloades the DLC in case of a removeset is reloaded. Used to indicate a detach will happen.
        /// </summary>
        public void PreDetach()
        {
            // Only marks the state. From now on the WorkingContext property throws.
            m_PreDetachCalled = true;
        }

        /// <summary>
        /// Is called when the system unloades the DLC in case of a removeset is reloaded. Used to indicate a detach happens. Types should release all resources they have referenced. This
        /// - together with their reference counting - will enable the GC to remove all back-pointers that might have been created.
        /// </summary>
        public void Detach()
        {
            // Dispose only sets the disposed flag. Clearing the context afterwards drops the
            // reference to the working context.
            Dispose();
            m_DetachCalled = true;

            m_WorkingContext = null;
        }

        /// <summary>
        /// Clones the DLC used in multi-client environment.
        /// </summary>
        /// <param name="workingContext">A working context to bind this DLC to.</param>
        /// <returns>
        /// A clone of it self.
        /// </returns>
        /// <exception cref="DlcManagerException">In the case, that the method is called for an unintentional reason.</exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown when one or more arguments are null.
        /// </exception>
        public IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            FailsafeNoDilService failsafeNoDilService = null;
            try
            {
                // The clone gets its own working context but shares the static head module with
                // every other instance. It has not run PostAttach, so its FactoryProvider and
                // UtilityController are still null.
                failsafeNoDilService = new FailsafeNoDilService();
                if (!failsafeNoDilService.Attach(workingContext))
                {
                    throw new DlcManagerException(ClassName + ".Attach method failed");
                }
            }
            catch
            {
                // Disposes the half-built clone, then rethrows so the caller sees the original
                // exception and stack.
                if (failsafeNoDilService != null)
                {
                    failsafeNoDilService.Dispose();
                }
                throw;
            }
            return failsafeNoDilService;
        }

        /// <summary>
        /// Cancels all assignable modules of available head module.
        /// </summary>
        /// <returns>
        /// True, if all modules are set to unassigned, otherwise False.
        /// </returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public bool CancelAllAssignableModulesOfHeadModule()
        {
            bool result = true;
            // Needs a head module created by CreateNoDilHeadDeviceFromCaller and not yet released
            // by DisposeObjectModel.
            if (s_HeadModule == null)
            {
                throw new InvalidOperationException();
            }

            // A module that reports failure does not stop the loop, so the remaining modules are
            // still attempted. A FailsafeNoDilBlException skips the rest and also yields false.
            try
            {
                foreach (IFailsafeNoDilModule module in s_HeadModule.AssignableFailsafeModulesOfCallerTypeBehindHeadModule)
                {
                    if (!module.CancelFAddressAssignment())
                    {
                        result = false;
                    }
                }
            }
            catch (FailsafeNoDilBlException)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Identifies the devices. See <see cref="IFailsafeNoDilService"/> for more information.
        /// </summary>
        /// <param name="modulesToIdentify">List to be identified.</param>
        /// <returns></returns>
        public IEnumerable<IFailsafeNoDilModule> IdentifyDevices(List<IFailsafeNoDilModule> modulesToIdentify)
        {
            List<IFailsafeNoDilModule> modulesIdentified = new List<IFailsafeNoDilModule>();
            // Identification runs only after every assignable module behind the head module was
            // cancelled. If any cancellation fails, nothing is identified and an empty list comes
            // back. Throws InvalidOperationException when no head module exists.
            if (!CancelAllAssignableModulesOfHeadModule())
            {
                return modulesIdentified;
            }

            // Modules that are not assignment capable are skipped without notice.
            // modulesToIdentify must not be null, because Where throws ArgumentNullException for
            // it. The result keeps input order and holds only modules whose IdentifyDevice
            // returned true.
            foreach (IFailsafeNoDilModule module in modulesToIdentify.Where(m => m.IsAssignmentCapableModule))
            {
                if (module.IdentifyDevice())
                {
                    modulesIdentified.Add(module);
                }
            }
            return modulesIdentified;
        }

        /// <summary>
        /// Creates the no dil headmodule from caller object
        /// </summary>
        /// <param name="caller">The caller Cpu, headmodule or module</param>
        /// <param name="synchronizeJobId">Identifies the transferjob, which is executed synchronously with the context menu service functionality.</param>
        /// <returns>
        /// IFailsafeNoDilHeadModule module, if it was successful created; otherwise Null
        /// </returns>
        /// <exception cref="System.ArgumentNullException">caller - null</exception>
        public IFailsafeNoDilHeadModule CreateNoDilHeadDeviceFromCaller(IConfigBase caller, int synchronizeJobId)
        {
            // The check and the assignment happen under one lock, so two callers cannot both
            // create a head module.
            lock (s_LockO)
            {
                if (s_HeadModule != null)
                {
                    // The previous head module must be released through DisposeObjectModel before
                    // a new one can be created.
                    throw new InvalidOperationException("It is just allowed to have one single living headmodule!");
                }
                INoDilDeviceCreationFactory creationFactory = FactoryProvider.GetFactory<INoDilDeviceCreationFactory>();
                IConfigBase headModuleOfController = caller;
                // A head module is used as it is, and a CPU or module is replaced by the head
                // module found for it. Any other object goes on unchanged. The original caller is
                // always handed to the factory as well.
                if (!UtilityController.Utilizer.Base.VerifyProperty<IConfigBase>(DeviceItemType.IsHeadmodule, caller))
                {
                    if (UtilityController.Utilizer.Base.VerifyProperty<IConfigBase>(DeviceItemType.IsCpu, caller) ||
                        UtilityController.Utilizer.Base.VerifyProperty<IConfigBase>(DeviceItemType.IsModule, caller))
                    {
                        headModuleOfController = GetHeadModuleForFaaFromModule(caller);
                    }
                }
                s_HeadModule = creationFactory.CreateNoDilHeadDevice(headModuleOfController, caller, synchronizeJobId);
            }
            return s_HeadModule;
        }
        /// <summary>
        /// Disposes the current object model used in opaque network declaration. Object model space is provided in context menu services and is switched after each 
        /// active device operation (identify, detach, ...). 
        /// </summary>
        /// <param name="headModule">The head module (it's object model) is disposed by different reasons, in that case the caller provide the head module(s) that affected.</param>
        public void DisposeObjectModel(IFailsafeNoDilHeadModule headModule)
        {
            // A head module other than the current one is disposed first. The current static head
            // module is then disposed and cleared in every case, so afterwards a new one can be
            // created. Passing null only releases the current one.
            if ((headModule != null) && (headModule != s_HeadModule))
            {
                // ReSharper disable once SuspiciousTypeConversion.Global because we know there is an implementation.
                (headModule as IDisposable).Dispose();
            }

            lock (s_LockO)
            {
                if (s_HeadModule != null)
                {
                    // ReSharper disable once SuspiciousTypeConversion.Global because we know there is an implementation.
                    (s_HeadModule as IDisposable).Dispose();
                    s_HeadModule = null;
                }
            }
        }
       
        /// <summary>
        /// Queries the plugged failsafe modules.
        /// </summary>
        /// <param name="startObjects">CPU, headmodule or module to be checked</param>
        /// <returns></returns>
        public bool QueryFailsafeModulesPlugged(IConfigObjectCollection startObjects)
        {
            // Null or empty input means there is nothing to check.
            if (startObjects == null || startObjects.Count == 0)
            {
                return false;
            }
            // Returns true on the first object that qualifies. Objects that are neither CPU, head
            // module nor module are ignored.
            foreach (IConfigBase cb in startObjects)
            {
                if (UtilityController.Utilizer.Base.VerifyProperty<IConfigBase>(DeviceItemType.IsCpu, cb))
                {
                    // For a CPU, any failsafe module in its carrier is enough. No controller
                    // assignment is checked.
                    if (LookForFailsafeModulesInCarrier(cb))
                    {
                        return true;
                    }
                }
                else if (UtilityController.Utilizer.Base.VerifyProperty<IConfigBase>(DeviceItemType.IsHeadmodule, cb))
                {
                    // A head module also needs an assigned controller.
                    if (LookForFailsafeModulesInCarrier(cb))
                    {
                        if (VerifyConnectionToCpu(cb))
                        {
                            return true;
                        }
                    }
                }
                else if (UtilityController.Utilizer.Base.VerifyProperty<IConfigBase>(DeviceItemType.IsModule, cb))
                {
                    // The conditions are evaluated left to right and stop at the first false one,
                    // so the submodule walk is skipped for modules not usable via Profibus.
                    if (
                        CanAssignFAdress(cb) && // CPU has to make the Faddress assignment
                        LookForFailsafeSubModulesInModule(cb) &&
                        VerifyConnectionToCpu(cb) // Module has to be assigned to an CPU
                    )
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool CanAssignFAdress(IConfigBase module)
        {
            return UtilityController.Utilizer.Base.ModuleCanBeUsedViaProfibus(module);
        }

        private bool VerifyConnectionToCpu(IConfigBase cb)
        {
            // An assigned controller counts as the connection. Null means unassigned.
            return UtilityController.Utilizer.Navigation.GetAssignedControllerOfPeriphery(cb) != null;
        }

        /// <summary>
        /// Queries the connection target, which automation system, the caller object (null, CPU, headmodule or module) is assigned to
        /// </summary>
        /// <param name="device">Device</param>
        /// <returns></returns>
        public ICoreObject GetConnectionTarget(IConfigBase device)
        {
            // Returns null when no CPU is found for the device.
            ICoreObject connectionTarget = null;
            IConfigBase cpu = UtilityController.GetCpu(device);
            if (cpu != null)
            {
                connectionTarget = cpu.CoreObject;
            }
            return connectionTarget;
        }
     
        /// <summary>
        /// Gets the head module for FAA from module by querying control structure
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public IConfigBase GetHeadModuleForFaaFromModule(IConfigBase device)
        {
            // If the module has no head module, or the primary cannot be converted back, the
            // assigned controller is returned instead. The result can still be null.
            IConfigBase headModule = UtilityController.Utilizer.Navigation.GetHeadModuleOfModule(device);
            // Caution: Primary/Secondary is just valid for headmodules - required to get the correct primary headmodule.
            if (headModule != null)
            {
                // Primary and secondary of a redundant pair both map to the same primary head
                // module here.
                ICoreObject firstPrimaryHeadmodule = UtilityController.Utilizer.Navigation.GetRedundantPrimaryHeadmodule(headModule.CoreObject);
                headModule = UtilityController.Utilizer.Base.ToConfigBase(firstPrimaryHeadmodule);
            }
            return headModule ?? UtilityController.Utilizer.Navigation.GetAssignedControllerOfPeriphery(device);
        }

        /// <summary>
        /// Gets the type of the connection. See <see cref="IFailsafeNoDilService"/> for more information.
        /// </summary>
        public string GetConnectionType()
        {
            // Throws InvalidOperationException when no head module exists. An unassigned shared
            // device reports "Pnio" without looking for a CPU.
            if (!IsHeadModulePnioInterfaceAssignedToCpu())
            {
                return "Pnio";
            }

            // Falls back to "OMS" when no CPU is found. Only a CPU that is not a plus device
            // yields "SPS7".
            string connectionType = "OMS";
            var cpu = UtilityController.GetCpu(s_HeadModule.DeviceConfigObject);
            if (cpu != null)
            {
                connectionType = UtilityController.Utilizer.Base.IsPlusDevice(cpu) ? "OMS" : "SPS7";
            }

            return connectionType;
        }

        /// <summary>
        /// Gets the gateway support. See <see cref="IFailsafeNoDilService"/> for more information.
        /// </summary>
        public bool GetGatewaySupport()
        {
            // True exactly when GetConnectionType would not return "Pnio".
            return IsHeadModulePnioInterfaceAssignedToCpu();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing. This class has no finalizer and releases nothing else.
            if (!m_IsDisposed)
            {
                GC.SuppressFinalize(this);
                m_IsDisposed = true;
            }
        }

        /// Checks whether headmodule PNIO interface is assigned to an CPU at all
        private bool IsHeadModulePnioInterfaceAssignedToCpu()
        {
            if (s_HeadModule == null)
            {
                throw new InvalidOperationException();
            }

            // The head module counts as assigned unless it is an unassigned shared device.
            return !s_HeadModule.IsNotAssignedSharedDevice;
        }

        /// <summary>
        /// Checks that no detach is not called before methods are called.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Thrown when detach method was called before.</exception>
        void CheckForDetach()
        {
            if (m_DetachCalled || m_PreDetachCalled)
            {
                throw new ObjectDisposedException(ClassName, "PreDetach or Detach already called");
            }
        }

        /// <summary>
        /// Verifies that there are F-Modules inside the passed module.
        /// </summary>
        /// <param name="module">Module given, head module or module.</param>
        /// <returns>
        /// True or False
        /// </returns>
        private bool LookForFailsafeSubModulesInModule(IConfigBase module)
        {
            bool containsFailsafeSubModules = false;

            if (module != null)
            {
                // Only direct children are examined. The using block releases the link collection
                // even when a check throws.
                using (IConfigLinkCollection modules = module.LinkAccess.GetLinkCollection((int)DeviceItemData.Children))
                {
                    foreach (IConfigBase subModules in modules)
                    {
                        // Each child overwrites the flag, so the result is true only through the
                        // break on a child that is both failsafe capable and IDB capable. No
                        // children yields false.
                        containsFailsafeSubModules = UtilityController.Utilizer.Base.VerifyProperty<IConfigBase>(DeviceItemFeature.IsFailsafeCapable, subModules);
                        containsFailsafeSubModules &= UtilityController.Utilizer.Base.IsIdbCapable(subModules);

                        if (containsFailsafeSubModules)
                        {
                            break;
                        }
                    }
                }
            }
            return containsFailsafeSubModules;
        }


        /// <summary>
        /// Sets the flag to true if there is failsafe module inside carrier.
        /// </summary>
        /// <param name="cpu">The object in scope.</param>
        /// <returns></returns>
        private bool LookForFailsafeModulesInCarrier(IConfigBase cpu)
        {
            if (cpu == null)
            {
                return false;
            }

            // All six filters are applied to the modules and submodules of the carrier. The result
            // is true when anything is left after filtering.
            List<IFailsafeNavigationFilterBase> filters = new List<IFailsafeNavigationFilterBase>
                                                      {
                                                          UtilityController.Utilizer.Filter.CreateNavigationFilter<IFailsafeFilterNotFailsafeCapable>(),
                                                          UtilityController.Utilizer.Filter.CreateNavigationFilter<IFailsafeFilterNotSafetyMode>(),
                                                          UtilityController.Utilizer.Filter.CreateNavigationFilter<IFailsafeFilterCpu>(),
                                                          UtilityController.Utilizer.Filter.CreateNavigationFilter<IFailsafeFilterCp>(),
                                                          UtilityController.Utilizer.Filter.CreateNavigationFilter<IFailsafeFilterNotRegistrable>(),
                                                          UtilityController.Utilizer.Filter.CreateNavigationFilter<IFailsafeFilterParkingLot>()
                                                      };

            List<ICoreObject> cpusAndPositions = new List<ICoreObject>();
            cpusAndPositions.AddRange(UtilityController.Utilizer.Navigation.GetModulesAndSubModulesFromCarrier(cpu.CoreObject));

            return UtilityController.Utilizer.Filter.FilterNavigationResult(cpusAndPositions, filters).Any();
        }
    }
}
