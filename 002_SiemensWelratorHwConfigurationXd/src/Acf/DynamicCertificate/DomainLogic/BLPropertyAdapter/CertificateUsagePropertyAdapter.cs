using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    /// <summary>
    /// Whether the CPU uses dynamic certificates: the CPU's attribute named like the property. The switch is
    /// enabled only when some module of the CPU offers a certificate service (the configuration data the modules
    /// gave); a write raises a value change.
    /// </summary>
    internal class CertificateUsagePropertyAdapter : PropertyAdapterBase
    {
        private readonly IList<IModuleDynamicConfigurationData> m_DynamicConfigDataCollection;
        private readonly IConfigObject m_Cpu;

        internal CertificateUsagePropertyAdapter(string propertyName, Type propertyType, IList<IModuleDynamicConfigurationData> dynamicConfigDataCollection, IConfigObject cpu)
            : base(null, cpu.CoreObject, propertyType, true)
        {
            PropertyName = propertyName;
            m_DynamicConfigDataCollection = dynamicConfigDataCollection;
            m_Cpu = cpu;
        }

        public override object PropertyValue
        {
            get { return m_Cpu.AttributeAccess.GetAnyAttribute<bool>(PropertyName, new AttributeAccessCode(), false); }
            set
            {
                m_Cpu.AttributeAccess.SetAnyAttribute(PropertyName, Convert.ToBoolean(value, CultureInfo.InvariantCulture));
                OnPropertyChanged(new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ValueChanged, true, false));
            }
        }

        public override bool Enable
        {
            get { return m_DynamicConfigDataCollection != null && m_DynamicConfigDataCollection.Count > 0; }
            set { }
        }
    }
}
