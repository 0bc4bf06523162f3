// Stand-in for the host framework: a role the project defines itself.
namespace Siemens.Automation.Umac.BL.AccessControl.Administration
{
    public interface ICustomRole : IRole
    {
        /// <summary>The function rights of the device the role has been given.</summary>
        System.Collections.Generic.IEnumerable<IDeviceFunctionRight> GetAssignedDeviceFunctionRights(IUmacDevice device);

        /// <summary>Gives the role the function right on the device.</summary>
        void AssignDeviceFunctionRight(IUmacDevice device, IDeviceFunctionRight functionRight);
    }
}
