// Stands in for the host framework's identity of a user of the project's user management.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration
{
    public interface IIdentity
    {
        /// <summary>The full name of the signed-in user.</summary>
        string FullName { get; }
    }
}
