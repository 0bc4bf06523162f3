// Stands in for the host framework's Siemens.Automation.DomainServices enum TagFilterSimpleOperator: the
// comparison a simple tag filter of the tag service applies (the PLC languages pass it on, naming no member).
namespace Siemens.Automation.DomainServices
{
    public enum TagFilterSimpleOperator
    {
    }
}
