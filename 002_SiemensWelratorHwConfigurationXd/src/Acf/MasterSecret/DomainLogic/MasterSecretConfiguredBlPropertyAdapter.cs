namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;

    /// <summary>
    /// Class to get master secret configuration value
    /// </summary>
    internal class MasterSecretConfiguredBlPropertyAdapter : IMasterSecretBlPropertyAdapter
    {
        private readonly IMasterSecretPropertyRole m_MasterSecretPropertyRole;
        /// <summary>
        /// IsMasterSecretConfigured is the attribute whose changes concern this adapter.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>()
        {
            "IsMasterSecretConfigured",
        };
       
        /// <summary>
        /// Initializes a new instance of the <see cref="MasterSecretConfiguredBlPropertyAdapter"/> class
        /// </summary>
        /// <param name="masterSecretPropertyRole">Property role for master secret</param>
        internal MasterSecretConfiguredBlPropertyAdapter(IMasterSecretPropertyRole masterSecretPropertyRole)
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
            // A new read-only bool adapter is created on each call. No set handler is given, so
            // the value cannot be written through it.
            return new ThinPropertyAdapter(this, cpuCommonModule)
            {
                    PropertyName = propertyName,
                    PropertyType = typeof(bool),
                    GetHandler = this.GetMasterSecretConfigured,
                    AttributesToObserve = m_AttributeObserve
            };
        }

        /// <summary>
        /// Indicates whether Master Secret of the CPU is configured or not.
        /// </summary>
        /// <param name="adapter">Property adapter</param>
        /// <returns>Indicates whether Master Secret of the CPU is configured or not.</returns>
        private object GetMasterSecretConfigured(PropertyAdapterBase adapter)
        {
            // The value is read live from the role each time the adapter is queried.
            return this.m_MasterSecretPropertyRole.IsMasterSecretConfigured;
        }
    }
}
