/*
 * Isochronous parameter ids numbered explicitly from 1, so default(IsochronParameter) is zero and
 * matches no member.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
    internal enum IsochronParameter
    {
        PnIsoTiMinCalculated = 1,
        PnIsoTiMaxCalculated = 2,
        PnIsoToMinCalculated = 3,
        PnIsoToMaxCalculated = 4,

        PnIsoT_DC_BASE = 5,
        PnIsoT_DC_MIN = 6,
        PnIsoT_DC_MAX = 7,

        PnIsoT_IO_BASE = 8
    }
}
