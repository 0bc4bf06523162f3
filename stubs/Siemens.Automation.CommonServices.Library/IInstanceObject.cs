// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IInstanceObject, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IInstanceObject : ILogicObject
    {
    }
}
