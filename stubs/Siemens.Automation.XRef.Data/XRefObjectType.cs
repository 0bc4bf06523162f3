// Stands in for the host framework's Siemens.Automation.XRef.Data enum XRefObjectType, as the PLC languages name it:
// the kind of a cross-referenced object (the PLC languages cast their own kinds to it).
namespace Siemens.Automation.XRef.Data
{
    public enum XRefObjectType
    {
        Unspecified = 0,
        /// <summary>The symbol entries recorded for a source location.</summary>
        Symbol = 1,
    }
}
