/*
 * Supplies a boolean property adapter whose value is read from the master-secret property role
 * each time it is fetched. The adapter is told to observe three master-secret attributes.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    internal class MasterSecretProtectAllEncryptAdapter : IMasterSecretBlPropertyAdapter
    {
        private readonly IMasterSecretPropertyRole m_MasterSecretPropertyRole;
        /// <summary>
        /// One list is shared by every adapter this instance creates. It holds the protect-all,
        /// protect-configuration and secret-configured attribute names.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string> { "ProtectAllPLCConfigurationData", "ProtectPlcConfiguration", "IsMasterSecretConfigured" };

        internal MasterSecretProtectAllEncryptAdapter(IMasterSecretPropertyRole masterSecretPropertyRole)
        {
            m_MasterSecretPropertyRole = masterSecretPropertyRole;
        }

        /// <summary>
        /// Creates a new adapter on each call. Only a get handler is set, so the value comes solely
        /// from the role.
        /// </summary>
        IPropertyAdapter IMasterSecretBlPropertyAdapter.GetPropertyAdapter(string propertyName, ICoreObject cpuCommonModule)
        {
            return new ThinPropertyAdapter(this, cpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool),
                GetHandler = GetAllowedEncryptdranoTorSecret,
                AttributesToObserve = m_AttributeObserve
            };
        }

        private object GetAllowedEncryptdranoTorSecret(PropertyAdapterBase adapter)
        {
            return m_MasterSecretPropertyRole.MasterSecretProtectAllEncrypt;
        }
    }
}
