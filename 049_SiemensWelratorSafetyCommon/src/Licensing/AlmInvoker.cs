/*
 * Wraps a license manager. GrantLicense forwards a product id and version together with the
 * current culture, stores the returned code, the output byte and the grant modes, and logs the
 * key's serial, name and version for telemetry. The read-only flags then interpret that stored
 * state, so they only mean something after a grant call. Before any call AlmHasError is true,
 * because the return code starts at -1. The two feedback methods pass straight through to the
 * manager.
 */
using System;
using System.Globalization;
using Siemens.Automation.Basics.Licensing;
using Siemens.Automation.Basics.TC.Logging.License;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    internal class ALMInvoker : IALMInvoker, ITelemetryLicenseLogging
    {
        /// <summary>
        /// Bit in the output byte that HasApplicationToStop tests.
        /// </summary>
        private const int NoHistory = 0X80;
        private readonly ILicenseManager m_LicenseManager;
        private int m_ReturnValueOfAlmCall;
        private byte m_OutputParameterOfAlmCall;
        private LicenseGrantModes m_GrantModes;

        public bool AlmHasError => m_ReturnValueOfAlmCall != 0;

        /// <summary>
        /// True only when the last grant used the check mode and the output byte has the 0x80 bit
        /// set; for example output 0x81 qualifies and 0x01 does not.
        /// </summary>
        public bool HasApplicationToStop => (m_GrantModes & LicenseGrantModes.GrantLicenseCheakMode) != 0
                                            && (m_OutputParameterOfAlmCall & NoHistory) == NoHistory;

        /// <summary>
        /// Any nonzero output byte counts as unlicensed, including one with only the 0x80 bit set.
        /// </summary>
        public bool IsLicensed => m_OutputParameterOfAlmCall == 0;

        public ITelemetryLicenseDataLogging TelemetryLicenseDataLogging { get; set; }

        public ALMInvoker(ILicenseManager licenseManager)
        {
            TelemetryLicenseDataLogging = new LogLicenseData();
            m_LicenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));
            m_ReturnValueOfAlmCall = -1;
        }

        public int GrantLicense(string productId, string versionNumber, LicenseGrantModes grantModes)
        {
            var culture = CultureInfo.CurrentCulture;
            m_GrantModes = grantModes;
            m_ReturnValueOfAlmCall = m_LicenseManager.GrantLicense(culture, 0, productId, versionNumber, null, null, null, null, m_GrantModes,
                out m_OutputParameterOfAlmCall, out var licenseKeyDescription);
            // When the manager returns no key description, the requested product id and version
            // are logged instead and the serial is null.
            TelemetryLicenseDataLogging.LogData(licenseKeyDescription?.SerialId, licenseKeyDescription?.Name ?? productId,
                licenseKeyDescription?.ProductVersion ?? versionNumber);
            return m_ReturnValueOfAlmCall;
        }

        public void ShowMissingLicenseFeedback(string missingLicenseName)
        {
            m_LicenseManager.ShowMissingLicenseFeedback(missingLicenseName);
        }

        public void ShowLicenseFeedback(string licenseName, int resultCode)
        {
            m_LicenseManager.ShowLicenseFeedback(licenseName, resultCode);
        }
    }
}
