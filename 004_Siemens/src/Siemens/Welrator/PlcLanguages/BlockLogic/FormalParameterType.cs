namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Formal parameter kinds; pointer and any parameters are one entry each for all directions.
    /// </summary>
    public enum FormalParameterType
    {
        Undef = 0,
        SimpleIn,
        SimpleInOut,
        SimpleOut,
        StructuredIn,
        StructuredInOut,
        StructuredOut,
        PointerIn_InOut_Out,
        AnyIn_InOut_Out,
        Typed_Pointer,
        NumberIn,
        Instance_Of,
        REF_TO,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FormParaChar = 13,
        FormParaDynChar = 14,
        FormParaLChar = 15,
        FormParaString = 16,
        FormParaWChar = 17,
        FormParaWString = 18,
    }
}
