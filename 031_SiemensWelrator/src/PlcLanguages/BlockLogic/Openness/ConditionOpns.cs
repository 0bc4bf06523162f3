namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The status-word conditions as the openness interface names them.
    /// </summary>
    public enum ConditionOpns
    {
        Undef,
        BR,
        EQ,
        GE,
        GT,
        LE,
        LT,
        NE,
        NU,
        OS,
        OV,
        STW,
        UO
    }
}
