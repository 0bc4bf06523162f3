/*
 * Defines the optimize-update-time command, which holds one item per subnet added through
 * AddCommandItem. It writes its macro through a CommandMacroSupport bound to the common
 * parameter's stream writer. The CommandId string is what CommandMacroSupport compares with the
 * invoked command's id before it writes macro text. All three description texts are the command
 * id, and the command always reports that it can be undone.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.Global.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.MacroSupport;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal class OptimizeUpdateTimeCommand : BaseCommand, IOptimizeUpdateTimeCommand
    {
        public OptimizeUpdateTimeCommand(ICommonCommandParameter commonCommandPar)
            : base(commonCommandPar)
        {
            MacroSupport = new CommandMacroSupport(commonCommandPar.StreamWriter);
        }

        public IOptimizeUpdateTimeCommandItem AddCommandItem(ICoreObject subnet)
        {
            if (subnet == null) throw new ArgumentNullException(nameof(subnet));

            // Each item gets its own macro item support instance, so items share no macro state.
            var macroItemSupport = new OptimizeUpdateTimeCommandItemMacroSupport();
            var item = new OptimizeUpdateTimeCommandItem(this, subnet, macroItemSupport);
            Items.Add(item);

            return item;
        }

        /// <summary>
        /// Must equal the invoked command's CommandID, or CommandMacroSupport writes no macro.
        /// </summary>
        public override string CommandId => "Hwcn.CommonInterface.OptimizeUpdateTime";
        protected override ICommandMacroSupport MacroSupport { get; set; }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // All three out parameters receive the same text, made from the invoked command's id.
            simpleDescription = detailedDescription = tooltipText = (MultiLanguageString)command.CommandID;
        }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.CanUndo;
        }
    }
}
