/*
 * Instance wrapper over the core object extension methods, so callers reach GetString and GetName
 * through the ICoreObjectPNUtilitiesFacade interface instead of through static calls.
 */
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command
{
    internal class CoreObjectPNUtilitiesFacade : ICoreObjectPNUtilitiesFacade
    {
        public string GetString(ICoreObject coreObject)
        {
            // A null object yields an empty string from the extension.
            return coreObject.GetString();
        }

        public string GetName(ICoreObject coreObject)
        {
            return coreObject.GetName();
        }
    }
}
