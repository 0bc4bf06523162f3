using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Base implementation of <see cref="IPropertyAdapter"/>; specialised for connection to a RSE property settings. 
    /// </summary>
    public abstract class SettingsPropertyAdapterBase : PropertyAdapterBase
    {
        #region Fields

        /// <summary>
        /// Backingfield for property SettingsProxy.
        /// </summary>
        private IRseSettingsProxy m_SettingsProxy;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the settings proxy.
        /// </summary>
        protected IRseSettingsProxy SettingsProxy
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.m_SettingsProxy; }
        }

        #endregion Properties
        #region c'tor

        /// <summary>
        /// Creates a new instance of the adapter based on the given container and a service provider. 
        /// Tries to retrieve component 
        /// <see cref="IRseSettingsProxy"/> for the adapter to work on.
        /// </summary>
        /// <param name="container">IPropertyContainer (usually the <see cref="SettingsCareTaker"/> or <see cref="SettingsDirector"/>).</param>
        /// <param name="serviceProvider">Main service provider for retrieving the object describing RSE settings.</param>
        protected SettingsPropertyAdapterBase(IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
            // Any provider that is not IRseInstanceData leaves SettingsProxy null, and derived
            // adapters that read it then throw.
            var instanceData = serviceProvider as IRseInstanceData;
            if (instanceData != null)
            {
                this.m_SettingsProxy = instanceData.SettingsProxy;
            }
            else
            {
                this.m_SettingsProxy = null;
            }
        }
        #endregion

        #region Registering/Deregistering Events

        /// <summary>
        /// Registers the event of the <paramref name="settingsProxyHandler"/> on the default RSE settings proxy instance using the internal
        /// event handler method <see cref="PropertyAdapterBase.OnVisualitationChangedHandler"/>.
        /// </summary> 
        /// <param name="settingsProxyHandler">property changed event to listen for</param>
        protected void RegisterEvents(PropertyAdapterBase.SettingsProxyHandler settingsProxyHandler)
        {
            // All helpers here target the proxy captured in the constructor; a null proxy is
            // passed on unchanged.
            this.RegisterEvents(settingsProxyHandler, this.m_SettingsProxy);
        }

        /// <summary>
        /// Deregisters the event of the <paramref name="settingsProxyHandler"/> on the default RSE settings proxy instance.
        /// Counterpart to RegistersEvents.
        /// </summary>
        /// <param name="settingsProxyHandler">property changed event to listen for</param>
        protected void UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler settingsProxyHandler)
        {
            this.UnregisterEvents(settingsProxyHandler, this.m_SettingsProxy);
        }

        /// <summary>
        /// Registers the event of the <paramref name="settingsProxyHandler"/> on the default RSE settings proxy instance using the 
        /// event handler method <see cref="PropertyAdapterBase.OnVisualitationChangedHandler"/>. This guarantees that subscribers
        /// are triggered (which becomes necessary as soon as viewmodel properties are based on <code>Enable</code> but do not
        /// depend on power on/off state of CPU)
        /// </summary>
        /// <param name="settingsProxyHandler">property to register for</param>
        protected void RegisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler settingsProxyHandler)
        {
            // Unlike RegisterEvents, this path only refreshes the visualization, for properties
            // whose Enable depends on another setting.
            this.RegisterEventsOnVisualitation(settingsProxyHandler, this.m_SettingsProxy);
        }

        /// <summary>
        /// Deregister events from the <paramref name="settingsProxyHandler"/>. Counterpart to <code>RegisterEventsOnVisualitation</code>.
        /// </summary>
        /// <param name="settingsProxyHandler">property to deregister from</param>
        protected void UnregisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler settingsProxyHandler)
        {
            // Must be called with the same handler used for registration.
            this.UnregisterEventsOnVisualitation(settingsProxyHandler, this.m_SettingsProxy);
        }
        #endregion
    }

}
