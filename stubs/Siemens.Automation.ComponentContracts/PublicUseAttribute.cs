// Stands in for the host framework's Siemens.Automation.ComponentContracts attribute PublicUseAttribute, as the PLC languages name it.
namespace Siemens.Automation.ComponentContracts
{
    public class PublicUseAttribute : System.Attribute
    {
    }
}
