/*
 * A typed parameter bag keyed by IODeviceManagerContextParameter: AddParameter stores a value
 * under a key, and TryGetParameter reports through its boolean whether a value was found.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    public enum IODeviceManagerContextParameter
    {
        IsDecentralInterface,
        IsIEPBLink,
        CreateAsLink
    }
    
    internal interface IIODeviceManagerContext
    {
        void AddParameter<T>(IODeviceManagerContextParameter ioDeviceManagerContextParameter, T value);
        
        bool TryGetParameter<T>(IODeviceManagerContextParameter ioDeviceManagerContextParameter, out T value);
    }
}
