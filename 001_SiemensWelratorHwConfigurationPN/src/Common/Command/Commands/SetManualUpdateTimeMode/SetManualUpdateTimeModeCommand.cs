/*
 * Builds a command that collects items and runs them in one pass, each item pairing an IO device
 * interface with an IO system and an update time. AddSetManualUpdateTimeModeCommandItem checks its
 * inputs and appends the new item to the inherited Items list. ExecuteInternal then runs every
 * item and reports Failure if any of them does not return Executable. The description is a fixed
 * English text, and undo is not supported.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SetManualUpdateTimeMode.MacroSupport;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SetManualUpdateTimeMode
{
    internal class SetManualUpdateTimeModeCommand : BaseCommand, ISetManualUpdateTimeModeCommand
    {
        public SetManualUpdateTimeModeCommand(ICommonCommandParameter commandParameter)
            : base(commandParameter)
        {
            // Macro output for this command goes to the stream writer carried by the command
            // parameter.
            MacroSupport = new CommandMacroSupport(commandParameter.StreamWriter);
        }

        /// <summary>
        /// When no update time is given, long.MaxValue is passed on to the item unchanged; the item
        /// is returned so the caller can keep a reference to it.
        /// </summary>
        public ISetManualUpdateTimeModeCommandItem AddSetManualUpdateTimeModeCommandItem(ICoreObject ioDeviceInterface, ICoreObject ioSystem, long updateTimeToSet = long.MaxValue)
        {
            if (ioDeviceInterface == null)
            {
                throw new ArgumentNullException(nameof(ioDeviceInterface));
            }

            if (ioSystem == null)
            {
                throw new ArgumentNullException(nameof(ioSystem));
            }

            var setManualUpdateTimeModeCommandItem = new SetManualUpdateTimeModeCommandItem(this, ioDeviceInterface, ioSystem, updateTimeToSet);
            Items.Add(setManualUpdateTimeModeCommandItem);

            return setManualUpdateTimeModeCommandItem;
        }

        protected override ICommandMacroSupport MacroSupport { get; set; }

        internal override CommandResult ExecuteInternal(ICommand command)
        {
            // The default result is set to Success up front, so a command with no items reports
            // Success.
            CommandResult ret = default(CommandResult);
            ret.ReturnCode = CommandReturnCodes.Success;

            // There is no early exit: every item runs even after an earlier one failed, and one
            // failure is enough to make the whole result Failure. Each item must implement
            // IPNBaseCommandItem, or the cast throws InvalidCastException.
            foreach (var item in Items)
            {
                if (((IPNBaseCommandItem)item).ExecuteInternal() != CommonCommandResult.Executable)
                {
                    ret.ReturnCode = CommandReturnCodes.Failure;
                }
            }

            return ret;
        }

        public override string CommandId
        {
            get
            {
                return "Hwcn.CommonInterface.SetManualUpdateTimeMode";
            }
        }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("Set update time mode of assigned IO Device to manual");
            detailedDescription = simpleDescription;
            tooltipText = simpleDescription;
        }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NotSupported;
        }
    }
}
