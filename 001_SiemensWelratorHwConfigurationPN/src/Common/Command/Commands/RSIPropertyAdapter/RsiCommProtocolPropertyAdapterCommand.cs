/*
 * Creates and collects RsiCommProtocolPropertyAdapterCommandItem objects, one per call. Each is
 * bound to a device and a controller interface submodule and to the fixed name
 * "RemoteServiceInterface". The command itself supplies its ID, macro writer, descriptions and an
 * undo behaviour of None.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.RSIPropertyAdapter
{
    using System;

    using Automation.CommonServices;
    using Automation.ObjectFrame;

    using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

    /// <summary>
    /// Command class for command GetRsiCommProtocolPropertyAdapter.
    /// </summary>
    internal sealed class RsiCommProtocolPropertyAdapterCommand : BaseCommand, IRsiCommProtocolPropertyAdapterCommand
    {
        /// <inheritdoc />
        public RsiCommProtocolPropertyAdapterCommand(ICommonCommandParameter commonCommandPar)
            : base(commonCommandPar)
        {
            // Macro lines are written to the stream writer carried by the command parameter.
            MacroSupport = new CommandMacroSupport(commonCommandPar.StreamWriter);
        }

        internal override bool ModelChangesAllowed => true;

        /// <inheritdoc />
        public override string CommandId
        {
            get { return "Hwcn.CommonInterface.GetRsiCommProtocolPropertyAdapter"; }
        }

        /// <inheritdoc />
        protected override ICommandMacroSupport MacroSupport
        {
            get;
            set;
        }

        /// <inheritdoc />
        public override string CreateMacro(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Macro creation is delegated to the CommandMacroSupport built in the constructor.
            return MacroSupport.CreateMacro(command, this);
        }

        /// <inheritdoc />
        public override void GetDescription(ICommand command,
            out Automation.Basics.MultiLanguageString simpleDescription, out Automation.Basics.MultiLanguageString detailedDescription,
            out Automation.Basics.MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // All three description texts are the command ID.
            simpleDescription = detailedDescription = tooltipText = command.CommandID;
        }

        /// <inheritdoc />
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Unlike the watchdog and transfer area commands, this command requests no target
            // undone events.
            return TargetUndoBehavior.None;
        }

        public IRsiCommProtocolPropertyAdapterCommandItem GetRsiCommProtocolPropertyAdapterCommandItem(ICoreObject deviceInterfaceSubmodule, ICoreObject controllerInterfaceSubmodule)
        {
            // Only the controller submodule is checked here; a null device submodule is passed on
            // to the item unchanged.
            if (controllerInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(controllerInterfaceSubmodule), @"Controller interface must be provided");
            }

            IRsiCommProtocolPropertyAdapterCommandItem item = new RsiCommProtocolPropertyAdapterCommandItem(this, "RemoteServiceInterface", deviceInterfaceSubmodule, controllerInterfaceSubmodule);

            // Each call appends a new item, so repeated calls with the same submodules create
            // duplicate items.
            Items.Add(item);
            return item;
        }
    }
}
