/*
 * Binds every input-section interface parameter of a correction macro to a call value for
 * evtalinble's callable, whichever DoWire overload is used.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class JumpDCorrectionVirtualInputWiring : JumpCorrectionWiringBase
    {
        public JumpDCorrectionVirtualInputWiring(JumpCorrectionWiringFactories jumpCorrectionWiringFactories) : base(
            jumpCorrectionWiringFactories)
        {
        }

        protected override void DoWire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, IEnumerable<IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump)
        {
            DoWire(dCorrMacro, evtalinble, jump);
        }

        protected override void DoWire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, ITracerCheckMacroInstruction jump)
        {
            // A macro without input parameters is left unchanged; unlike the constant-value
            // wiring, parameters that already hold a value are overwritten too.
            foreach (var parameter in GetParamaters<IInterfaceParameter>(dCorrMacro, t=>t.Section==InterfaceSection.Input))
            {
                parameter.Value = InterfaceValueFactory.CreateCallValue(evtalinble.Callable);
            }
        }
    }
}
