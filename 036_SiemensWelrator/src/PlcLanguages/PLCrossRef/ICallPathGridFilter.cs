using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.XRef.BL;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Interface for the call path grid filter.
    /// </summary>
    public interface ICallPathGridFilter
    {
        /// <summary>
        /// Gets the current call path depth.
        /// </summary>
        int CallPathDepth { get; }
    }
}
