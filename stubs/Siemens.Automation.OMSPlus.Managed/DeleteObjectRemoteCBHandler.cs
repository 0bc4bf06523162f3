// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed delegate DeleteObjectRemoteCBHandler, as the PLC languages name it:
// the callback of a client session when an object on the device was deleted (its result and the object's rid).
namespace Siemens.Automation.OMSPlus.Managed
{
    public delegate void DeleteObjectRemoteCBHandler(ServiceCBData callbackData, Rid rid);
}
