using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration;

/// <summary>
/// Default leaves the choice to the caller; Ignore skips the item.
/// </summary>
[PublicUse()]
public enum CopyBehaviour
{
    Default,
    CopyAnyway,
    Ignore,
    // A block of the same identity in the target is overwritten, as the safety PLC migration (054) asks for its F-languages (a free value).
    OverwriteTarget = 3
}

[PublicUse()]
public interface IAccessLocation
{
    /// <summary>
    /// Cross-reference location for the access; Symbol can be changed separately.
    /// </summary>
    Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation Location { get; }

    string Symbol { get; set; }
}
