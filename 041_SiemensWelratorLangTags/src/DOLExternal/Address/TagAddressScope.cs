/*
 * Address scope values stored as uint; Unknown, zero, is the default.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Address
{
    public enum TagAddressScope : uint
    {
        Unknown = 0,
        S7300400 = 1,
        S71200 = 2,
        S71500 = 3
    }
}
