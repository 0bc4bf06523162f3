using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
    /// <summary>
    /// Shared base for both controller generations: holds the injected services and the IDs of
    /// modify jobs currently running.
    /// </summary>
    internal abstract class FailsafeDebugWriteAccessBase : IFailsafeDebugWriteAccessProxy
    {
        /// <summary>
        /// IDs of all modify jobs which are currently running
        /// </summary>
        private List<int> ModifyJobIds { get; }

        /// <summary>
        /// Gets the safety mode service factory for retrieving safety mode services for a cpu
        /// </summary>
        private ISafetyModeServiceFactory SafetyModeServiceFactory { get; }

        /// <summary>
        /// Gets the online dlc
        /// </summary>
        protected IFOnlineDlc FOnlineDlc { get; }

        /// <summary>
        /// Gets the failsafe knowhow factory to create necessary objects/accesses (not cached)
        /// </summary>
        protected IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }

        /// <summary>
        /// Gets the debug write access bl factory to create debug services (fdebug j0bresetter, fdebug simpleoperand, failsafewriteaccess)
        /// </summary>
        protected IFailsafeDebugWriteAccessBlFactory DebugWriteAccessBlFactory { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="FailsafeDebugWriteAccessBase"/> class.
        /// </summary>
        protected FailsafeDebugWriteAccessBase(ISafetyModeServiceFactory safetyModeServiceFactory, IFOnlineDlc fOnlineDlc, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeDebugWriteAccessBlFactory debugWriteAccessBlFactory)
        {
            if (safetyModeServiceFactory == null)
            {
                throw new ArgumentNullException("safetyModeServiceFactory");
            }
            if (fOnlineDlc == null)
            {
                throw new ArgumentNullException("fOnlineDlc");
            }
            if (failsafeKnowHowFactory == null)
            {
                throw new ArgumentNullException("failsafeKnowHowFactory");
            }
            if (debugWriteAccessBlFactory == null)
            {
                throw new ArgumentNullException("debugWriteAccessBlFactory");
            }
            SafetyModeServiceFactory = safetyModeServiceFactory;
            FOnlineDlc = fOnlineDlc;
            FailsafeKnowHowFactory = failsafeKnowHowFactory;
            DebugWriteAccessBlFactory = debugWriteAccessBlFactory;
            // Plain list without locking; adding the same ID twice stores it twice, and a single
            // reset removes only one copy.
            ModifyJobIds = new List<int>();
        }

        /// <inheritdoc cref="IFailsafeDebugWriteAccessProxy"/>
        public ISafetyModeService GetSafetyModeService(ICoreObject cpu)
        {
            // The service is keyed by the given CPU, which may be created on first request.
            return SafetyModeServiceFactory.GetOrCreateSafetyModeService(cpu);
        }

        /// <inheritdoc cref="IFailsafeDebugWriteAccessProxy"/>
        public void ResetFailsafeJobs(ICoreObject onlineTarget, IFailsafeEntry[] entryList, int jobID)
        {
            // The offline counterpart of the online target is resolved here, so the caller passes
            // only the online target.
            DebugWriteAccessBlFactory.CreateFDebugJobResetter(onlineTarget, FOnlineDlc.GetOfflineObject(onlineTarget)).ResetFailsafeJobType(entryList);
            // The ID is removed after the reset call, so a reset that throws leaves the job listed
            // as running.
            ModifyJobIds.Remove(jobID);
        }

        /// <inheritdoc cref="IFailsafeDebugWriteAccessProxy"/>
        public bool ModifyJobIdsContain(int jobId)
        {
            return ModifyJobIds.Contains(jobId);
        }

        /// <inheritdoc cref="IFailsafeDebugWriteAccessProxy"/>
        public void AddModifyJob(int jobId)
        {
            ModifyJobIds.Add(jobId);
        }



        /// <inheritdoc cref="IFailsafeDebugWriteAccessProxy"/>
        public abstract string AppendSimpleOperandDebugEntries(ICoreObject onlineTarget, ICoreObject offlineTarget, IFailsafeEntry entry, IOperand adress, TriggerMode triggerMode, IFailsafeModuledataInfo onlineModuleInfo);
    }
}
