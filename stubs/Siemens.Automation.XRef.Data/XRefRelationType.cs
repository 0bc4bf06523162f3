// Stands in for the host framework's Siemens.Automation.XRef.Data enum XRefRelationType, as the PLC languages name it.
namespace Siemens.Automation.XRef.Data
{
    public enum XRefRelationType
    {
        Use,
        Uses,
        UsedBy,
        Call,
        Direct,
        Instantiation,
        Method,
        ObjectStructure,
        HW,
        SW,
        Iecpl,
        AComponent,
        UsedByRelation,
        // As the cross-reference of the PLC languages names them.
        Used,
        UsedByBlockInterface,
        Unknown,
    }
}
