using System;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Facade;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import
{
    using Interfaces;

    /// <summary>
    /// A proxy object intializer service for Hwcn.
    /// </summary>
    /// <seealso cref="Siemens.Automation.CommonServices.IPI.BL.IPersistenceProxyInitializer" />
    internal class HwcnIntializer : IPersistenceProxyInitializer, IIpiPersistenceProxyUpdater, IBusinessLogicObject
    {
        /// <summary>
        /// The target proxy
        /// </summary>
        private ICoreObject m_TargetProxy;

        /// <summary>
        /// Initializes a new instance of HwcnIntializer class.
        /// </summary>
        public HwcnIntializer(ICoreObject targetProxy)
        {
            m_TargetProxy = targetProxy;
        }
        /// <summary>
        /// Gets or sets the core object associated with the business logic object.
        /// </summary>
        /// <value>The core object.</value>
        public ICoreObject CoreObject
        {
            get
            {
                return m_TargetProxy;
            }

            set
            {
                m_TargetProxy = value;
            }
        }

        /// <summary>
        /// Initializes the core object associated with this business logic intializer thru the supplied remote object.
        /// </summary>
        /// <param name="remoteTarget">The remote target.</param>
        /// <param name="log">The log.</param>
        public void InitializeFrom(ICoreObject remoteTarget, IWriteableLog log)
        {
            // A fresh initializer works on the current core object each time; the log argument is
            // not passed on.
            IHwcnIpiProxyIntializer proxyIntializer = new HwcnIpiProxyIntializer(this.CoreObject, new IpiUtilityFacade());
            proxyIntializer.InitializeFrom(remoteTarget);
        }

        /// <summary>
        /// Returns the update compatibility of the supplied IBrowsable configured device in comparison with the state of the current branch of the persistent proxy.
        /// </summary>
        /// <param name="newTarget">The new persistent proxy.</param>
        /// <param name="compatibilityDescription">The compatibility description if any.</param>
        /// <returns>
        /// Returns the compatibility status of the branch
        /// </returns>
        /// <exception cref="System.ArgumentNullException">newTarget</exception>
        public UpdateCompatibility GetUpdateCompatibility(IBrowsable newTarget, out MultiLanguageString compatibilityDescription)
        {
            // Checked here so the updater never receives a null target.
            if (newTarget == null)
            {
                throw new ArgumentNullException("newTarget");
            }

            // Created per call, so a CoreObject change after construction is picked up.
            IHwcnIpiProxyUpdater proxyUpdater = new HwcnIpiProxyUpdater(this.CoreObject, new IpiUtilityFacade());
            return proxyUpdater.GetUpdateCompatibility(newTarget, out compatibilityDescription);
        }

        /// <summary>
        /// Updates the core object associated with this business logic object, to match the structure of the supplied IBrowsable hw configuration root object
        /// by navigating the supplied IBrowsable object tree and upating the core object accordingly.
        /// </summary>
        /// <param name="newTarget">The new persistent proxy.</param>
        /// <param name="updateBusAddress">if set to <c>true</c> [update bus address].</param>
        /// <param name="log">The log.</param>
        /// <exception cref="System.ArgumentNullException">newTarget</exception>
        public void UpdateTo(IBrowsable newTarget, bool updateBusAddress, IWriteableLog log)
        {
            if (newTarget == null)
            {
                throw new ArgumentNullException("newTarget");
            }

            // The log argument is not forwarded; only the bus-address flag reaches the updater.
            IHwcnIpiProxyUpdater proxyUpdater = new HwcnIpiProxyUpdater(this.CoreObject, new IpiUtilityFacade());
            proxyUpdater.UpdateTo(newTarget, updateBusAddress);
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>
        /// Reterns this instance
        /// </returns>
        public object GetService(Type serviceType)
        {
            // Returns this instance for any interface or base type it implements, and null for
            // everything else, including a null type.
            if (serviceType != null && serviceType.IsInstanceOfType(this))
            {
                return this;
            }

            return null;
        }
    }
}
