namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides a simple wrapper to supply required command data.
    /// </summary>
    public interface IInstructionData
    {
        /// <summary>
        /// Command to run, with one key/value argument.
        /// </summary>
        string CommandID { get; set; }
        string ArgumentKey { get; set; }
        string ArgumentValue { get; set; }

        /// <summary>
        /// Further arguments as a two-dimensional array.
        /// </summary>
        string[,] AdditionalArguments { get; set; }

        /// <summary>
        /// Ends the writing and hands out the data object that carries the data (e.g. for a drag).
        /// </summary>
        System.Windows.Forms.IDataObject Detach();
    }
}
