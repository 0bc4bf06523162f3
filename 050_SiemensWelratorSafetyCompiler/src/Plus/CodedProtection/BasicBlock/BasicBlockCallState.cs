/*
 * Records the calls made in one basic block in the order they were added, and rejects a second
 * registration of the same instruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock
{
    internal class BasicBlockCallState : IBasicBlockCallState
    {
        private readonly List<IGenericInstruction> m_Calls;

        public BasicBlockCallState()
        {
            m_Calls = new List<IGenericInstruction>();
        }

        public IEnumerable<IGenericInstruction> Calls { get { return m_Calls; } }

        public void AddCall(IGenericInstruction call)
        {
            // Contains compares with the instruction's Equals and scans the whole list. The error
            // message uses the first qualifier identifier of the call parameter.
            if (m_Calls.Contains(call))
            {
                throw new InvalidOperationException("Call to " + call.CallParameter.Value.Qualifier.First().Identifier + " already registered with the given generic.");
            }
            m_Calls.Add(call);
        }
    }
}
