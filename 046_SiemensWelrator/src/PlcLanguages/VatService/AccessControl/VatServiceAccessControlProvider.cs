using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;

namespace Siemens.Welrator.PlcLanguages.VatService.AccessControl
{
    /// <summary>
    /// Provider to always grant access. This is done in UI section where real access control is done in the controller
    /// </summary>
    sealed class VatServiceAccessControlProvider : VatServiceAccessControlProviderBase
    {
        private VatServiceAccessControlProvider()
        {
        }

        #region override abstract base class methods
        /// <summary>
        /// Every command is granted with a claim without looking at it. Per the class summary, the
        /// real check is left to the controller.
        /// </summary>
        protected override AccessControlProviderResult RequestAuthorization(ICommand command)
        {
            return new AccessControlProviderResult()
            {
                Access = AccessRight.GrantedWithClaim
            };
        }

        /// <summary>
        /// The token is ignored. A null or empty token is still GrantedWithClaim, where the UI
        /// provider returns plain Granted.
        /// </summary>
        protected override AccessControlProviderResult RequestAuthorization(string token)
        {
            AccessControlProviderResult AccessResult = new AccessControlProviderResult()
            {
                Access = AccessRight.GrantedWithClaim
            };
            return AccessResult;
        }
        #endregion

    }
}
