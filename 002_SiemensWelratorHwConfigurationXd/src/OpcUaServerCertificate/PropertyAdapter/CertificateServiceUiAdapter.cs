/*
 * Wraps a business-logic property adapter as the string-typed "CertificateService" property. It
 * forwards the value, ReadOnly and change subscriptions to that adapter, and it is always
 * browsable and enabled. Through IProperityTag it turns the comma-separated value into certificate
 * usages, the tag DeviceCertificateServiceUsageMap reads for device certificates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.PropertyAdapter
{
    internal class CertificateServiceUiAdapter : IPropertyAdapter, IServiceProvider, IProperityTag
    {
        private readonly IPropertyAdapter m_BlPropertyAdapter;

        private const string c_CertificateService = "CertificateService";

        internal CertificateServiceUiAdapter(IPropertyAdapter blPropertyAdapter)
        {
            m_BlPropertyAdapter = blPropertyAdapter;
        }

        public object PropertyValue { get => m_BlPropertyAdapter.PropertyValue; set => m_BlPropertyAdapter.PropertyValue = value; }
        /// <summary>
        /// Editing uses the plain string converter and no custom editor, whatever the wrapped
        /// adapter's own type is.
        /// </summary>
        TypeConverter IPropertyAdapter.TypeConverter => System.ComponentModel.TypeDescriptor.GetConverter(typeof(string));
        object IPropertyAdapter.TypeEditor => null;
        bool IPropertyAdapter.ReadOnly => m_BlPropertyAdapter.ReadOnly;
        bool IPropertyAdapter.Browsable => true;
        bool IPropertyAdapter.Enable => true;
        string IPropertyAdapter.PropertyName => c_CertificateService;
        object IPropertyAdapter.PropertyOwner => this;
        Type IPropertyAdapter.PropertyType => typeof(string);
        IEnumerable<CertificateUsage> IProperityTag.PropertyTag => GetCertificateUsageFromServiceName(PropertyValue?.ToString());

        /// <summary>
        /// Handlers are attached to the wrapped adapter, so they see its changes with its own
        /// sender and arguments.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add => m_BlPropertyAdapter.PropertyChanged += value; 
            remove => m_BlPropertyAdapter.PropertyChanged -= value;
        }

        object IServiceProvider.GetService(Type serviceType) => null;

        void IPropertyAdapter.SetValueWithoutCommand(Object value)
        {
        }

        /// <summary>
        /// Splits on commas and maps each part to a usage; any part that is not a usage name falls
        /// back to Application. For example "EmsServerCertificate,Foo" gives EmsServerCertificate
        /// then Application, and a null or empty value gives only None. Enum.TryParse also accepts
        /// numeric text, so a part like "5" is taken as that enum value.
        /// </summary>
        private IEnumerable<CertificateUsage> GetCertificateUsageFromServiceName(string value)
        {
            List<CertificateUsage> certificateUsages = new List<CertificateUsage>();
            if (string.IsNullOrEmpty(value))
            {
                certificateUsages.Add(CertificateUsage.None); //return none if property value is null or empty
                return certificateUsages;
            }

            foreach (string splitValue in value.Split(','))
            {
                if (Enum.TryParse<CertificateUsage>(splitValue, out CertificateUsage certificateUsage))
                {
                    certificateUsages.Add(certificateUsage);
                }
                else
                {
                    certificateUsages.Add(CertificateUsage.Application);
                }
            }

            return certificateUsages;
        }
    }
}
