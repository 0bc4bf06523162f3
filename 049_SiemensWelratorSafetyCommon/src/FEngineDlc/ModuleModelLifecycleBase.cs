/*
 * Keeps the failsafe module-info objects under a failsafe CPU in step with the failsafe
 * peripheries of the hardware configuration. CreateModuleModel and DeleteModuleModel add or remove
 * one module info and raise the matching event. TryUpdate either runs a full synchronization,
 * creating missing infos and deleting orphaned ones, or only checks the modules the CPU already
 * lists; the subclass flag NeedsToSynchronizeFhwcnModel decides which. Subclasses supply the extra
 * per-module model, the update checks and the periphery exchange hook. They can also call
 * CheckIncompatibleSafetySystemVersion, which adds a feedback entry when the safety system version
 * does not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    internal abstract class ModuleModelLifecycleBase : IModuleModelLifecycle
    {
        protected readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IFCpu m_FCpu;
        private readonly IHwcnInfo m_HwcnInfo;

        private readonly ILibraryKnowHowPlus
            m_LibraryKnowHowPlus;


        /// <summary>
        /// Each dependency is required, and a null argument throws ArgumentNullException naming it,
        /// so no member below tests these fields for null.
        /// </summary>
        protected ModuleModelLifecycleBase(IFailsafeObjectFactory failsafeObjectFactory, IFCpu fCpu,
            IHwcnInfo hwcnInfo, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory ??
                                      throw new ArgumentNullException("failsafeObjectFactory");
            m_FCpu = fCpu ?? throw new ArgumentNullException("fCpu");
            m_HwcnInfo = hwcnInfo ?? throw new ArgumentNullException("hwcnInfo");
            m_LibraryKnowHowPlus =
                libraryKnowHowPlus ?? throw new ArgumentNullException("libraryKnowHowPlus");
        }

        protected ICoreObject FCpuCore => m_FCpu.ExtractEncapsulatedCoreObject();

        /// <summary>
        /// Reading this throws InvalidCastException if the CPU object does not implement
        /// IHasAdditionalCoreObjects; new module infos are created in the context of the object it
        /// returns.
        /// </summary>
        protected ICoreObject FailsafeInfoCore
        {
            get
            {
                var failsafeInfoAsIHasAdditionalCoreObjects = (IHasAdditionalCoreObjects) m_FCpu;
                return failsafeInfoAsIHasAdditionalCoreObjects.GetAdditionalCoreObject(
                    AdditionalCoreObjects.FailsafeInformation);
            }
        }

        /// <summary>
        /// True makes TryUpdate run the full synchronization; false makes it only validate the
        /// modules the CPU already has.
        /// </summary>
        protected abstract bool NeedsToSynchronizeFhwcnModel { get; }

        /// <summary>
        /// Creates a module info in the context of the CPU's failsafe information and links it to
        /// the periphery. It then lets the subclass add its model and raises ModuleInfoCreated with
        /// the module wrapper built from the periphery. The subclass hook runs after the link
        /// exists, so it receives an info object already tied to the periphery.
        /// </summary>
        public IFModule CreateModuleModel(ICoreObject periphery)
        {
            var moduleInfoCore =
                FModuleInfo.CreateInstance(FailsafeInfoCore.Context, FailsafeInfoCore);
            moduleInfoCore.AddLink(FModuleInfo.FModuleInfoToDeviceItemData, periphery);

            CreateAdditionalModuleModel(periphery, moduleInfoCore);

            var fModule = GetFModule(periphery);
            OnModuleInfoCreated(new ModuleLifeCycleChangedEventArgs(fModule));
            return fModule;
        }

        protected abstract void CreateAdditionalModuleModel(ICoreObject periphery,
            ICoreObject moduleInfoCore);

        /// <summary>
        /// ModuleInfoBeforeDelete is raised before DeleteModuleInfo, so handlers still see the
        /// module with its info attached.
        /// </summary>
        public void DeleteModuleModel(ICoreObject periphery)
        {
            var module = GetFModule(periphery);
            OnModuleInfoBeforeDelete(new ModuleLifeCycleChangedEventArgs(module));
            module.DeleteModuleInfo();
        }

        public event EventHandler<ModuleLifeCycleChangedEventArgs> ModuleInfoCreated;
        public event EventHandler<ModuleLifeCycleChangedEventArgs> ModuleInfoBeforeDelete;


        protected IFModule GetFModule(ICoreObject periphery)
        {
            return m_FailsafeObjectFactory.Create<IFModule>(periphery);
        }

        private void OnModuleInfoCreated(ModuleLifeCycleChangedEventArgs e)
        {
            // Copying the delegate to a local means a handler that unsubscribes between the null
            // check and the call cannot cause a null invocation.
            var handler = ModuleInfoCreated;
            handler?.Invoke(this, e);
        }


        private void OnModuleInfoBeforeDelete(ModuleLifeCycleChangedEventArgs e)
        {
            var handler = ModuleInfoBeforeDelete;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Without synchronization, the CPU's current modules are returned only when every one of
        /// them is valid. An empty module list passes and gives true with an empty sequence; any
        /// invalid module gives false and null.
        /// </summary>
        public bool TryUpdate(IFCpu fCpu, out IEnumerable<IFModule> modules)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            if (NeedsToSynchronizeFhwcnModel)
            {
                return TrySynchronizeHwcnModel(fCpu, out modules);
            }
            else
            {
                modules = fCpu.FModules;
                if (modules.All(IsModuleValid))
                {
                    return true;
                }
                else
                {
                    modules = null;
                    return false;
                }
            }
        }

        /// <summary>
        ///     Synchronizes the failsafe cpu and the hwcn
        /// </summary>
        private bool TrySynchronizeHwcnModel(IFCpu fCpu, out IEnumerable<IFModule> fModules)
        {
            IList<IFModule> result = new List<IFModule>();
            var coModuleInfos = new List<ICoreObject>();
            var allValid = true;
            foreach (var hwcnModule in GetHwcnModules(fCpu))
            {
                // An existing module is reused only when the factory can wrap the periphery and
                // the wrapper already has failsafe information. Otherwise CreateModuleModel builds
                // a new info, which also raises ModuleInfoCreated.
                if (!(m_FailsafeObjectFactory.TryCreate<IFModule>(hwcnModule, out var fModule) &&
                      ((IHasAdditionalCoreObjects) fModule).GetAdditionalCoreObject(
                          AdditionalCoreObjects.FailsafeInformation) != null))
                {
                    fModule = CreateModuleModel(hwcnModule);
                }

                var coModuleInfo =
                    ((IHasAdditionalCoreObjects) fModule).GetAdditionalCoreObject(AdditionalCoreObjects
                        .FailsafeInformation);
                // The info is recorded before the validity check, so an invalid periphery keeps
                // its info and is not deleted below.
                coModuleInfos.Add(coModuleInfo);
                // An invalid periphery fails the sync, but the loop goes on so the deletion pass
                // below still runs.
                if (!m_HwcnInfo.IsValidModule(hwcnModule))
                {
                    allValid = false;
                    continue;
                }

                fModule.ReloadFromHwcn();
                result.Add(fModule);
            }

            // Any module info linked from the CPU that no periphery claimed is deleted. Example:
            // peripheries A and B, with existing infos for A and C, lead to A being reused, B
            // being created and C being deleted. If B were invalid, its info would stay, but the
            // method would return false with null modules.
            var coModuleInfosToDelete = GetAllModuleInfos().Where(c => !coModuleInfos.Contains(c));
            foreach (var moduleInfoToDelete in coModuleInfosToDelete)
            {
                moduleInfoToDelete.Delete();
            }

            fModules = allValid ? result : null;
            return allValid;
        }

        /// <summary>
        /// After the null check, the work is done by the subclass hook, which does nothing by
        /// default.
        /// </summary>
        public void ExChangePeriphery(ICoreObject module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            OnExchangePeriphery(module);
        }

        public bool NeedsUpdate(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            return NeedsUpdateInternal(fCpu);
        }

        public bool CanBeUpdated(IFCpu fCpu, ICpuHardwareFeedback cpuHardwareFeedback)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            return CanBeUpdatedInternal(fCpu, cpuHardwareFeedback);
        }

        /// <summary>
        /// Collects into a list the module infos that the failsafe information object of the CPU
        /// held by this instance links to.
        /// </summary>
        public IEnumerable<ICoreObject> GetAllModuleInfos()
        {
            return ((IHasAdditionalCoreObjects) m_FCpu).GetAdditionalCoreObject(
                    AdditionalCoreObjects.FailsafeInformation)
                .GetLinkedObjects(FailsafeInfo.FailsafeInfoToFModuleInfos)
                .ToListAndDispose();
        }

        public IEnumerable<ICoreObject> GetHwcnModules(IFCpu fCpu)
        {
            var fCpuEncaps = fCpu.ExtractEncapsulatedCoreObject();
            return m_HwcnInfo.GetAllFPeripheries(fCpuEncaps);
        }

        protected abstract bool CanBeUpdatedInternal(IFCpu fCpu,
            ICpuHardwareFeedback cpuHardwareFeedback);

        protected virtual void OnExchangePeriphery(ICoreObject module)
        {
        }

        protected abstract bool NeedsUpdateInternal(IFCpu fCpu);

        /// <summary>
        /// The core object must pass IsValidNoRef before the hardware configuration is asked; the
        /// &amp;&amp; skips the second test when the first fails.
        /// </summary>
        private bool IsModuleValid(IFModule fModule)
        {
            var coModule = fModule.ExtractEncapsulatedCoreObject();
            return coModule.IsValidNoRef() && m_HwcnInfo.IsValidModule(coModule);
        }

        /// <summary>
        /// Returns true when the configured safety system version of the CPU is one the know-how
        /// allows for it. Otherwise it adds one navigation feedback entry and returns false.
        /// </summary>
        protected bool CheckIncompatibleSafetySystemVersion(IFCpu fCpu,
            ICpuHardwareFeedback cpuHardwareFeedback)
        {
            var leafIsGeneralPropertiesConfigNotMatchingEsd =
                !m_LibraryKnowHowPlus.GetApplicableSafetySystemVersions(fCpu)
                    .Contains(fCpu.FProgramSettings.SafetySystemVersion);
            if (leafIsGeneralPropertiesConfigNotMatchingEsd)
            {
                // The entry refers to the most specific object available: the first module if
                // there is one, else the program settings if present, else the CPU. Example: a CPU
                // with settings and two modules refers to the first module's Id.
                var refToFeedback = fCpu.Id;
                if (fCpu.HasFProgramSettings)
                {
                    refToFeedback = fCpu.FProgramSettings.Id;
                }

                if (fCpu.FModules.Any())
                {
                    refToFeedback = fCpu.FModules.First().Id;
                }

                var navListEntry = cpuHardwareFeedback.CreateNavigationEntry(refToFeedback,
                    FeedbackMessageMap.Default.GetFeedbackServiceId(
                        FeedbackMessage
                            .GeneralPropertiesConfigNotMatchingEsd),
                    FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage
                        .GeneralPropertiesConfigNotMatchingEsd),
                    FailsafeLeaf
                        .GeneralPropertiesConfigNotMatchingEsd,
                    fCpu.ExtractEncapsulatedCoreObject(),
                    fCpu
                        .Name);
                cpuHardwareFeedback.AddEntry(navListEntry);
                return false;
            }

            return true;
        }
    }
}
