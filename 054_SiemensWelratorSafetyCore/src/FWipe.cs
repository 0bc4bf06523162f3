/*
 * Removes failsafe data from a CPU core object. WipeCpu first wraps the core object through the
 * object factory. For a failsafe CPU it unregisters the safety load type. Unless the CPU itself is
 * being deleted, it then runs either the full failsafe wipe or, for a valid CPU that is not
 * failsafe, only the system folder cleanup. The full wipe runs a fixed sequence: product
 * extensions, runtime groups through a strategy from the wipe factory, module infos,
 * F-communications, type library edit modes, system folders, F-blocks, failsafe-compliant UDTs,
 * software-unit safety host flags, and last the CPU's failsafe info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.UserAction;
using Siemens.Welrator.Safety.Interface.SwUnit;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Type to remove (wipe) failsafe data from core objects
    /// </summary>
    internal class FWipe : IFWipe
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly ICoreUserActionService m_CoreUserActionService;
        private readonly IFailsafeData m_FailsafeData;
        private readonly IRevalidateFTagOnModuleInfoChanges m_TagUpdate;
        private readonly IFailsafeBlockManager m_FailsafeBlockManager;
        private readonly IFWipeFactory m_FWipeFactory;
        private readonly ISafetySwUnitService m_SafetySwUnitService;
        private readonly IProductExtender m_ProductExtender;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="failsafeObjectFactory">FObject factory</param>
        /// <param name="coreUserActionService">CoreUserActionService</param>
        /// <param name="failsafeData">Core object signature container</param>
        /// <param name="tagUpdate">Class to engine TIA tag consistency service</param>
        /// <param name="failsafeBlockManager">Failsafe Block Manager</param>
        /// <param name="safetySwUnitService">Service to get SW units that host safety</param>
        /// <param name="productExtender">Product extender</param>
        /// <param name="fWipeFactory">Factory object to create service objects for the Fwipe type</param>
        public FWipe(IFailsafeObjectFactory failsafeObjectFactory, ICoreUserActionService coreUserActionService,
                     IFailsafeData failsafeData,
                     IRevalidateFTagOnModuleInfoChanges tagUpdate, IFailsafeBlockManager failsafeBlockManager,
                     ISafetySwUnitService safetySwUnitService,
                     IProductExtender productExtender,
                     IFWipeFactory fWipeFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_CoreUserActionService = coreUserActionService;
            m_FailsafeData = failsafeData;
            m_TagUpdate = tagUpdate;
            m_FailsafeBlockManager = failsafeBlockManager;
            m_SafetySwUnitService = safetySwUnitService;
            m_FWipeFactory = fWipeFactory;
            m_ProductExtender = productExtender;
        }

        /// <summary>
        /// Wipe fail safe data from cpu
        /// </summary>
        /// <param name="cpuCoreObject">Cpu</param>
        public void WipeCpu(ICoreObject cpuCoreObject)
        {
            if (cpuCoreObject == null)
            {
                throw new ArgumentNullException("cpuCoreObject");
            }
            IUnspecificCpu unspecCpu;
            // If the factory cannot wrap the core object, the wipe ends without any change.
            if (!m_FailsafeObjectFactory.TryCreate(cpuCoreObject, out unspecCpu))
            {
                return;
            }
            // An invalid wrapper also ends the wipe without touching anything.
            if (!unspecCpu.IsValid)
                return;
            // Only a failsafe CPU has its safety load type unregistered and gets the full wipe;
            // other valid CPUs only lose their system folders.
            IFCpu fCpu = unspecCpu as IFCpu;
            if (fCpu != null)
            {
                // This runs even when the CPU is being deleted, unlike the removal steps below;
                // the user action is created and executed at once.
                m_CoreUserActionService.CreateUnRegisterSafetyLoadTypeUserAction(fCpu).Do();
            }
            // When the core object is already being deleted, the unregistration above is the only
            // step taken.
            if (!cpuCoreObject.IsDeleting)
            {
                if (fCpu != null)
                {
                    WipeFCpu(fCpu, unspecCpu);
                    // The block manager is notified only after every wipe step has completed.
                    m_FailsafeBlockManager.FCpuRemoved(fCpu);
                }
                else
                {
                    WipeUnspecificCpu(unspecCpu);
                }
            }
        }

        void RemoveSafetyUnitHost(IFCpu cpu)
        {
            // Clears the safety host flag on every software unit that the service reports as
            // hosting safety for this CPU's core object.
            var safetyHostingUnits = m_SafetySwUnitService.GetSafetyHostingUnits(cpu.ExtractEncapsulatedCoreObject());
            foreach (var safetyHostingUnit in safetyHostingUnits)
            {
                safetyHostingUnit.IsSafetyHost = false;
            }
        }

        void RemoveFailsafeInfos(IFCpu fCpu)
        {
            // Deletes the failsafe info core only when the CPU model has one.
            if (fCpu.CpuModel.HasFailsafeInfoCore)
            {
                fCpu.CpuModel.FailsafeInfoCore.Delete();
            }
        }

        private void WipeUnspecificCpu(IUnspecificCpu unspecificCpu)
        {
            DeleteSystemFolder(unspecificCpu);
        }

        /// <summary>
        /// Type library edit modes are reverted before RemoveFBlocks and RemoveFUdts, because the
        /// connections are read from those blocks and UDTs. The failsafe info is removed last. The
        /// method is virtual, so a subclass can change the sequence.
        /// </summary>
        protected virtual void WipeFCpu(IFCpu fCpu, IUnspecificCpu unspecificCpu)
        {
            RemoveProductExtensions(fCpu);
            RemoveRuntimegroups(fCpu);
            RemoveModuleInfos(fCpu);
            RemoveFCommunications(fCpu);
            RevertTypeLibraryEditModes(fCpu);
            DeleteSystemFolder(unspecificCpu);
            RemoveFBlocks(fCpu);
            RemoveFUdts(fCpu);
            RemoveSafetyUnitHost(fCpu);
            RemoveFailsafeInfos(fCpu);
        }

        private void RemoveProductExtensions(IFCpu fCpu)
        {
            // ToList copies the registered extensions first, so the loop runs over a fixed
            // snapshot.
            foreach (var cpuWipeExtension in m_ProductExtender.Get<ISafetyWipeExtension>().ToList())
            {
                cpuWipeExtension.WipeFCpu(fCpu);
            }
        }

        private void DeleteSystemFolder(IUnspecificCpu unspecificCpu)
        {
            // The safety resources folder is always deleted. The system blocks folder is deleted
            // only when it has no failsafe objects left as children.
            unspecificCpu.ProgamBlockFolder.SafetyResourcesFolder.Delete();
            if (!unspecificCpu.ProgamBlockFolder.SystemBlocksFolder.GetChildren<IFObject>().Any())
            {
                unspecificCpu.ProgamBlockFolder.SystemBlocksFolder.Delete();
            }
        }

        private void RemoveFUdts(IFCpu fCpu)
        {
            // Only failsafe-compliant UDTs from UdtsDeep are deleted; all other UDTs stay.
            m_FailsafeObjectFactory.Delete(fCpu.UserDataTypeFolder.UdtsDeep.Where(t => t.IsFailsafeCompliant));
        }

        private void RemoveRuntimegroups(IFCpu fCpu)
        {
            // The factory picks the Plus or classic strategy from the CPU type, and that one
            // instance wipes every runtime group of the failsafe program.
            IRuntimegroupWipe rtWipe = m_FWipeFactory.CreateRuntimegroupWipe(fCpu);
            foreach (IFRuntimegroup runtimeGroup in fCpu.FailsafeProgram.Runtimegroups)
            {
                rtWipe.Wipe(runtimeGroup);
            }
        }

        private void RemoveModuleInfos(IFCpu fCpu)
        {
            foreach (IFModule fModule in fCpu.FModules)
            {
                DeleteModuleInfo(fModule);
            }
        }

        private void RemoveFCommunications(IFCpu fCpu)
        {
            m_FailsafeObjectFactory.Delete(fCpu.FCommunications);
        }

        private void RevertTypeLibraryEditModes(IFCpu fCpu)
        {
            // Only connections that are both connected and in edit mode are discarded; the rest
            // are left as they are.
            foreach (ITypeLibraryConnection fInstance in
                GetFailsafeTypeLibraryConnections(fCpu).Where(t => t.IsConnected && t.IsInEditMode))
            {
                fInstance.Discard();
            }
        }

        private IEnumerable<ITypeLibraryConnection> GetFailsafeTypeLibraryConnections(IFCpu fCpu)
        {
            // Combines the connections of all code blocks among the F-blocks with those of the
            // failsafe-compliant UDTs. ToList fixes the list before any Discard runs.
            return
                fCpu.FailsafeProgram.GetAllFBlocks().OfType<IFCodeBlock>().Select(t => t.TypeLibraryConnection).
                    Concat(
                        fCpu.UserDataTypeFolder.UdtsDeep.Where(t => t.IsFailsafeCompliant).Select(t => t.TypeLibraryConnection)).
                    ToList();
        }

        private void RemoveFBlocks(IFCpu fCpu)
        {
            m_FailsafeObjectFactory.Delete(fCpu.FailsafeProgram.GetAllFBlocks());
        }

        private void DeleteModuleInfo(IFModule fModule)
        {
            // Invalid modules are skipped, with no tag notification and no removal.
            if (!fModule.IsValid)
            {
                return;
            }
            // The tag consistency service learns of the deletion before the module info is removed
            // from the failsafe data.
            m_TagUpdate.OnModuleInfoUpdate(fModule, ModuleChangeState.Deleting);
            m_FailsafeData.RemoveModuleInfo(fModule);
        }
    }
}
