using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oms
{
    /// <summary>
    /// Context for OMS feedback generation
    /// </summary>
    internal interface IOmsFeedbackContext
    {
        /// <summary>
        /// Logs a given OMS error
        /// </summary>
        void LogOmsError(Error omsError);
    }
}
