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
        QbadOutput = 8,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Bool = 9,
        BoolInput = 10,
        BoolOutput = 11,
        DWInput = 12,
        DWOutput = 13,
        FDrvTxt = 14,
        F_DI = 15,
        F_DO = 16,
        F_IN = 17,
        F_OU = 18,
        F_SIM = 19,
        WordInput = 20,
        WordOutput = 21,
    }
}
