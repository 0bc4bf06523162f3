/*
 * Declares two string lookups for a core object: a general string form and its name.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command
{
    internal interface ICoreObjectPNUtilitiesFacade
    {
        string GetString(ICoreObject coreObject);
        string GetName(ICoreObject coreObject);
    }
}
