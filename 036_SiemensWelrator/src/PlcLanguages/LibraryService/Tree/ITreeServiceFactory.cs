/*
 * Hands out a library tree service for a given working context.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ITreeServiceFactory
    {
        ILibTreeService GetTreeService(IWorkingContext workingContext);
    }
}
