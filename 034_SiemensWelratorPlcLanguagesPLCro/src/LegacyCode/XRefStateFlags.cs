/*
 * State bits for a cross-reference entry, each a distinct power of two; Empty sets none.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef.LegacyCode
{
    public enum XRefStateFlags
    {
        Empty = 0,
        IsGotoLocationLink = 1 << 0,
        IsOpenReference = 1 << 1,
        IsInconsistentReference = 1 << 2,
        IsUndeletable = 1 << 3
    }
}
