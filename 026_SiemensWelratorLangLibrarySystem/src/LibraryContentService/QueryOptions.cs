namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  /// <summary>
  /// Type of queries to operate against <see cref="Siemens.Automation.ObjectFrame.ICoreContext"/>.
  /// </summary>
  internal enum QueryOptions
  {
    /// <summary>
    /// One value for each query property kept in ISysLibResourceManagerData.
    /// </summary>
    IecplBlockDataQuery, 
    IecplInstructionDataQuery,
    IecplLibraryTypeDataQuery,
    IecplObQuery
  }
}
