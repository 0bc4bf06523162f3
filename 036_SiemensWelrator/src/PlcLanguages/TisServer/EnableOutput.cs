namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// Whether the outputs of a device are enabled.
    /// </summary>
    public enum EnableOutput {
        /// <summary>
        /// Automatic is a third state beside enabled and disabled.
        /// </summary>
        Disabled = 0,
        Enabled = 1,
        Automatic = 2,
    }
}
