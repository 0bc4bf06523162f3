/*
 * Collects items that each run MRP auto-configuration for one ring of a subnet.
 * AddAutoConfigMrpCommandItem checks both arguments, builds a macro-support record from the subnet
 * name and ring name, wraps everything in an AutoConfigMrpCommandItem and appends it to the
 * inherited Items list. The command itself only supplies its ID, its undo behaviour and its
 * description texts.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.MacroSupport;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement
{
    internal sealed class AutoConfigMrpCommand : BaseCommand, IAutoConfigMrpCommand
    {
        public AutoConfigMrpCommand(ICommonCommandParameter commonCommandPar)
            : base(commonCommandPar)
        {
            // The command-level macro support writes to the stream writer carried by the common
            // command parameter.
            this.MacroSupport = new AutoConfigMrpCommandMacroSupport(commonCommandPar.StreamWriter);
        }

        public IAutoConfigMrpCommandItem AddAutoConfigMrpCommandItem(ICoreObject subnet, Mrp.IMrpRing currentRing)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException(nameof(subnet));
            }

            if (currentRing == null)
            {
                throw new ArgumentNullException(nameof(currentRing));
            }

            IAutoConfigMrpCommandItemMacroSupport macro = new AutoConfigMrpCommandItemMacroSupport(
                AttributeUtilities.GetName(subnet),
                currentRing.Name);
            // The item gets this command as its base command, so it works within this command's
            // context.
            IAutoConfigMrpCommandItem item = new AutoConfigMrpCommandItem(this, subnet, currentRing, macro);
            this.Items.Add(item);

            return item;
        }

        public override string CommandId => "Hwcn.CommonInterface.AutoConfigMrp";

        internal override bool ModelChangesAllowed => true;

        protected override ICommandMacroSupport MacroSupport { get; set; }

        /// <summary>
        /// NotRestorable is returned whatever command is passed in.
        /// </summary>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command) => TargetUndoBehavior.NotRestorable;

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // All three texts get the same value: the command's ID.
            simpleDescription = detailedDescription = tooltipText = command.CommandID;
        }
    }
}
