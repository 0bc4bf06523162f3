/*
 * Tries to find the device core object for a given tag object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.HWCN
{
    public interface IHwcnDeviceProvider
    {
        ICoreObject TryGetDeviceFromTag(ICoreObject coreObject);
    }
}
