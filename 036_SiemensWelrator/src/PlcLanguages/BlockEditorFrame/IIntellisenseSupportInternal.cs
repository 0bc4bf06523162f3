using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// internal extension of IIntellisenseSupport to let STL and FLG share additional properties
    /// </summary>
    public interface IIntellisenseSupportInternal : IIntellisenseSupport
    {
        /// <summary>
        /// Shared by STL and FLG, so both editors offer the same extra solutions and the same
        /// preferred type.
        /// </summary>
        IList<IAutoCompletionCustomSolution> CustomSolutions { get; set; }

        ISplSwType PreferredType { get; set; }

        IInstructionService InstructionService { get; set; }

        INamespaceProvider NamespaceProvider { get; set; }
    }
}
