// Stands in for the host framework's Siemens.Automation.CommonServices.Library.CommandHandling.Openness class
// CommonExceptionFactory, as the PLC languages name it: the exceptions the engineering interface reports for common commands.
namespace Siemens.Automation.CommonServices.Library.CommandHandling.Openness
{
    public static class CommonExceptionFactory
    {
        /// <summary>An object can't be created under the name: another one has it.</summary>
        public static System.InvalidOperationException CommonCreateObjectNotUniqueException(string name)
        {
            return new System.InvalidOperationException($"The name '{name}' is not unique.");
        }
    }
}
