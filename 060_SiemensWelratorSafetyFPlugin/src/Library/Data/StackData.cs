/*
 * Holds per-code-block state used while processing a library block: the block itself, its ID
 * assigner, a stack of IIfElement positions, the most recent tracer description, and a one-shot
 * flag for writing the tracer start value. LastTracerDescription throws until a description has
 * been pushed, so callers check IsSequencedTracer first. ViewPositionStack peeks or pops, and
 * calls an optional callback before throwing when the stack is empty.
 */
#region

using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Available;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    /// <summary>
    /// Holds data related to the library stack used during processing.
    /// </summary>
    internal class StackData : IStackData
    {
        /// <summary>
        /// GetPositionStack returns this same instance, so elements pushed through it are what
        /// ViewPositionStack later peeks or pops.
        /// </summary>
        private readonly Stack<IIfElement> m_PositionsStack;
        private Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer.ITracerDescription m_LastTracerDescription;
        private bool m_TracerAkt;

        internal StackData(IFCodeBlock codeBlock, IBasicBlockIdAssigner basicBlockIdAssigner)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            if (basicBlockIdAssigner == null)
            {
                throw new ArgumentNullException("basicBlockIdAssigner");
            }

            CodeBlock = codeBlock;
            BlockIdAssigner = basicBlockIdAssigner;
            m_PositionsStack = new Stack<IIfElement>();
        }

        #region Implementation of IStackData

        public IBasicBlockIdAssigner BlockIdAssigner { get; private set; }

        public bool IsSequencedTracer 
        { 
            get { return m_LastTracerDescription != null; }
        }

        /// <summary>
        /// Replaces the single stored description rather than stacking it. Pushing null makes
        /// IsSequencedTracer false again.
        /// </summary>
        public void PushTracerDescription(ITracerDescription tracerDescription)
        {
            m_LastTracerDescription = tracerDescription;
        }

        /// <summary>
        /// Throws InvalidOperationException until a non-null description has been pushed.
        /// </summary>
        public ITracerDescription LastTracerDescription
        {
            get
            {
                if (m_LastTracerDescription == null)
                {
                    throw new InvalidOperationException("Call IsSequencedTracer before accessing current tracer.");
                }
                return m_LastTracerDescription;
            }
        }

        public Stack<IIfElement> GetPositionStack()
        {
            return m_PositionsStack;
        }

        /// <summary>
        /// The callback runs before the exception, which is thrown whether or not a callback was
        /// given. Any operation other than Peek or Pop throws ArgumentOutOfRangeException.
        /// </summary>
        public IIfElement ViewPositionStack(StackOperation operation, Action onStackEmpty)
        {
            if (m_PositionsStack.Count == 0)
            {
                if (onStackEmpty != null)
                    onStackEmpty();

                throw new InvalidOperationException(string.Format(
                        "Invalid ViewPositionStack Operation on empty stack: {0}", operation));
            }

            switch (operation)
            {
                case StackOperation.Peek:
                    return m_PositionsStack.Peek();

                case StackOperation.Pop:
                    return m_PositionsStack.Pop();

                default:
                    throw new ArgumentOutOfRangeException(string.Format("operation={0}", operation));
            }
        }

        /// <summary>
        /// Only the first call writes to the interface variable named by TrStartName, so calls with
        /// 5 and then 7 leave 5. The flag is set before the write, so later calls are skipped even
        /// if that write throws.
        /// </summary>
        public void AssignTracerAktValue(long value)
        {
            if (!m_TracerAkt)
            {
                m_TracerAkt = true;
                CodeBlock.BlockInterface.GetVariableByName(CodedProtectionId.TrStartName).SetValue(value);
            }
        }

        public IFCodeBlock CodeBlock { get; private set; }

        #endregion
    }
}
