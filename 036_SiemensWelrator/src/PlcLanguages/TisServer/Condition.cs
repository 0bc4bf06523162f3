namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// The operating condition of a device.
    /// </summary>
    public enum Condition {
        /// <summary>
        /// Values are explicit. Halt and Run each have variants for data, messages and TiS.
        /// </summary>
        Undef = 0,
        Stop = 1,
        Start = 2,
        Run = 3,
        Halt = 4,
        Defect = 5,
        HaltData = 6,
        HaltMsg = 7,
        HaltTis = 8,
        RunMsg = 9,
        RunTis = 10,
    }
}
