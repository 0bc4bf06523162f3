using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

/// <summary>
/// Constants used by the ident manager.
/// </summary>
public static class IdentManagerDefines
{
    /// <summary>
    /// Invalid comment index
    /// </summary>
    public const int InvalidCommentIndex = -1;
}
