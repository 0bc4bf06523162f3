/*
 * Looks up interface compensation data in a fixed table keyed by block identifier string. An
 * unknown identifier returns false with null data. When the fault-injection developer setting is
 * active, the found entry is replaced by a new one with both values increased by one, so the
 * returned compensation no longer matches the table.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class InterfaceCompensationValueProviderKLB : InterfaceCompensationValueProviderBase
    {
        private readonly IDictionary<string, IInterfaceCompensationData> m_CorrectionValues =
            new Dictionary<string, IInterfaceCompensationData>
            {
                {"CD4558C3-84B8-48DA-A278-1149A0B58E6C", new InterfaceCompensationData(36, 3671699760)},
                {"ABFAFDF6-B501-4E9D-AAB7-69BAEAB301DA", new InterfaceCompensationData(36, 3671699760)},
                {"BBB74488-582B-4F65-8C9E-1BD3042DE40D", new InterfaceCompensationData(36, 1367042237)}
            };

        public InterfaceCompensationValueProviderKLB(IFailsafeDevSetting failsafeDevSetting) : base(
            failsafeDevSetting)
        {
            
        }

        public override bool TryGetCompensationData(string blockIdentifier,
                                                    out IInterfaceCompensationData compensationData)
        {
            // The default string comparer makes matching exact and case-sensitive, and a null
            // identifier makes TryGetValue throw ArgumentNullException.
            if (!m_CorrectionValues.TryGetValue(blockIdentifier, out compensationData))
            {
                return false;
            }

            // The table entries stay unchanged; only the returned object carries the incremented
            // values.
            if (m_FailsafeDevSetting.IsDeveloperSettingActive(
                    DevelopmentSettings.CrcFaultInjectionDisableMaskForGeneralCrcCalculation))
            {
                //QM checksum corrupted
                compensationData = new InterfaceCompensationData(compensationData.CrcByteDelta + 1,
                                                                 compensationData.CompensationValue + 1);
            }

            return true;
        }
    }
}
