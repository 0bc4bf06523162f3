// Stands in for the host framework's Siemens.Automation.DomainServices enum AttributeState: the state bits a domain
// grid object gives an attribute (a cell) in GetAttributeState.
namespace Siemens.Automation.DomainServices
{
    [System.Flags]
    public enum AttributeState : long
    {
        None = 0,
        Readable = 1,
        Enabled = 2,
        ReadOnly = 4,
        On = 8,
        Invalid = 16,
    }
}
