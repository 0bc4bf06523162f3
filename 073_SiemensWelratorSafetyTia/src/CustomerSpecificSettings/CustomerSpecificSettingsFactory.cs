using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.CustomerSpecificSettings
{
    /// <summary>
    /// Gives each CPU the store of its customer specific settings, kept under the CPU's storage id
    /// (ICustomerSpecificSettingsStorageIdProvider), so every object of the same CPU sees the same
    /// settings. The settings file's format is not in the tree: no file is read or written, so a
    /// store starts with no setting active, as for a project without one.
    /// </summary>
    internal class CustomerSpecificSettingsFactory : AbstractFactory, ICustomerSpecificSettingsFactory
    {
        readonly Dictionary<string, ICustomerSpecificSettings> m_Storages = new Dictionary<string, ICustomerSpecificSettings>();

        public CustomerSpecificSettingsFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
        }

        public ICustomerSpecificSettings CreateFileStorage(IFCpu cpu)
        {
            if (cpu == null)
                throw new ArgumentNullException(nameof(cpu));

            var idProvider = cpu as ICustomerSpecificSettingsStorageIdProvider;
            if (idProvider == null)
                return new SettingsStorage();

            string storageId = idProvider.GetCustomerSpecificSettingsStorageId();
            ICustomerSpecificSettings storage;
            if (!m_Storages.TryGetValue(storageId, out storage))
                m_Storages.Add(storageId, storage = new SettingsStorage());
            return storage;
        }

        /// <summary>
        /// The settings' cipher and its key are not in the tree; nothing calls this.
        /// </summary>
        public ICustomerSpecificSettingsCipher CreateCipher(string pass)
        {
            throw new NotSupportedException("The customer specific settings' cipher is not available.");
        }

        class SettingsStorage : ICustomerSpecificSettings
        {
            readonly HashSet<Interface.CustomerSpecificSettings> m_Active = new HashSet<Interface.CustomerSpecificSettings>();

            public IEnumerable<Interface.CustomerSpecificSettings> CustomerSpecificSettings
            {
                get { return m_Active.OrderBy(s => s).ToList(); }
            }

            public bool HasCustomerSpecificSetting(Interface.CustomerSpecificSettings customerSpecificSetting)
            {
                return m_Active.Contains(customerSpecificSetting);
            }

            public void SetCustomerSpecificSetting(Interface.CustomerSpecificSettings customerSpecificSetting)
            {
                m_Active.Add(customerSpecificSetting);
            }

            public void ClearCustomerSpecificSetting(Interface.CustomerSpecificSettings customerSpecificSetting)
            {
                m_Active.Remove(customerSpecificSetting);
            }
        }
    }
}
