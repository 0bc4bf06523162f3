using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic 
{
    /// <summary>
    /// Warning Level Role for dynamic certificate usage attribute support.
    /// </summary>
    interface IWarningLevelRole
    {
        /// <summary>
        /// IWarningLevelRole Get/Set/clear Certificate WarningLevel property of DynamicCertificateUsage Attribute
        /// </summary>
        uint CertificateWarningLevel
        {
            // Stored in the CertificateWarningLevel entry of the DynamicCertificateUsage
            // attribute; only takes effect together with EnableCertificateWarningLevel.
            get;
            set;
        }

        /// <summary>
        /// IWarningLevelRole Get/Set/clear Enable Certificate WarningLevel property of DynamicCertificateUsage Attribute
        /// </summary>
        bool EnableCertificateWarningLevel
        {
            // Controls whether the warning level is applied at all.
            get;
            set;
        }

        /// <summary>
        /// Checks warning level against remaining certificate life time.
        /// </summary>
        /// <returns>consistency check result.</returns>
        bool RemainingCertificateLifeConsistencyCheck();
    }
}
