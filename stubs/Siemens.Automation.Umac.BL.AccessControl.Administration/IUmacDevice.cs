// Stand-in for the host framework: a device whose function rights the project's roles are given.
namespace Siemens.Automation.Umac.BL.AccessControl.Administration
{
    public interface IUmacDevice
    {
        /// <summary>Whether the device's access is configured through users and roles.</summary>
        bool IsUmacConfigurationActivated { get; }
    }
}
