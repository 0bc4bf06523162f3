/*
 * Looks up interface compensation data by block identifier in an internal map. When the worst-case
 * developer setting is active, it returns a new object with both values raised by one.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal class InterfaceCompensationValueProviderKLB : InterfaceCompensationValueProviderBase
    {
        [UsedImplicitly]
        private readonly IDictionary<string, IInterfaceCompensationData> m_CorrectionValues =
            new Dictionary<string, IInterfaceCompensationData>();

        public InterfaceCompensationValueProviderKLB(IFailsafeDevSetting failsafeDevSetting) : base(failsafeDevSetting)
        { }

        /// <summary>
        /// Returns false with null data for an unknown identifier, and a null identifier makes the
        /// dictionary throw ArgumentNullException. Under the worst-case setting, data of 4 and 10
        /// becomes 5 and 11, and a null value stays null. A compensation value of uint.MaxValue
        /// wraps to 0 unless checked arithmetic is on.
        /// </summary>
        public override bool TryGetCompensationData(string blockIdentifier, out IInterfaceCompensationData compensationData)
        {
            if (m_CorrectionValues.TryGetValue(blockIdentifier, out compensationData))
            {
                if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.ActivateWorstCaseInterfaceCompensationValues))
                {
                    compensationData = new InterfaceCompensationData(compensationData.CrcByteDelta + 1, compensationData.CompensationValue + 1u);
                }

                return true;
            }

            return false;
        }
    }
}
