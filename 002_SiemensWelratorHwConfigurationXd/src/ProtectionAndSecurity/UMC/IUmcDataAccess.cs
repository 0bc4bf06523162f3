/*
 * Reads and writes a CPU's user management server settings; the consistency check and the
 * certificate adapter act only while GlobalUserConfiguration is true.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    internal interface IUmcDataAccess
    {
        bool LocalUserConfiguration { get; set; }

        bool GlobalUserConfiguration { get; set; }

        string ServerAddress { get; set; }

        string ServerId { get; set; }

        uint UmcConnectionState { get; set; }

        /// <summary>
        /// The ids are ';'-separated, e.g. "3;7;9".
        /// </summary>
        string UmcTrustedCertificateIds { get; set; }

        bool IsFeatureSupported(HwSecurityFeatures feature);
    }
}
