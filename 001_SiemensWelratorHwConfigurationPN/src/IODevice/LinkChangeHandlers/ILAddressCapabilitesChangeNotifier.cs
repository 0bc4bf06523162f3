/*
 * Receives the head module whose LAddress capabilities may have changed; it returns no result.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers
{
    internal interface ILAddressCapabilitesChangeNotifier
    {
        void OnPossibleLAddressCapabilitesChange(ICoreObject headModule);
    }
}
