/*
 * Wires a correction macro with the B-signature of the called block's call-check variable. The
 * overload given the skipped calls ignores them and delegates to the other overload. The variable
 * comes from the coded-protection extension of the callee's code block and is mapped as a fixed
 * LastInput B-signature. That signature becomes the value of the macro's parameter selected by
 * LastInputSectionIndex2.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ExtensionMethods;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class ExternalCallcheckLastWiring : JumpCorrectionWiringBase
    {

        public ExternalCallcheckLastWiring(JumpCorrectionWiringFactories jumpCorrectionWiringFactories)
            : base(jumpCorrectionWiringFactories)
        {
        }
        protected override void DoWire(IMacroInstruction corrMacro, IBlockEvtalinble evtalinble, IEnumerable<IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump)
        {
            // The skipped calls play no part here; only the callee's own call-check variable is
            // used.
            DoWire(corrMacro, evtalinble, jump);
        }
        protected override void DoWire(IMacroInstruction corrMacro, IBlockEvtalinble evtalinble,
            ITracerCheckMacroInstruction jump)
        {
            ICompileInterfaceMember calleeCallCheckVar = GetCodedProtectionBlockExtension(evtalinble.CodeBlock.Block).CallCheckVariable;
            IIdentifierMappingToBSignature calleeCallCheckVarMapping = IdentifierMappingFactory.CreateBSignatureMapping(calleeCallCheckVar, FailsafeFixedBSignatureType.LastInput);
            // Single requires exactly one parameter that matches LastInputSectionIndex2. Its value
            // is a one-element B-signature array holding the mapped signature.
            corrMacro.AllParameters.Single(BSignatureParameterDefinitions.LastInputSectionIndex2).Value = CodedProtectionValueFactory.CreateBSignatureValue(new IBSignature[] {calleeCallCheckVarMapping.GetOrCreateBSignature()});
        }
    }
}
