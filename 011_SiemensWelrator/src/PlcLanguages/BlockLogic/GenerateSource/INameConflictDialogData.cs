#region Using Directive

#endregion  Using Directive

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// interface hold the state of the name conflict dialog box
    /// </summary>
    internal interface INameConflictDialogData
    {
        /// <summary>
        /// Gets or sets the import behaviour.
        /// </summary>
        /// <value>The import behaviour.</value>
        ImportBehaviour ImportBehaviour { get; set; }
    }

    /// <summary>
    /// Undefined means the user has not chosen yet.
    /// </summary>
    public enum ImportBehaviour
    {
        Undefined,
        Replace,
        Rename        
    }
}
