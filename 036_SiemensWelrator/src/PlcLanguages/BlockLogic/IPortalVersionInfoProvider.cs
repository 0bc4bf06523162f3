using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Common.Attributes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provider interface for getting Version Info
    /// </summary>
    public interface IPortalVersionInfoProvider
    {
        /// <summary>
        /// Gets the Version Info (default or current, if existing)
        /// </summary>
        /// <param name="returnDefaultIfMissing">return default version info, in case thet there is no version info provided</param>
        /// <returns>The Version Info</returns>
        byte[] GetVersionInfo(bool returnDefaultIfMissing = true);
    }
}
