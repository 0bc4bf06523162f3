// Stands in for the host framework's Siemens.Automation.Onl.BackEnd.GlobalServices interface ICachedBlocksManager, as the PLC languages name it (the online back end's manager of cached blocks).
namespace Siemens.Automation.Onl.BackEnd.GlobalServices
{
    public interface ICachedBlocksManager
    {
    }
}
