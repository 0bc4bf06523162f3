namespace Siemens.Welrator.Lang.ResourceHandling.DOLInternal
{
    /// <summary>
    /// The context a multilingual text key belongs to.
    /// </summary>
    public enum MlcContextType
    {
        // Guess: the order of the members; callers name all of them except None, which (MlcContextType)0 stands for.
        None = 0,
        Block,
        Changed,
        CiCode,
        CodeView,
        CompileUnit,
        CompileUnitAttribute,
        DataBlockDynamic,
        DirectlyWithValue,
        ElementComment,
        Expand,
        Instruction,
        InterfaceComment,
        Internal,
        Member,
        MlcCacheForNetworks,
        MlcCacheForWorkingMemory,
        NetworkTitleComment,
        Rung,
        Specific,
        Title,
        Variable
    }
}
