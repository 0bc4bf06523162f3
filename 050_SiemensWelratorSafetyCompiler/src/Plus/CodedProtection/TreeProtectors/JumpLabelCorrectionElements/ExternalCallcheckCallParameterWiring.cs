/*
 * Wires a correction macro for a skipped external call by setting its INPUT interface parameter
 * with section index 1 to the call parameter value of the last skipped call that targets the given
 * block. Only the overload that receives the skipped calls is supported, and the overload without
 * them throws.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Tree;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Core.Helper;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class ExternalCallcheckCallParameterWiring : JumpCorrectionWiringBase
    {

        public ExternalCallcheckCallParameterWiring(JumpCorrectionWiringFactories jumpCorrectionWiringFactories)
            : base(jumpCorrectionWiringFactories)
        {
        }

        protected override void DoWire(IMacroInstruction corrMacro, IBlockEvtalinble evtalinble, IEnumerable<IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump)
        {
            // Single throws unless exactly one INPUT parameter has section index 1, and Last
            // throws if no skipped call targets this block. If the block was called several times,
            // the latest call's parameter value is used.
            corrMacro.AllParameters.OfType<IInterfaceParameter>().Single(t => t.Section == InterfaceSection.INPUT && t.SectionIndex == 1).Value =
                allSkippedCalls.Last(t => t.CallParameter.Value.Callable.Equals(evtalinble)).CallParameter.Value;
        }

        protected override void DoWire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, ITracerCheckMacroInstruction jump)
        {
            throw new System.InvalidOperationException("Do wire cannot be called with this overload.");
        }
    }
}
