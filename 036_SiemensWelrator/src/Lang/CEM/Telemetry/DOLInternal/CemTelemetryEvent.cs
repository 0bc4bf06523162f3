namespace Siemens.Welrator.Lang.CEM.Telemetry.DOLInternal
{
    /// <summary>
    ///     telemetry events for CEM. Format and values must be defined with UX Team.
    /// </summary>
    /// <remarks>
    ///     As agreed with UX Team, we only want to log dedicated events. The specific event has to be filtered inside CEM code.
    /// </remarks>
    public enum CemTelemetryEvent
    {
        /// <summary>
        /// Used for test purposes
        /// </summary>
        Ignore = 0,

        /// <summary>
        /// Event for compiling
        /// </summary>
        Compile = 1,

        /// <summary>
        /// Event for requesting online help
        /// </summary>
        OnlineHelpRequested = 2,

        /// <summary>
        /// Event for a changed zoom factor
        /// </summary>
        ZoomFactorChanged = 3,

        /// <summary>
        /// Event for navigation to intersection
        /// </summary>
        NavigateToIntersection = 6,

        /// <summary>
        /// Event for a monitoring state change
        /// </summary>
        MonitoringStateChanged = 7,

        /// <summary>
        /// Event for an online state change
        /// </summary>
        OnlineStateChanged = 8,


        // Cause & Effect
        // // Create Cause & Effect:

        /// <summary>
        /// Event for closing edit intersection dialog
        /// </summary>
        EditIntersectionDialogClosed = 9,

        /// <summary>
        /// Event for deleting a cause & effect
        /// </summary>
        CauseEffectDeleted = 10,

        /// <summary>
        /// Event for creating the first cause & effect by clicking the 'add new' - button
        /// </summary>
        CauseEffectCreatedByAddNewButton = 11,

        /// <summary>
        /// Event for creating the first cause & effect by right clicking to context menu
        /// </summary>
        CauseEffectCreatedByContextMenu = 12,

        /// <summary>
        /// Event for creating the first cause & effect by pasting to context menu
        /// </summary>
        CauseEffectPasted = 13,

        /// <summary>
        /// Event for creating the first cause & effect by dropping a variable
        /// </summary>
        CauseEffectDropped = 14,

        /// <summary>
        /// Event for creating the first cause & effect via task card
        /// </summary>
        CauseEffectCreatedByTaskCard = 15,

        // // Create Intersections:

        /// <summary>
        /// Event for creating a new intersection with arrow keys
        /// </summary>
        IntersectionChangedByKeyboard = 20,

        /// <summary>
        /// Event for creating a new intersection task card
        /// </summary>
        IntersectionChangedByTaskCard = 21,

        /// <summary>
        /// Event for creating a new intersection by using context menu
        /// </summary>
        IntersectionChangedByContextMenu = 22,

        /// <summary>
        /// Event for creating a new intersection by pasting
        /// </summary>
        IntersectionChangedByPaste = 23,

        /// <summary>
        /// Event for creating a new intersection by dropping a variable onto an intersection site
        /// </summary>
        IntersectionChangedByDrop = 24,

        /// <summary>
        /// Event for creating/editing intersections via dialog
        /// </summary>
        IntersectionChangedByDialog = 25,

        /// <summary>
        /// Event for deleting an intersection
        /// </summary>
        IntersectionDeleted = 26,

        // // Edit Intersections:

        /// <summary>
        /// Event for adding an intersection column
        /// </summary>
        IntersectionColumnAdded = 30,

        /// <summary>
        /// Event for dropping a column onto another column
        /// </summary>
        IntersectionColumnDropped = 32,

        /// <summary>
        /// Event for pasting an intersection column
        /// </summary>
        IntersectionColumnPasted = 33,

        /// <summary>
        /// Event for deleting an intersection column
        /// </summary>
        IntersectionColumnDeleted = 34,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        _NOT_SET = 35,
        }
    /// <summary>
    /// The numeric values are fixed and not contiguous (4, 5, 16 to 19, 27 to 29 and 31 are
    /// unused), so a new event must take an unused number and existing ones must never be
    /// renumbered. Filtering to the dedicated events happens in the calling code, not here.
    /// </summary>
    public interface ICemTelemetryEventSource
    {
        /// <summary>
        /// Writes one event together with its payload. The payload type is chosen by the caller, so
        /// the format of each event's data is agreed per call site.
        /// </summary>
        void WriteData<T>(CemTelemetryEvent @event, T data);

        /// <summary>
        /// Callers can check this before building a payload, so the work is skipped when telemetry
        /// is off.
        /// </summary>
        bool IsEnabled();
    }
}
