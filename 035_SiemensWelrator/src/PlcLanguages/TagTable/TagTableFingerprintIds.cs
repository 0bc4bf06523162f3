using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.TagTable
{
  using System.Collections.Generic;

  /// <summary>
  /// This is a workaround because of the missing possibility to define own fingerprintIds in the xml.
  /// </summary>
  [PublicUse]
  public static class TagTableFingerprintIds
  {
    /// <summary>
    /// Each id is created once per AppDomain, when the type is first used, so every caller gets the
    /// same instance.
    /// </summary>
    static readonly FingerprintId s_TagTableValidContentFingerprintId = new FingerprintId("TagTableValidContent");

    /// <summary>
    /// Gets the fingerprintId for TagTableValidContent.
    /// </summary>
    public static FingerprintId ValidContentFingerprintId { get { return s_TagTableValidContentFingerprintId; } }

    static readonly FingerprintId s_TagTableNameWithValidContentFingerprintId = new FingerprintId("TagTableNameWithValidContent");

    /// <summary>
    /// Gets the fingerprintId for TagTableNameWithValidContent.
    /// </summary>
    public static FingerprintId NameWithValidContentFingerprintId { get { return s_TagTableNameWithValidContentFingerprintId; } }

    static readonly FingerprintId s_TagTableValidConstantsFingerprintId = new FingerprintId("TagTableValidConstants");

    /// <summary>
    /// Gets the fingerprintId for TagTableValidConstants.
    /// </summary>
    public static FingerprintId ValidConstantsFingerprintId { get { return s_TagTableValidConstantsFingerprintId; } }

    static readonly FingerprintId s_TagTableInvalidContentFingerprintId = new FingerprintId("TagTableInvalidContent");

    /// <summary>
    /// Gets the fingerprintId for TagTableInvalidContent.
    /// </summary>
    public static FingerprintId InvalidContentFingerprintId { get { return s_TagTableInvalidContentFingerprintId; } }

    static readonly FingerprintId s_TagTableInvalidConstantsFingerprintId = new FingerprintId("TagTableInvalidConstants");

    /// <summary>
    /// Gets the fingerprintId for TagTableInvalidConstants.
    /// </summary>
    public static FingerprintId InvalidConstantsFingerprintId { get { return s_TagTableInvalidConstantsFingerprintId; } }

    static readonly FingerprintId s_TagTableCompleteContentFingerprintId = new FingerprintId("TagTableCompleteContent");

    /// <summary>
    /// Gets the TagTableCompleteContentFingerprintId for TagTables.
    /// </summary>
    public static FingerprintId CompleteContentFingerprintId { get { return s_TagTableCompleteContentFingerprintId; } }

    static readonly FingerprintId s_TagTableCompleteConstantsFingerprintId = new FingerprintId("TagTableCompleteConstants");

    /// <summary>
    /// Gets the TagTableCompleteConstantsFingerprintId for TagTables.
    /// </summary>
    public static FingerprintId CompleteConstantsFingerprintId { get { return s_TagTableCompleteConstantsFingerprintId; } }

    /// <summary>
    /// Comments reuses the shared fingerprint id instead of a tag-table-specific one, so it matches
    /// fingerprints that use that common id.
    /// </summary>
    static readonly FingerprintId s_TagTableCommentsFingerprintId = FingerprintId.Comments;

    /// <summary>
    /// Gets the CommentsFingerprintId for TagTables.
    /// </summary>
    public static FingerprintId CommentsFingerprintId { get { return s_TagTableCommentsFingerprintId; } }

    static readonly FingerprintId s_TagTableCompleteCommentsFingerprintId = new FingerprintId("TagTableCompleteComments");

    /// <summary>
    /// Gets the CompleteCommentsFingerprintId for TagTables.
    /// </summary>
    public static FingerprintId CompleteCommentsFingerprintId { get { return s_TagTableCompleteCommentsFingerprintId; } }

    /// <summary>
    /// Runtime also reuses the shared id.
    /// </summary>
    static readonly FingerprintId s_TagTableRuntimeFingerprintId = FingerprintId.Runtime;

    /// <summary>
    /// Gets the RuntimeFingerprintId for TagTables.
    /// </summary>
    public static FingerprintId RuntimeFingerprintId { get { return s_TagTableRuntimeFingerprintId; } }

    /// <summary>
    /// The property name says area configuration, but the id string is "TagRetainConfiguration";
    /// anything that looks up this fingerprint by string must use that text.
    /// </summary>
    static readonly FingerprintId s_TagAreaConfigurationFingerprintId = new FingerprintId("TagRetainConfiguration");

    /// <summary>
    /// Gets the FingerprintId for the TagAreaConfiguration.
    /// </summary>
    public static FingerprintId TagAreaConfigurationFingerprintId { get { return s_TagAreaConfigurationFingerprintId; } }

    /// <summary>
    /// This id is left out of the invalidation list below, so changes to entries do not invalidate
    /// it through that list.
    /// </summary>
    static readonly FingerprintId s_TagTableProgramInterfaceFingerprintId = new FingerprintId("TagTableProgramInterface");

    /// <summary>
    /// FingerprintId of the program interface of a tag table.
    /// </summary>
    public static FingerprintId TagTableProgramInterface { get { return s_TagTableProgramInterfaceFingerprintId; } }



    #region Fingerprints that should be invalidated when something changes in a table

    /// <summary>
    /// These initializers depend on the fields above being initialized first. Static fields are
    /// initialized in textual order, so moving this array above them would fill it with nulls.
    /// </summary>
    private static readonly FingerprintId[] s_TagTableFingerprintsToInvalidate =
      new[] { s_TagTableCompleteContentFingerprintId, s_TagTableCompleteConstantsFingerprintId,
        s_TagTableValidContentFingerprintId, s_TagTableNameWithValidContentFingerprintId,
        s_TagTableValidConstantsFingerprintId, s_TagTableInvalidContentFingerprintId,
        s_TagTableInvalidConstantsFingerprintId, s_TagTableCommentsFingerprintId,
        s_TagTableCompleteCommentsFingerprintId, s_TagTableRuntimeFingerprintId, 
           s_TagAreaConfigurationFingerprintId };

    /// <summary>
    /// Allows the access to all fingerprints that require to be invalidated if any change on the tagtable entries.
    /// </summary>
    public static IEnumerable<FingerprintId> TagTableFingerprintsToInvalidate
    {
      // The array itself is returned, so a caller that casts it back to an array could change the
      // shared contents.
      get { return s_TagTableFingerprintsToInvalidate; }
    }
    #endregion
  }
}
