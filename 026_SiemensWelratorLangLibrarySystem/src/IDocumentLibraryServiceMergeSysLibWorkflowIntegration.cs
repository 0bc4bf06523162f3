/*
 * Hooks into the workflow that merges system libraries: HandleLibrary takes a working context, and
 * a closing step receives the resource manager. Both steps report a Result.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
  interface IDocumentLibraryServiceMergeSysLibWorkflowIntegration
  {
    Result HandleLibrary(IWorkingContext workingContext);

    Result DoAfterAllLibrariesAreHandled(ILCSResourceManagerPrivate lcsResourceManager);
  }
}
