using System;
using System.Collections.Generic;
using System.Security;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Validations;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Openness
{
    /// <summary>
    /// This class implements the functions of the IOpennessDisplayPasswordService interface.
    /// </summary>
    internal class OpennessDisplayPasswordService : IOpennessDisplayPasswordService
    {
        private IConfigBase m_DisplayModule;

        private CpuDisplayProtectionRuleProvider cpuDisplayPasswordRuleProvider;

        private IHwcnBasicsFacade m_HwcnBasicsFacade;

        /// <summary>
        /// Constructor for the <see cref="OpennessDisplayPasswordService" /> class.
        /// </summary>
        /// <param name="displayModule">The display module.</param>
        internal OpennessDisplayPasswordService(IConfigBase displayModule)
        {
            if (displayModule == null)
            {
                throw new ArgumentNullException("displayModule");
            }

            this.m_DisplayModule = displayModule;
            this.m_HwcnBasicsFacade = this.m_DisplayModule.HwcnBasicsFacade;
            // The rule provider is bound to this same module, so validation and writing target one
            // module.
            this.cpuDisplayPasswordRuleProvider = new CpuDisplayProtectionRuleProvider(displayModule);
        }

        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <param name="secureStringPassword">The password.</param>
        void IOpennessDisplayPasswordService.SetPassword(SecureString secureStringPassword)
        {
            if (secureStringPassword == null)
            {
                throw new ArgumentNullException("secureStringPassword");
            }

            // The password exists as a plain managed string from this point on.
            string password = SecUtilities.SecureStringToString(secureStringPassword);

            // Validation runs before anything is written, so a rejected password leaves both
            // attributes unchanged.
            this.ValidatePassword(password);

            // Both names must be requested here, because the container only exposes the adapters
            // asked for.
            IPropertyContainer displayPasswordContainer = this.GetDisplayPasswordPropertyContainer(new string[] { "DisplayPassword", "ConfirmDisplayPassword" });

            if (displayPasswordContainer == null)
            {
                throw new InvalidOperationException("Display password property container is missing");
            }

            // The password and its confirmation are written through property adapters, not by
            // setting attributes directly. This keeps the write inside the edit action that
            // created the container.
            IPropertyAdapter propertyAdaptor = displayPasswordContainer["DisplayPassword"];
            IPropertyAdapter confirmPropertyAdaptor = displayPasswordContainer["ConfirmDisplayPassword"];
            propertyAdaptor.PropertyValue = password;
            // The confirmation is set to the same value, so the two fields always match after a
            // call.
            confirmPropertyAdaptor.PropertyValue = password;
        }

        /// <summary>
        /// This methods validates the password has all the requirements like minimum & maximum characters validations.
        /// </summary>
        /// <param name="password">The password entered by the user.</param>
        private void ValidatePassword(string password)
        {
            // creates new instance of IRule for all the applicable rules to display password for the CPU display.
            IEnumerable<IRule> setPasswordRules = this.cpuDisplayPasswordRuleProvider.GetSetPasswordRules(password);

            // validate for rule set.
            foreach (IRule rule in setPasswordRules)
            {
                // Rules run in list order and the first failure throws, so the user sees only that
                // rule's message.
                if(!rule.Validate())
                {
                    throw new ConfigOpennessUserException("CpuDisplayPasswordProviderFeedback", rule.ErrorMessageId);
                }
            }
        }

        /// <summary>
        /// This methods validates whether the CPU display supports the display password API.
        /// </summary>
        /// <returns>Returns true if the Config API is supported; else false.</returns>
        bool IOpennessDisplayPasswordService.IsDisplayPasswordSupported()
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // attempts to read the display password property; the access code reports whether the CPU supports it.
            ((IConfigObject)m_DisplayModule).AttributeAccess.GetAnyAttribute<string>("DisplayPassword", attributeAccessCode, string.Empty);

            // Only the access code is used; the value read is discarded.
            return attributeAccessCode.IsOkay;
        }

        /// <summary>
        /// Get the display password property container for particular modules.
        /// </summary>
        /// <param name="attributes">Attributes that need to be part of container.</param>
        /// <returns>Property container instance.</returns>
        private IPropertyContainer GetDisplayPasswordPropertyContainer(string[] attributes)
        {
            // Either of these factory calls may return null. The null-conditional steps below then
            // end with a null container, which SetPassword reports as InvalidOperationException.
            IActionManager actionManager = this.m_HwcnBasicsFacade.CreateEditActionManager();
            IEditActionData iEditActionData = this.m_HwcnBasicsFacade.CreateEditActionData();

            if (iEditActionData != null)
            {
                // The edit data must be initialized before items are added to it.
                iEditActionData.Init(this.m_HwcnBasicsFacade.FeedbackService.DefaultContext, "SelectedProperties");
            }

            IActionDataEditItem iActionDataEditItem = iEditActionData?.AddItemToEdit(this.m_DisplayModule);

            foreach (string attribute in attributes)
            {
                // The attribute name is used as both the request key and the property, so the
                // container can be indexed by attribute name.
                iActionDataEditItem?.AddPropertyAdapterRequest(attribute, attribute);
            }

            if (actionManager != null)
            {
                // Executing the action is what fills the PropertyContainer; without it, the
                // adapters would not be available.
                actionManager.Execute(iEditActionData);
            }

            return iEditActionData?.PropertyContainer;
        }
    }
}
