/*
 * Watches one CPU and forwards failsafe-relevant object changes and overall-signature changes from
 * an event provider as its own events. It starts suspended. ResumeNotifications subscribes to
 * signature changes when compilation info exists, then reads the sets of used object ids and
 * subscribes to object changes, but only after a valid compile. Each signature change is
 * re-raised, and then the used-id sets are read again and the object-change subscription is
 * renewed or dropped. Object changes pass through only when they are classified as failsafe or
 * their causing id is in the used set. The same sets are exposed through the CPU provider
 * interface, whose block-number query is what the block filter calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using EventArgs = System.EventArgs;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener
{
    /// <summary>
    /// Responsible for registering corresponding events and raising FailsafeObjectsChanged event.
    /// This implementation relies internally on the objects changed and overall signature changed events of the event provider.
    /// 
    /// it is suspended and can be switched via ResumeNotifications/SuspendNotifications to observe particular
    /// CPU, normal objects as well as variables
    /// </summary>
    internal class FailsafeOverallSignatureListener : IFailsafeOverallSignatureListener, IFailsafeOverallSignatureChangedObjectsCpuProvider
    {
        /// <summary>
        /// Raised only for object changes that pass the failsafe check in OnFailsafeObjectChanged.
        /// </summary>
        public event EventHandler<FailsafeObjectChangedEventArgs> FailsafeObjectsChanged;
        public event EventHandler<IFailsafeSignatureEventArgs> OverallSignatureChanged;

        private readonly IChangeListenerBlFactory m_ChangeListenerBlFactory;
        private readonly IFailsafeOverallSignatureEventProvider m_FailsafeEventProvider;
        /// <summary>
        /// The string form of the CPU id is cached once, so the provider interface returns it
        /// without touching the CPU again.
        /// </summary>
        private readonly string m_ObjectIdOfCpu;
        /// <summary>
        /// Starts as true, so the first ResumeNotifications subscribes, and SuspendNotifications
        /// does nothing before any resume.
        /// </summary>
        private bool m_IsSuspended = true;

        /// <summary>
        /// These three fields stay null until GetUsedCoreObjects runs, so UsesObjectId and
        /// IsFailsafeChange need a valid compile first. Each read replaces these collections rather
        /// than changing them.
        /// </summary>
        private HashSet<string> m_UsedObjectIds;
        private HashSet<string> m_UsesObjectIdBlockNumberRelated;
        private Dictionary<Guid, HashSet<Guid>> m_UsedLibraryGuids;

        private IFCpu Cpu { get; }
        private IFailsafeDevSettingDispatch FailsafeDevSetting { get; }

        private bool m_IsDisposed;

        #region c'tor / d'tor

        /// <summary>
        /// Each of the four arguments is required, and a null one throws ArgumentNullException
        /// before any field is set.
        /// </summary>
        internal FailsafeOverallSignatureListener(IChangeListenerBlFactory changeListenerBlFactory, IFCpu cpu, IFailsafeOverallSignatureEventProvider failsafeOverallSignatureEventProvider,
            IFailsafeDevSettingDispatch failsafeDevSetting)
        {
            if (changeListenerBlFactory == null)
            {
                throw new ArgumentNullException(nameof(changeListenerBlFactory));
            }
            if (failsafeOverallSignatureEventProvider == null)
            {
                throw new ArgumentNullException(nameof(failsafeOverallSignatureEventProvider));
            }
            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException(nameof(failsafeDevSetting));
            }
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }
            m_ChangeListenerBlFactory = changeListenerBlFactory;
            Cpu = cpu;
            FailsafeDevSetting = failsafeDevSetting;
            m_ObjectIdOfCpu = Cpu.Id.ToString();
            m_FailsafeEventProvider = failsafeOverallSignatureEventProvider;
        }


        /// <summary>
        /// Only the explicit interface call disposes; there is no finalizer path.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region IFailsafeOverallSignatureChangedObjectsCpuProvider members

        string IFailsafeOverallSignatureChangedObjectsCpuProvider.CpuObjectId => m_ObjectIdOfCpu;
        /// <summary>
        /// Evaluates the OverallSignatureObject getter on every access, so the result follows the
        /// CPU's current compilation state.
        /// </summary>
        bool IFailsafeOverallSignatureChangedObjectsCpuProvider.HasOverallSignatureObject =>
            ((IFailsafeOverallSignatureChangedObjectsCpuProvider)this).OverallSignatureObject != null;

        Automation.ObjectFrame.ICoreObject IFailsafeOverallSignatureChangedObjectsCpuProvider.OverallSignatureObject
        {
            get
            {
                // Returns null for an invalid CPU or a program without compilation info, instead
                // of throwing.
                if (Cpu.IsValid && Cpu.FailsafeProgram.HasCompilationInfo)
                {
                    return Cpu.FailsafeProgram.CompilationInfo.ExtractEncapsulatedCoreObject();
                }
                return null;
            }
        }

        bool IFailsafeOverallSignatureChangedObjectsCpuProvider.UsesObjectId(string objectId)
        {
            return m_UsedObjectIds.Contains(objectId);
        }

        bool IFailsafeOverallSignatureChangedObjectsCpuProvider.UsesObjectIdBlockNumberRelated(string objectId)
        {
            return m_UsesObjectIdBlockNumberRelated.Contains(objectId);
        }

        Dictionary<Guid, HashSet<Guid>> IFailsafeOverallSignatureChangedObjectsCpuProvider.UsedLibraryGuids => m_UsedLibraryGuids;

        #endregion

        #region event handling

        /// <summary>
        /// Disables event handling for the objects changed and overall signature changed events
        /// </summary>
        public void SuspendNotifications()
        {
            // Unsubscribes only from the running state, so repeated suspends are harmless.
            if (!m_IsSuspended)
            {
                UnsubscribeFailsafeObjectChangedEvents();
                UnsubscribeOverallSignatureChangedEvent();
                m_IsSuspended = true;
            }
        }

        /// <summary>
        /// Re-Enables event handling for the objects changed and overall signature changed events
        /// </summary>
        public void ResumeNotifications()
        {
            if (m_IsSuspended)
            {
                // The signature subscription comes first; the object-change subscription depends
                // on the compile state checked in ControlObjectsChangeListener.
                SubscribeOverallSignatureChangedEvent();
                ControlObjectsChangeListener();
                m_IsSuspended = false;
            }
        }

        private void SendFailsafeObjectsChanged(object sender, IFailsafeObjectChangedEventArgs e)
        {
            // Casts to the concrete args type, so an IFailsafeObjectChangedEventArgs of another
            // implementation throws InvalidCastException.
            FailsafeObjectsChanged?.Invoke(sender, (FailsafeObjectChangedEventArgs)e);
        }

        private void SendOverallSignatureChanged(object sender, IFailsafeSignatureEventArgs e)
        {
            OverallSignatureChanged?.Invoke(sender, e);
        }

        #endregion

        #region private methods

        private void UnsubscribeFailsafeObjectChangedEvents()
        {
            m_FailsafeEventProvider.UnsubscribeObjectsChanged(OnFailsafeObjectChanged);
        }

        private void SubscribeFailsafeObjectChangedEvents()
        {
            m_FailsafeEventProvider.SubscribeObjectsChanged(OnFailsafeObjectChanged);
        }

        private void SubscribeOverallSignatureChangedEvent()
        {
            // Without compilation info at resume time no signature subscription is made. Because
            // the state is still marked resumed, this is retried only after a suspend and a new
            // resume.
            if (Cpu.FailsafeProgram.HasCompilationInfo)
            {
                m_FailsafeEventProvider.SubscribeOverallSignatureChangedEvents(OnOverallSignatureChanged);
            }
        }

        private void UnsubscribeOverallSignatureChangedEvent()
        {
            m_FailsafeEventProvider.UnsubscribeOverallSignatureChangedEvents(OnOverallSignatureChanged);
        }

        /// <summary>
        /// Calls Read first, then flattens the results to strings. Plain object ids and NVT ids are
        /// merged into one set, while block-number-related ids are kept separate for the block
        /// filter. The library GUID map is held by reference as the reader returns it.
        /// </summary>
        private void GetUsedCoreObjects()
        {
            IUsedObjectsReader usedObjectsReader = m_ChangeListenerBlFactory.CreateUsedObjectsReader(Cpu);
            usedObjectsReader.Read();
            m_UsedObjectIds = new HashSet<string>(usedObjectsReader.UsedObjectIds.Select(t => t.ToString())
                .Concat(usedObjectsReader.UsedNvtIds.Select(t => t.ToString())));
            m_UsesObjectIdBlockNumberRelated = new HashSet<string>(usedObjectsReader.UsedObjectIdsBlockNumberRelated.Select(t => t.ToString()));
            m_UsedLibraryGuids = usedObjectsReader.UsedLibraryGuids;
        }

        private void OnFailsafeObjectChanged(object sender, IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            // Short-circuits: an event already classified as failsafe skips the lookup in the
            // used-id set.
            if (failsafeObjectChangedEventArgs.IsFailsafeClassified ||
                IsFailsafeChange(failsafeObjectChangedEventArgs.CausingObject.Id))
            {
                // With the developer trace setting on, the args are tagged with the firing client
                // before forwarding; the cast expects the args to support tracing.
                if (FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.LocalRcTraceIfcCpu))
                {
                    ((IFailsafeObjectChangedEventArgsTraceable)failsafeObjectChangedEventArgs).SetFiringEvent(EventManagerClientIdentificator
                        .IFailsafeObjectChangedStructuralFilterAspect);
                }
                SendFailsafeObjectsChanged(this, failsafeObjectChangedEventArgs);
            }
        }

        /// <summary>
        /// Subscribers see the new signature first; only then are the used-id sets refreshed and
        /// the object-change subscription re-evaluated.
        /// </summary>
        private void OnOverallSignatureChanged(object sender, IFailsafeSignatureEventArgs e)
        {
            SendOverallSignatureChanged(this, e);
            ControlObjectsChangeListener();
        }

        private void ControlObjectsChangeListener()
        {
            if (IsAfterValidCompile)
            {
                GetUsedCoreObjects();
                // The sets are read before subscribing, so the first forwarded object change
                // already finds them filled.
                SubscribeFailsafeObjectChangedEvents();
            }
            else
            {
                UnsubscribeFailsafeObjectChangedEvents();
            }
        }

        private bool IsFailsafeChange(string objectId)
        {
            return m_UsedObjectIds.Contains(objectId);
        }

        /// <summary>
        /// A compile counts as valid only when the CPU is still failsafe, compilation info exists,
        /// and the overall signature is non-zero. For example, a signature of 0 makes
        /// ControlObjectsChangeListener unsubscribe from object changes.
        /// </summary>
        private bool IsAfterValidCompile => IsFCpuStillFailsafe() && Cpu.FailsafeProgram.HasCompilationInfo && Cpu.FailsafeProgram.OverallSignature != 0;

        private bool IsFCpuStillFailsafe()
        {
            // A null CpuModel or a null FailsafeInfoCore fails the pattern, and an invalid CPU is
            // also reported as not failsafe.
            if (Cpu.IsValid && Cpu.CpuModel?.FailsafeInfoCore is {} failsafeInfoCore)
            {
                return !failsafeInfoCore.IsDeleting && !failsafeInfoCore.IsDeleted;
            }
            return false;
        }

        #endregion

        #region cleanup

        //The gc collects a disposed object without a call of the Finalize method unless the object requires finalization.
        private void Dispose(bool disposing)
        {
            // Runs once. It unsubscribes only when resumed, because a suspended listener holds no
            // subscriptions from SuspendNotifications.
            if (!m_IsDisposed && disposing)
            {
                if (!m_IsSuspended)
                {
                    UnsubscribeFailsafeObjectChangedEvents();
                    UnsubscribeOverallSignatureChangedEvent();
                }
                m_IsDisposed = true;
            }
        }
        #endregion
    }
}
