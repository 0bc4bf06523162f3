/*
 * Static helpers that the security wizard uses to test which features a PLC offers and to keep one
 * working context for its views. Each feature check fetches the element at position number 5 under
 * the given PLC and reads from that element's config object. UMAC support is read through an
 * access control data access, admin setup through a boolean attribute, and UMC support through a
 * data access factory resolved from the config object's own working context. The view context is a
 * single static field, so whatever SetViewWorkingContext stores is returned to every later caller
 * until it is replaced.
 */
#region USING DIRECTIVES

using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

#endregion // USING DIRECTIVES

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard
{
	//Helper Methods
    internal static class SecurityWizardHelper
    {
        /// <summary>
        /// Shared by all callers in the process; stays null until SetViewWorkingContext is called.
        /// </summary>
        private static IWorkingContext m_WorkingContext = null;

        /// <summary>
        /// Get the working context for the view.
        /// </summary>
        internal static IWorkingContext GetViewWorkingContext()
        {
            // Returns null if nothing has been set yet, so callers must be able to handle that.
            return m_WorkingContext;
        }

        /// <summary>
        /// Set the working context for the view.
        /// </summary>
        /// <param name="WorkingContext">The working context that the view should use.</param>
        internal static void SetViewWorkingContext(IWorkingContext WorkingContext)
        {
            // Overwrites any earlier context without checking, so passing null clears it.
            m_WorkingContext = WorkingContext;
        }

        //Get the CommonSubModule
        internal static ICoreObject GetCommonSubModule(ICoreObject plc)
        {
            if (plc == null)
            {
                throw new ArgumentNullException("plc");
            }

            // If no element exists at position 5, the method also throws ArgumentNullException
            // naming plc, so callers never receive null from it.
            ICoreObject commonSubModule = Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetElementByPositionNumber(plc, 5);
            // ReSharper disable once ConvertIfStatementToNullCoalescingExpression, because of Fortify audit remark
            if (commonSubModule == null)
            {
                throw new ArgumentNullException("plc");
            }
            return commonSubModule;
        }

        //Check Umac Feature set
        internal static bool IsUmacModeFeatureSupported(ICoreObject plc, IAccessControlConfigurationDataAccessFactory accessControlConfigurationDataAccessFactory)
        {
            ICoreObject commonSubmodule = Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetElementByPositionNumber(plc, 5);
            // The data access is created from the submodule's config object and wrapped in
            // SecurityWizardUmacModeProvider, which is read through IUmacModeProvider. Any mode
            // except NotSupported counts as supported, and a missing submodule gives false instead
            // of an exception.
            if (commonSubmodule != null && ((IUmacModeProvider)new SecurityWizardUmacModeProvider(accessControlConfigurationDataAccessFactory.Create(commonSubmodule.GetConfigObject()))).UmacMode != UmacMode.NotSupported)
            {
                return true;
            }
            return false;
        }

        //Check Admin SetUp Feature set
        internal static bool IsAdminSetUpFeatureSupported(ICoreObject plc)
        {
            // Like the other checks, a missing common submodule counts as not supported.
            ICoreObject commonSubmodule = Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetElementByPositionNumber(plc, 5);
            if (commonSubmodule == null)
            {
                return false;
            }
            // The access code records whether the attribute read succeeded. For example, if the
            // read fails, IsOkay is false and the result is false even if a value came back, so
            // true requires both a successful read and a true value.
            Basics.Basics.AttributeAccessCode workingCode = new Basics.Basics.AttributeAccessCode();
            bool isAdminSetUpSupported = commonSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("IsAdminSetUpOnSecurityWizardSupported", workingCode, default(bool));
            return workingCode.IsOkay && isAdminSetUpSupported;
        }

        //Check UMC Feature Set
        internal static bool IsUmcModeFeatureSupported(ICoreObject plc)
        {
            ICoreObject commonSubmodule = Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetElementByPositionNumber(plc, 5);

            // The factory comes from the DlcResolver of the config object's working context, not
            // from the static view context above. Because && short-circuits, nothing is resolved
            // when the submodule is missing.
            return commonSubmodule != null && commonSubmodule.GetConfigObject().HwcnBasicsFacade.WorkingContext.DlcResolver.Get<Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC.IUmcDataAccessFactory>().Create(commonSubmodule.GetConfigObject()).IsFeatureSupported(HwConfiguration.BusinessLogic.Constants.AttributeValues.HwSecurityFeatures.UmcClient);

        }

        //Get the display text of an access level
        internal static string GetAccessUmacLevel(UInt16 accessLevelType)
        {
            // Levels 1 to 5 map to the five protection column texts, for example 3 returns
            // Column_Protection_third. Level 0 and any value above 5 return an empty string
            // instead of throwing.
            switch(accessLevelType)
            {
                case 1:
                    return DialogResource.Column_Protection_first;
                case 2:
                    return DialogResource.Column_Protection_Second;
                case 3:
                    return DialogResource.Column_Protection_third;
                case 4:
                    return DialogResource.Column_Protection_fourth;
                case 5:
                    return DialogResource.Column_Protection_fifth;
                default:
                    return string.Empty;
            }
        }
    }
}
