// Stands in for the host framework's Siemens.Automation.DomainServices AttributeState: the state bits a domain grid
// object gives an attribute (a cell) in GetAttributeState, as longs to combine with its result.
namespace Siemens.Automation.DomainServices
{
    public static class AttributeState
    {
        public const long None = 0;
        public const long Readable = 1;
        public const long Enabled = 2;
        public const long ReadOnly = 4;
        public const long On = 8;
        public const long Invalid = 16;
    }
}
