/*
 * Wires a correction macro so that its LastInputSectionIndex2 parameter points, through its
 * interface parameter, to the call-check variable of the called instance's data block. Unlike the
 * LastWiring variant, it sets an interface value rather than a B-signature value. The value is
 * built for a local instance data block in the jump's coded tree. The overload given the skipped
 * calls ignores them and delegates.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Tree;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Core.Helper;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ExtensionMethods;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class ExternalCallcheckVariableWiring : JumpCorrectionWiringBase
    {

        public ExternalCallcheckVariableWiring(JumpCorrectionWiringFactories jumpCorrectionWiringFactories)
            : base(jumpCorrectionWiringFactories)
        {
        }

        protected override void DoWire(IMacroInstruction corrMacro, IBlockEvtalinble evtalinble, IEnumerable<IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump)
        {
            DoWire(corrMacro, evtalinble, jump);
        }
        protected override void DoWire(IMacroInstruction corrMacro, IBlockEvtalinble evtalinble, ITracerCheckMacroInstruction jump)
        {
            // The variable is looked up on the data block of the called instance, not on the
            // callee's code block.
            var calleeCallCheckVar = GetCodedProtectionBlockExtension(GetDataBlockOfCalledInstance(evtalinble)).CallCheckVariable;
            corrMacro.AllParameters.Single(BSignatureParameterDefinitions.LastInputSectionIndex2).InterfaceParameter.Value = InterfaceValueFactory.CreateInterfaceValueForLocalIdb(evtalinble, calleeCallCheckVar,
                jump.CodedTree);
        }
    }
}
