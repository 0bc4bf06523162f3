namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    /// <summary>
    /// The classes of the engineering objects the upload transformers read, by which the transformers are looked up:
    /// the class rids the other ASOM versions' tables (v01, v04, v09 to v12) key the same transformers by.
    /// </summary>
    public enum EsRID : uint
    {
        AccCommunicationOB = 2637,
        BlockUsesWA = 2,
        CpuRedundancyErrorOB = 2639,
        CyclicEvent = 2024,
        CyclicOB = 2640,
        DB = 2574,
        DiagnosticErrorOB = 2641,
        FB = 2578,
        FC = 2579,
        IArea = 2595,
        IoAccessErrorOB = 2642,
        IoRedundancyErrorOB = 2643,
        MArea = 2602,
        OB = 2610,
        PeripheralAccessError = 2046,
        PeripheralAccessErrorOB = 2644,
        PlcProgramChange = 8040,
        ProcessEventOB = 2645,
        ProfileEventOB = 2646,
        ProgramCycleOB = 2647,
        ProgrammingErrorOB = 2648,
        PullPlugEventOB = 2649,
        QArea = 2621,
        RackStationFailureOB = 2650,
        S7Counters = 2625,
        S7Timers = 2627,
        SWEventDefinition = 3744,
        StartupOB = 2651,
        StatusEventOB = 2652,
        SynchronousCycleEvent = 2081,
        SynchronousCycleEventOB = 2653,
        TechnologyEventOB = 2654,
        TimeDelayOB = 2655,
        TimeErrorOB = 2656,
        TimeOfDayEvent = 2099,
        TimeOfDayOB = 2657,
        TransformationEvent = 8398,
        UDT = 3932,
        UpdateEventOB = 2658,
    }
}
