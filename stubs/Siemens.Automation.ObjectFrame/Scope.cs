// Stands in for the host framework's Siemens.Automation.ObjectFrame enum Scope: how far a copy or move operation
// reaches (the objects alone, their instances, their transitive closure, a document, the library), with the
// members the PLC languages and the safety parts name.
namespace Siemens.Automation.ObjectFrame
{
    public enum Scope
    {
        None,
        SCOPE_INSTANCE,
        TransitiveClosure,
        Document,
        Library
    }
}
