/*
 * Command that hands out IO-mode property adapters for interface submodules. Each AddCommandItem
 * call wraps the submodule in an InterfaceSubmoduleDto and builds an item whose adapter builder
 * combines a legacy builder and a forced-redundancy-level builder. It then appends the item to the
 * command's Items; the adapter itself is produced later, when the item executes. Macro lines are
 * written through a CommandMacroSupport bound to the parameter's stream writer.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.ForcedRedundancyLevelPropertyAdapter.MacroSupport;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.IoModePropertyAdapter.Builders;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter
{
    internal class GetIoModePropertyAdapterCommand : BaseCommand, IGetIoModePropertyAdapterCommand
    {
        public GetIoModePropertyAdapterCommand(ICommonCommandParameter commonCommandPar) : base(commonCommandPar)
        {
            MacroSupport = new CommandMacroSupport(commonCommandPar.StreamWriter);
        }

        /// <summary>
        /// Throws if the object is null. The InterfaceSubmoduleDto constructor also throws
        /// ArgumentException when the object is not an interface submodule, before anything is
        /// added to Items.
        /// </summary>
        public IGetIoModePropertyAdapterCommandItem AddCommandItem(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            var commandMacroItemSupport = new GetIoModeCommandItemMacroSupport();
            IInterfaceSubmoduleDto interfaceSubmoduleDto = new InterfaceSubmoduleDto(interfaceSubmodule);
            // The same DTO instance is shared by the item and both DTO-based builders, so all of
            // them read the submodule's current attributes through one wrapper.
            IGetIoModePropertyAdapterCommandItem getIoModePropertyAdapterCommandItem =
                new GetIoModePropertyAdapterCommandItem(
                    this,
                    interfaceSubmoduleDto,
                    new IoModePropertyAdapterBuilder(
                        interfaceSubmoduleDto,
                        new LegacyIoModePropertyAdapterBuilder(interfaceSubmoduleDto),
                        new ForcedRedundancyLevelIoModePropertyAdapterBuilder(interfaceSubmodule)),
                    commandMacroItemSupport);
            // The item is kept in Items and also returned, so the caller can read
            // IoModePropertyAdapter from it once the command has run.
            Items.Add(getIoModePropertyAdapterCommandItem);
            return getIoModePropertyAdapterCommandItem;
        }

        internal override bool ModelChangesAllowed { get { return true; } }
        public override string CommandId { get { return "Hwcn.CommonInterface.GetForcedRedundancyLevelPropertyAdapter"; } }
        protected override ICommandMacroSupport MacroSupport { get; set; }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            // All three descriptions are the command's ID converted to MultiLanguageString; no
            // separate localized text is produced.
            simpleDescription = detailedDescription = tooltipText = (MultiLanguageString)command.CommandID;
        }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NoBehavior;
        }
    }
}
