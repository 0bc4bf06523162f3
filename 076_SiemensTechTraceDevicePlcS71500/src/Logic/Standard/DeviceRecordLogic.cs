/*
 * Device logic for a recorded trace: it builds a read-only configuration container, reloads it
 * from a given trace record or from the read-only trace configuration, writes it out as XML device
 * data and hands it out through the service lookup. Support for to-event recording and the
 * events-enabled state both follow the container's IsToEventEnabled flag.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Standard
{
    using Siemens.Automation.Basics;
    using Siemens.TechTrace.Device.Plc.Interfaces.CrossReferenceInfo;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
    using Siemens.TechTrace.Device.Plc.S71500.QueryAttribute;
    using Siemens.TechTrace.Device.Plc.S71500.QueryAttribute.Interfaces;
    using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
    using System;
    using Siemens.TechTrace.Editor.Interfaces.Strategy;
    using System.Xml;
    using Siemens.TechTrace.Editor.Interfaces.Strategy.Events;

    internal sealed class DeviceRecordLogic : DeviceLogic, ITraceDeviceRecordLogic, ITraceDeviceLogicEvents
    {
        /// <summary>
        /// Aktuell verwendete Konfiguration
        /// </summary>
        public IConfigurationContainer Configuration => base.Configuration as IConfigurationContainer;

        event EventHandler m_EventOptionChanged;

        /// <summary>
        /// Explicit interface event that only forwards subscriptions to the private backing event.
        /// </summary>
        event EventHandler ITraceDeviceLogicEvents.EventOptionChanged
        {
            add { this.m_EventOptionChanged += value; }
            remove { this.m_EventOptionChanged -= value; }
        }

        bool ITraceDeviceLogicEvents.IsEventsEnabled => this.Configuration.IsToEventEnabled;

        protected override bool SupportsToEventRecording => this.Configuration.IsToEventEnabled;

        internal DeviceRecordLogic(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation) : base(workingContext, deviceInformation)
        {

        }

        void ITraceDeviceRecordLogic.ReadRecord(ITraceRecord record, bool readOnly)
        {
            // Loads the container from the given record, passing false as the second argument
            // whatever readOnly holds.
            this.ReadConfiguration(record, false);
        }

        protected override void UpdateFinish()
        {
            // Refreshes the container from the read-only trace configuration before the base
            // finish step runs.
            this.ReadConfiguration(this.TraceConfigurationReadOnly, false);
            base.UpdateFinish();
        }

        protected override void WriteDeviceData(XmlWriter xmlWriter, WriteDeviceDataReason reason)
        {
            // The reason is not consulted; every write serializes the container with false.
            this.Configuration.WriteDeviceData(xmlWriter, false);
        }

        protected override uint GetClientDataLength()
        {
            // Handed to the container as a delegate in CreateConfigurationContainer, so any call
            // to it from there raises NotSupportedException.
            throw new NotSupportedException();
        }
        protected override IBaseConfigurationContainer CreateConfigurationContainer()
        {
            // The container is created read-only, without shared record properties and without
            // idents.
            return new ConfigurationContainer(
                this,
                this.TraceDeviceInformation,
                readOnly: true,
                shareRecordProperties: false,
                useIdents: false,
                this.GetClientDataLength);
        }

        protected override object GetService(Type serviceType)
        {
            // Only an exact type match returns the container; any other request falls through to
            // the base lookup.
            if (serviceType == typeof(IConfigurationContainer))
            {
                return this.Configuration;
            }
            else
            {
                return base.GetService(serviceType);
            }
        }
    }
}
