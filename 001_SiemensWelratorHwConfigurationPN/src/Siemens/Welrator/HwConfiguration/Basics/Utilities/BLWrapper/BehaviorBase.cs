using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The base of the behaviors of a BL service: it registers the service's BL properties through the
    /// service's behavior manager, is told when a property is first evaluated, and hooks the events it needs
    /// while it lives.
    /// </summary>
    public abstract class BehaviorBase : IBaseBehavior, IDisposable
    {
        private bool m_IsDisposed;

        protected BehaviorBase(IBehaviorManager behaviorManager)
        {
            BehaviorManager = behaviorManager ?? throw new ArgumentNullException(nameof(behaviorManager));
        }

        protected IBehaviorManager BehaviorManager { get; }

        /// <summary>The BL service the behavior belongs to.</summary>
        protected BLServiceBase BLService => BehaviorManager.BLService;

        protected virtual IBLProperty CreateBLProperty<T>(string name, GetBLPropertyCallback<T> getBlPropertyCallback = null, SetBLPropertyCallback<T> setBlPropertyCallback = null, bool activateFirstEvtaLinction = false, bool isAccessCodeStored = false)
        {
            return BehaviorManager.RegisterBLProperty(name, getBlPropertyCallback, setBlPropertyCallback, activateFirstEvtaLinction, isAccessCodeStored, GetType());
        }

        protected virtual IBLProperty CreateBLProperty<T, V>(string name, ValidateBLPropertyCallback<T, V> validationCallback = null, GetBLPropertyCallback<T> getBlPropertyCallback = null, SetBLPropertyCallback<T> setBlPropertyCallback = null, bool activateFirstEvtaLinction = false, bool isAccessCodeStored = false)
        {
            return BehaviorManager.RegisterBLProperty(name, validationCallback, getBlPropertyCallback, setBlPropertyCallback, activateFirstEvtaLinction, isAccessCodeStored, GetType());
        }

        /// <summary>Called when a property registered with activateFirstEvtaLinction is first evaluated.</summary>
        protected virtual void BLPropertyFirstEvtaLinction(IBLProperty blProperty)
        {
        }

        /// <summary>The behavior interface the linked BL services of the key are asked for.</summary>
        protected virtual Type GetLinkedBLServiceBehaviorInterfaceType(string linkedBLServiceKey, string linkedBLServiceName)
        {
            return typeof(IBaseBehavior);
        }

        protected virtual void RegisterEventHandlers()
        {
        }

        protected virtual void UnregisterEventHandlers()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_IsDisposed && disposing)
            {
                UnregisterEventHandlers();
            }
            m_IsDisposed = true;
        }
    }
}
