namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  using System.Linq;
  using Automation.Basics;
  using Lang.Code.Services.ProjectOptions;
  using Utilities;

  /// <summary>
  /// Loads ProjectOptionService
  /// </summary>
  internal static class ProjectOptionServiceLoader
  {
    /// <summary>
    /// Loads the <see cref="IProjectOptionService"/> from given <paramref name="workingContext"/> or NullService if not available.
    /// </summary>
    public static IProjectOptionService LoadService(IWorkingContext workingContext)
    {
      // The second argument is passed as false; a null result is handled just below.
      IProjectOptionService projectOptionService = (IProjectOptionService)workingContext.DlcManager.Load(FrameDlcIds.ProjectOptions, false);
      if (projectOptionService != null)
      {
        return projectOptionService;
      }
      // Callers never get null back; the null-object service stands in when the option service
      // cannot be loaded.
      return NullProjectOptionService.Instance;
    }
  }
}
