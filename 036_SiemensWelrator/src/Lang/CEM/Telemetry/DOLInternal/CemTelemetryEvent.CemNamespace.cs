namespace Siemens.Welrator.Lang.Cem.Telemetry.DOLInternal
{
    /// <summary>
    /// These values are reported as event ids, so existing numbers must not be renumbered or
    /// reused. The gaps (4, 5, 16 to 19, 27 to 29, 31) are left unused on purpose.
    /// </summary>
    public enum CemTelemetryEvent
    {
        Ignore = 0,
        Compile = 1,
        OnlineHelpRequested = 2,
        ZoomFactorChanged = 3,
        NavigateToIntersection = 6,
        MonitoringStateChanged = 7,
        OnlineStateChanged = 8,
        // Intersection Dialog closed
        EditIntersectionDialogClosed = 9,

        /// <summary>
        /// Cause/Effects: Delete, Create (Add, ContextMenu, Paste, Drop, TaskCard) and IntersectionChanged (Keyboard, TaskCard, ContextMenu, Paste, Drop, Dialog)
        /// - used: FLGD06PropertiesController.TelemetryGroup + Name
        /// - used: CemIntersectionEditor._telemetry
        /// - used: TaskAddIntersection_OutputSel, TaskAddIntersection_FuncOperandSel
        /// - removed: CausesTaskTileController, EffectsTaskTileController
        /// - papered-over: FLGD06CauseController/FLGD06EffectController [IntersectionColumnContextMenu]EventRequired
        /// - newly: EditIntersectionDialog, _changingKeyboard, [Block]EditIntersectionDialog_ChangingDialog,
        ///          TaskAddOutput_MovedSelectedIdxChanged, TaskAddOutput_SelectedInstrChanged,
        ///          TaskLinkOperand_EditingFinishing
        ///          TaskAddOutputOld_Option3Checked
        /// </summary>
        /// <remarks>
        /// Was never reported: 4, 5, 27 - 29
        /// Was absent: 16 - 19
        /// </remarks>
        CauseEffectDeleted = 10,
        CauseEffectCreatedByAddNewButton = 11,
        CauseEffectCreatedByContextMenu = 12,
        CauseEffectPasted = 13,
        CauseEffectDropped = 14,
        CauseEffectCreatedByTaskCard = 15,
        IntersectionChangedByKeyboard = 20,
        IntersectionChangedByTaskCard = 21,
        IntersectionChangedByContextMenu = 22,
        IntersectionChangedByPaste = 23,
        IntersectionChangedByDrop = 24,
        IntersectionChangedByDialog = 25,
        IntersectionDeleted = 26,
        // Not to be used for now
        IntersectionColumnAdded = 30,
        IntersectionColumnDropped = 32,
        IntersectionColumnPasted = 33,
        IntersectionColumnDeleted = 34
    }
}
