// Stands in for the host framework's Siemens.Automation.CommonServices.IMessageCell.
namespace Siemens.Automation.CommonServices
{
    public interface IMessageCell
    {
    }
}
