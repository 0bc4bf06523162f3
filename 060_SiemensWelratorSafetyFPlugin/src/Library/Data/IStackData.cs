/*
 * State for one code block that coded-protection work shares: a stack of if elements, a block id
 * assigner, tracer descriptions, and a setter for the tracer actual value.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;


namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    internal interface IStackData
    {
        Stack<IIfElement> GetPositionStack();
        /// <summary>
        /// ViewPositionStack either peeks or pops, as chosen by StackOperation, and takes an
        /// onStackEmpty callback for the case where the stack is empty.
        /// </summary>
        IIfElement ViewPositionStack(StackOperation operation, Action onStackEmpty);
        void AssignTracerAktValue(long value);
        IFCodeBlock CodeBlock { get; }
        IBasicBlockIdAssigner BlockIdAssigner { get; }

        bool IsSequencedTracer { get; }

        void PushTracerDescription(ITracerDescription tracerDescription);

        ITracerDescription LastTracerDescription { get; }
    }

    internal enum LibraryCreationMode
    {
        /// <summary>
        /// Unknown is the zero value, so it is what an unset LibraryCreationMode holds.
        /// </summary>
        [UsedImplicitly]
        Unknown,
        TestMode,
        DevelopmentMode,
    }

    internal enum StackOperation
    {
        Peek,
        Pop,
    }
}
