// Stand-in for the host framework: Siemens.Automation.CommonServices interface IReplaceCommandObject, which an object
// implements to name another object a command runs on instead of itself.
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    public interface IReplaceCommandObject
    {
        /// <summary>The object the command of the id runs on in place of the original one.</summary>
        object ReplaceCommandObject(object originalCommandObject, string commandId, NameObjectCollection arguments);
    }
}
