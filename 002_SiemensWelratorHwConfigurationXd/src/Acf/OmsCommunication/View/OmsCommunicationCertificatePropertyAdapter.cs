/*
 * Wraps the business-logic certificate-id adapter of a CPU so that any new value is linked to the
 * module through the command handler. A value can be set directly or arrive from the picker's
 * add-new callback, and in both cases the old id is read first. Reads, type information, change
 * events and setting without a command all pass straight to the wrapped adapter. The CPU module is
 * given as the owner, and the picker is handed out as a service. The constructor must run before
 * the picker can report new certificates, because it installs that callback.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Commands;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.View
{
    /// <summary>
    /// The communication certificate of a CPU, as its id: choosing another certificate (in the object picker, or by
    /// adding a new one there) links it to the module as the TLS server certificate of the device in place of the
    /// old one. The picker is the service of type <see cref="IOmsCommunicationObjectPickerProvider"/>.
    /// </summary>
    internal class OmsCommunicationCertificatePropertyAdapter : IPropertyAdapter
    {
        private readonly ICoreObject m_CpuCommonModule;
        private readonly IOmsCommunicationObjectPickerProvider m_ObjectPickerProvider;
        private readonly IPropertyAdapter m_BlPropertyAdapter;
        private readonly IOmsCertificatesCommandHandler m_CommandHandler;

        internal OmsCommunicationCertificatePropertyAdapter(ICoreObject cpuCommonModule, IOmsCommunicationObjectPickerProvider objectPickerProvider,
            IPropertyContainer propertyContainer, IOmsCertificatesCommandHandler commandHandler)
        {
            m_CpuCommonModule = cpuCommonModule;
            m_ObjectPickerProvider = objectPickerProvider;
            // Throws at construction when the container is null or has no "OmsCertificateId"
            // entry, so every later member can count on the wrapped adapter being there.
            m_BlPropertyAdapter = propertyContainer?["OmsCertificateId"] ?? throw new ArgumentException("The container has no certificate id.", nameof(propertyContainer));
            m_CommandHandler = commandHandler;
            // Replaces any callback the picker already held, so a certificate added in the picker
            // is linked the same way as a chosen one.
            m_ObjectPickerProvider.AddNewCertificateCallBack = LinkCertificate;
        }

        object IPropertyAdapter.PropertyValue
        {
            get { return m_BlPropertyAdapter.PropertyValue; }
            // Converts with the invariant culture, so a uint id of 5 becomes 5. A non-numeric
            // value, or one above int.MaxValue, throws before any link is attempted.
            set { LinkCertificate(Convert.ToInt32(value, CultureInfo.InvariantCulture)); }
        }

        private void LinkCertificate(int newCertificateId)
        {
            // Reads the current id before linking, so the handler gets both the old and the new id
            // and can put the new certificate in place of the old one.
            int oldCertificateId = Convert.ToInt32(m_BlPropertyAdapter.PropertyValue, CultureInfo.InvariantCulture);
            m_CommandHandler.LinkCertificateToModule(m_BlPropertyAdapter, CertificateUsage.TlsServerXCert, CertificateCategory.DeviceCertificate, oldCertificateId, newCertificateId);
        }

        TypeConverter IPropertyAdapter.TypeConverter => m_BlPropertyAdapter.TypeConverter;
        object IPropertyAdapter.TypeEditor => m_BlPropertyAdapter.TypeEditor;
        bool IPropertyAdapter.ReadOnly => m_BlPropertyAdapter.ReadOnly;
        bool IPropertyAdapter.Browsable => m_BlPropertyAdapter.Browsable;
        bool IPropertyAdapter.Enable => m_BlPropertyAdapter.Enable;
        string IPropertyAdapter.PropertyName => m_BlPropertyAdapter.PropertyName;
        object IPropertyAdapter.PropertyOwner => m_CpuCommonModule;
        Type IPropertyAdapter.PropertyType => m_BlPropertyAdapter.PropertyType;

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add { m_BlPropertyAdapter.PropertyChanged += value; }
            remove { m_BlPropertyAdapter.PropertyChanged -= value; }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            m_BlPropertyAdapter.SetValueWithoutCommand(value);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            // Returns the picker itself for its own service type and passes every other type to
            // the wrapped adapter.
            if (serviceType == typeof(IOmsCommunicationObjectPickerProvider))
            {
                return m_ObjectPickerProvider;
            }

            return m_BlPropertyAdapter.GetService(serviceType);
        }
    }
}
