using System;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    /// <summary>
    /// Event arguments containing rebound vatItems due to monitoring
    /// </summary>
    public class MonitorItemChangeResultArgs : EventArgs
    {
        /// <summary>
        /// Carries no data, so it only signals that items changed.
        /// </summary>
        public MonitorItemChangeResultArgs()
        {
        }
    }

    /// <summary>
    /// Event arguments for state changes of observed VAT monitoring.
    /// </summary>
    public class MonitorStateChangeResultArgs : EventArgs
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorStateChangeResultArgs"/> class.
        /// </summary>
        /// <param name="monitorState">State of the monitor.</param>
        public MonitorStateChangeResultArgs(MonitorState monitorState)
        {
            // ChangedMonitorItems stays null when this overload is used.
            MonitorState = monitorState;
        }
        /// <summary>
        /// Gets the current monitor state.
        /// </summary>
        public MonitorState MonitorState { get; }

        /// <summary>
        /// Gets the changed monitor items.
        /// </summary>
        /// <value>The changed monitor items.</value>
        public System.Collections.Generic.IList<IVatMonitorItem> ChangedMonitorItems { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorStateChangeResultArgs"/> class.
        /// </summary>
        /// <param name="monitorState">State of the monitor.</param>
        /// <param name="changedItems">The list of changed monitor items</param>
        public MonitorStateChangeResultArgs(MonitorState monitorState, System.Collections.Generic.IList<IVatMonitorItem> changedItems)
        {
            MonitorState = monitorState;
            // The list is stored as given, not copied, and may be null.
            ChangedMonitorItems = changedItems;
        }
    }
}
