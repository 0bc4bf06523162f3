/*
 * Binds a UInt32 OMS communication mode property for a CPU common module to the communication
 * role. The get handler returns the role's OmsCommunicationMode, and the set handler writes the
 * converted value back. Unlike the certificate id adapter, a write here is not logged. The adapter
 * factory in this namespace creates a new instance for each requested adapter, using the role it
 * was given.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic.BLPropertyAdapters
{
    internal class OmsCommunicationModePropertyAdapter : ICommunicationPropertyAdapter
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of <see cref="OmsCommunicationModePropertyAdapter"/>.
        /// </summary>
        internal OmsCommunicationModePropertyAdapter(IOMSCommunicationRole omsCommunicationRole, ICoreObject cpuCommonModule)
        {
            m_OmsCommunicationRole = omsCommunicationRole;
            m_CpuCommonModule = cpuCommonModule;
        }
        #endregion

        #region Interface Methods

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            ThinPropertyAdapter thinPropAdapter = new ThinPropertyAdapter(this, m_CpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(UInt32),
                GetHandler = GetOmsCommunicationMode,
                SetHandler = SetOmsCommunicationMode,
                AttributesToObserve = m_AttributeObserve
            };

            return thinPropAdapter;
        }

        #endregion

        #region private methods
        private object GetOmsCommunicationMode(PropertyAdapterBase propertyAdapter)
        {
            return m_OmsCommunicationRole.OmsCommunicationMode;
        }

        /// <summary>
        /// Conversion happens first, so the string "2" stores 2 and null stores 0. A negative or
        /// too large value throws before the role is touched. No check against the defined modes is
        /// made here.
        /// </summary>
        private void SetOmsCommunicationMode(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            m_OmsCommunicationRole.OmsCommunicationMode = Convert.ToUInt32(propertyValue);
        }
        #endregion

        #region Private Members

        private readonly IOMSCommunicationRole m_OmsCommunicationRole;

        private readonly ICoreObject m_CpuCommonModule;

        /// <summary>
        /// This name matches the key the adapter factory switches on to create this adapter.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>() { "OmsCommunicationMode" };

        #endregion
    }
}
