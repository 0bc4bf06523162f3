namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System.IO;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command;

    /// <summary>Base of the items of the common commands: the work on one object, and its macro text.</summary>
    internal abstract class BaseCommandItem : IPNBaseCommandItem
    {
        protected BaseCommandItem(IBaseCommand baseCommand)
        {
            this.BaseCommand = baseCommand;
        }

        public IBaseCommand BaseCommand { get; }

        protected abstract ICommandMacroItemSupport MacroSupport { get; }

        public abstract CommonCommandResult CanExecuteInternal();

        public abstract CommonCommandResult ExecuteInternal();

        public virtual void CreateMacro(int index, StreamWriter streamWriter)
        {
            this.MacroSupport?.CreateMacro(index, streamWriter);
        }
    }
}
