// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization interface
// IAccessControlManager: the user management's access control of a project.
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization
{
    public interface IAccessControlManager
    {
        /// <summary>Denies the access the token names until the returned registration is disposed; a denied access
        /// reports the message (of the service, with the argument).</summary>
        System.IDisposable RegisterDenyAccessToken(string accessToken, string serviceId, string messageId, string messageArgument);
    }
}
