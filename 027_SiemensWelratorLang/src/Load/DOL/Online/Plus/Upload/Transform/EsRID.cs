namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    /// <summary>
    /// The classes of the engineering objects the upload transformers read, by which the transformers are looked up.
    /// </summary>
    public enum EsRID : uint
    {
        AccCommunicationOB = 1,
        BlockUsesWA = 2,
        CpuRedundancyErrorOB = 3,
        CyclicEvent = 4,
        CyclicOB = 5,
        DB = 6,
        DiagnosticErrorOB = 7,
        FB = 8,
        FC = 9,
        IArea = 10,
        IoAccessErrorOB = 11,
        IoRedundancyErrorOB = 12,
        MArea = 13,
        OB = 14,
        PeripheralAccessError = 15,
        PeripheralAccessErrorOB = 16,
        PlcProgramChange = 17,
        ProcessEventOB = 18,
        ProfileEventOB = 19,
        ProgramCycleOB = 20,
        ProgrammingErrorOB = 21,
        PullPlugEventOB = 22,
        QArea = 23,
        RackStationFailureOB = 24,
        S7Counters = 25,
        S7Timers = 26,
        SWEventDefinition = 27,
        StartupOB = 28,
        StatusEventOB = 29,
        SynchronousCycleEvent = 30,
        SynchronousCycleEventOB = 31,
        TechnologyEventOB = 32,
        TimeDelayOB = 33,
        TimeErrorOB = 34,
        TimeOfDayEvent = 35,
        TimeOfDayOB = 36,
        TransformationEvent = 37,
        UDT = 38,
        UpdateEventOB = 39,
    }
}
