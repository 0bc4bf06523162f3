// Stand-in for the host framework: Siemens.Automation.CommonServices.Undo enum RollbackStrategy, how an editor gets back
// to the object's state when a change is rolled back (CloseReopen: it closes and opens the object again).
namespace Siemens.Automation.CommonServices.Undo
{
    public enum RollbackStrategy
    {
        CloseReopen
    }
}
