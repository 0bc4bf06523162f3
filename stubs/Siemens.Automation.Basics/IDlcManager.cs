// Stands in for the host framework's Siemens.Automation.Basics.IDlcManager.
namespace Siemens.Automation.Basics
{
    public interface IDlcManager
    {
    }
}
