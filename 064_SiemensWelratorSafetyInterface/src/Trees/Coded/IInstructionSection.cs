/*
 * An instruction that is also an editable instruction collection, tagged with its tree section
 * definition.
 */
namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInstructionSection : IInstruction, IInstructionComposite, IInstructionVisit, IInstructionCollection
    {
        TreeSectionDefinition TreeSectionDefinition { get; }
    }

}
