/*
 * Shared base for the transfer area commands. It allows model changes, requests recursive undo
 * events, checks every item before execution and runs every item during it. Macro creation and
 * descriptions work the same way for every subclass.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas
{
    #region Using

    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.CommonInterface;
    using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

    #endregion

    internal abstract class TransferAreasForCCDXBaseCommand : BaseCommand
    {
        protected TransferAreasForCCDXBaseCommand(ICommonCommandParameter commonCmdPar)
            : base(commonCmdPar)
        {
        }

        internal override bool ModelChangesAllowed => true;

        /// <summary>
        /// Not assigned here, but CreateMacro dereferences it, so a subclass must set it before
        /// macros are created.
        /// </summary>
        protected override ICommandMacroSupport MacroSupport { get; set; }


        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.FireTargetUndoneEventsRecursive;
        }

        public override CommonCommandResult CanExecute()
        {
            // An empty command is disabled, and a single item that does not return Success
            // disables the whole command. Every item must implement IPNBaseCommandItem, or the
            // cast throws.
            if (Items.Count == 0)
            {
                return CommonCommandResult.Disabled;
            }

            foreach (IBaseCommandItem item in Items)
            {
                if (((IPNBaseCommandItem)item).CanExecuteInternal() != CommonCommandResult.Success)
                {
                    return CommonCommandResult.Disabled;
                }
            }

            return CommonCommandResult.Success;
        }

        internal override CommandResult ExecuteInternal(ICommand command)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException("command");
            }

            // Starts as Success, so an empty item list succeeds. Every item runs even after one
            // fails, and any failure turns the return code into Fault.
            var returnValue = new CommandResult(CommandReturnCodes.Success);
            if (Items.Count > 0)
            {
                foreach (IBaseCommandItem item in Items)
                {
                    if (((IPNBaseCommandItem)item).ExecuteInternal() != CommonCommandResult.Success)
                    {
                        returnValue.ReturnCode = CommandReturnCodes.Fault;
                    }
                }
            }

            return returnValue;
        }

        public override string CreateMacro(ICommand command)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException("command");
            }

            return MacroSupport.CreateMacro(command, this);
        }

        public override void GetDescription(ICommand command, out Automation.Basics.MultiLanguageString simpleDescription, out Automation.Basics.MultiLanguageString detailedDescription, out Automation.Basics.MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException("command");
            }

            // All three description texts are the command ID.
            simpleDescription = detailedDescription = tooltipText = command.CommandID;
        }
    }
}
