using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Interfaces;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    /// <summary>
    /// Represents a config signal related observable collection
    /// </summary>
    internal class DeviceConfigurationSignals : ObservableList<DeviceConfigurationSignal>
    {
        private readonly IServiceProvider m_Services;
        private readonly bool m_UseIdents;
        private readonly bool m_ReadOnly;
        
        // Complete list of signals irrespective of the interpretation mode (Physical/logical signal) 
        // of Trace Configuration 
        private IObservableList<ITraceConfigurationSignal> m_TraceConfigurationSignals; 
       
        /// <summary>
        /// Creates new instance of <see cref="DeviceConfigurationSignals"/>Class
        /// </summary>
        /// <param name="services">The Services of the domain</param>
        public DeviceConfigurationSignals(IServiceProvider services, bool readOnly, bool useIdents)
        {
            ExceptionHelper.ThrowIfNull(services, "services");
            m_ReadOnly = readOnly;
            m_UseIdents = useIdents;
            m_Services = services;
        }

        /// <summary>
        /// Initializes the Signal list, create the signal and adds to the list
        /// </summary>
        /// <param name="traceConfigurationSignals">List of "Trace configuration signals" from Trace Configuration</param>
        public void SetSource(IObservableList<ITraceConfigurationSignal> traceConfigurationSignals)
        {
            // Detach from any previous source first so its change events no longer reach this
            // list.
            RemoveSource();
            m_TraceConfigurationSignals = traceConfigurationSignals;
            m_TraceConfigurationSignals.CollectionChanged += OnTraceConfigurationSignalListChanged;

            // Disposes and clears existing entries before rebuilding from the new source, so the
            // list mirrors only the current source.
            OnClear();
            foreach (var signal in traceConfigurationSignals.Where(IsSupportedSignal))
            {
                AddSignal(signal);
            }
        }

        /// <summary>
        /// Cleanup the source ctrl list
        /// </summary>
        public void RemoveSource()
        {
            // Safe to call repeatedly; does nothing when no source is attached.
            if (m_TraceConfigurationSignals != null)
            {
                m_TraceConfigurationSignals.CollectionChanged -= OnTraceConfigurationSignalListChanged;
                m_TraceConfigurationSignals = null;
            }
        }

        /// <summary>
        /// Reset the list
        /// </summary>
        protected override void OnClear()
        {
            // Every entry is disposed before the base clear drops the references.
            foreach (var dcs in this)
            {
                dcs.Dispose();
            }
            base.OnClear();
        }

        /// <summary>
        /// Remove an item
        /// </summary>
        /// <param name="item">item to remove</param>
        protected override bool OnRemove(DeviceConfigurationSignal item)
        {
            // The entry is disposed before it leaves the list, because this list owns the entries
            // it creates.
            item.Dispose();
            return base.OnRemove(item);
        }

        /// <summary>
        /// add signal
        /// </summary>
        /// <param name="signal">ITraceConfigurationSignal to add</param>
        private void AddSignal(ITraceConfigurationSignal signal)
        {
            // The editable flag handed to each entry is the inverse of the read-only setting.
            OnAdd(new DeviceConfigurationSignal(m_Services, signal, m_UseIdents, !m_ReadOnly));
        }

        /// <summary>
        /// Remove signal
        /// </summary>
        /// <param name="signal">ITraceConfigurationSignal to remove</param>
        private void RemoveSignal(ITraceConfigurationSignal signal)
        {
            // Entries are matched by SignalId rather than by reference, since each entry wraps its
            // own device signal object; if none matches, dcs is null.
            var dcs = this.FirstOrDefault(s => s.Signal.SignalId == signal.SignalId);
                
            if (dcs != null)
            {
                OnRemove(dcs);
            }
        }

        /// <summary>
        /// Returns if signal is not a toggle record signal
        /// </summary>
        /// <param name="signal">ITraceConfigurationSignal to check</param>
        /// <returns>true if signal is not a toggle record signal</returns>
        private bool IsSupportedSignal(ITraceConfigurationSignal signal)
        {
            // Calculated record signals are left out everywhere; the Add, Remove and Move branches
            // all filter with this test.
            return !(signal is ICalculatedRecordSignal);
        }

        /// <summary>
        /// This handler is invoked when the source list changes
        /// According to the changes made, adds, removes or moves the matching signals
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event args</param>
        private void OnTraceConfigurationSignalListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var el in e.NewItems)
                {
                    var add = el as ITraceConfigurationSignal;
                    // Items that are not trace configuration signals are skipped without error.
                    if (add != null && IsSupportedSignal(add))
                    {
                        AddSignal(add);
                    }
                }
            }
            else if (!m_ReadOnly && e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object o in e.OldItems)
                {
                    var remove = o as ITraceConfigurationSignal;
                    if (remove != null && IsSupportedSignal(remove))
                    {
                        RemoveSignal(remove);
                    }
                }
            }
            else if (!m_ReadOnly && e.Action == NotifyCollectionChangedAction.Move)
            {
                foreach (object o in e.OldItems)
                {
                    var item = o as ITraceConfigurationSignal;
                    if (item != null && IsSupportedSignal(item))
                    {
                        // The target index counts only non-calculated signals, matching this list,
                        // which never holds calculated record signals; e.g. with source [A, Calc,
                        // B], B maps to index 1.
                        int index = m_TraceConfigurationSignals.Where(s => !(s is ICalculatedRecordSignal)).IndexOf(item);
                        var dcs = this.FirstOrDefault(el => el.Signal.SignalId == item.SignalId);
                        OnMove(dcs, index);
                    }
                }
            }
        }
    }
}
