/*
 * During a check-only exchange of an interface submodule whose current PnMrpRole reads 0, compares
 * the default MRP role of the old submodule with that of its replacement. Both defaults are read
 * from the "Xdd:PnMrpRole/DEFAULT_VALUE" attribute. If they differ, it logs the
 * "MRP_DEFAULT_VALUE_CHANGED" feedback message with the heading text of each default, old one
 * first. A real exchange, an action without the exchange role, or null arguments produce no
 * message.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnMrp
{
    /// <summary>
    /// Class for PN MRP Role Helper in the exchange scenario
    /// </summary>
    class PnMrpRoleRHDeviceExchangeHelper
    {
        private const DisplayStrategy c_FeedbackDisplayStrategy = (DisplayStrategy)5;

        /// <summary>
        /// Reports a changed default mrp role on exchange when the current mrp role is not in ring
        /// </summary>
        /// <param name="exchangeActionData"> Action Data</param>
        /// <param name="exchangeActionManager">Action Manager</param>
        public void HandleDefaultMrpRoleIsChangedFromNotInRing(IItemizedActionData exchangeActionData, IActionManager exchangeActionManager)
        {
            if (exchangeActionData == null || exchangeActionManager == null)
                return;

            var currentObject = exchangeActionData.CurrentObject;
            var roles = exchangeActionData.GetRoles(currentObject);
            if (!roles.HasFlag(ActionObjectRoles.Exchange) || !exchangeActionManager.IsCheckOnly)
                return;

            // The direct cast throws when the first item is not an exchange item.
            var exchangeItem = (IActionDataExchangeItem)exchangeActionData.GetFirstItem(currentObject, ActionObjectRoles.Exchange);
            // Continues only when the Target's stored role reads 0, which also covers an absent
            // attribute because 0u is the default.
            if(Utility.GetAttribute<uint>((IConfigObject)exchangeItem.Target, "PnMrpRole", 0u) != 0) return;
            // Both out strings are filled even when the roles match, but they are used only when a
            // change is found.
            if (IsDefaultPnMrpRoleChanged(exchangeItem, out var toBeExchangedDefault, out var exchangedDefault))
            {
                exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "MRP_DEFAULT_VALUE_CHANGED", c_FeedbackDisplayStrategy,
                    new MessageCellParameters((ILocationNavigator)null, new object[] { toBeExchangedDefault, exchangedDefault }));
            }
        }
        private bool IsDefaultPnMrpRoleChanged(IActionDataExchangeItem currentExchangeActionDataItem, out string toBeExchangedDefault, out string exchangedDefault)
        {
            var toBeExchangedDeviceInterfaceSubmodule = currentExchangeActionDataItem.Target;
            var exchangedDeviceInterfaceSubmodule = currentExchangeActionDataItem.TemporaryObject;
            var toBeExchangedDefaultPnMrpRole = GetDefaultMrpRole(toBeExchangedDeviceInterfaceSubmodule, out toBeExchangedDefault);
            var exchangedDefaultPnMrpRole = GetDefaultMrpRole(exchangedDeviceInterfaceSubmodule, out exchangedDefault);

            // Compares enum values, not heading names. For example, managerAutoRing against
            // managerAutoConfig counts as changed even though both map to Heading_ManagerAuto, so
            // the message then shows the same text twice.
            return toBeExchangedDefaultPnMrpRole != exchangedDefaultPnMrpRole;
        }

        private PnMrpRole GetDefaultMrpRole(IConfigBase interfaceSubmodule, out string defaultSettingName)
        {
            // A missing default attribute reads as 0 before it is cast to PnMrpRole.
            var defaultRole = (PnMrpRole) Utility.GetAttribute<uint>((IConfigObject)interfaceSubmodule, "Xdd:PnMrpRole/DEFAULT_VALUE", 0u);
            switch (defaultRole)
            {
                case PnMrpRole.notInRing: defaultSettingName = PNFunctions.Heading_NotInRing; break;
                case PnMrpRole.client: defaultSettingName = PNFunctions.Heading_Client; break;
                case PnMrpRole.manager: defaultSettingName = PNFunctions.Heading_Manager; break;
                case PnMrpRole.managerAutoRing: defaultSettingName = PNFunctions.Heading_ManagerAuto; break;
                case PnMrpRole.managerAutoConfig: defaultSettingName = PNFunctions.Heading_ManagerAuto; break;
                // A value with no matching case gets an empty name but is still returned and
                // compared.
                default: defaultSettingName = string.Empty; break;
            }
            return defaultRole;
        }
    }
}
