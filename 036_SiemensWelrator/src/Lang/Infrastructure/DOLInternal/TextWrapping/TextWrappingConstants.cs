#region Using directives
using System.Runtime.InteropServices;
#endregion
namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.TextWrapping;

/// <summary>
/// All constants in this class are const as this allows declarative syntax:
/// [DefaultValue(TextWrappingConstants.DefaultPostSeparators)].
/// </summary>
[StructLayout(LayoutKind.Auto)]
public static class TextWrappingConstants
{
    /// <summary>
    /// Separators to use in front of each token when a string is tokenized.
    /// </summary>
    public const string DefaultPreSeparators = "";

    /// <summary>
    /// Separators to use at the end of each token when a string is tokenized.
    /// </summary>
    public const string DefaultPostSeparators = "(){}|=\\/+-_. ";
}
