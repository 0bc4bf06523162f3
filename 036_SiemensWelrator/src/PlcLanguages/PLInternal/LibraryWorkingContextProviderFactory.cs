using System;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
  /// <summary>
  /// Factory class to create a LibraryWorkingContextProvider for LibraryProvider and Tasks
  /// </summary>
  public static class LibraryWorkingContextProviderFactory
  {
    /// <summary>
    /// Gets the library working context for the given working context.
    /// </summary>
    /// <param name="workingContext">Working context of the origin project (e.g. session working context).</param>
    /// <returns>ILibraryWorkingContextProvider that contains DlcResolver for task and LibraryProvider.</returns>
    /// <exception cref="System.ArgumentNullException">workingContext.</exception>
    public static IWorkingContext GetLibraryWorkingContext(IWorkingContext workingContext)
    {
      // Throws when no ITiaProject can be resolved from the context; returns null when the
      // persistence DLC cannot be loaded.
      if (workingContext == null)
      {
        throw new ArgumentNullException("workingContext");
      }

      ITiaProject project = workingContext.DlcResolver.Get<ITiaProject>();
      // Resolves the library context through the project's own working context, not the one that
      // was passed in.
      return ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).TryLoadDlc<ICorePersistence>(project.WorkingContext, "Siemens.Automation.ObjectFrame.CorePersistence")?.LibraryContext.EnvironmentRootObject.GetWorkingContext();
    }
  }
}
