namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// The identifier of a start info event.
    /// </summary>
    public enum EventIdentifier {
        /// <summary>
        /// Each identifier is a power of two, so they can be tested as separate bits; None is 0.
        /// </summary>
        None = 0,
        EventComing = 1,
        DiagBuffer = 2,
        IntError = 4,
        ExtError = 8,
    }
}
