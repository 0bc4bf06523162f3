/*
 * Declares getters for the project id, order number and object id strings.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Telemetry
{
    internal interface IProjectDataAccess
    {
        string GetProjectId();
        string GetOrderNumber();
        string ObjectId();

    }
}
