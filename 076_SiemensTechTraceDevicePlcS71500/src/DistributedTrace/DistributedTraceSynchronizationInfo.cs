/*
 * Holds the synchronization data of a distributed trace: the IsIrt flag, the synchronization
 * timestamp and the end-trigger timestamp, both in nanoseconds. It also relays an end-trigger
 * notification that subscribers reach only through the interface.
 */
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy;
using System;

namespace Siemens.TechTrace.Device.Plc.S71500.DistributedTrace
{
    internal class DistributedTraceSynchronizationInfo : IDistributedTraceSynchronizationInfo
    {
        public bool IsIrt { get; set; }
        
        /// <summary>
        /// Time Stamp of the synchronization[ns]
        /// </summary>
        public ulong SynchronizationTimestamp { get; set; }

        /// <summary>
        /// Timestamp when the stop of the own configuration occurred [ns].
        /// </summary>
        public ulong EndTriggerTimestamp { get; set; }

        /// <summary>
        /// The backing event is private. Handlers can attach only through the explicit interface
        /// event below, and only InvokeEndTriggerOccured raises it.
        /// </summary>
        private event EventHandler EndTriggerOccured;
        event EventHandler IDistributedTraceSynchronizationInfo.EndTriggerOccured
        {
            add
            {
                EndTriggerOccured += value;
            }
            remove
            {
                EndTriggerOccured -= value;
            }
        }

        public void InvokeEndTriggerOccured()
        {
            BusinessLogicHelper.FireEventSafe(this, EndTriggerOccured, EventArgs.Empty);
        }
    }
}
