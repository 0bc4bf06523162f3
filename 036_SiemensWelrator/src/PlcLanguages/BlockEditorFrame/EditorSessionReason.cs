namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Says why editor state is being saved or restored. The numeric values are explicit, so keep
    /// them stable.
    /// </summary>
    public enum EditorSessionReason
    {
        /// <summary>
        /// changes stored in the layout file (*.lay)
        /// e.g. zoom, position of the viewscrollers, properties of the variabletable, ...
        /// </summary>
        SaveWindowSettings = 0,

        /// <summary>
        /// save information for undo/redo such as the current focused dockcontrol.
        /// the changes are stored in varaible m_ObjectViewData (not in *.lay)
        /// </summary>
        UndoRedo = 1,

        /// <summary>
        /// information about the current cursor position such as caret position,
        /// position, field He, ...
        /// the changes made by RestoreLastSelection will stored in the object database not in (*.lay)!
        /// </summary>
        RestoreLastSelection = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ChangeEditor = 3,
        Close = 4,
        FocusChange = 5,
        FullTextChange = 6,
        SessionSave = 7,
        Shutdown = 8,
        ViewSwitch = 9,
    }
}
