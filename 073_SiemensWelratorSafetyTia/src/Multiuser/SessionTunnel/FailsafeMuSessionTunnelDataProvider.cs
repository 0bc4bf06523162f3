#nullable enable
using Siemens.Automation.Multiuser.Workflow.BL.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Extensions;
using System;
using System.Collections.Generic;

// <summary>
// Namespace of the class FailsafeMuSessionTunnelDataProvider
// </summary>
namespace Siemens.Welrator.Safety.Tia.Multiuser.SessionTunnel
{
    #region Imports


    #endregion

    /// <summary>
    /// Class handles session tunnel data export import
    /// </summary>
    internal class FailsafeMuSessionTunnelDataProvider : AbstractDlc, IMuSessionTunnelDataProvider, IFailsafeMuProjectDataMediator
    {
        /// <summary>
        /// Data structure for the data interchange
        /// </summary>
        [Serializable]
        private class FailsafeMuSessionTunnelData
        {
            /// <summary>
            /// Gets the data for the compile kind of a failsafe program in fast commissioning mode
            /// </summary>
            public IDictionary<object, FastCommissioningCompileKind> FastCommissioningModeDictionary { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="FailsafeMuSessionTunnelData"/> class.
            /// </summary>
            /// <param name="fastCommissioningModeDictionary"></param>
            public FailsafeMuSessionTunnelData(IDictionary<object, FastCommissioningCompileKind> fastCommissioningModeDictionary)
            {
                // A null dictionary is rejected here, so Import can hand the dictionary to every
                // provider without a null check.
                this.FastCommissioningModeDictionary = fastCommissioningModeDictionary ?? throw new ArgumentNullException(nameof(fastCommissioningModeDictionary));
            }
        }

        /// <summary>
        /// The list of _ProjectDataProviderList
        /// </summary>
        private readonly IList<IFailsafeMuProjectDataProvider> _ProjectDataProviderList = new List<IFailsafeMuProjectDataProvider>();

        #region custom code

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeMuSessionTunnelDataProvider"/> class.
        /// </summary>
        private FailsafeMuSessionTunnelDataProvider()
        {
        }

        #region Method export / import

        /// <summary>
        /// Export of session tunnel data.
        /// </summary>
        /// <returns>Session tunnel data object to transfer.</returns>
        public object Export()
        {
            IDictionary<object, FastCommissioningCompileKind> fastCommissioningModeDictionary = new Dictionary<object, FastCommissioningCompileKind>();
            foreach (IFailsafeMuProjectDataProvider providerItem in _ProjectDataProviderList)
            {
                // AddRange is an extension whose handling of a key already added by an earlier
                // provider is not shown here; providers are visited in registration order.
                fastCommissioningModeDictionary.AddRange(providerItem.GetFastCommissiongStates());
            }
            // The wrapper is marked Serializable so the whole dictionary can cross the session
            // tunnel as one object.
            return new FailsafeMuSessionTunnelData(fastCommissioningModeDictionary);
        }

        /// <summary>
        /// Import the safety session tunnel data.
        /// </summary>
        /// <param name="data">Session tunnel data object to transfer.</param>
        public void Import(object data)
        {
            // Any other object, including null, is ignored silently, so a foreign payload leaves
            // every provider's state unchanged.
            if (data is FailsafeMuSessionTunnelData failsafeMuData)
            {
                foreach (IFailsafeMuProjectDataProvider providerItem in _ProjectDataProviderList)
                {
                    // Every registered provider receives the same full dictionary, not only the
                    // entries it exported, so each provider must pick out its own keys.
                    providerItem.SetFastCommissioningStates(failsafeMuData.FastCommissioningModeDictionary);
                }
            }
        }
        #endregion

        #region Methods Registrations

        /// <summary>
        /// Register the project data provider.
        /// </summary>
        /// <param name="muProjectDataProvider">Failsafe provider implementing data provider interface.</param>
        void IFailsafeMuProjectDataMediator.RegisterProjectDataProvider(IFailsafeMuProjectDataProvider muProjectDataProvider)
        {
            // Registering the same provider twice is a no-op, which keeps Export from collecting
            // its states twice.
            if (!_ProjectDataProviderList.Contains(muProjectDataProvider))
            {
                _ProjectDataProviderList.Add(muProjectDataProvider);
            }
        }

        /// <summary>
        /// Unregister the project data provider.
        /// </summary>
        /// <param name="muProjectDataProvider">Failsafe provider implementing data provider interface.</param>
        void IFailsafeMuProjectDataMediator.UnregisterProjectDataProvider(IFailsafeMuProjectDataProvider muProjectDataProvider)
        {
            // Unregistering a provider that was never registered is a no-op rather than an error.
            if (_ProjectDataProviderList.Contains(muProjectDataProvider))
            {
                _ProjectDataProviderList.Remove(muProjectDataProvider);
            }
        }
        #endregion
    }
}
