/*
 * Toggles cross-reference performance logging and adds trace messages tied to a core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    public interface IIECPL_XRefPerformanceTrace
    {
        bool EnableCrossReferencePerformanceLogging { get; set; }

        void AddPerformanceTrace(string message, ICoreObject affectedCoreObject);
    }
}
