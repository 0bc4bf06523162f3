/*
 * Read-only telemetry data: the order number, project ID and CPU ID, all as strings.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Telemetry
{
    internal interface IProjectDataAccess
    {
        string OrderNumber { get; }
        string ProjectId { get; }
        string CpuId { get; }
    }
}
