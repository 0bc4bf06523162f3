using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
    /// <summary>
    /// A base class for all properties of the safety specific provider words.
    /// </summary>
    public abstract class ProviderPropertyAdapterBase : PropertyAdapterBase
    {
        /// <summary>
        /// May be null; derived adapters fall back to DefaultValue in that case.
        /// </summary>
        protected IProviderData ProviderData { get; }

        /// <summary>
        /// Initializes this property adapter with the given <see cref="IFOpcUaProvider"/> and the property's name.
        /// </summary>
        protected ProviderPropertyAdapterBase(IProviderData providerData, string propertyName)
            : base(propertyName)
        {
            ProviderData = providerData;
        }

        /// <summary>
        /// Returns the .NET reference for the <see cref="string"/> type as
        /// all properties of a <see cref="IFOpcUaProvider"/> return it in the
        /// <see cref="GetPropertyValue"/> as a string value.
        /// </summary>
        public override Type PropertyType => typeof (string);

        /// <summary>
        /// Matches by comparing UaNodeId with this adapter's provider data, so ProviderData must
        /// not be null here. A null CPU or provider list yields false rather than an exception.
        /// </summary>
        private bool TryGetProvider(IFCpu fCpu, out IFOpcUaProvider provider)
        {
            provider = fCpu?.FOpcUaProviders()?
                             .FirstOrDefault(x => ((IProviderData)x).UaNodeId.Equals(ProviderData.UaNodeId));
            return provider != null;
        }

        /// <summary>
        /// Throws instead of returning null so callers can rely on a non-null provider.
        /// </summary>
        protected IFOpcUaProvider GetProvider(IFCpu fCpu)
        {
            if (!TryGetProvider(fCpu, out IFOpcUaProvider provider))
            {
                throw new InvalidOperationException("Failed to get the provider.");
            }
            return provider;
        }
    }
}
