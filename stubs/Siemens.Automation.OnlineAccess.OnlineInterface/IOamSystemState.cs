// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface interface IOamSystemState, the system
// state list of a connected device, read record by record (by the list's id and index).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamSystemState
    {
        IOamSystemStateRecord CreateRecord(int id, int index);
    }
}
