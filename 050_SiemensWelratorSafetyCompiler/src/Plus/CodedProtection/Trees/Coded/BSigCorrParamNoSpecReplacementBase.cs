/*
 * Abstract base for a simple-type signature-correction parameter that finds its target parameter
 * lazily in a supplied collection of related interface parameters. The constructor only stores
 * that collection and the data type. The first read of InstructionParameter or GetTypedParameter
 * filters the collection to TParameter and selects the single element the subclass's
 * ParameterMatch accepts. That element is then cached in m_Parameter for every later read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal abstract class BSigCorrParamNoSpecReplacementBase<TParameter> :
        InstructionParameterBase<IValue>,
            IBSignatureCorrectionParameter
        where TParameter : IInstructionParameter
    {
        /// <summary>
        /// Kept unenumerated until the first lookup, so its contents must include the matching
        /// parameter by the time InstructionParameter or GetTypedParameter is first read.
        /// </summary>
        private readonly IEnumerable<IInstructionParameter> m_RelatedInterfaceParameters;
        private TParameter m_Parameter;

        protected BSigCorrParamNoSpecReplacementBase(string name, 
                                                     IEnumerable<IInstructionParameter> relatedInterfaceParameters,
                                                     DataType dataType)
            : base(name, InstructionParameterType.Simple)
        {
            m_RelatedInterfaceParameters = relatedInterfaceParameters;
            DataType = dataType;
        }

        /// <summary>
        /// Constant false, in contrast to CodedBSigCorrParameterNeedsReplacement, which returns
        /// true.
        /// </summary>
        public bool NeedsMacroMachineReplacement => false;

        /// <summary>
        /// The getter casts the base Value, so it throws InvalidCastException when Value holds a
        /// non-null IValue of another kind.
        /// </summary>
        IBSignatureCorrectionValue IBSignatureCorrectionParameter.Value
        {
            get => (IBSignatureCorrectionValue) Value;
            set => Value = value;
        }

        public IInstructionParameter InstructionParameter
        {
            get
            {
                SetupParameterIfNeeded();
                return m_Parameter;
            }
        }

        public DataType DataType { get; }

        protected TParameter GetTypedParameter()
        {
            SetupParameterIfNeeded();
            return m_Parameter;
        }

        private void SetupParameterIfNeeded()
        {
            // OfType drops null elements, so a successful lookup always leaves a non-null cache
            // and the search runs at most once per instance.
            if (m_Parameter == null)
            {
                // Single throws InvalidOperationException when no candidate matches or more than
                // one does, so a bad collection fails on first access rather than in the
                // constructor.
                m_Parameter = m_RelatedInterfaceParameters.OfType<TParameter>().Single(ParameterMatch);
            }
        }

        protected abstract bool ParameterMatch(TParameter parameter);
    }
}
