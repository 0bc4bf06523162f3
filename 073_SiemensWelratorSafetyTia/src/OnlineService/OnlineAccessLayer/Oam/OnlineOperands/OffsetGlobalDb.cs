/*
 * Hexadecimal constants, not in ascending order; PasswordClassic and PasswordFPlus share 0x250, so
 * ToString of that value may give either name, and Version is 0, the default value.
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    public enum OffsetGlobalDb
    {
        Testm = 0x121,
        TestmC = 0x70,
        Testmode = 0x100,
        QTestmode = 0x110,
        FastestCtrl1Idb = 0xE0,
        Signature = 0x010,
        Version = 0x0000,
        PasswordClassic = 0x250,
        TimeStampYear = 0x130,
        TimeStampMonth = 0x138,
        TimeStampDay = 0x140,
        TimeStampHour = 0x148,
        TimeStampMinute = 0x150,
        TimeStampSecond = 0x158,
        PasswordFPlus = 0x250,
        FLibMask = 0x40
    }
}
