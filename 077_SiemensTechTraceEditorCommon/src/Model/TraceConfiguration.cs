using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Interfaces;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>
    /// A trace configuration of the trace model as a device strategy's logic reads and edits it: its names, its signals
    /// (each with an id of its own in the configuration) and the device data the device's logic writes, kept as XML text.
    /// </summary>
    public class TraceConfiguration : ITraceConfiguration
    {
        private readonly IList<ITraceConfigurationSignal> m_Signals = new ObservableList<ITraceConfigurationSignal>();
        public TraceConfiguration(ICoreObject deviceCoreObject, ICoreObject traceCoreObject, string traceClientId)
        {
            DeviceCoreObject = deviceCoreObject;
            TraceCoreObject = traceCoreObject;
            TraceClientId = traceClientId;
            Id = Guid.NewGuid();
        }

        /// <summary>The device data as the device's logic last wrote it; null while it wrote none.</summary>
        public string DeviceData { get; set; }

        public ICoreObject DeviceCoreObject { get; }

        public ICoreObject TraceCoreObject { get; }

        public Guid Id { get; set; }

        public string ConfigurationName { get; set; } = string.Empty;

        public string ConfigurationAuthor { get; set; } = string.Empty;

        public string ConfigurationComment { get; set; } = string.Empty;

        public TraceConfigurationSource Source => TraceConfigurationSource.Persisting;

        public IList<ITraceConfigurationSignal> Signals => m_Signals;

        /// <summary>A trace is empty while it has neither signals nor device data.</summary>
        public bool IsEmptyTrace => m_Signals.Count == 0 && DeviceData == null;

        public ulong CycleTimeInNs { get; set; }

        public string TraceClientId { get; }

        public XmlTextReader GetDeviceData()
        {
            return DeviceData == null ? null : new XmlTextReader(new StringReader(DeviceData));
        }

        /// <summary>Appends a signal whose id is one above the highest id in the configuration.</summary>
        public ITraceConfigurationSignal CreateSignal()
        {
            var signal = new TraceConfigurationSignal(m_Signals.Count == 0 ? 1 : m_Signals.Max(s => s.SignalId) + 1);
            m_Signals.Add(signal);
            return signal;
        }

        public void MoveSignal(ITraceConfigurationSignal signal, uint index)
        {
            ((IObservableList<ITraceConfigurationSignal>)m_Signals).Move(signal, (int)Math.Min(index, (uint)m_Signals.Count - 1));
        }

        public void RemoveSignal(ITraceConfigurationSignal signal)
        {
            m_Signals.Remove(signal);
        }

        public void SignalCreationFinished(ITraceConfigurationSignal signal)
        {
        }
    }
}
