/*
 * Decides during a device exchange whether the CPU's protection passwords stay compatible, and
 * shows an information message about the password algorithm change. Log finds the exchange item
 * and compares the firmware version of the current object with the one on the item's type. It then
 * asks an AlgorithmExchangeResolver for the exchange state. The outcome is stored as
 * CompatibilityMode in the action data's custom arguments. Those arguments also carry a flag that
 * lets only one message be shown per action, and a message is shown only when the CPU has at least
 * one password configured.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Interfaces.Exchange;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    internal class FeedbackMessageLogger : IMessageLogger
    {
        private const string c_XddExchangeFeedbackServiceId = "XddExchangeFeedbackServiceId";
        private readonly IExchangeActionData m_ActionData;
        /// <summary>
        /// Set in LogMsgInInformationBar before any LogMessage call; LogMessage relies on it to
        /// suppress messages for CPUs without passwords.
        /// </summary>
        private bool m_IsPasswordConfigured = false;

        private readonly string c_MessageUpgrade = "Msg_Protection_Password_Exchange_Upgrade";
        private readonly string c_MessageDowngrade = "Msg_Protection_Password_Exchange_Downgrade";
        private readonly string c_MessageFasterUpgrade = "Msg_Protection_Password_Exchange_Faster_Encryption_Upgrade";
        private readonly string c_IsMessageLogged = "IsMessageLogged";

        internal FeedbackMessageLogger(IExchangeActionData actionData)
        {
            m_ActionData = actionData ?? throw new ArgumentNullException(nameof(actionData));
        }

        void IMessageLogger.Log()
        {
            this.LogMsgInInformationBar();
        }

        private void LogMsgInInformationBar()
        {
            IConfigBase currentObject = m_ActionData.CurrentObject;
            var actionItem = this.GetExchangeActionItem(currentObject);
            if (actionItem != null)
            {
                string attributeValue;
                actionItem.ConfigObjectType.GetTypeAttributeAsString("FwVersion", out attributeValue);
                AttributeAccessCode access = new AttributeAccessCode();
                string fwVersionValue = currentObject.AttributeAccess.GetAnyAttribute("FwVersion", access, string.Empty);
                IAlgorithmExchangeResolver exchangeMsgFactory = ((IAlgorithmExchangeResolverFactory)new AlgorithmExchangeResolverFactory(currentObject)).Create();
                FwVersion currentArgVersion = new FwVersion(attributeValue);
                var compatibilityModeArg = CompatibilityMode.Reset;
                // Identical versions need no algorithm check, so the mode is Compatible and no
                // message is shown.
                if (currentArgVersion.CompareTo(fwVersionValue) == FwVersion.CompareResults.Equal)
                {
                    compatibilityModeArg = CompatibilityMode.Compatible;
                    m_ActionData.CustomArguments.Add("CompatibilityMode", compatibilityModeArg);
                    return;
                }
                // The current object's firmware is passed as the previous version and the exchange
                // item type's firmware as the new one.
                AlgorithmExchangeState algorithmExchangeState = exchangeMsgFactory.GetAlgorithmExchangeState(fwVersionValue, attributeValue);
                IProtectionPasswordRole protectionPasswordRole = new ProtectionPasswordRole(currentObject);

                this.m_IsPasswordConfigured = !protectionPasswordRole.IsNoPasswordsConfigured();

                // Resulting modes: a configured password with Upgrade or FasterUpgrade stays
                // Compatible, Downgrade is always Reset, NoChange is always Compatible, and an
                // upgrade without passwords stays Reset. Example: V1.5 to V2.1 with a password
                // logs the upgrade message and records Compatible.
                if (this.m_IsPasswordConfigured && algorithmExchangeState != AlgorithmExchangeState.Downgrade)
                {
                    compatibilityModeArg = CompatibilityMode.Compatible;
                }
                switch (algorithmExchangeState)
                {
                    case AlgorithmExchangeState.Upgrade:
                        this.LogMessage(c_MessageUpgrade);
                        break;
                    case AlgorithmExchangeState.FasterUpgrade:
                        this.LogMessage(c_MessageFasterUpgrade);
                        break;
                    case AlgorithmExchangeState.Downgrade:
                        this.LogMessage(c_MessageDowngrade);
                        compatibilityModeArg = CompatibilityMode.Reset;
                        break;
                }
                if (algorithmExchangeState == AlgorithmExchangeState.NoChange)
                {
                    compatibilityModeArg = CompatibilityMode.Compatible;
                }
                m_ActionData.CustomArguments.Add("CompatibilityMode", compatibilityModeArg);
            }
        }

        private void LogMessage(string msdId)
        {
            // The flag stored under IsMessageLogged keeps a second call on the same action data
            // from showing another message. Without configured passwords, nothing is shown and no
            // flag is set.
            if (!this.IsMessageLogged() && this.m_IsPasswordConfigured)
            {
                m_ActionData.FeedbackContext.Log(c_XddExchangeFeedbackServiceId, msdId, DisplayStrategy.Block, new MessageCellParameters(null, null));
                this.m_ActionData.CustomArguments.Add(this.c_IsMessageLogged, true);
            }
        }

        private bool IsMessageLogged()
        {
            // A null entry counts as not logged, and a non-null entry must be a boxed bool.
            return this.m_ActionData.CustomArguments[this.c_IsMessageLogged] != null
                && (bool)this.m_ActionData.CustomArguments[this.c_IsMessageLogged];
        }

        /// <summary>
        /// Prefers the item with the CurrentShadowPartner role and falls back to CurrentShadow.
        /// When neither exists, LogMsgInInformationBar does nothing and no CompatibilityMode is
        /// added.
        /// </summary>
        private IActionDataExchangeItem GetExchangeActionItem(IConfigBase currentObject)
        {
            var partnerRole = ActionObjectRoles.CurrentShadowPartner;
            var actionItem = this.GetActionItemByRole(currentObject, partnerRole);
            return actionItem ?? this.GetActionItemByRole(currentObject, ActionObjectRoles.CurrentShadow);
        }

        private IActionDataExchangeItem GetActionItemByRole(IConfigBase currentObject, ActionObjectRoles role)
        {
            // An item of the requested role that is not an exchange item yields null, the same as
            // no item.
            return m_ActionData.GetFirstItem(currentObject, role) as IActionDataExchangeItem;
        }
    }
}
