using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.VatService.Jobs;
using Siemens.Automation.CommonServices.AccessControl;

namespace Siemens.Welrator.PlcLanguages.VatService.AccessControl
{
    /// <summary>
    /// Provider to check for exclusive access rights
    /// </summary>
    sealed class VatServiceAccessControlProviderUI : VatServiceAccessControlProviderBase
    {
        private VatServiceAccessControlProviderUI()
        {
        }

        #region override abstract base class methods
        protected override AccessControlProviderResult RequestAuthorization(ICommand command)
        {
            if(command == null)
                throw new ArgumentNullException("command");

            // Because the controllers do not know all coreobjects below the model article for all commands 
            // the commands from UI need to be quited before execution in order to check access rights

            // this list contains commands that need to be checked after execution, because some information
            // is determined in controller (e.g. countr of addr elements)
            if (!CommandAuthorization.s_CommandRequireAuthorizationAfterExection.Contains(command.CommandID))
            {
                // The argument may be absent or of another type. Only an AccessControlResult is
                // reused.
                object accessResultObject = command.Arguments["AccessRights"];

                // if ICtrlPerformCommand is executed directly, we can retrieve 
                // already calculated AccessResult-object
                if (accessResultObject is AccessControlResult)
                {
                    AccessControlProviderResult providerResult;
                    AccessControlResult reqResult = accessResultObject as AccessControlResult;
                    // The key must match the name under which the earlier provider result was
                    // stored. Otherwise the token is recomputed below.
                    if (reqResult.TryGetProviderResult("PlcLanguages.VarServiceAccessControlProviderUI", out providerResult))
                    {
                        // take result from previous validation
                        return providerResult;
                    }
                }
            }

            // determine token and check it
            string token = CommandAuthorization.DetermineAuthorizationToken(command);

            // A command that yields no token is granted without a claim. Otherwise the token is
            // returned as the claim. Commands checked after execution always get here without
            // reuse.
            return new AccessControlProviderResult
            {
                Access = string.IsNullOrEmpty(token) ? AccessRight.Granted : AccessRight.GrantedWithClaim,
                Token = token
            };
        }


        protected override AccessControlProviderResult RequestAuthorization(string token)
        {
            // pre-check of input values
            if (string.IsNullOrEmpty(token))
            {
                return new AccessControlProviderResult
                {
                    Access = AccessRight.Granted
                };
            }

            // The VatService is loaded through the project context's working context, not this
            // provider's own.
            ICoreContext projectContext = CoreExtensions.GetProjectContext(WorkingContext);
            IDlc idlc = (IDlc)projectContext;
            IWorkingContext workingContext = idlc.WorkingContext;
            VatService vatservice = (VatService)workingContext.DlcManager.Load("PlcLanguages.VatService");
            JobTerminator terminator = new JobTerminator(vatservice.ThreadSynchronizer, vatservice.DebugService.SynchronizerJobIds, vatservice.FeedbackService);

            // A false result becomes DeniedPurelyByClaim. The token is returned in both cases.
            bool grantedWithClaim = CommandAuthorization.AuthorizeWithToken(projectContext, terminator, token);

            return new AccessControlProviderResult
            {
                Access = grantedWithClaim ? AccessRight.GrantedWithClaim : AccessRight.DeniedPurelyByClaim,
                Token = token
            };
        }

        #endregion
    }
}
