/*
 * Presents the business-logic "OmsCommunicationMode" adapter of a property container as a boolean
 * property. A read compares the stored uint with SecureOnly. A write maps the bool back to one of
 * the two modes and reports the change to the event source. Browsable state, name, change events
 * and services pass straight through to the inner adapter. Read-only and enabled also depend on
 * the flag given at construction, and the owner is the CPU common module. Construction fails
 * unless the container holds the communication mode.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Telemetry.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.View
{
    /// <summary>
    /// The "only secure PG/PC and HMI communication" switch over the business-logic communication mode: true is
    /// <see cref="OmsCommunicationMode.SecureOnly"/>, false <see cref="OmsCommunicationMode.SecureAndLegacy"/>. Each change
    /// is logged to telemetry (whether legacy communication is now allowed). A Mars PLC supports only the legacy
    /// access, so its switch is read-only.
    /// </summary>
    internal class OmsCommunicationModeAdapter : IPropertyAdapter
    {
        private readonly ICoreObject m_CpuCommonModule;
        private readonly IPropertyAdapter m_BlPropertyAdapter;
        private readonly IOmsCommunicationEventSource m_Logger;
        private readonly string m_OrderNumber;
        private readonly string m_ObjectId;
        private readonly string m_ProjectId;
        private readonly bool m_IsMarsPlc;

        internal OmsCommunicationModeAdapter(ICoreObject cpuCommonModule, IPropertyContainer propertyContainer, IOmsCommunicationEventSource logger,
            string orderNumber, string objectId, string projectId, bool isMarsPlc = false)
        {
            m_CpuCommonModule = cpuCommonModule;
            // A null container and a container without the "OmsCommunicationMode" entry both end
            // in ArgumentException, so later members use m_BlPropertyAdapter without a null check.
            m_BlPropertyAdapter = propertyContainer?["OmsCommunicationMode"] ?? throw new ArgumentException("The container has no communication mode.", nameof(propertyContainer));
            m_Logger = logger;
            m_OrderNumber = orderNumber;
            m_ObjectId = objectId;
            m_ProjectId = projectId;
            m_IsMarsPlc = isMarsPlc;
        }

        object IPropertyAdapter.PropertyValue
        {
            // Every stored mode other than SecureOnly reads as false. SecureAndLegacy is one such
            // mode, and so is any other value.
            get { return Convert.ToUInt32(m_BlPropertyAdapter.PropertyValue, CultureInfo.InvariantCulture) == (uint)OmsCommunicationMode.SecureOnly; }
            set
            {
                // Convert.ToBoolean turns a null value into false, so a null write stores
                // SecureAndLegacy.
                bool isSecureOnly = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                m_BlPropertyAdapter.PropertyValue = (uint)(isSecureOnly ? OmsCommunicationMode.SecureOnly : OmsCommunicationMode.SecureAndLegacy);
                // The log call comes after the write, and its flag is the inverse of the switch:
                // true when legacy communication is allowed. With a null logger the mode still
                // changes but nothing is reported.
                m_Logger?.AllowLegacyCommunication(!isSecureOnly, m_OrderNumber, m_ObjectId, m_ProjectId);
            }
        }

        TypeConverter IPropertyAdapter.TypeConverter => null;
        object IPropertyAdapter.TypeEditor => null;
        /// <summary>
        /// Read-only when the flag is set or when the inner adapter is read-only; the flag alone is
        /// enough.
        /// </summary>
        bool IPropertyAdapter.ReadOnly => m_IsMarsPlc || m_BlPropertyAdapter.ReadOnly;
        bool IPropertyAdapter.Browsable => m_BlPropertyAdapter.Browsable;
        /// <summary>
        /// The mirror of ReadOnly: the flag disables the switch whatever the inner adapter says.
        /// </summary>
        bool IPropertyAdapter.Enable => !m_IsMarsPlc && m_BlPropertyAdapter.Enable;
        string IPropertyAdapter.PropertyName => m_BlPropertyAdapter.PropertyName;
        object IPropertyAdapter.PropertyOwner => m_CpuCommonModule;
        /// <summary>
        /// The view sees a bool although the inner adapter holds a uint. The conversion happens
        /// only in PropertyValue and SetValueWithoutCommand.
        /// </summary>
        Type IPropertyAdapter.PropertyType => typeof(bool);

        /// <summary>
        /// Handlers are subscribed on the inner adapter itself, so listeners receive its
        /// notifications exactly as it raises them.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add { m_BlPropertyAdapter.PropertyChanged += value; }
            remove { m_BlPropertyAdapter.PropertyChanged -= value; }
        }

        /// <summary>
        /// Same bool-to-mode mapping as the setter, but without the telemetry call, so changes made
        /// this way are not logged.
        /// </summary>
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            bool isSecureOnly = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            m_BlPropertyAdapter.SetValueWithoutCommand((uint)(isSecureOnly ? OmsCommunicationMode.SecureOnly : OmsCommunicationMode.SecureAndLegacy));
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return m_BlPropertyAdapter.GetService(serviceType);
        }
    }
}
