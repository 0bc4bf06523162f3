namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// Asks the user whether a binary value may be toggled.
    /// </summary>
    public interface IAskUserToAllowToggling
    {
        /// <summary>
        /// A false return means the binary value is not to be toggled.
        /// </summary>
        bool MayToggleBinaryValue();
    }
}
