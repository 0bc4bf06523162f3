using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Helpers of the hardware configuration that are neither attributes nor navigation.</summary>
    public static class GeneralUtilities
    {
        /// <summary>The working context the object lives in.</summary>
        public static IWorkingContext GetWorkingContext(this IConfigBase configObject)
        {
            return configObject.HwcnBasicsFacade.WorkingContext;
        }
    }
}
