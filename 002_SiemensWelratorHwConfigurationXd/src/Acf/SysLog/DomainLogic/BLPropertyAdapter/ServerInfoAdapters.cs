/*
 * Builds the pair of property adapters for a single syslog server: its address and its port. Both
 * are bound to the CPU core object, and m_SysLogServer is their owner. The port adapter is
 * editable only while the address is non-empty. When the address adapter raises PropertyChanged,
 * the handler recomputes that state and copies back the stored address and port of the server
 * entry with the same Id. Setters and validators do nothing, or fail, while EnableSysLogLevel is
 * false. Setting the address updates the server in the role, or adds it there when the update
 * reports false. GetPropertyAdapters must run before any handler that uses m_ServerPortAdapter.
 */
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Validator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    internal class ServerInfoAdapters : IServerInfoAdapters
    {
        private readonly IConfigObject m_ConfigObject;
        private readonly ISysLogServer m_SysLogServer;
        private readonly ISysLogServerRole m_SysLogServerRole;
        private readonly ISysLogDataAccessRole m_SysLogDataAccessRole;
        /// <summary>
        /// Assigned in GetPropertyAdapters and used by the address change handler. A second call
        /// replaces it, and the handlers from earlier calls then act on the newest port adapter.
        /// </summary>
        private ThinPropertyAdapter m_ServerPortAdapter;
        private IValidate m_Validate;

        /// <summary>
        /// One list instance is shared by both adapters, so editing it affects what each of them
        /// observes.
        /// </summary>
        private IList<string> attributesToObserve = new List<string>() { "SysLogServerContainerCache", "EnableSystemLogging"};
       
        internal ServerInfoAdapters(IConfigObject configObject, ISysLogServer sysLogServer, ISysLogServerRole sysLogServerRole, ISysLogDataAccessRole sysLogDataAccessRole, IValidate validate)
        {
            m_ConfigObject = configObject;
            m_SysLogServer = sysLogServer;
            m_SysLogServerRole = sysLogServerRole;
            m_SysLogDataAccessRole = sysLogDataAccessRole;
            m_Validate = validate;
        }

        /// <summary>
        /// Every call creates two new adapters and subscribes one more change handler.
        /// </summary>
        IList<IPropertyAdapter> IServerInfoAdapters.GetPropertyAdapters()
        {
            IList<IPropertyAdapter> propertyAdapters = new List<IPropertyAdapter>();

            ThinPropertyAdapter serverAddressAdapter = new ThinPropertyAdapter(this, m_ConfigObject.ConfigObject.CoreObject)
            {
                PropertyName = "SysLogServerAddress",
                ReadOnly = false,
                Enable = true,
                PropertyType = typeof(string),
                GetHandler = GetServerAddress,
                SetHandler = SetServerAddress,
                PropertyValidationValidateValue = ValidateAddressValue,
                AttributesToObserve = attributesToObserve,
                Browsable = true,
                PropertyOwner = m_SysLogServer
            };

            m_ServerPortAdapter = new ThinPropertyAdapter(this, m_ConfigObject.ConfigObject.CoreObject)
            {
                PropertyName = "SysLogServerPort",
                ReadOnly = false,
                Enable = !string.IsNullOrEmpty((serverAddressAdapter.PropertyValue)?.ToString()),
                PropertyType = typeof(string),
                GetHandler = GetServerPort,
                SetHandler = SetServerPort,
                PropertyValidationValidateValue = ValidatePort,
                AttributesToObserve = attributesToObserve,
                Browsable = true,
                PropertyOwner = m_SysLogServer
            };

            // The subscription happens after m_ServerPortAdapter is assigned, so the handler never
            // sees it unset for this pair.
            serverAddressAdapter.PropertyChanged += ServerAddressAdapter_PropertyChanged;

            propertyAdapters.Add(serverAddressAdapter);
            propertyAdapters.Add(m_ServerPortAdapter);
            return propertyAdapters;
        }

        private bool ValidateAddressValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // With logging disabled every input is rejected, whatever its value.
            if (!m_SysLogDataAccessRole.EnableSysLogLevel)
                return false;
            bool result = m_Validate.ValidateSysLogAddress(inputValue, typeContext, cultureInfo, errorInfo, out SysLogAddressType addressType);
            // The detected address type is stored on the server even when validation fails.
            m_SysLogServer.AddressType = addressType;
            return result;
        }

        /// <summary>
        /// Re-evaluates the port enable state from the new address, then pulls this server's stored
        /// values back into it.
        /// </summary>
        private void ServerAddressAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            object propertyValue = (sender as IPropertyAdapter).PropertyValue;
                // The port becomes editable again as soon as the address holds any non-empty text.
                if (propertyValue != null && !string.IsNullOrEmpty(propertyValue.ToString()))
                {
                    m_ServerPortAdapter.Enable = true;
                }
                else
                {
                    m_ServerPortAdapter.Enable = false;
                }

                // Stored values are copied first so that the following port refresh shows the port
                // from the role's entry.
                UpdateServerAddressAndPort();
                m_ServerPortAdapter.Refresh(PropertyChangedReason.All, true);
        }
      
        private void UpdateServerAddressAndPort()
        {
            // Only the stored entry with this server's id is used; with none stored nothing is copied.
            ISysLogServer server = m_SysLogServerRole.SysLogServers.FirstOrDefault(s => s.Id == m_SysLogServer.Id);
            if (server == null)
            {
                return;
            }
            UpdateServerAddress(server.Address);
            UpdateServerPort(server.Port);
        }

        private void SetServerPort(PropertyAdapterBase adapter, object propertyValue)
        {
            // While logging is disabled the new port is dropped silently and no refresh is raised.
            if (!m_SysLogDataAccessRole.EnableSysLogLevel)
                return;
            // ToString on a null value throws, so a cleared port must arrive as a non-null value.
            UpdateServerPort(propertyValue.ToString());
            // The return value is ignored here: unlike the address setter, there is no fallback to
            // AddSysLogServer.
            m_SysLogServerRole.UpdateSysLogServer(m_SysLogServer);
            adapter.Refresh(PropertyChangedReason.Value, true);
        }

        private void UpdateServerAddress(string serverAddress)
        {
            // Assignment only happens on an actual change, so setting the same text again leaves
            // the server untouched.
            if (serverAddress != m_SysLogServer.Address)
            {
                m_SysLogServer.Address = serverAddress;
            }
        }

        private void UpdateServerPort(string serverPort)
        {
            if (serverPort != m_SysLogServer.Port)
            {
                m_SysLogServer.Port = serverPort;
            }
        }

        private void SetServerAddress(PropertyAdapterBase adapter, object propertyValue)
        {
            if (!m_SysLogDataAccessRole.EnableSysLogLevel)
            {
                return;
            }
            UpdateServerAddress(propertyValue.ToString());
            // Update is tried first; when it returns false the server is added, so the first
            // address entered creates the entry in the role.
            if (!m_SysLogServerRole.UpdateSysLogServer(m_SysLogServer))
            {
                m_SysLogServerRole.AddSysLogServer(m_SysLogServer);
            }
            adapter.Refresh(PropertyChangedReason.Value, true);
        }

        private object GetServerAddress(PropertyAdapterBase adapter)
        {
            bool one = m_SysLogDataAccessRole.EnableSysLogLevel? m_SysLogServerRole.SysLogServers.ToList().Count > 0: false;
            // Returns the in-memory server value, not the role's stored copy.
            return m_SysLogServer.Address;
        }

        private object GetServerPort(PropertyAdapterBase adapter)
        {
            return m_SysLogServer.Port.ToString();
        }

        private bool ValidatePort(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Like the address check, every port is rejected while logging is disabled, before the
            // validator is consulted.
            if (!m_SysLogDataAccessRole.EnableSysLogLevel)
                return false;
            return m_Validate.ValidateSysLogPort(inputValue, typeContext, cultureInfo, errorInfo);
        }
    }
}
