/*
 * Assigns fixed numeric codes to start info event classes, mostly consecutive from 0.
 */
namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// The class of a start info event.
    /// </summary>
    public enum EventClass {
        NoDef = 0,
        StandardOB = 1,
        SyncErrorOB = 2,
        ASyncErrorOB = 3,
        OModeTransitionEvent = 4,
        OModeSequenceEvent = 5,
        ComEvent = 6,
        HFSystemEvent = 7,
        DiagnosticData = 8,
        UserDiagnosticEvent = 9,
        FreeDef1 = 10,
        FreeDef2 = 11,
        /// <summary>
        /// Values 12 to 14 have no name, so casting one of them gives an unnamed enum value.
        /// </summary>
        NotCPU = 15,
    }
}
