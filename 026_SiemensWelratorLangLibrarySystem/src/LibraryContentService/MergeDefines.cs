namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  /// <summary>
  /// private Defines used for the Library reload prepare and merge.
  /// </summary>
  internal static class MergeDefines
  {
    /// <summary>
    /// Both names begin with a backslash, so join them to a directory path by string concatenation;
    /// Path.Combine would treat them as rooted and drop the base path.
    /// </summary>
    public const string s_DirNameCombining    = "\\Combining";
    public const string s_DirNamePreCombined  = "\\PreCombined";
  }
}
