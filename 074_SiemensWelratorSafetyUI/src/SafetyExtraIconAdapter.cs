/*
 * Keeps the extra icon in step with the login state of the controller behind a fail-safe info
 * object. The starting access right is queried once at construction, and later changes arrive
 * through the authorization event. Each accepted change re-fires the property so the icon and
 * tooltip are read again. Dispose detaches the event handler.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.Resources;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.UI
{
    internal class SafetyExtraIconAdapter : SafetyDefaultExtraIconAdapter
    {
        private const string TooltipAuthorized = "TooltipAuthorized";
        private const string TooltipNotAuthorized = "TooltipNotAuthorized";
        private readonly IAuthorizationStateChanged m_Authorization;

        public SafetyExtraIconAdapter(ICoreObject failsafeInfoObject, IAuthorizationStateChanged authorizationState, IFailsafeAccessControl accessControl, Dictionary<AccessRight, ImageResource> iconList)
            : base(failsafeInfoObject, iconList)
        {
            if (authorizationState == null)
            {
                throw new ArgumentNullException(nameof(authorizationState));
            }

            if (accessControl == null)
            {
                throw new ArgumentNullException(nameof(accessControl));
            }

            m_Authorization = authorizationState;
            m_Authorization.AuthorizationStateChanged += AuthorizationChanged;

            // Seeds the icon lookup key from the current login state of the info object's target
            // controller.
            AccessRightState = accessControl.GetLoginState(FailsafeInfoObject.GetTarget());
        }

        protected override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // With no access, validation fails and errorInfo is left untouched. Any other right
            // clears the error and sets the tooltip: Full gives the authorized text and every
            // other right gives the not-authorized text.
            if (AccessRightState == AccessRight.None)
            {
                return false;
            }

            errorInfo.ErrorState = ErrorState.None;
            var id = AccessRightState == AccessRight.Full ? TooltipAuthorized : TooltipNotAuthorized;
            errorInfo.ErrorDescription = new MultiLanguageString(id, typeof(Global)).ToString();
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (m_Authorization != null)
                    {
                        m_Authorization.AuthorizationStateChanged -= AuthorizationChanged;
                    }

                    // Also empties the icon map handed in by the creator, so that dictionary is
                    // empty afterwards for anyone else holding it.
                    IconList.Clear();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void AuthorizationChanged(object sender, AuthorizationEventArgs e)
        {
            // Events for other controllers are ignored; only an id match with the info object's
            // target updates the state.
            if (e.CpuId != FailsafeInfoObject.GetTarget().Id)
            {
                return;
            }

            AccessRightState = e.AccessRight;
            FirePropertyChanged();
        }
    }
}
