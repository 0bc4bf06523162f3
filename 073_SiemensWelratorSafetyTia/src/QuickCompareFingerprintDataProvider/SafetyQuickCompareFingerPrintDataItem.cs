/*
 * Read-only pair of a fingerprint type and its string value; the safety business logic fills it
 * with FailSafeSignature and the FCC value as text.
 */
using Siemens.Automation.DomainServices.Online.FingerprintData;

namespace Siemens.Welrator.Safety.Tia.QuickCompareFingerprintDataProvider
{
    internal class SafetyQuickCompareFingerPrintDataItem : IFingerprintDataItem
    {
        public SafetyQuickCompareFingerPrintDataItem(string type, string value)
        {
            Type = type;
            Value = value;
        }

        public string Type { get; }

        public string Value { get; }
    }
}
