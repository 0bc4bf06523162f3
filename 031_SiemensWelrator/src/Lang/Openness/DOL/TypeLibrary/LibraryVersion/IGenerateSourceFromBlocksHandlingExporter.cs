using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// Generates a source from blocks, as the command asks, in the working context.
    /// </summary>
    public interface IGenerateSourceFromBlocksHandlingExporter
    {
        CommandResult Export(IWorkingContext workingContext, ICommand command);
    }
}
