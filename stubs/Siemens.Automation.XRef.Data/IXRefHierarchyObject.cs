// Stands in for the host framework's Siemens.Automation.XRef.Data interface IXRefHierarchyObject, as the PLC languages name it.
namespace Siemens.Automation.XRef.Data
{
    public interface IXRefHierarchyObject
    {
    }
}
