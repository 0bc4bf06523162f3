/*
 * Supplies the certificate service description and a read-only string property for the OMS
 * certificate of a CPU common config object. The get handler reads the OmsCertificateId attribute
 * directly from the config object rather than through a communication role, and renders it as
 * text. That same attribute is the one listed to observe.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Security.Certificate;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic.BLPropertyAdapters
{
    internal class OmsCommunicationCertificateServiceProvider : ICertificateServiceNameProvider
    {
        private readonly IConfigObject m_CpuCommon;
        private const string c_PropertyName = "OmsCommunicationCertificateService";

        public OmsCommunicationCertificateServiceProvider(IConfigObject cpuCommon)
        {
            this.m_CpuCommon = cpuCommon;
        }

        IPropertyAdapter ICertificateServiceNameProvider.GetPropertyAdapter()
        {
            IPropertyAdapter propAdapter = new ThinPropertyAdapter(
                this,
                m_CpuCommon.ConfigObject.CoreObject)
            {
                PropertyName = c_PropertyName,
                GetHandler = GetCertificateIdCallBack,
                AttributesToObserve = new List<string>() { "OmsCertificateId" },
                PropertyType = typeof(string)

            };

            return propAdapter;
        }

        /// <summary>
        /// The numeric id is formatted with the current culture, so a stored id 12 is returned as
        /// "12".
        /// </summary>
        private string GetCertificateIdCallBack(PropertyAdapterBase adapter)
        {
            string attribare = m_CpuCommon.AttributeAccess.GetAnyAttribute(
                "OmsCertificateId",
                new AttributeAccessCode(),
                (uint)0).ToString(System.Globalization.CultureInfo.CurrentCulture);

            return attribare;
        }

        /// <summary>
        /// The service name is the common-name description of the TLS server certificate usage.
        /// </summary>
        string ICertificateServiceNameProvider.GetServiceName()
        {
            return CertificateUsage.TlsServerXCert.CertificateUsageXDescription(CertificateUsageType.CommonName);
        }
    }
}
