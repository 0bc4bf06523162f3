/*
 * Hexadecimal constants, 0x10 apart from BgAnz to ChannelMaskIn, then a 0x20 gap after
 * ChannelMaskIn and ChannelMaskOut, with UseFParVersion1 and UseChannelPass consecutive at 0x160
 * and 0x161. No member is 0, so default(OffsetFEngDb) matches no name.
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    public enum OffsetFEngDb
    {
        BgAnz = 0x010,
        Idbnr = 0x020,
        LAdr = 0x030,

        AnzChRi = 0x040,
        AnzChXi = 0x050,
        AnzByte4Xin = 0x060,
        AnzChIi = 0x070,

        AnzChRo = 0x080,
        AnzChXo = 0x090,
        AnzByte4Xout = 0x0A0,
        AnzChIo = 0x0B0,

        AnzByteBgIn = 0x0C0,
        AnzByteBgOut = 0x0D0,
        ModuleCrc = 0x0E0,
        ObjTypeLow = 0x0F0,
        ObjTypeHigh = 0x100,
        ChannelMaskIn = 0x110,
        ChannelMaskOut = 0x130,
        AnzByte4XIn1V1 = 0x150,
        UseFParVersion1 = 0x160,
        UseChannelPass = 0x161,

        AnzChDIntIn = 0x170,
        AnzChDIntOut = 0x180
    }
}
