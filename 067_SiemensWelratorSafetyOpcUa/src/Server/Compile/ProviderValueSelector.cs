/*
 * Exposes an OPC UA provider's configured values under fixed names for value wiring. SetBase
 * stores the provider, and Init registers three names with deferred getters that read its provider
 * ID, structure signature and base ID as a long array. The getters read the field only when they
 * are invoked, so the provider must be set before any value is read.
 */
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    internal class ProviderValueSelector : ValueSelectorBase
    {
        private IFOpcUaProvider m_Provider;

        public ProviderValueSelector()
        {
        }

        public void SetBase(object baseObject)
        {
            // Throws InvalidCastException for an object that is not an IFOpcUaProvider.
            this.m_Provider = (IFOpcUaProvider)baseObject;
        }

        protected override void Init()
        {
            base.Add("SafetyProviderIDConfigured", () => this.ProviderId);
            base.Add("StructureSignature", () => this.GetSignature);
            base.Add("SafetyBaseIDConfigured", () => this.GetMemIdConfigured);
        }

        private long ProviderId => this.m_Provider.ProviderId;
        private long GetSignature => this.m_Provider.StructureSignature;
        private long[] GetMemIdConfigured => this.m_Provider.BaseId.ToLongArray();
    }
}
