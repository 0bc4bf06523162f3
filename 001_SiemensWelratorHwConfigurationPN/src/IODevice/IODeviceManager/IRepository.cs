/*
 * Looks up a core object by its string id.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    internal interface IRepository
    {
        ICoreObject GetObjectByID(string ID);
    }
}
