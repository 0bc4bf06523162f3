/*
 * Set and Unset act on the same module argument as a matching pair.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Common
{
    internal interface ISharedAssignmentBrowsingParameterSetter
    {
        void Set(ICoreObject module);

        void Unset(ICoreObject module);
    }
}
