namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// The quality of a call path.
    /// </summary>
    public enum CallPathQuality {
        /// <summary>
        /// Selects the level of detail that CreateCallPath uses to build the call path.
        /// </summary>
        Simple = 0,
        Extended = 1,
    }
}
