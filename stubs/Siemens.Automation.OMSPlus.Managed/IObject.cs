// Stand-in for the host framework: an object of the OMS+ object model of a device.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IObject
    {
    }
}
