// Stands in for the host framework's object frame: the factory of a generated structure type.
namespace Siemens.Automation.ObjectFrame.Private
{
    public interface IStructureFactory
    {
        object CreateStructure();
    }
}
