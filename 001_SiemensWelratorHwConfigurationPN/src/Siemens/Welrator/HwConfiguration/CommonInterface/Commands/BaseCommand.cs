namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command;

    /// <summary>
    /// Base of the common commands: holds the items and the command parameters, and serves as the
    /// command target that executes the items when the command processor routes the command here.
    /// </summary>
    internal abstract class BaseCommand : IPNBaseCommand
    {
        protected BaseCommand(ICommonCommandParameter commonCommandParameter)
        {
            this.CommonCommandParameter = commonCommandParameter;
            this.Items = new List<IBaseCommandItem>();
        }

        public ICommonCommandParameter CommonCommandParameter { get; set; }

        public IList<IBaseCommandItem> Items { get; }

        /// <summary>The working context the command was created in.</summary>
        public IWorkingContext WorkingContext => this.CommonCommandParameter?.WorkingContext;

        /// <summary>The hardware-configuration facade of the working context.</summary>
        public IHwcnBasicsFacade HwcnBasicsFacade => this.WorkingContext?.DlcResolver.Get<IHwcnBasicsFacade>();

        public abstract string CommandId { get; }

        internal virtual bool ModelChangesAllowed => false;

        protected abstract ICommandMacroSupport MacroSupport { get; set; }

        /// <summary>
        /// Executable when there are items and every item can execute; otherwise NotExecutable for
        /// no items, or the first item's negative answer.
        /// </summary>
        public virtual CommonCommandResult CanExecute()
        {
            if (this.Items.Count == 0)
            {
                return CommonCommandResult.NotExecutable;
            }

            foreach (IBaseCommandItem item in this.Items)
            {
                CommonCommandResult result = ((IPNBaseCommandItem)item).CanExecuteInternal();
                if (result != CommonCommandResult.Executable)
                {
                    return result;
                }
            }

            return CommonCommandResult.Executable;
        }

        /// <summary>Executes the command on this target when it can execute.</summary>
        public CommonCommandResult Execute()
        {
            CommonCommandResult canExecute = this.CanExecute();
            if (canExecute != CommonCommandResult.Executable)
            {
                return canExecute;
            }

            CommandResult result = this.Execute(new Command(this.CommandId));
            return result.ReturnCode == CommandReturnCodes.Success ? CommonCommandResult.Executed : CommonCommandResult.ErrorInExecution;
        }

        public void Reset()
        {
            this.Items.Clear();
        }

        /// <summary>Runs every item; one failing item makes the result a failure.</summary>
        internal virtual CommandResult ExecuteInternal(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);
            foreach (IBaseCommandItem item in this.Items)
            {
                if (((IPNBaseCommandItem)item).ExecuteInternal() != CommonCommandResult.Executed)
                {
                    result.ReturnCode = CommandReturnCodes.Failure;
                }
            }

            return result;
        }

        public CommandResult Execute(ICommand command)
        {
            if (!this.IsResponsible(command))
            {
                return new CommandResult(CommandReturnCodes.NotHandled);
            }

            return this.ExecuteInternal(command);
        }

        public bool IsResponsible(ICommand command)
        {
            return command != null && command.CommandID == this.CommandId;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (!this.IsResponsible(command))
            {
                return false;
            }

            updateUI.Enabled = this.CanExecute() == CommonCommandResult.Executable;
            return true;
        }

        public virtual TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.None;
        }

        public virtual string CreateMacro(ICommand command)
        {
            return this.MacroSupport == null ? string.Empty : this.MacroSupport.CreateMacro(command, this);
        }

        /// <summary>All three descriptions are the command id.</summary>
        public virtual void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            simpleDescription = detailedDescription = tooltipText = command.CommandID;
        }
    }
}
