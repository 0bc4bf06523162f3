/*
 * Supplies a bool property adapter that reads and writes the role's
 * IsEnabledCertificateManagementRuntime flag, bound to the CPU's core object and with this
 * instance as owner. The core object is taken once in the constructor. GetPropertyAdapter creates
 * a new adapter under the caller's property name on each call and lists
 * EnableCertificateManagementRuntimeService as its observed attribute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    internal class EnableCertificateManagementRuntimeAdapter
    {
        private readonly IEnableCertificateManagementRuntimeRole m_DynamicCertificateRole;
        private readonly ICoreObject m_Cpu;
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>()
        {
            "EnableCertificateManagementRuntimeService",
        };
       public EnableCertificateManagementRuntimeAdapter(IEnableCertificateManagementRuntimeRole dynamicCertificateRole, IConfigObject cpu)
        {
            m_DynamicCertificateRole = dynamicCertificateRole;
            m_Cpu = cpu.ConfigObject.CoreObject;
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            var thinPropertyAdapter = new ThinPropertyAdapter(this, m_Cpu)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool),
                GetHandler = GetEnableCertificateManagementRuntimeState,
                SetHandler = SetEnableCertificateManagementRuntimeState,
                AttributesToObserve = m_AttributeObserve
            };
            return thinPropertyAdapter;
        }

        private object GetEnableCertificateManagementRuntimeState(PropertyAdapterBase propertyAdapter)
        {

            // Read straight from the role on each get, with no caching here.
            return m_DynamicCertificateRole.IsEnabledCertificateManagementRuntime;
        }

        private void SetEnableCertificateManagementRuntimeState(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            // Convert.ToBoolean with the invariant culture turns null into false, nonzero numbers
            // into true and the strings true or false, in any case, into their values; any other
            // string throws FormatException.
            m_DynamicCertificateRole.IsEnabledCertificateManagementRuntime = Convert.ToBoolean(propertyValue, CultureInfo.InvariantCulture);
        }
    }
}
