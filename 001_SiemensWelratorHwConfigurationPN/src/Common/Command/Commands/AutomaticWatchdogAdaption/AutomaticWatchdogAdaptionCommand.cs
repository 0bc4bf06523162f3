/*
 * Defines the command that adapts watchdog factors per subnet. Callers add one item per subnet
 * through AddAutomaticWatchdogAdaptionCommandItem; each item is appended to the inherited Items
 * collection and does the actual work when the command runs. The command itself only supplies its
 * identifier, macro writer, undo behaviour and descriptions.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption
{
    using System;

    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    using Siemens.Welrator.HwConfiguration.CommonInterface;
    using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

    internal sealed class AutomaticWatchdogAdaptionCommand : BaseCommand, IAutomaticWatchdogAdaptionCommand
    {
        public override string CommandId
        {
            get { return "Hwcn.CommonInterface.AutomaticWatchdogAdaption"; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commonCommandPar"></param>
        public AutomaticWatchdogAdaptionCommand(ICommonCommandParameter commonCommandPar)
            : base(commonCommandPar)
        {
            // Macro lines are written to the stream writer carried by the command parameter.
            MacroSupport = new CommandMacroSupport(commonCommandPar.StreamWriter);
        }

        internal override bool ModelChangesAllowed
        {
            get { return true; }
        }

        protected override ICommandMacroSupport MacroSupport { get; set; }


        /// <inheritdoc />
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // The same value is returned whatever command is passed in, so undo events are always
            // raised recursively for the targets.
            return TargetUndoBehavior.FireTargetUndoneEventsRecursive;
        }

        /// <summary>
        /// Each call creates a fresh item, even for a subnet that was already added, so adding the
        /// same subnet twice yields two items.
        /// </summary>
        public IAutomaticWatchdogAdaptionCommandItem AddAutomaticWatchdogAdaptionCommandItem(ICoreObject subnet)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }

            IAutomaticWatchdogAdaptionCommandItem item = new AutomaticWatchdogAdaptionCommandItem(this, subnet);

            Items.Add(item);

            return item;
        }

        public override void GetDescription(ICommand command, out Automation.Basics.MultiLanguageString simpleDescription, out Automation.Basics.MultiLanguageString detailedDescription, out Automation.Basics.MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // All three description texts are the same command ID string.
            simpleDescription = detailedDescription = tooltipText = command.CommandID;
        }
    }
}
