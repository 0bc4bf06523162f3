// Stands in for the host framework's Siemens.Automation.Basics enum WorkingContextScope: the kinds of working context
// whose names a working context's Scope carries (the safety printing compares the scope with them).
namespace Siemens.Automation.Basics
{
    public enum WorkingContextScope
    {
        LifelistContext,
        IecPlcSimulation,
    }
}
