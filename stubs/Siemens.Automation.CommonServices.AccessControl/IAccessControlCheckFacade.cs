// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.IAccessControlCheckFacade.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public interface IAccessControlCheckFacade
    {
        void CheckAndThrow(string operation);

        /// <summary>Whether the user signed in may carry out the operation (e.g. manage users and roles).</summary>
        bool Check(string operation);
    }
}
