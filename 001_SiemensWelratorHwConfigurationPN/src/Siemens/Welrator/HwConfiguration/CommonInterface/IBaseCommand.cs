namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    using System.Collections.Generic;

    /// <summary>
    /// A common command: it collects items, tells whether all of them can execute and executes them.
    /// </summary>
    public interface IBaseCommand
    {
        string CommandId { get; }

        IList<IBaseCommandItem> Items { get; }

        CommonCommandResult CanExecute();

        CommonCommandResult Execute();

        /// <summary>Removes all items, so the command can be filled again.</summary>
        void Reset();
    }
}
