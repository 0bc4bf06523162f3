/*
 * Fills still-empty parameters of type T on a correction macro with values that a caller-supplied
 * function builds from the jump's correction signature value. A selector narrows which empty
 * parameters qualify. Both DoWire overloads end in the same loop, so the skipped-call list plays
 * no part.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class JumpDCorrectionConstantValueWiring<T> : JumpCorrectionWiringBase where T:class,IInstructionParameter
    {
        /// <summary>
        /// Extra filter applied after the empty-value check; the shorter constructor sets it to
        /// accept every parameter.
        /// </summary>
        private readonly Func<T, bool> m_SelectParameter;

        /// <summary>
        /// Builds a parameter's new value from the coded protection factory, the parameter itself
        /// and the jump's correction value.
        /// </summary>
        private readonly Func<ICodedProtectionValueFactory, T, IBSignatureValue, IValue>
            m_ValueCreator;

        public JumpDCorrectionConstantValueWiring(JumpCorrectionWiringFactories jumpCorrectionWiringFactories,
            Func<T, bool> selectParameter,
            Func<ICodedProtectionValueFactory, T, IBSignatureValue, IValue> valueCreator) :
            base(jumpCorrectionWiringFactories)
        {
            m_SelectParameter = selectParameter;
            m_ValueCreator = valueCreator;
        }

        /// <summary>
        /// Passes an always-true selector, so every empty parameter of type T is filled.
        /// </summary>
        public JumpDCorrectionConstantValueWiring(JumpCorrectionWiringFactories jumpDCorrectionWiringFactories, 
            Func<ICodedProtectionValueFactory, T, IBSignatureValue, IValue> valueCreator) : this(jumpDCorrectionWiringFactories, t=>true, valueCreator)
        {
        }

        protected override void DoWire(IMacroInstruction dCorrMacro, IBlockEvtalinble ca,
            IEnumerable<IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump)
        {
            DoWire(dCorrMacro, ca, jump);
        }

        protected override void DoWire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, ITracerCheckMacroInstruction jump)
        {
            // Parameters that already hold a value are left unchanged; a macro with no matching
            // parameter is left as it is.
            foreach (var parameter in GetParamaters<T>(dCorrMacro, t => !t.HasValue && m_SelectParameter(t)))
            {
                parameter.Value = m_ValueCreator(CodedProtectionValueFactory, parameter, jump.Correction.Value);
            }
        }
    }
}
