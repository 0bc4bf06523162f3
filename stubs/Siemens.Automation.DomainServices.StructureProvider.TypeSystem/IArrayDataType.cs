// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IArrayDataType, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IArrayDataType
    {
        IDataType Type { get; }
        System.Collections.Generic.IReadOnlyList<ArrayRankBound> Bounds { get; }
    }
}
