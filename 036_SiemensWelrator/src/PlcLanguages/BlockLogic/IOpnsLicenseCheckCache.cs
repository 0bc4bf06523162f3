/*
 * Exposes one bool flag that callers may read and also set.
 */
using Siemens.Automation.Features;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IOpnsLicenseCheckCache
    {
        bool ValidLicenseFound { get; set; }
    }
}
