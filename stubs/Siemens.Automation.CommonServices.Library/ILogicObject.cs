// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface ILogicObject, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library
{
    public interface ILogicObject
    {
        ICoreObject CoreObject { get; }
    }
}
