// Stands in for the host framework's object frame: the factory of a generated array type.
namespace Siemens.Automation.ObjectFrame.Private
{
    public interface IArrayFactory
    {
        CoreArray CreateArray();

        CoreArrayBuffer CreateArrayBuffer();
    }
}
