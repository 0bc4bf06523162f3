/*
 * Public block kinds: four cover variants, FOB, ChannelDriver and QConvert.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public enum BlockType
    {
        CoverIn,
        CoverOut,
        CoverInoutIn,
        CoverInoutOut,
        FOB,
        ChannelDriver,
        QConvert
    }
}
