/*
 * WantToPlaceMacro answers, for each propagation, whether this inserter handles it, and PlaceMacro
 * then receives the macro, that propagation and the shared IPropagationCreatorData.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal interface IPropagationMacroInserter
    {
        bool WantToPlaceMacro(IPropagationMacro propagation);

        void PlaceMacro(IMacroInstruction macro, IPropagationMacro propagation, IPropagationCreatorData data);
    }
}
