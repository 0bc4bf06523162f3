/*
 * Enumerates parameter kinds: data and qualifier indexes, channel, QConvert, cover variants, send
 * and receive modules, main safety entries and the F_CTRL entries. Values are implicit and start
 * at 0, so reordering changes their integer form.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public enum ParameterType
    {
        DataByteIndex,
        QualifierByteIndex,
        QualifierBitIndex,
        Channel,
        QConvert,
        Cover,
        CoverIn,
        CoverOut,
        ReceiveModule,
        SendModule,
        MainSafety,
        MainSafety_C,
        F_CTRLD,
        F_CTRL1,
        F_CTRL2
    }
}
