namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Enum that represents the reason for updating an mdd file of a hardware project.
    /// </summary>
    public enum MddVersionUpdateEventAction
    {
        /// <summary>
        /// Updated on ControllerExchanged event (OnlinePlc changed) in hardware editor.
        /// </summary>
        PlcExchange = 1,
        /// <summary>
        /// Updated on Second handler exchange
        /// </summary>
        CardReaderExchange = 2,
        /// <summary>
        /// Updated on download
        /// </summary>
        Download = 3,
        /// <summary>
        /// Updated on Online state changed
        /// </summary>
        OnlineStateChanged = 4,
        /// <summary>
        /// Updated on undo/redo plc exchanged
        /// </summary>
        PlcExchangeUndoRedo = 5,
        /// <summary>
        /// Internal plc exchange fired by SPL.
        /// </summary>
        PlcExchangeInternal = 6,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        UpdateDependingProjectVersion_ChangeDetected = 7,
        INIT_MDD_FROM_TARGET_DATA = 8,
        INIT_MDD_AND_UPDATE_HANDLES = 9,
        UPDATE_PLCSCOPE_AND_INIT_MDD_AND_UPDATE_HANDLES = 10,
        PLCEXCHANGE = PlcExchange,
        PLCEXCHANGE_UNDO_REDO = PlcExchangeUndoRedo,
        PERSISTENCE_IMPORT_FINISHED = 13,
    }
}
