// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum ObjectCreationFlag, as the PLC languages name it:
// how an object of a class of the device's object model is created.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum ObjectCreationFlag
    {
        None,
    }
}
