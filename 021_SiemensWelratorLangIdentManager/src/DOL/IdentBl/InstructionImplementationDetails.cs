/*
 * Mutable record of how an instruction is implemented: the implementation kind, a block number and
 * an original part name. ToString joins the three with colons; for example, Library, 0 and a null
 * name give "InstructionImplementationDetails: Library:0:".
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal sealed class InstructionImplementationDetails : IInstructionImplementationDetails
    {
        public TypeOfInstructionImplementation Implementation { get; set; }

        public int BlockNumber { get; set; }

        public string OriginalPartName { get; set; }

        public override string ToString()
        {
            return $"InstructionImplementationDetails: {this.Implementation}:{this.BlockNumber}:{this.OriginalPartName}";
        }
    }
}
