/*
 * Turns failsafe object and overall signature notifications for one CPU into a single
 * FProgramChanged event. Initialize creates a listener through the factory and subscribes to it.
 * Object changes make the subclass reset the signature, and signature changes raise the event. The
 * m_ChangedEventSent flag gates raising: once a reset signature has been reported, further changes
 * stay silent until a compiled nonzero signature appears or notifications are resumed. Subclasses
 * must call Initialize from their constructor after setting their own state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using EventHandler = System.EventHandler<Siemens.Welrator.Safety.Interface.FailsafeSignatureEventArgs>;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal abstract class BaseOverallSignatureNotificator : IOverallSignatureNotificator, IDisposable
    {
        protected IFCpu Cpu { get; }
        private IFailsafeOverallSignatureListener m_FailsafeObjectListener;
        /// <summary>
        /// True while raising is blocked; FireFProgramChanged sets it after each attempt and does
        /// nothing while it is set.
        /// </summary>
        private bool m_ChangedEventSent;
        private bool m_IsDisposed;
        private IChangeListenerBlFactory BlFactory { get; }
        public event EventHandler FProgramChanged;

        protected abstract void ResetOverallSignature();

        internal BaseOverallSignatureNotificator(IChangeListenerBlFactory changeListenerBlFactory, IFCpu cpu)
        {
            BlFactory = changeListenerBlFactory;
            Cpu = cpu;
        }

        public void SuspendNotifications()
        {
            m_FailsafeObjectListener.SuspendNotifications();
            // The listener exists only after Initialize. Setting the flag blocks
            // FireFProgramChanged until ResumeNotifications clears it.
            m_ChangedEventSent = true;
        }

        public void ResumeNotifications()
        {
            m_FailsafeObjectListener.ResumeNotifications();
            m_ChangedEventSent = false;
            // Raises one event for the CPU itself, then clears the flag again so that the next
            // signature change is reported as well.
            FireFProgramChanged(Cpu.Id);
            m_ChangedEventSent = false;
        }

        protected void Initialize(IFCpu cpu)
        {
            m_FailsafeObjectListener = BlFactory.CreateFailsafeObjectListener(cpu);

            m_FailsafeObjectListener.FailsafeObjectsChanged += OnFProgramChanged;
            m_FailsafeObjectListener.OverallSignatureChanged += OnOverallSignatureChanged;
            // Notifications are resumed here only when the CPU already has compilation info and a
            // nonzero signature.
            if (HasCpuValidSignature)
            {
                m_FailsafeObjectListener.ResumeNotifications();
            }
        }

        private void OnFProgramChanged(object sender, IFailsafeObjectChangedEventArgs eventArgs)
        {
            if (IsFCpuStillFailsafe())
            {
                ResetOverallSignature();
            }
        }

        private void OnOverallSignatureChanged(object sender, IFailsafeSignatureEventArgs eventArgs)
        {
            if (IsFCpuStillFailsafe())
            {
                // Example: the signature drops to 0 while the flag is clear, so one event fires
                // and the flag stays set. A second change while it is still 0 is skipped. When a
                // compile yields a nonzero signature, the flag is cleared both before and after
                // firing, so every such change is reported.
                EnsureSendOverallSignatureReset();
                FireFProgramChanged(eventArgs.CausingObjectId);
                if (HasCpuValidSignature)
                {
                    m_ChangedEventSent = default;
                }
            }
        }

        private void FireFProgramChanged(ObjectId idOfChangedObject)
        {
            if (!m_ChangedEventSent)
            {
                if (Cpu.IsValid && FProgramChanged != null)
                {
                    ReorderFProgramChangedEvents()
                        .ForEach(t => t(this, new FailsafeSignatureEventArgs(idOfChangedObject)));
                }

                // Set even when the CPU is invalid or nobody subscribed.
                m_ChangedEventSent = true;
            }
        }

        private System.Collections.Generic.IEnumerable<EventHandler> ReorderFProgramChangedEvents()
        {
            var invocationList = FProgramChanged.GetInvocationList().Cast<EventHandler>();
            // Handlers whose method name contains OnSignatureChanged run first, and the rest
            // follow in their original order. Except also collapses a handler subscribed twice
            // among the rest into a single call.
            var onDownloadChanges = invocationList.Where(t => t.GetMethodInfo().Name.Contains("OnSignatureChanged"));
            var otherSubscribers = invocationList.Except(onDownloadChanges);
            return onDownloadChanges.Concat(otherSubscribers);
        }

        private void EnsureSendOverallSignatureReset()
        {
            if (Cpu.IsValid && Cpu.FailsafeProgram.HasCompilationInfo && Cpu.FailsafeProgram.OverallSignature != 0)
            {
                m_ChangedEventSent = false;
            }
        }

        [SuppressMessage("ReSharper", "DelegateSubtraction")]
        private void Dispose(bool disposing)
        {
            // Runs once. It is reachable only through an IDisposable cast, because the public
            // Dispose is explicit.
            if (!m_IsDisposed && disposing)
            {
                m_FailsafeObjectListener.FailsafeObjectsChanged -= OnFProgramChanged;
                m_FailsafeObjectListener.OverallSignatureChanged -= OnOverallSignatureChanged;

                m_FailsafeObjectListener.Dispose();

                m_IsDisposed = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private bool IsFCpuStillFailsafe()
        {
            if (Cpu.IsValid)
            {
                var failsafeInfoCore = Cpu.CpuModel?.FailsafeInfoCore;
                // A missing model or missing failsafe info, or a CPU that is being deleted, makes
                // both handlers ignore the event.
                return failsafeInfoCore != null && !failsafeInfoCore.IsDeleting && !failsafeInfoCore.IsDeleted;
            }
            else
            {
                return false;
            }
        }

        private bool HasCpuValidSignature
        {
            get
            {
                return Cpu.FailsafeProgram.HasCompilationInfo && Cpu.FailsafeProgram.OverallSignature != 0;
            }
        }
    }
}
