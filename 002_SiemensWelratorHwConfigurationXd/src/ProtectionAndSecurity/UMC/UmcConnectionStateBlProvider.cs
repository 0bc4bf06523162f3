/*
 * Binds the UmcConnectionState attribute of a CPU common module to a bool property adapter that
 * can be read and written. Reads and writes go through the UMC data access object on each call,
 * and the adapter watches the same attribute for changes.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Business logic provider for the connection state configuration of UMC.
    /// </summary>
    internal class UmcConnectionStateBlProvider : IUmcBlAdapter
    {
        /// <summary>
        /// Data access interface for accessing UMC configuration data.
        /// </summary>
        private readonly IUmcDataAccess m_UmcConfigurationDataAccess;

        /// <summary>
        /// Observe these Attribute for value changes
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>()
        {
            "UmcConnectionState"
        };

        internal UmcConnectionStateBlProvider
        (
            IUmcDataAccess umcConfigurationDataAccess
        )
        {
            m_UmcConfigurationDataAccess = umcConfigurationDataAccess;
        }

        IPropertyAdapter IUmcBlAdapter.GetPropertyAdapter
        (
            string propertyName,
            IConfigObject cpuCommonModule
        )
        {
            // PropertyType is bool while the setter stores a uint, and the converter sits between
            // the two.
            return new ThinPropertyAdapter (this, cpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof (bool),
                GetHandler = GetUmcConnectionState,
                SetHandler = SetUmcConnectionState,
                AttributesToObserve = m_AttributeObserve,
                TypeConverter = new UmcConnectionStateTypeConverter () //Checkbox value to UINT32
            };
        }

        private object GetUmcConnectionState (PropertyAdapterBase propertyAdapter)
        {
            return m_UmcConfigurationDataAccess.UmcConnectionState;
        }

        private void SetUmcConnectionState (PropertyAdapterBase propertyAdapter, 
                                            object propertyValue)
        {
            // Convert.ToUInt32 turns true into 1 and false into 0 and returns 0 for null. It
            // throws OverflowException for a negative number and FormatException for text that is
            // not a number.
            m_UmcConfigurationDataAccess.UmcConnectionState = Convert.ToUInt32(propertyValue);
        }
    }
}
