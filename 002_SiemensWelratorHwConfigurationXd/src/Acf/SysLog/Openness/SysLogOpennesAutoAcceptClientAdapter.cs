/*
 * Exposes a SysLog boolean flag as a ThinPropertyAdapter whose getter and setter forward to a
 * wrapped business-logic property adapter. The constructor stores the wrapped adapter and picks a
 * related config object from the core object, and GetSysLogOpnsAdapter builds the thin adapter
 * over that object's core object. Reads pass straight through. Writes parse the incoming value as
 * a bool and return early when it matches the current value. They then require logging to be
 * enabled, checked through a data access role, and a transport protocol value of 1 or 2 before
 * writing, and raise ConfigOpennessUserException otherwise.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness.Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness
{
    /// <summary>
    /// The openness adapter for the SysLog auto accept client flag.
    /// </summary>
    internal class SysLogOpennesAutoAcceptClientAdapter : ISysLogOpnnessAdapter
    {
        #region Private constants

        /// <summary>
        /// Wrapped property adapter that holds the flag's actual value; the getter and setter both
        /// read it, and only the setter writes it.
        /// </summary>
        private Siemens.Automation.Basics.DataBinding.IPropertyAdapter m_BlAdapter;

        /// <summary>
        /// Property name under which the thin adapter publishes the flag.
        /// </summary>
        private const string s_SysLogAutoAcceptClient = "SysLogAutoAcceptClient";

        /// <summary>
        /// The cpu common object.     
        /// </summary>
        private IConfigObject m_CpuCommonObject;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of
        /// class.
        /// </summary>
        /// <param name="blAdapter">The Adapter</param>
        /// <param name="coreObject">IConfigObjecct</param>
        internal SysLogOpennesAutoAcceptClientAdapter(Automation.Basics.DataBinding.IPropertyAdapter blAdapter, IConfigObject coreObject)
        {
            m_BlAdapter = blAdapter;
            // The config object found at position number 5 of coreObject is looked up once here
            // and becomes the target of every later role factory and of the thin adapter.
            m_CpuCommonObject = NavigationUtilities.GetElementByPositionNumber(coreObject, 5);
        }

        #endregion


        #region ISysLogOpnnessAdapter Members

        Siemens.Automation.Basics.DataBinding.IPropertyAdapter ISysLogOpnnessAdapter.GetSysLogOpnsAdapter()
        {
            // A new thin adapter is built on each call, bound to this instance and to the core
            // object behind the stored config object, typed as bool, with the private handlers
            // wired in for reads and writes.
            return new ThinPropertyAdapter(this, m_CpuCommonObject.ConfigObject.CoreObject)
            {
                PropertyName = s_SysLogAutoAcceptClient,
                GetHandler = GetSysLogAutoAcceptClient,
                SetHandler = SetSysLogAutoAcceptClient,
                PropertyType = typeof(bool)
            };
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Sets the sysLog auto accept client flag.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <exception cref="ConfigOpennessUserException">
        /// The following errors can occur:
        /// - "AcfSysLogManager" "EnableSystemLogging".
        /// - "AcfSysLogManager" "MSG_SYSLOG_NOT_CONFIGURED".
        /// </exception>
        private void SetSysLogAutoAcceptClient(PropertyAdapterBase adapter, object propertyValue)
        {
            bool value;
            // The value is parsed from its string form, so a bool or a string such as "true" or
            // "False" both pass; anything else is rejected before the current value is read.
            if (!bool.TryParse(propertyValue.ToString(), out value))
            {
                throw new ConfigOpennessUserException("AcfSysLogManager",
                    "MSG_SYSLOG_NOT_CONFIGURED");
            }
            // The cast expects the wrapped adapter to hold a bool. An equal value ends the call
            // here, so writing the unchanged value skips the logging and transport checks and
            // raises no error.
            var oldValue = (bool)m_BlAdapter.PropertyValue;
            if (oldValue == value)
            {
                return;
            }
            // The data access role factory gets the same config object plus transport protocol and
            // client certificate role factories; its role reports whether system logging is
            // enabled.
            IRoleFactory<ISysLogDataAccessRole> sysLogDataAccessRoleFactory = new SysLogDataAccessRoleFactory(
                m_CpuCommonObject,
                new SysLogTransportProtocolAccessRoleFactory(m_CpuCommonObject),
                new SysLogClientCertificateRoleFactory(m_CpuCommonObject));
            var logLevel = sysLogDataAccessRoleFactory.CreateRole();
            if (!logLevel.EnableSysLogLevel)
            {
                throw new ConfigOpennessUserException("AcfSysLogManager",
                    "EnableSystemLogging");
            }

            // A second, separate transport protocol role is created just to read the configured
            // protocol value.
            IRoleFactory<ISysLogTransportProtocolAccessRole> transportRoleFactory = new SysLogTransportProtocolAccessRoleFactory(m_CpuCommonObject);
            var transportRole = transportRoleFactory.CreateRole();
            //Syslog auto accepts is not relavent to UDP
            if (transportRole.TransportProtocol == 1 ||
                transportRole.TransportProtocol == 2)
            {
                // Only protocol values 1 and 2 reach the write; for example, a protocol value of 0
                // with logging enabled ends in the not configured exception and leaves the flag
                // unchanged.
                m_BlAdapter.PropertyValue = value;
            }
            else
            {
                throw new ConfigOpennessUserException("AcfSysLogManager",
                    "MSG_SYSLOG_NOT_CONFIGURED");
            }
        }

        /// <summary>
        /// Gets the sysLog auto accept client flag.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <returns>
        /// System.Boolean
        /// </returns>
        private object GetSysLogAutoAcceptClient(PropertyAdapterBase adapter)
        {
            // Reads bypass every check and return the wrapped adapter's value as an object.
            return m_BlAdapter.PropertyValue;
        }
        #endregion
    }
}
