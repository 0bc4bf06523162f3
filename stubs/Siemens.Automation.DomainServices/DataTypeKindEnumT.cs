// Stands in for the host framework's Siemens.Automation.DomainServices enum DataTypeKindEnumT, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    [System.Flags]
    public enum DataTypeKindEnumT
    {
        /// <summary>A type the new symbol service tests bit by bit (globally addressable); a bit of its own.</summary>
        WELRATOR_STATIC = 1 << 0,
    }
}
