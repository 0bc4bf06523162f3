namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Holds information regarding content changes in an opened editor.
    /// </summary>
    public interface IContentTimestamps
    {
        /// <summary>
        /// Indicates wheather the code has been modified inside an open editor.
        /// </summary>
        bool IsCodeModified { get; }

        /// <summary>
        /// Sets or clears the flag that IsCodeModified reports.
        /// </summary>
        void SetCodeModified();
        void ResetCodeModified();
    }
}
