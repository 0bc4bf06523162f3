// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandUIUpdate.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandUIUpdate
    {
        bool Enabled { get; set; }
    }
}
