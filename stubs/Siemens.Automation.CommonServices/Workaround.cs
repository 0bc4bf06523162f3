// Stands in for the host framework's Siemens.Automation.CommonServices class Workaround, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public class Workaround
    {
        /// <summary>The framework's unit-test breaker; the openness files name it by an alias and call nothing of it.</summary>
        public static class UnitTestBreaker
        {
        }
    }
}
