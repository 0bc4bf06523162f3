/*
 * Answers two questions about an interface submodule exchange while the action manager runs in
 * check-only mode. The first is whether the exchange would lose support for different MRP domains.
 * The second is whether the submodule is an MRP manager that also supports the norm manager auto
 * role. Both public checks first pass through IsCheckRequired, which gives the old object (the
 * exchange item's Target) and the new one (its TemporaryObject). Domain support is looked up
 * through a factory that is created lazily, and a test constructor lets the factory be replaced.
 * In every case outside a check-only exchange, both checks return false.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SysRed;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnMrp
{
    /// <summary>
    /// Class for PN MRP InterConnection Helper on exchange 
    /// in case of MRP different domain supported
    /// </summary>
    class PnMrpInterConnectionRHDeviceExchangeHelper
    {
        /// <summary>
        /// Wrapped in Lazy so the factory is built only on the first domain-support query, not when
        /// the helper is constructed.
        /// </summary>
        private readonly Lazy<IMrpDomainSupportFactory> m_MrpDomainSupportFactory;
        private IMrpDomainSupportFactory MrpDomainSupportFactory => m_MrpDomainSupportFactory.Value;

        /// <summary>
        /// The constructor for PnMrpInterConnectionRHDeviceExchangeHelper for normal processing
        /// </summary>
        public PnMrpInterConnectionRHDeviceExchangeHelper()
        {
            m_MrpDomainSupportFactory = new Lazy<IMrpDomainSupportFactory>(() =>
                new DifferentMrpDomainSupportedFactory());
        }

        /// <summary>
        /// The constructor for PnMrpInterConnectionRHDeviceExchangeHelper for testing
        /// </summary>
        /// <param name="differentMrpDomainSupportedFactory">Lazily created factory for the MRP domain support</param>
        public PnMrpInterConnectionRHDeviceExchangeHelper(Lazy<IMrpDomainSupportFactory> differentMrpDomainSupportedFactory)
        {
            m_MrpDomainSupportFactory = differentMrpDomainSupportedFactory ?? throw new ArgumentNullException(nameof(differentMrpDomainSupportedFactory));
        }

        /// <summary>
        /// Checks if the exchange will lose the interconnection support value
        /// </summary>
        /// <param name="actionData">Action Data</param>
        /// <param name="actionManager">Action Manager</param>
        public bool IsMrpInterconnectionSupportLost(IItemizedActionData actionData, IActionManager actionManager)
        {
            // Null inputs give false rather than an exception.
            if (actionData == null || actionManager == null)
                return false;

            if (!IsCheckRequired(actionData, actionManager, out var interfacesExchanging))
                return false;

            // Item1 is the object being replaced and Item2 is its replacement, in the order
            // IsCheckRequired assigns them.
            return IsMrpInterconnectionSupportLost(interfacesExchanging.Item1, interfacesExchanging.Item2);
        }
        /// <summary>
        /// Checks on an exchange check whether the MRP role of the interface submodule is manager
        /// and the norm manager auto is supported
        /// </summary>
        /// <param name="actionData">Action Data</param>
        /// <param name="actionManager">Action Manager</param>
        /// <param name="interfaceSubModule">Interface submodule</param>
        public bool IsDeviceMrpRoleSetToManager(IItemizedActionData actionData, IActionManager actionManager, IConfigBase interfaceSubModule)
        {
            if (actionData == null || actionManager == null)
                return false;

            // Used only as a gate here, because the role is then read from the interfaceSubModule
            // argument and not from the exchange objects.
            if (!IsCheckRequired(actionData, actionManager, out var interfacesExchanging))
                return false;
            
            return IsDeviceMrpRoleSetToManager(interfaceSubModule);
        }
        private bool IsCheckRequired(IItemizedActionData actionData, IActionManager actionManager, out (IConfigBase objectExchangingFrom, IConfigBase objectExchangingFor) interfacesExchanging)
        {

            // The out tuple must be assigned before any early return.
            interfacesExchanging = (null, null);
            var roles = actionData.GetRoles(actionData.CurrentObject);

            // Both conditions are required, so a real exchange that is not check-only never
            // triggers either check.
            if (!roles.HasFlag(ActionObjectRoles.Exchange) || !actionManager.IsCheckOnly)
                return false;

            // The as-cast yields null when the first item is not an exchange item, and the method
            // then reports that no check is needed.
            var exchangeItem = actionData.GetFirstItem(actionData.CurrentObject, ActionObjectRoles.Exchange) as IActionDataExchangeItem;
            if (exchangeItem == null) return false;

            interfacesExchanging.objectExchangingFrom = exchangeItem.Target;
            interfacesExchanging.objectExchangingFor = exchangeItem.TemporaryObject;
            return true;
        }
        private bool IsMrpInterconnectionSupportLost(IConfigBase objectExchangingFrom, IConfigBase objectExchangingFor)
        {
            // A missing Target or TemporaryObject counts as no loss.
            if (objectExchangingFrom == null || objectExchangingFor == null) 
                return false;

            // Loss means the old object supports different MRP domains and the new one does not.
            // For example, supported to unsupported gives true, while unsupported to supported, or
            // supported on both sides, gives false.
            return (IsDifferentMrpDomainSupported(objectExchangingFrom) &&
                    !IsDifferentMrpDomainSupported(objectExchangingFor));
        }

        private bool IsDifferentMrpDomainSupported(IConfigBase currentObject)
        {
            // The factory chooses a domain-support object for the given config object, and that
            // object answers the question.
            var mrpDomainSupport = MrpDomainSupportFactory.GetDifferentMrpDomainSupported(currentObject);
            return mrpDomainSupport.IsDifferentMrpDomainSupported();
        }
        private bool IsDeviceMrpRoleSetToManager(IConfigBase interfaceSubModule)
        {
            // The cast throws if the submodule is not an IConfigObject. An absent PnMrpRole
            // attribute is read as 0.
            var pnMrpRoleValue = ((IConfigObject)interfaceSubModule).AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode(), 0u);
            // Enum.ToObject does not validate, so a raw value outside the defined members still
            // converts and simply fails the manager comparison.
            var pnMrpRole = (PnMrpRole)Enum.ToObject(typeof(PnMrpRole), pnMrpRoleValue);
            

            // Both conditions must hold: the submodule supports norm manager auto and its stored
            // role is exactly manager.
            if(DomainManagementUtility.IsMrpNormManagerAutoSupported(interfaceSubModule) && pnMrpRole == PnMrpRole.manager)
            {
                return true;
            }
            return false;
        }
    }
}
