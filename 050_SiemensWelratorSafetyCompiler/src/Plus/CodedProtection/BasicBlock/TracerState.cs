/*
 * Holds two settable tracer identifiers, VirtualTracerId and TracerId, with no logic of its own.
 */
using ITracerState = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded.ITracerState;
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock
{
    internal class TracerState : ITracerState
    {
        public long VirtualTracerId { get; set; }

        public long TracerId { get; set; }
    }
}
