/*
 * Base for interface compensation providers: it keeps a required developer-settings object for
 * derived classes and leaves the lookup by block identifier abstract.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal abstract class InterfaceCompensationValueProviderBase : IInterfaceCompensationValueProvider
    {
        protected readonly IFailsafeDevSetting m_FailsafeDevSetting;

        protected InterfaceCompensationValueProviderBase(IFailsafeDevSetting failsafeDevSetting)
        {
            // A null setting throws ArgumentNullException before the field is assigned.
            if (failsafeDevSetting == null) { throw new System.ArgumentNullException(nameof(failsafeDevSetting)); }

            m_FailsafeDevSetting = failsafeDevSetting;
        }

        public abstract bool TryGetCompensationData(string blockIdentifier, out IInterfaceCompensationData compensationData);
    }
}
