/*
 * Caches a flag that a valid license was found, so later license checks return early.
 */
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class OpnsLicenseCheckCacheDlc : DlcBase, IOpnsLicenseCheckCache
    {
        public bool ValidLicenseFound { get; set; }

        public OpnsLicenseCheckCacheDlc()
        {
        }
    }
}
