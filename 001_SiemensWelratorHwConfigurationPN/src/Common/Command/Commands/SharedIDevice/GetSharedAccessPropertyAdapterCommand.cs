/*
 * Builds a command that collects two kinds of items. One kind fetches a shared-access property
 * adapter for a device item; the other fetches the shared-device property adapters of a local
 * transfer area. A transfer-area item is only accepted after IsLocalTransferArea finds the area's
 * virtual device through the navigator and reads true from its "PnIsLocalVirtualIDevice"
 * attribute. CanExecute folds the results of the items' checks into Executable, Partially or
 * NotExecutable. ExecuteInternal runs the items in the order they were added and stops at the
 * first one that does not return Executable. Model changes are allowed; undo is not.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SharedIDevice.MacroSupport;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SharedIDevice
{
    internal class GetSharedAccessPropertyAdapterCommand :
        BaseCommand,
        IGetSharedAccessPropertyAdapterCommand
    {
        /// <summary>
        /// This navigator is used only by IsLocalTransferArea to get from a transfer area to its
        /// virtual device.
        /// </summary>
        private IIDeviceNavigation IDeviceNavigator { get; }

        public GetSharedAccessPropertyAdapterCommand(
            ICommonCommandParameter commonCmdPar,
            IIDeviceNavigation iDeviceNavigator = null)
            : base(commonCmdPar)
        {
            MacroSupport = new CommandMacroSupport(commonCmdPar.StreamWriter);

            // A caller may supply its own navigator; when none is given, a new IDeviceNavigation
            // is created.
            this.IDeviceNavigator = iDeviceNavigator ?? new IDeviceNavigation();
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can only be reached through
        /// IGetSharedAccessPropertyAdapterCommand. There is no null check here; the item's
        /// constructor throws ArgumentNullException for a null device item. The working context is
        /// passed on because the item uses it to resolve its facade.
        /// </summary>
        IGetSharedAccessPropertyAdapterCommandItem IGetSharedAccessPropertyAdapterCommand.
            AddGetSharedAccessPropertyAdapterCommandItem(
            ICoreObject deviceItem)
        {
            var getSharedAccessPropertyAdapterCommandItem =
                new GetSharedAccessPropertyAdapterCommandItem(
                    this.WorkingContext,
                    this,
                    deviceItem);
            this.Items.Add(getSharedAccessPropertyAdapterCommandItem);

            return getSharedAccessPropertyAdapterCommandItem;
        }

        public IGetSharedDevicePropertyAdaptersCommandItem AddGetSharedDevicePropertyAdaptersCommandItem(
            ICoreObject localTransferArea)
        {
            if (localTransferArea == null)
            {
                throw new ArgumentNullException(nameof(localTransferArea));
            }

            // A transfer area that is not local is rejected here with ArgumentException. The
            // caller therefore gets an exception instead of an item that is added to the list.
            if (!IsLocalTransferArea(localTransferArea))
            {
                throw new ArgumentException(@"It is not a local Transfer Area", nameof(localTransferArea));
            }

            var getSharedDevicePropertyAdaptersCommandItem = new GetSharedDevicePropertyAdaptersCommandItem(this, localTransferArea);
            this.Items.Add(getSharedDevicePropertyAdaptersCommandItem);

            return getSharedDevicePropertyAdaptersCommandItem;
        }

        internal override bool ModelChangesAllowed => true;

        public override string CommandId => "Hwcn.CommonInterface.GetSharedAccessPropertyAdapterCommand";

        protected override ICommandMacroSupport MacroSupport { get; set; }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NotSupported;
        }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The description is the command ID cast to MultiLanguageString, and all three outputs
            // share that same instance.
            simpleDescription = (MultiLanguageString)command.CommandID;
            detailedDescription = simpleDescription;
            tooltipText = simpleDescription;
        }

        public override CommonCommandResult CanExecute()
        {
            // A command with no items can never execute.
            if (!this.Items.Any())
            {
                return CommonCommandResult.NotExecutable;
            }

            var ret = CommonCommandResult.Executable;

            // Worked cases: one Executable item and one NotExecutable item set both flags, which
            // gives Partially. If every item is NotExecutable or PreConditionsNotMet, the result
            // is NotExecutable. If every item is Executable, the result stays Executable. A single
            // Partially item sets both flags and gives Partially. Any other result value leaves
            // both flags unchanged.
            var executable = false;
            var notExecutable = false;
            foreach (var item in this.Items)
            {
                switch(((IPNBaseCommandItem)item).CanExecuteInternal())
                {
                    case CommonCommandResult.Executable:
                        executable = true;
                        break;
                    case CommonCommandResult.Partially:
                        executable = true;
                        notExecutable = true;
                        break;
                    case CommonCommandResult.NotExecutable:
                    case CommonCommandResult.PreConditionsNotMet:
                        notExecutable = true;
                        break;
                }
            }

            if (notExecutable)
            {
                ret = executable ? CommonCommandResult.Partially : CommonCommandResult.NotExecutable;
            }

            return ret;
        }

        internal override CommandResult ExecuteInternal(ICommand command)
        {
            if (!this.Items.Any())
            {
                // With no items, the result is the default value of CommandReturnCodes rather than
                // an explicit Success or Failure.
                return new CommandResult(default(CommandReturnCodes));
            }

            var success = true;
            foreach (var item in this.Items)
            {
                if(((IPNBaseCommandItem)item).ExecuteInternal() != CommonCommandResult.Executable)
                {
                    success = false;
                    // The loop breaks at the first failure, so items after it are never executed
                    // and the result is Failure.
                    break;
                }
            }

            return new CommandResult(success ? CommandReturnCodes.Success : CommandReturnCodes.Failure);
        }

        private bool IsLocalTransferArea(ICoreObject transferArea)
        {
            // If no virtual device is found, the area does not count as local.
            var virtualDevice = this.IDeviceNavigator.GetVirtualDevice(transferArea);
            if (virtualDevice == null)
            {
                return false;
            }

            // The fallback passed is true, but when the access code reports a problem the method
            // returns false anyway. So only a value that was actually read can make the area count
            // as local.
            var ac = new AttributeAccessCode();
            var isLocalVirtualDevice = virtualDevice
                                          .GetConfigObject()
                                          .AttributeAccess.GetAnyAttribute<bool>(
                                              "PnIsLocalVirtualIDevice", ac, true);
            if (!ac.IsOkay)
            {
                return false;
            }

            return isLocalVirtualDevice;
        }
    }
}
