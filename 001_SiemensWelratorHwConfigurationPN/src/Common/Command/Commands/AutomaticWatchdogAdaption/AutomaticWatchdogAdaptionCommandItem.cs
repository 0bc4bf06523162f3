/*
 * Holds one subnet and hands the work to a DoAdaptWatchdogFactor instance that it builds itself
 * from concrete navigation and connector utilities. CanExecuteInternal only checks that the object
 * really is a subnet. ExecuteInternal runs the adaption and then copies the worker's list of
 * changed devices into its own property, which stays empty until execution.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption.MacroSupport;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    using Siemens.Welrator.HwConfiguration.CommonInterface;
    using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade;

    internal class AutomaticWatchdogAdaptionCommandItem : BaseCommandItem, IAutomaticWatchdogAdaptionCommandItem
    {
        private INavigationUtilitiesFacade m_NavigationUtilitiesFacade;
        private IDoAdaptWatchdogFactor m_DoAdaptWatchdogfactor;

        private ICoreObject Subnet { get; }

        protected override ICommandMacroItemSupport MacroSupport { get; }

        public IEnumerable<IAutomaticAdaptedWatchdogDto> DevicesWithChangedWatchdogFactor { get; private set; }

        public AutomaticWatchdogAdaptionCommandItem(IBaseCommand baseCommand, ICoreObject subnet)
            : base(baseCommand)
        {
            Subnet = subnet ?? throw new ArgumentNullException("subnet");
            // The subnet name is read here for the macro line; a null name makes the macro support
            // constructor throw, so construction of the item fails.
            MacroSupport = new AutomaticWatchdogAdaptionCommandItemMacroSupport(AttributeUtilities.GetName(Subnet));

            m_NavigationUtilitiesFacade = new NavigationUtilitiesFacade();

            m_DoAdaptWatchdogfactor = new DoAdaptWatchdogFactor(m_NavigationUtilitiesFacade, new IODeviceConnectorUtility());

            DevicesWithChangedWatchdogFactor = new List<IAutomaticAdaptedWatchdogDto>();
        }

        public override CommonCommandResult CanExecuteInternal()
        {
            if (!DeviceItemType.IsSubnet(Subnet))
            {
                return CommonCommandResult.Disabled;
            }
            return CommonCommandResult.Success;
        }

        public override CommonCommandResult ExecuteInternal()
        {
            // Any failed device write yields Disabled rather than Success, yet the list copied
            // below still holds every device that was adapted during the run.
            CommonCommandResult result = m_DoAdaptWatchdogfactor.AdaptWatchdogfactor(Subnet) ? CommonCommandResult.Success : CommonCommandResult.Disabled;
            DevicesWithChangedWatchdogFactor = m_DoAdaptWatchdogfactor.DevicesWithChangedWatchdogFactor;
            return result;
        }

    }
}
