namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;
    using System.Collections.Generic;

    /// <summary>
    /// class is responsible for interacting with domain layer for sending back the Allow OMS state of devices
    /// </summary>
    internal class MasterSecretAllowEncryptBlPropertyAdapter : IMasterSecretBlPropertyAdapter
    {
        private readonly IMasterSecretPropertyRole m_MasterSecretPropertyRole;

        /// <summary>
        /// When ProtectPlcConfiguration changes, this adapter is the one to refresh.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>()
        {
            "ProtectPlcConfiguration",
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterSecretAllowEncryptBlPropertyAdapter"/> class
        /// </summary>
        /// <param name="masterSecretPropertyRole">
        /// Data in memory from masterSecretPropertyRole
        /// </param>
        internal MasterSecretAllowEncryptBlPropertyAdapter(IMasterSecretPropertyRole masterSecretPropertyRole)
        {
            this.m_MasterSecretPropertyRole = masterSecretPropertyRole;
        }

        /// <summary>
        /// Gets the the property adapter for requested device attribute.
        /// </summary>
        /// <param name="propertyName">property name received for requested attribute</param>
        /// <param name="cpuCommonModule">Cpu Common Module</param>
        /// <returns>Returns the property adapter for requested attribute value.</returns>
        IPropertyAdapter IMasterSecretBlPropertyAdapter.GetPropertyAdapter(string propertyName, ICoreObject cpuCommonModule)
        {
            // A new adapter is built on each call. It is read-only, because only a get handler is
            // set.
            return new ThinPropertyAdapter(this, cpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool),
                GetHandler = this.GetAllowedEncryptdranoTorSecret,
                AttributesToObserve = m_AttributeObserve
            };
        }

        /// <summary>
        /// Indicates whether the PLC configuration is protected
        /// </summary>
        /// <param name="adapter">Property adapter</param>
        /// <returns>Indicates whether the PLC configuration is protected</returns>
        private object GetAllowedEncryptdranoTorSecret(PropertyAdapterBase adapter)
        {
            // This reads the role's current ProtectPlcConfiguration on every call, so the value is
            // not cached.
            return this.m_MasterSecretPropertyRole.ProtectPlcConfiguration;
        }
    }
}
