/*
 * Classifies string types as none, having a known length, or having an unknown length.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public enum StringKind
    {
        None,

        KnownLength,

        UnknownLength,
    }
}
