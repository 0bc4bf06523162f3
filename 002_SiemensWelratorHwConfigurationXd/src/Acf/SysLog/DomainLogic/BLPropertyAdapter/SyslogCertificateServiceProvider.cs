/*
 * Provides the certificate service entry for syslog. The entry has a localized service name and a
 * read-only property adapter named SyslogCertificateService on the CPU core object. The adapter
 * has no set handler. Its value is the SysLogClientCertificateId attribute read as a uint and
 * formatted as a decimal string. The attribute is read from the element found under the CPU by
 * position number 5, not from the CPU object itself. The adapter observes that same attribute.
 */
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Security.Certificate;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    internal class SyslogCertificateServiceProvider : ICertificateServiceNameProvider
    {
        private readonly IConfigObject m_Cpu;
        private const string c_PropertyName = "SyslogCertificateService";
        /// <summary>
        /// Used only as the resource key for the service name lookup.
        /// </summary>
        private readonly string c_SyslogCertificateModuleName = "SyslogCertificateModuleName";

        public SyslogCertificateServiceProvider(IConfigObject cpu)
        {
            m_Cpu = cpu;
        }

        IPropertyAdapter ICertificateServiceNameProvider.GetPropertyAdapter()
        {
            // With only a get handler, the property exposes the id and offers nothing to write it.
            return new ThinPropertyAdapter(this, m_Cpu.ConfigObject.CoreObject)
            {
                PropertyName = c_PropertyName,
                GetHandler = GetCertificateIdCallBack,
                AttributesToObserve = new System.Collections.Generic.List<string>() { "SysLogClientCertificateId" },
                PropertyType = typeof(string),
            };

        }

        private string GetCertificateIdCallBack(PropertyAdapterBase adapter)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // Invariant formatting gives plain digits, for example 42 becomes "42" in every
            // culture. The value 0 is passed as the default argument of the attribute read.
            return NavigationUtilities.GetElementByPositionNumber(m_Cpu, 5).AttributeAccess.GetAnyAttribute<uint>("SysLogClientCertificateId", attributeAccessCode, 0)
                .ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        string ICertificateServiceNameProvider.GetServiceName()
        {
            // The name is resolved from the SysLogResource resources for the current culture on
            // each call.
            return new Siemens.Automation.Basics.MultiLanguageString(c_SyslogCertificateModuleName, typeof(SysLogResource)).ToString(CultureInfo.CurrentCulture);
        }
    }
}
