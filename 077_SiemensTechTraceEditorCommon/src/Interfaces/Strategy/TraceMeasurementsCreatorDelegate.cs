namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>Creates the measurement logics for the measurement ids found on a device, grouped by recording period.</summary>
    public delegate ITraceDeviceMeasurementLogic[] TraceMeasurementsCreatorDelegate(System.Collections.Generic.IDictionary<string, System.Collections.Generic.ICollection<string>> traceMeasurementIdsPerPeriod);
}
