namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    /// <summary>
    /// Represents a change of a CompileUnit.
    /// </summary>
    public interface IIecplObjectChange
    {
        /// <summary>
        /// Gets the type of change on the CompileUnit.
        /// </summary>
        IecplObjectChangeTypes ChangeTypes { get; }

        /// <summary>
        /// Gets the changed IECPLObject.
        /// </summary>
        IIECPLObject ChangedObject { get; }
    }
}
