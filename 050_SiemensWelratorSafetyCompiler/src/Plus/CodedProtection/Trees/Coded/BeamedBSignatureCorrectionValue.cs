/*
 * Value with no state of its own that forwards every property read to the current value of an
 * ICodedBSignatureCorrectionParameter. Each read therefore reflects whatever value the parameter
 * holds at that moment.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class BeamedBSignatureCorrectionValue : IBSignatureCorrectionValue
    {
        private readonly ICodedBSignatureCorrectionParameter m_InstructionParameter;

        public BeamedBSignatureCorrectionValue(ICodedBSignatureCorrectionParameter instructionParameter)
        {
            m_InstructionParameter = instructionParameter;
        }

        private IBSignatureCorrectionValue GetValue()
        {
            // Every property read repeats this check and throws InvalidOperationException naming
            // the parameter when it has no value yet, instead of returning defaults.
            if (!m_InstructionParameter.HasValue)
            {
                throw new InvalidOperationException($"No beam value exists for: {m_InstructionParameter.Name}");
            }

            return m_InstructionParameter.Value;
        }

        public bool IsDefault => GetValue().IsDefault;
        public bool IsConstant => GetValue().IsConstant;
        public IEnumerable<IQualifierIdentifier> Qualifier => GetValue().Qualifier;
    }
}
