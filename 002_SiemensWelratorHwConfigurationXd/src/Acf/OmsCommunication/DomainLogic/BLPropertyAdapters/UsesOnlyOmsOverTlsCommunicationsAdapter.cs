/*
 * Exposes a read-only Boolean property, taken from the communication role, reporting whether the
 * CPU uses OMS only over TLS communications. GetPropertyAdapter builds a ThinPropertyAdapter with
 * just a get handler, so the value can be read and observed but not set through this adapter.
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
    internal class UsesOnlyOmsOverTlsCommunicationsAdapter : ICommunicationPropertyAdapter
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of <see cref="UsesOnlyOmsOverTlsCommunicationsAdapter"/>.
        /// </summary>
        internal UsesOnlyOmsOverTlsCommunicationsAdapter(IOMSCommunicationRole omsCommunicationRole, ICoreObject cpuCommonModule)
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
                PropertyType = typeof(Boolean),
                GetHandler = GetOmsCommunicationMode,
                AttributesToObserve = m_AttributeObserve
            };

            return thinPropAdapter;
        }

        #endregion

        #region private methods
        /// <summary>
        /// This handler returns the role's IsUsesOnlyOmsOverTlsCommunications flag, not the
        /// communication mode.
        /// </summary>
        private object GetOmsCommunicationMode(PropertyAdapterBase propertyAdapter)
        {
            return m_OmsCommunicationRole.IsUsesOnlyOmsOverTlsCommunications;
        }
        #endregion

        #region Private Members

        private readonly IOMSCommunicationRole m_OmsCommunicationRole;

        private readonly ICoreObject m_CpuCommonModule;

        /// <summary>
        /// The observed name matches the key under which the adapter factory hands out this
        /// adapter.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>() { "UsesOnlyOMSoverTLSCommunications" };

        #endregion
    }
}
