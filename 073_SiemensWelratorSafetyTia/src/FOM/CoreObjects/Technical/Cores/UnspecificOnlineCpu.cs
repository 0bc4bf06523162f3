/*
 * Online-side CPU wrapper that reports live status from IFOnlineCpuInfo and maps back to the
 * offline CPU through FOnlineDlc. Its OperationModeChanged event fans out from one source:
 * consumer handlers collect in a private event. A single subscription to the info object's event
 * exists only while at least one handler is registered. Incoming events are re-raised with this
 * object as sender. Dispose removes every handler, which also drops the source subscription, and
 * then disposes the info object.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using System;
using System.Linq;
using IFOnlineDlc = global::Siemens.Welrator.Safety.Interface.IFOnlineDlc;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class UnspecificOnlineCpu : CpuBase, IUnspecificOnlineCpu
    {
        /// <summary>
        /// Owned by this object and disposed in Dispose.
        /// </summary>
        private readonly IFOnlineCpuInfo m_OnlineCpuInfo;

        /// <summary>
        /// Consumer handlers. Whether this list is empty decides whether the source subscription is
        /// attached.
        /// </summary>
        private event OperationModeChangedDelegate OperationModeChangedInternal;

        protected IFCpuModel FCpuModel { get; private set; }

        /// <summary>
        /// Reverse of UnspecificCpu.OnlineCpu; it yields null when no offline object is associated.
        /// </summary>
        public IUnspecificCpu Cpu
        {
            get
            {
                ICoreObject offlineObject = FOnlineDlc.GetOfflineObject(CoreObject);
                if (offlineObject != null)
                {
                    return FailsafeObjectFactory.Create<IUnspecificCpu>(offlineObject);
                }

                return null;
            }
        }

        /// <summary>
        /// Add and remove go through helpers, so the source event is subscribed lazily on the first
        /// handler and released after the last.
        /// </summary>
        public event OperationModeChangedDelegate OperationModeChanged
        {
            add
            {
                RegisterOperationModeEventHandler(value);
            }
            remove
            {
                UnregisterOperationModeEventHandler(value);
            }
        }

        public OnlineOperatingMode OperationMode => m_OnlineCpuInfo.OperatingMode;

        public bool IsActiveFPlc => m_OnlineCpuInfo.IsActiveFPlc;

        public string OnlinePlcName => m_OnlineCpuInfo.OnlinePlcName;

        public bool IsFailsafeSupported => m_OnlineCpuInfo.IsFailsafeSupported;

        /// <summary>
        /// Gets or creates the online service on every read, so the value reflects the current
        /// connection.
        /// </summary>
        public bool IsOnline => FOnlineDlc.GetOrCreateFailsafeOnlineService(CoreObject).IsAssociatedPlcOnline;

        /// <summary>
        /// The base constructor has already received the arguments before these checks run.
        /// </summary>
        public UnspecificOnlineCpu(ICoreObject coreObject, IFomTechnicalCoreObjectsBlFactory helpersFactory, IFailsafeObjectFactory failsafeObjectFactory, IFOnlineDlc fOnlineDlc, IFOnlineCpuInfo onlineCpuInfo) : base(coreObject, helpersFactory, failsafeObjectFactory, fOnlineDlc)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            if (helpersFactory == null)
            {
                throw new ArgumentNullException("helpersFactory");
            }
            if (onlineCpuInfo == null)
            {
                throw new ArgumentNullException("onlineCpuInfo");
            }
            m_OnlineCpuInfo = onlineCpuInfo;
        }

        /// <summary>
        /// The handler list is copied to an array before the loop, so removals do not disturb
        /// iteration. The last removal also detaches from the source. base.Dispose runs even when
        /// already disposed.
        /// </summary>
        public override void Dispose()
        {
            if (!((ICheckDisposed)this).IsDisposed)
            {
                if (IsAnyOperationModeHandlerRegistered())
                {
                    OperationModeChangedDelegate[] registeredHandlers = OperationModeChangedInternal.GetInvocationList().OfType<OperationModeChangedDelegate>().ToArray();
                    foreach (OperationModeChangedDelegate handler in registeredHandlers)
                    {
                        UnregisterOperationModeEventHandler(handler);
                    }
                }
                m_OnlineCpuInfo.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// The emptiness flag must be taken before the add. Otherwise the list would never look
        /// empty and the source would never be subscribed. For example, with no handlers, adding A
        /// subscribes once; adding B afterwards does not subscribe again.
        /// </summary>
        private void RegisterOperationModeEventHandler(OperationModeChangedDelegate handler)
        {
            bool no_event_handler_registered = !IsAnyOperationModeHandlerRegistered();

            OperationModeChangedInternal += handler;
            if (no_event_handler_registered)
            {
                m_OnlineCpuInfo.OperationModeChanged += new OperationModeChangedDelegate(OnOperationModeChanged);
            }
        }

        /// <summary>
        /// Removing a new delegate instance works because delegate equality compares target and
        /// method. For example, with A and B registered, removing A keeps the source subscription;
        /// removing B then detaches it.
        /// </summary>
        private void UnregisterOperationModeEventHandler(OperationModeChangedDelegate handler)
        {
            OperationModeChangedInternal -= handler;
            if (!IsAnyOperationModeHandlerRegistered())
            {
                m_OnlineCpuInfo.OperationModeChanged -= new OperationModeChangedDelegate(OnOperationModeChanged);
            }
        }

        /// <summary>
        /// A non-null multicast delegate always has at least one entry, so this is true exactly
        /// when the event field is non-null.
        /// </summary>
        private bool IsAnyOperationModeHandlerRegistered()
        {
            if (OperationModeChangedInternal != null)
            {
                return OperationModeChangedInternal.GetInvocationList().Any();
            }
            return false;
        }

        /// <summary>
        /// The sender is replaced by this wrapper, so subscribers see the online CPU rather than
        /// the info object.
        /// </summary>
        private void OnOperationModeChanged(object sender, OperationModeChangedEventArgs eventData)
        {
            OperationModeChangedInternal?.Invoke(this, eventData);
        }

    }
}
