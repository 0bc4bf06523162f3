/*
 * Manages the measurements stored on a device: Initialize receives a creator that builds
 * measurement logics from ids grouped per period, plus a deleter, and the bulk calls report one
 * TraceDeviceResult for a whole set while feeding a progress object.
 */
namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The measurements a device keeps (memory card): list, create, upload and remove them.</summary>
    public interface ITraceDeviceStrategyMeasurements
    {
        bool Initialize(TraceMeasurementsCreatorDelegate traceMeasurementsCreator, System.Action<ITraceDeviceMeasurementLogic> traceMeasurementDeleter);
        ITraceDeviceMeasurementLogic CreateMeasurementLogic();
        bool TryGetMeasurements();
        /// <summary>
        /// Besides success and failure, Cancel is a possible result.
        /// </summary>
        Siemens.TechTrace.Editor.Interfaces.Strategy._Enums.TraceDeviceResult BulkUpload(System.Collections.Generic.IEnumerable<ITraceDeviceMeasurementLogic> measurements, Siemens.TechTrace.Editor.Interfaces.IProgress progress);
        Siemens.TechTrace.Editor.Interfaces.Strategy._Enums.TraceDeviceResult BulkRemove(System.Collections.Generic.IEnumerable<ITraceDeviceMeasurementLogic> measurements, Siemens.TechTrace.Editor.Interfaces.IProgress progress);
    }
}
