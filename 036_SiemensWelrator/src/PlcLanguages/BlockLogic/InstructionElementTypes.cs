/*
 * Names the kinds of nodes in an instruction tree, from Root through folders, categories,
 * instructions, versions and implementations to further element kinds.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public enum InstructionElementTypes
    {
        /// <summary>
        /// Root is 0 and Folder through Unknown each count up by one, so Unknown is 7.
        /// </summary>
        Root = 0,
        Folder,
        Category,
        Instruction,
        Version,
        Implementation,
        VersionContainer,
        Unknown,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BlockAlias = 8,
        /// <summary>
        /// The explicit values continue from 8 without gaps up to 23, so every member has a value
        /// of its own.
        /// </summary>
        InstructionBlock = 9,
        InstructionCategory = 10,
        InstructionElement = 11,
        InstructionVersion = 12,
        PseudoInstruction = 13,
        TechnologicalObject = 14,
        Directory = 15,
        Operation = 16,
        Function = 17,
        PlcInstruction = 18,
        PlcImplementation = 19,
        Dependent = 20,
        VersionInstruction = 21,
        Implicit = 22,
        ParameterCategory = 23,
    }
}
