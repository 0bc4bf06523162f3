/*
 * Builds a localized text from a resource id and format parameters in the block interface resource
 * set, rendered in the current thread's UI culture.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
  using System.Threading;
  using Siemens.Automation.Basics;

  internal static class OfficialImportUtil
  {
    /// <summary>
    /// Settable message shared by the import code; nothing in this class reads it.
    /// </summary>
    internal static string ExceptionBaseMessage { get; set; }

    public static string GetOpennessString(string resId, params object[] parameters)
    {
      var mls = new MultiLanguageString(resId, "Siemens.Simatic.Lang.BlockInterface",
                                        "Siemens.Simatic.Lang.BlockInterface.Resources.Openness", parameters);
      return mls.ToString(Thread.CurrentThread.CurrentUICulture);
    }
  }
}
