// Stand-in for the host framework: a device function right the system defines, known by its id.
namespace Siemens.Automation.Umac.BL.AccessControl.Administration
{
    public interface ISystemDeviceFunctionRight
    {
        string Id { get; }
    }
}
