// Stand-in for the host framework: a right on a device's function (e.g. a protection access level) roles can be given.
namespace Siemens.Automation.Umac.BL.AccessControl.Administration
{
    public interface IDeviceFunctionRight
    {
        string DisplayName { get; }

        /// <summary>The right seen as <typeparamref name="T"/> (e.g. the system's own right with its id); null if it is none.</summary>
        T GetService<T>() where T : class;
    }
}
