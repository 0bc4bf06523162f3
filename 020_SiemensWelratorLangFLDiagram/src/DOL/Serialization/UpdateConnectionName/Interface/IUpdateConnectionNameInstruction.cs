namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface
{
    /// <summary>
    /// Interface for Instruction boxes
    /// </summary>
    internal interface IUpdateConnectionNameInstruction : IUpdateConnectionNameBox
    {
        /// <summary>
        /// Ident reference of the instruction.
        /// </summary>
        int InstructionRefId { get; }
    }
}
