namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The statement-list operations as the openness interface names them.
    /// </summary>
    public enum OperatorOpns
    {
        No_oprt,
        A,
        AN,
        BEU,
        COMMENT,
        EMPTY_ROW,
        L,
        LAR1_AR2,
        L_DBLG,
        L_DBNO,
        L_DILG,
        L_DINO,
        NOP_0,
        NOP_1,
        O,
        ON,
        T,
        TAR1_AR2,
        X,
        XN
    }
}
