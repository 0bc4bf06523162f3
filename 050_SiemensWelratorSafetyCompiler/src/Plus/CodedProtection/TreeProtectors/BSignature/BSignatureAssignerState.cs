/*
 * Mutable context shared by the B-signature assigner and its type handlers. It holds the current
 * instruction block, basic block and call, plus a variable map and a cache of fixed signatures.
 * Reset clears only the three current values, so the map and the cache persist across blocks.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
    internal class BSignatureAssignerState : IBSignatureAssignerState
    {
        private IGenericInstruction m_CurrentCall;

        /// <summary>
        /// Reset works here because the CurrentCall setter accepts null.
        /// </summary>
        public BSignatureAssignerState()
        {
            Reset();
            // The cache has one inner dictionary for each bool key, true and false, so lookups on
            // either key never miss the outer level.
            FixedSignatureCache = new Dictionary<bool, Dictionary<ICompileInterfaceMember, IBSignature>>()
            {
                { true, new Dictionary<ICompileInterfaceMember, IBSignature>() },
                { false, new Dictionary<ICompileInterfaceMember, IBSignature>() }
            };
        }

        public IInstructionBlock CurrentBlock { get; set; }
        public IBasicBlock CurrentBasicBlock { get; set; }
        public bool HasCurrentCall { get { return m_CurrentCall != null; } }

        /// <summary>
        /// The getter throws when no call is recorded; read HasCurrentCall first.
        /// </summary>
        public IGenericInstruction CurrentCall
        {
            get
            {
                if (HasCurrentCall == false)
                {
                    throw new InvalidOperationException("This state has no CurrentCall. Please call HasCurrentCall first!");
                }
                return m_CurrentCall;
            }
            set
            {
                // Null is allowed and clears the call; any non-null value must be a call
                // instruction.
                if (value != null && value.IsCall == false)
                {
                    throw new InvalidOperationException("You want to set a value that is not a call.");
                }
                m_CurrentCall = value;
            }
        }

        public IVariableToBSignatureAssignerDescriptionMap VariableToBSignatureAssignerDescriptionMap { get; set; }

        /// <summary>
        /// Leaves VariableToBSignatureAssignerDescriptionMap and FixedSignatureCache untouched.
        /// </summary>
        public void Reset()
        {
            CurrentBlock = null;
            CurrentBasicBlock = null;
            CurrentCall = null;
        }

        public Dictionary<bool, Dictionary<ICompileInterfaceMember, IBSignature>> FixedSignatureCache { get; }
    }
}
