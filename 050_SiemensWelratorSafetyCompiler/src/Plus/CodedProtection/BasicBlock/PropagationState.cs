/*
 * Collects the propagations recorded for a block, keeping normal and simple propagations in
 * separate lists. Each of the two add methods rejects a propagation of the wrong kind with
 * FCodedProtectionException. Only normal propagations are exposed through ContainedPropagations,
 * while simple ones are only queried by their plain data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock
{
    internal class PropagationState : IPropagationState
    {
        private readonly ICodedTreeFactory m_CodedTreeFactory;
        private readonly List<IPropagationInfo> m_PropagationInfos;
        /// <summary>
        /// Kept apart from m_PropagationInfos; both lists accept duplicates since List does not
        /// filter them.
        /// </summary>
        private readonly List<IPropagationInfo> m_SimplePropagations;

        public PropagationState(ICodedTreeFactory codedTreeFactory)
        {
            if (codedTreeFactory == null)
            {
                throw new ArgumentNullException("codedTreeFactory");
            }
            m_CodedTreeFactory = codedTreeFactory;
            m_PropagationInfos = new List<IPropagationInfo>();
            m_SimplePropagations = new List<IPropagationInfo>();
        }

        public IEnumerable<IPropagationInfo> ContainedPropagations
        {
            // Returns the live list, so propagations added later also appear in a sequence
            // obtained earlier.
            get { return m_PropagationInfos; }
        }

        public void AddPropagation(IMacroInstruction macroInstruction,
                                   Interfaces.Compiler.IPropagationMacro propagationMacro)
        {
            // PropagationType decides the list: Simple is only accepted by AddSimplePropagation,
            // and every other type only by AddPropagation.
            if (propagationMacro.PropagationType == PropagationType.Simple)
            {
                throw new FCodedProtectionException(
                    "Adding a simple propagaion is not allowed for normal propagations.");
            }

            m_PropagationInfos.Add(m_CodedTreeFactory.CreatePropagationInfo(macroInstruction, propagationMacro));    
        }

        public void AddSimplePropagation(IMacroInstruction macroInstruction,
                                         Interfaces.Compiler.IPropagationMacro propagationMacro)
        {
            if (propagationMacro.PropagationType != PropagationType.Simple)
            {
                throw new FCodedProtectionException("Adding a normal propagaion is not allowed for simple propagations.");
            }

            m_SimplePropagations.Add(m_CodedTreeFactory.CreatePropagationInfo(macroInstruction, propagationMacro));
        }

        public bool ContainsSimplePropagationsOfPlainType(DataType plainDataType)
        {
            // Compares each stored macro's plain type with the operand type of the given data
            // type; with no simple propagations the result is false.
            return m_SimplePropagations.Any(t => t.PropagationMacro.PlainDataType.Equals(plainDataType.OperandType));
        }
    }
}
