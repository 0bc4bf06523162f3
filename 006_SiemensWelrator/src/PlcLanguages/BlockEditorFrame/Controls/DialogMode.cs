namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{  
    /// <summary>
    /// Enum for dialog mode.
    /// </summary>
    public enum DialogMode
    {
        /// <summary>
        /// Network line dialog in LCA.
        /// </summary>
        NetworkLine,
        
        /// <summary>
        /// Line dialog in waypoint list.
        /// </summary>
        LineOnly,

        /// <summary>
        /// Line dialog in method editor.
        /// </summary>
        MethodLine,
    }
}
