namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    /// <summary>
    /// The classes of the AS object model the upload transformers tell apart: the class rids the other ASOM versions'
    /// tables key the same transformers by; ME is the bit memory area's object (rid 82, as the PLC content's areas
    /// give it).
    /// </summary>
    public enum RID_DEM : uint
    {
        ACC_OB = 2637,
        CYCLIC_INTR = 2024,
        CYCL_OB = 2640,
        DB = 2574,
        DIAG_OB = 2641,
        DIAG_OBJECT = 2610,
        EA = 7,
        ESDEF_PROG_OB = 2648,
        ES_DEF = 3744,
        ES_PROG_OB_SHAPE = 10,
        FB = 2578,
        FC = 2579,
        IOAC_OB = 2642,
        ME = 82,
        MPB = 2602,
        P = 16,
        PB = 17,
        PN = 18,
        PRAC_OB = 2644,
        PRAC_ST = 2046,
        PROC_EVENT_OB = 2645,
        PROFILE_OB = 2646,
        PROGRAM_CYCLE_OB = 2647,
        PULLPLUG_OB = 2649,
        QC = 2625,
        QPB = 2595,
        QPN = 2621,
        QT = 2627,
        RACK_OB = 2650,
        REDCPU_OB = 2639,
        REDCY_OB = 2653,
        REDIO_OB = 2643,
        STARTUP_OB = 2651,
        STATUS_OB = 2652,
        SYNC_CYC = 2081,
        TD_OB = 2655,
        TECH_EVENT_OB = 2654,
        TIMEERROR_OB = 2656,
        TODEV_ST = 2099,
        TOD_OB = 2657,
        UDT = 3932,
        UPDT_OB = 2658,
    }
}
