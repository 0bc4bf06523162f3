namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public enum InstructionElementTypes
    {
        /// <summary>
        /// Root is zero and the rest count upward implicitly, so Unknown is 7.
        /// </summary>
        Root = 0,
        Folder,
        Category,
        Instruction,
        Version,
        Implementation,
        VersionContainer,
        Unknown
    }
}
