// Stands in for the host framework's object frame: the factory of a generated enumeration type.
namespace Siemens.Automation.ObjectFrame.Private
{
    public interface IEnumerationFactory
    {
        object CreateEnumeration(int value);
    }
}
