// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IVersionObject, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library
{
    public interface IVersionObject : ILogicObject
    {
    }
}
