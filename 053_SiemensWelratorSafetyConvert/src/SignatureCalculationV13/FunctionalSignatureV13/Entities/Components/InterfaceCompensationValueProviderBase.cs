/*
 * Base for providers that map a block identifier to interface compensation data. It requires a
 * failsafe developer setting object, which it keeps for subclasses, and leaves the lookup itself
 * to TryGetCompensationData.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal abstract class InterfaceCompensationValueProviderBase : IInterfaceCompensationValueProvider
    {
        protected readonly IFailsafeDevSetting m_FailsafeDevSetting;

        protected InterfaceCompensationValueProviderBase(IFailsafeDevSetting failsafeDevSetting)
        {
            // Rejecting null here lets subclasses query the setting without their own checks.
            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException(nameof(failsafeDevSetting));
            }
            
            m_FailsafeDevSetting = failsafeDevSetting;
        }

        public abstract bool TryGetCompensationData(string blockIdentifier, out IInterfaceCompensationData compensationData);
    }
}
