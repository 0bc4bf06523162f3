/*
 * Supplies one change counter per controller target, as a Dlc implementing
 * IDependencyChangeDetectionInfrastructure. GetChangeMonitor returns the counter for a target id
 * and creates it on the first request. The PLC-exchanged event of the MDD service factory
 * increments the counter of the exchanged target, which consumers such as
 * SyntaxCheckDeviceDependencies compare against a stored value. Attach subscribes to the event.
 * PreDetach unsubscribes and drops the map, after which GetChangeMonitor returns null.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Utilities;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.BlockStructure;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;

    internal class SyntaxCheckDeviceDependencyDlc : DlcBase, IDependencyChangeDetectionInfrastructure
    {
        private IMDDServiceFactory m_MddServiceFactory;
        /// <summary>
        /// Maps a target ObjectId to its counter. Only targets that have been requested through
        /// GetChangeMonitor are present.
        /// </summary>
        private IDictionary<ObjectId, ChangeCounterTargetImpl> m_ObservedTargets = new PEDictionary<ObjectId, ChangeCounterTargetImpl>();

        private SyntaxCheckDeviceDependencyDlc()
        {
        }

        /// <summary>
        /// Throws if a factory is already stored. When the resolver yields no factory, nothing is
        /// subscribed, and the counters are never incremented.
        /// </summary>
        protected override void Attach()
        {
            if (m_MddServiceFactory != null)
            {
                throw new InvalidOperationException("It is expected that the method is called only once in a lifetime!");
            }

            m_MddServiceFactory = WorkingContext.DlcResolver.Get<IMDDServiceFactory>();
            if (m_MddServiceFactory != null)
            {
                m_MddServiceFactory.PLCExchangedEvent += MDDServiceFactory_PLCExchangedEvent;
            }

            base.Attach();
        }

        protected override void PreDetach()
        {
            if (m_MddServiceFactory != null)
            {
                m_MddServiceFactory.PLCExchangedEvent -= MDDServiceFactory_PLCExchangedEvent;
                m_MddServiceFactory = null;
            }

            m_ObservedTargets = null;

            base.PreDetach();
        }

        /// <summary>
        /// Repeated calls for the same id return the same counter instance. After PreDetach the map
        /// is null, and the method returns null.
        /// </summary>
        IDependencyChange IDependencyChangeDetectionInfrastructure.GetChangeMonitor(ObjectId targetPLCId)
        {
            ChangeCounterTargetImpl targetChangeCounter = null;
            if (m_ObservedTargets != null && !m_ObservedTargets.TryGetValue(key: targetPLCId, value: out targetChangeCounter))
            {
                targetChangeCounter = new ChangeCounterTargetImpl();
                m_ObservedTargets.Add(key: targetPLCId, value: targetChangeCounter);
            }

            return targetChangeCounter;
        }

        private void MDDServiceFactory_PLCExchangedEvent(object sender, PLCExchangedEventArgs e)
        {
            ChangeCounterTargetImpl changeCounterTargetImpl = null;
            // Exchanges of targets that no one asked to monitor are ignored.
            if (!m_ObservedTargets.TryGetValue(key: e.ControllerTarget.Id, value: out changeCounterTargetImpl))
            {
                return;
            }

            changeCounterTargetImpl.IncrementChangeCounter();
        }

        private class ChangeCounterTargetImpl : IDependencyChange
        {
            /// <summary>
            /// Seeded with the current UTC tick count rather than zero; afterwards only
            /// IncrementChangeCounter changes it.
            /// </summary>
            private long m_ChangeCounter = DateTime.UtcNow.Ticks;

            long IDependencyChange.ChangeCount => m_ChangeCounter;

            public void IncrementChangeCounter()
            {
                m_ChangeCounter++;
            }
        }
    }
}
