/*
 * Handles connect and disconnect for an object id, each returning a boolean.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ApplicationService
{
    internal interface IESObjectOnlyHandlingService 
    {
        bool OnConnect(string id);
        bool OnDisconnect(string id);
    }
}
