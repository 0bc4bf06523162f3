/*
 * Bundles what the jump label correction elements need for one jump: the jump macro, its single
 * linked target label, the traversal state and the newly created correction section.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class CorrectionElementData
    {
        #region Properties

        public ITracerCheckMacroInstruction Jump { get; set; }

        public ITracerCheckMacroInstruction Label { get; set; }

        public IJumpLabelState Data { get; set; }

        public IInstructionSection CorrectionSection { get; set; }
        #endregion
    }
}
