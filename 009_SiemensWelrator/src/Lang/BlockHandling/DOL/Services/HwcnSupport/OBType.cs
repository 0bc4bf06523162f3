namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport
{
    /// <summary>
    /// The kind of an OB as the hardware configuration sorts them (OBInfo derives it from the OB's subtype and number;
    /// Undefined when none fits).
    /// </summary>
    public enum OBType
    {
        Undefined,
        ProgramCycle,
        TimeOfDayInterrupt,
        TimeDelayInterrupt,
        CyclicInterrupt,
        HardwareProcessInterrupt,
        PositionDataInterrupt,
        IsochronousInterrupt,
        SynchronousCycleInterrupt,
        IpoInterrupt,
        RedundancyErrorInterrupt,
        DeviceRelatedOB,
        DiagnoseInterrupt,
        LookAhead,
        Transformation,
        StartupType,
        SynchronousError,
        AsynchronousError,
        NativeInterrupt
    }
}
