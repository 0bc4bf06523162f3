// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl interface
// IAccessControlProvider: a DLC that the access control asks whether a command or a claim token is allowed.
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.CommonServices.AccessControl
{
    public interface IAccessControlProvider
    {
        AccessControlProviderResult RequestAuthorization(string token);

        AccessControlProviderResult RequestAuthorization(ICommand command);
    }
}
