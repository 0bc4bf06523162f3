using System;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    /// <summary>
    /// Class which represents CertificateHelpFactory
    /// </summary>
    internal class CertificateHelpFactory : ICertificateHelpFactory
    {
        #region ICertificateHelpFactory Members
        /// <summary>
        /// Creates the certificate help information according to the given device item type.
        /// </summary>
        /// <param name="configObject">The config object.</param>
        /// <param name="IsSyslog">isSyslog to check the Syslog action true or false.</param>
        /// <param name="IsUmcServerConfiguration">if set to <c>true</c> [is umc server configuration].</param>
        /// <returns></returns>
        ICertificateHelpInfo ICertificateHelpFactory.GetCertificateHelp(IConfigBase configObject, bool IsSyslog, bool IsUmcServerConfiguration)
        {
            // Checked before the casts below, so a null gives ArgumentNullException instead of a
            // cast failure.
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }

            // Order matters. A communication module always gets CpCertificateHelpInfo, even when
            // IsSyslog or IsUmcServerConfiguration is set. Syslog is checked before UMC. The
            // direct cast throws InvalidCastException if configObject is not an IConfigObject.
            if (DeviceItemType.IsCp((IConfigObject)configObject))
            {
                return new CpCertificateHelpInfo((IConfigObject)configObject);
            }

            if (IsSyslog)
            {
                return new SysLogCertificateHelpInfo(configObject);
            }

            if (IsUmcServerConfiguration)
            {
                return new UmcConfigurationHelpInfo(configObject);
            }

            // Any other case falls back to the controller help.
            return new CpuCertificateHelpInfo(configObject);
        }
        #endregion
    }
}
