using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters
{
    /// <summary>
    /// Read-only string property showing a redundancy time from the interface submodule, refreshed
    /// whenever the redundancy inputs change.
    /// </summary>
    internal class SysRedRdhtMtotPropertyAdapterBase : PropertyAdapterBase, IDisposable
    {

        private const int s_SysRedRdhtMtotDefaultValue = 0;
        private ICoreObject m_InterfaceSubmodule;
        private IDecentralInterfaceSystemRedundancy m_decentralAcf;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="interfaceSubmodule">the interface submodule</param>
        /// <param name="attributeName">The name of the property</param>
        public SysRedRdhtMtotPropertyAdapterBase(ICoreObject interfaceSubmodule, string attributeName)
            : base(null, interfaceSubmodule, typeof(string), true)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule");

            if (string.IsNullOrWhiteSpace(attributeName))
            {
                throw new ArgumentNullException("attributeName");
            }

            PropertyName = attributeName;

            // get ACF
            m_decentralAcf = GetDecentralInterfaceSystemRedundancy();
            // Without the ACF nothing is subscribed, and PropertyValue always returns "not
            // applicable".
            if (m_decentralAcf != null)
            {
                // register for input changes
                m_decentralAcf.SysRedInfoCalculator.InputObserver.InputChangedPAEvent += HandleInputChanged;
            }
        }

        /// <summary>
        /// Gets the property value
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                string retVal = PNFunctions.SysRed_NotApplicable;
                if (m_decentralAcf != null)
                {
                    // Recalculate before reading so the stored attribute reflects the current
                    // redundancy level and inputs; the first display depends on this.
                    CalculateSysRedValuesIfPossible();
                    int time = Utility.GetAttribute(m_InterfaceSubmodule.GetConfigObject(), PropertyName, s_SysRedRdhtMtotDefaultValue);
                    // A missing attribute yields the default 0, so zero and negative values both
                    // show as "not applicable".
                    if (time > 0)
                    {
                        // Invariant culture keeps the number free of locale-specific formatting.
                        retVal = time.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                    return retVal;
                }

                return retVal;
            }
        }

        #region IDisposable

        /// <summary>
        /// Dispose logic to deregister the event listeners that this property adapter creates.
        /// </summary>
        /// <param name="disposing">disposing information</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Remove Listener from ACF InputChangedPAEvent 
                if (m_decentralAcf?.SysRedInfoCalculator?.InputObserver != null)
                {
                    // The observer's event holds a reference to this adapter, so unsubscribing is
                    // needed to stop update calls and let it be collected.
                    m_decentralAcf.SysRedInfoCalculator.InputObserver.InputChangedPAEvent -= HandleInputChanged;
                }

                // After disposal PropertyValue returns "not applicable" because the ACF reference
                // is cleared.
                m_decentralAcf = null;
                m_InterfaceSubmodule = null;
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Handle the input changed event for sysred values.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        protected void HandleInputChanged(object sender, EventArgs e)
        {
            // Raised with PropagateForUi so the display requests the value again, which triggers a
            // fresh calculation.
            PropertyAdapterUpdateEventArgs propertyChangedEvent = new PropertyAdapterUpdateEventArgs(PropertyChangedReason.PropagateForUi, true, false);
            OnPropertyChanged(propertyChangedEvent);
        }

        /// <summary>
        /// The method gets and calculates system redundancy values if possible. MANDATORY for first-time display!
        /// </summary>
        private void CalculateSysRedValuesIfPossible()
        {
            RedundancyLevel redundancyLevel = m_decentralAcf.RedundancyLevel();
            m_decentralAcf.SysRedInfoCalculator.CalculateSRInfo(redundancyLevel, null);
        }

        /// <summary>
        /// Gets the Decentral ACF
        /// </summary>
        /// <returns> Decentral ACF</returns>
        protected IDecentralInterfaceSystemRedundancy GetDecentralInterfaceSystemRedundancy()
        {
            return m_InterfaceSubmodule.GetConfigObject().AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
        }
    }
}
