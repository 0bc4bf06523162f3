/*
 * Fifteen sort orders numbered 0 to 14 without gaps; default(SortOrder) is APDU, not the member
 * named Default, which is 5.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal enum SortOrder
    {
        APDU = 0,
        IO = 1,
        OI = 2,
        ByOffsetAscending = 3,
        ByOffsetDescending = 4,
        Default = 5,
        GSDML = 6,
        IoTypeAsc = 7,
        IoTypeDesc = 8,
        MIMSUI = 9,
        WithInputFirst = 10,
        WithOutputFirst = 11,
        forward = 12,
        reverse = 13,
        DiagnosisPriority = 14
    }
}
