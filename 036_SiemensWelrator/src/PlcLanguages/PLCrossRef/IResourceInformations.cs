using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Main;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public interface IResourceInformations
    {
        /// <summary>
        /// Returns the maximum of retentive memory values of all retentive memory
        /// objects which are configured with offset '0'.
        /// </summary>
        int GetMaxRetentiveValue(ICoreObject plc); // CPU

        /// <summary>
        /// Compare with GetMaxRetentiveValue to find out whether retentive memory is exceeded.
        /// </summary>
        int GetUsedRetentiveMemory(ICoreObject plc); // CPU

        /// <summary>
        /// Result of the range check on used memory against what is available.
        /// </summary>
        MemoryNotInRange CheckIfUsedMemoryInRange(ICoreObject plc);
    }
}
