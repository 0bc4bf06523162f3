namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The diagnosis keywords: the kinds of channel diagnosis (test, wire break, short circuit ...) and of NAMUR diagnosis.</summary>
    public enum KeywordIDs : ushort
    {
        ID_DT_NORMAL = 1,
        ID_DT_TEST,
        ID_DT_USERFREE,
        ID_DT_WIRE_BREAK,
        ID_DT_SHORT_CIRCUIT,
        ID_DT_UNDERFLOW,
        ID_DT_OVERFLOW,
        ID_DT_ALL_ADC_LTKORREKTUR,
        ID_DT_FGU_STACKOVERFLOW,
        ID_DT_ADC_FUSE,
        ID_ADC_REFERENCEVOLTAGE,
        ID_ADC_UT_EXCESS,
        ID_ADC_WEIGHTING,
        ID_NAMUR_SDIAG_CHANNELERRORS,
        ID_NAMUR_SDIAG_CHANNELERRORS_FLAT,
        ID_NAMUR_SDIAG_PNIO_CHANNELERRORS_FLAT
    }
}
