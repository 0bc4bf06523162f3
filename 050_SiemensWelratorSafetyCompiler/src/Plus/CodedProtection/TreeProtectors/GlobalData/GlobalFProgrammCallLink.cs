/*
 * Describes a call from a caller number to a called block context. The base class keeps the called
 * context and the propagation-expectation index. This class adds the caller number and a DInt
 * offset index into the global context data block.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    [DebuggerDisplay("CallerNumber={CallerNumber} CalledBlockContext={CalledBlockContext}")]
    class GlobalFProgrammCallLink : GlobalFProgramCallWithPropagation, IGlobalFProgramCallLink
    {
        public GlobalFProgrammCallLink(uint callerNumber, IGlobalFProgramCallContext calledBlockContext, uint globalContextDbDIntOffsetIndex,
            uint globalContextDbPropagationExpectationIndex)
            : base(calledBlockContext, globalContextDbPropagationExpectationIndex)
        {
            CallerNumber = callerNumber;
            GlobalContextDbDIntOffsetIndex = globalContextDbDIntOffsetIndex;
        }

        public uint CallerNumber { get; }
        public uint GlobalContextDbDIntOffsetIndex { get; }
    }
}
