/*
 * Service entry point for consistency queries and for per-CPU overall-signature change
 * notifications. Each query builds a fresh check through IConsistencyCheckFactory. The Cached
 * variants leave the caching flag at its default, and the others pass false. Notificators live in
 * a dictionary keyed by the CPU's UniqueId. RegisterProgramChangedEvents must run for a CPU before
 * subscribe, unsubscribe, suspend or resume have any effect, since those do nothing for an unknown
 * key. UnregisterProgramChangedEvents removes and disposes the notificator. The factories and the
 * make-service wrapper are registered in OnPostAttach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.IO;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    internal class ConsistencyCheckService : AbstractDlc, IConsistencyCheckService, IOverallSignatureEvent, IFailsafeStartupChangeListener
    {
        private ConsistencyCheckService()
        {
            SignatureNotificators = new Dictionary<string, IOverallSignatureNotificator>();
        }

        /// <summary>
        /// Holds at most one notificator per CPU, keyed by IFCpu.UniqueId and created by
        /// RegisterProgramChangedEvents.
        /// </summary>
        private IDictionary<string, IOverallSignatureNotificator> SignatureNotificators { get; }

        /// <summary>
        /// Passes no argument, so the check's default for useCachingIfPossible applies;
        /// GetIsConsistent below forces recalculation by passing false.
        /// </summary>
        public bool GetIsConsistentCached(ICpuBase cpu)
        {
            return Resolve<IConsistencyCheckFactory>().CreateConsistencyCheck(cpu).GetIsConsistent();
        }

        public bool GetIsConsistent(ICpuBase cpu)
        {
            return Resolve<IConsistencyCheckFactory>().CreateConsistencyCheck(cpu).GetIsConsistent(false);
        }

        /// <summary>
        /// Goes through the before-download factory path, where a classic offline CPU can also fail
        /// on the project compatibility version.
        /// </summary>
        public bool IsConsistentBeforeDownload(ICpuBase cpu)
        {
            return Resolve<IConsistencyCheckFactory>().CreateBeforeDownloadConsistencyCheck(cpu).GetIsConsistent();
        }

        /// <summary>
        /// Judged only from the make service: true only when nothing needs checking and nothing
        /// needs compiling.
        /// </summary>
        public bool IsStandardConsistentBeforeDownload(IFCpu fCpu)
        {
            IMakeServiceResult serviceResult = Resolve<IMakeServiceWrapper>().GetItemsToCompile(fCpu);

            return !serviceResult.ItemsToCheck.Any() && !serviceResult.ItemsToCompile.Any();
        }

        public FailsafeConsistencyState GetConsistencyStateCached(ICpuBase cpu)
        {
            return Resolve<IConsistencyCheckFactory>().CreateConsistencyCheck(cpu).GetConsistencyState();
        }

        public FailsafeConsistencyState GetConsistencyState(ICoreObject controllerTarget)
        {
            // The boolean result of TryCreate is discarded, so cpu is passed on as TryCreate left
            // it, even when creation fails.
            FailsafeObjectFactory.TryCreate(controllerTarget, out ICpuBase cpu);
            return GetConsistencyState(cpu);
        }

        public FailsafeConsistencyState GetConsistencyState(ICpuBase cpu)
        {
            return Resolve<IConsistencyCheckFactory>().CreateConsistencyCheck(cpu).GetConsistencyState(false);
        }

        void IOverallSignatureEvent.SubscribeOverallSignatureChanged(IFCpu cpu, EventHandler<FailsafeSignatureEventArgs> eventHandler)
        {
            if (cpu is null)
                throw new ArgumentNullException(nameof(cpu));

            if (eventHandler is null)
                throw new ArgumentNullException(nameof(eventHandler));

            // Subscribing for a CPU with no registered notificator does nothing, and the handler
            // is not kept for later.
            if (SignatureNotificators.ContainsKey(cpu.UniqueId))
            {
                SignatureNotificators[cpu.UniqueId].FProgramChanged += eventHandler;
            }
        }


        void IOverallSignatureEvent.UnsubscribeOverallSignatureChanged(IFCpu cpu, EventHandler<FailsafeSignatureEventArgs> eventHandler)
        {
            if (cpu is null)
                throw new ArgumentNullException(nameof(cpu));

            if (eventHandler is null)
                throw new ArgumentNullException(nameof(eventHandler));

            // Unlike subscribe, this also requires cpu.IsValid before the key lookup.
            if (cpu.IsValid && SignatureNotificators.ContainsKey(cpu.UniqueId))
            {
                SignatureNotificators[cpu.UniqueId].FProgramChanged -= eventHandler;
            }
        }

        void IOverallSignatureEvent.SuspendConsistencyChangedEvent(IFCpu cpu)
        {
            if (cpu is null)
                throw new ArgumentNullException(nameof(cpu));

            // Suspend and resume are forwarded to the CPU's notificator only if one is registered;
            // otherwise the call does nothing.
            if (SignatureNotificators.ContainsKey(cpu.UniqueId))
            {
                SignatureNotificators[cpu.UniqueId].SuspendNotifications();
            }
        }

        void IOverallSignatureEvent.ResumeConsistencyChangedEvent(IFCpu cpu)
        {
            if (cpu is null)
                throw new ArgumentNullException(nameof(cpu));

            if (SignatureNotificators.ContainsKey(cpu.UniqueId))
            {
                SignatureNotificators[cpu.UniqueId].ResumeNotifications();
            }
        }

        void IFailsafeStartupChangeListener.RegisterProgramChangedEvents(IFCpu cpu)
        {
            if (cpu is null)
                throw new ArgumentNullException(nameof(cpu));

            // A second call for the same UniqueId keeps the existing notificator and creates no
            // new one.
            if (!SignatureNotificators.ContainsKey(cpu.UniqueId))
            {
                SignatureNotificators.Add(cpu.UniqueId, Resolve<IChangeListenerBlFactory>().CreateOverallSignatureNotificator(cpu));
            }
        }

        void IFailsafeStartupChangeListener.UnregisterProgramChangedEvents(string cpuId, string persistenceId)
        {
            // Builds the key as cpuId@persistenceId; for example, cpuId "A" and persistenceId "P"
            // give "A@P". It matches only if UniqueId has that form.
            string key = cpuId + '@' + persistenceId;
            if (SignatureNotificators.ContainsKey(key))
            {
                var signatureNotificator = SignatureNotificators[key];
                // Removed before Dispose, so the dictionary never holds a disposed notificator,
                // even if Dispose throws.
                SignatureNotificators.Remove(key);
                signatureNotificator.Dispose();
            }
        }

        protected override void OnPostAttach()
        {
            // Registers the services this class resolves; every Resolve call above depends on this
            // having run.
            Register<IConsistencyCheckFactory, ConsistencyCheckFactory>();
            Register<IChangeListenerBlFactory, ChangeListenerBlFactory>();
            Register<IMakeServiceWrapper>(Dlcs.MakeServiceWrapper);
        }
    }
}
