namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The attributes of the PLUS tis device capabilities.
    /// </summary>
    public enum PlusCapsAttribute
    {
        OutputEnable,
        LittleEndian,
        PerfWidth,
        ReqSeqNo,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        MaxAllJobs = 4,
        MaxBreakJobs = 5,
        MaxBreakValues = 6,
        MaxDisturbJobs = 7,
        MaxEventSize = 8,
        MaxForceJobs = 9,
        MaxJobs = 10,
        MaxReqSize = 11,
        MaxResSize = 12,
        MaxStackSize = 13,
        MaxTraceMeasurements = 14,
        MaxWatchJobs = 15,
        MaxWatchJobsPerBlock = 16,
        MaxWatchValues = 17,
        NumForceValues = 18,
        NumModValues = 19,
        NumMonValues = 20,
        NumWatchValues = 21,
        SignatureInRequest = 22,
        TimestampInCodeTrigger = 23,
        TraceFeatures = 24,
        TrickyLevel = 25,
    }
}
