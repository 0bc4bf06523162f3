namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// Selects the code address of the break data.
    /// </summary>
    public enum CodeAddressNumber {
        /// <summary>
        /// Chooses which of the two code addresses GetCodeAddress returns.
        /// </summary>
        Current = 0,
        Next = 1,
    }
}
