namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Coded signal types of an F-Driver
    /// </summary>
    public enum FDriverCodSigType
    {
        /// <summary>
        /// No signal
        /// </summary>
        None = 0,
        /// <summary>
        /// Bool input signal
        /// </summary>
        SignalInputBool = 1,
        /// <summary>
        /// Int input signal
        /// </summary>
        SignalInputInt = 2,
        /// <summary>
        /// DInt input signal
        /// </summary>
        SignalInputDInt = 3,
        /// <summary>
        /// Bool output signal
        /// </summary>
        SignalOutputBool = 4,
        /// <summary>
        /// Int output signal
        /// </summary>
        SignalOutputInt = 5,
        /// <summary>
        /// DInt output signal
        /// </summary>
        SignalOutputDInt = 6,
        /// <summary>
        /// Input qualifier
        /// </summary>
        QbadInput = 7,
        /// <summary>
        /// Output qualifier
        /// </summary>
        QbadOutput = 8
    }
}
