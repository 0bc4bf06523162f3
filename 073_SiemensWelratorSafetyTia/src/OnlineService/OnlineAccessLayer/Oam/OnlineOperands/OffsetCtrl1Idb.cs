/*
 * Hexadecimal constants; DbInitC is 0, so it equals default(OffsetCtrl1Idb).
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    public enum OffsetCtrl1Idb
    {
        DbInit = 0x650,
        DbInitC = 0x0,
        MaxZyk = 0x670,
        MaxTimSfc = 0x6A0,
        FDiff = 0x960
    }
}
