namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System.IO;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command;

    /// <summary>Base of the items of the common commands: the work on one object, and its macro text.</summary>
    internal abstract class BaseCommandItem : IPNBaseCommandItem
    {
        private readonly IBaseCommand m_BaseCommand;

        protected BaseCommandItem(IBaseCommand baseCommand)
        {
            this.m_BaseCommand = baseCommand;
        }

        /// <summary>The command the item belongs to.</summary>
        public BaseCommand Command => this.m_BaseCommand as BaseCommand;

        protected abstract ICommandMacroItemSupport MacroSupport { get; }

        public abstract CommonCommandResult CanExecuteInternal();

        public abstract CommonCommandResult ExecuteInternal();

        public virtual void CreateMacro(int index, StreamWriter streamWriter)
        {
            this.MacroSupport?.CreateMacro(index, streamWriter);
        }
    }
}
