using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    /// <summary>
    /// Listens, for one CPU, to the changes the shared access control event plugin dispatches and
    /// passes on those that touch the safety program of that CPU.
    /// The plugin keys its subscribers by <see cref="IFailsafeAccessControlProviderChangedObjectsCpuProvider.CpuObjectId"/>
    /// and asks them through <see cref="IFailsafeAccessControlProviderChangedObjectsCpuProvider.UsesObject"/>
    /// whether a changed object belongs to them.
    /// </summary>
    internal class FailsafeAccessControlProviderListener : IFailsafeAccessControlProviderListener, IFailsafeAccessControlProviderChangedObjectsCpuProvider
    {
        public event EventHandler<IFailsafeObjectChangedEventArgs> FailsafeObjectsChanged;

        private readonly IFCpu m_Cpu;
        private readonly IFailsafeObjectsChangedEventProvider m_EventProvider;
        private readonly IFailsafeAccessControlSafetyDetector m_SafetyDetector;
        private readonly IFailsafeDevSettingDispatch m_FailsafeDevSetting;
        private readonly string m_ObjectIdOfCpu;

        /// <summary>
        /// Ids of objects deleted in the batch being dispatched whose link from this CPU was
        /// removed; they can no longer be traced to the CPU through their parents.
        /// </summary>
        private readonly HashSet<string> m_OrphanedObjectIds = new HashSet<string>();

        /// <summary>
        /// Starts suspended, so no change reaches this listener until ResumeNotifications is
        /// called.
        /// </summary>
        private bool m_IsSuspended = true;
        private bool m_IsDisposed;

        public FailsafeAccessControlProviderListener(IFCpu cpu, IFailsafeObjectsChangedEventProvider eventProvider,
            IFailsafeAccessControlSafetyDetector safetyDetector, IFailsafeDevSettingDispatch failsafeDevSetting)
        {
            m_Cpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
            m_EventProvider = eventProvider ?? throw new ArgumentNullException(nameof(eventProvider));
            m_SafetyDetector = safetyDetector ?? throw new ArgumentNullException(nameof(safetyDetector));
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
            // Cached as a string because the plugin and the changed objects compare ids as strings.
            m_ObjectIdOfCpu = m_Cpu.Id.ToString();
        }

        #region IFailsafeAccessControlProviderChangedObjectsCpuProvider

        public string CpuObjectId => m_ObjectIdOfCpu;

        /// <summary>
        /// An object belongs to this CPU when the CPU is one of its parents, or when it was
        /// orphaned from the CPU in the batch being dispatched.
        /// </summary>
        public bool UsesObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return false;
            }

            if (m_OrphanedObjectIds.Contains(coreObject.Id.ToString()))
            {
                return true;
            }

            for (var current = coreObject; current != null; current = current.GetParent())
            {
                if (current.Id.ToString() == m_ObjectIdOfCpu)
                {
                    return true;
                }
            }

            return false;
        }

        public void AddOrphanedObjectId(string objectId)
        {
            m_OrphanedObjectIds.Add(objectId);
        }

        public void ClearOrphanedObjectIds()
        {
            m_OrphanedObjectIds.Clear();
        }

        #endregion

        public void SuspendNotifications()
        {
            if (!m_IsSuspended)
            {
                m_EventProvider.UnsubscribeObjectsChanged(OnFailsafeObjectChanged);
                m_IsSuspended = true;
            }
        }

        public void ResumeNotifications()
        {
            if (m_IsSuspended && !m_IsDisposed)
            {
                m_EventProvider.SubscribeObjectsChanged(OnFailsafeObjectChanged);
                m_IsSuspended = false;
            }
        }

        /// <summary>
        /// The handler's target is this listener: the plugin casts it to the CPU provider.
        /// Changes classified as fail-safe pass; others only when the detector finds them safety
        /// relevant.
        /// </summary>
        private void OnFailsafeObjectChanged(object sender, IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            if (failsafeObjectChangedEventArgs.IsFailsafeClassified || m_SafetyDetector.IsSafetyRelevantObject(failsafeObjectChangedEventArgs))
            {
                if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.LocalRcTraceIfcCpu))
                {
                    (failsafeObjectChangedEventArgs as IFailsafeObjectChangedEventArgsTraceable)?.SetFiringEvent(EventManagerClientIdentificator.AccessProtectionChecker);
                }
                FailsafeObjectsChanged?.Invoke(this, failsafeObjectChangedEventArgs);
            }
        }

        public void Dispose()
        {
            if (!m_IsDisposed)
            {
                SuspendNotifications();
                m_OrphanedObjectIds.Clear();
                m_IsDisposed = true;
            }
        }
    }
}
