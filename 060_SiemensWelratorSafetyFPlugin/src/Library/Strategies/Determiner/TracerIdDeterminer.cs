/*
 * Computes the numeric tracer id for one TracerExpectationType of an if element's tracer
 * description. True is derived from the Constant id already stored in the current description,
 * False and every other type take an id from the block id assigner, and in sequenced mode the
 * Constant id is replaced by the Sequenced id of the stack's last tracer description. This mirrors
 * the B-signature choice in BSignatureDeterminer, so id and signature come from the same
 * description.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.FPlugin.Library.Data;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Determiner
{
    /// <summary>
    /// <see cref="ITracerIdDeterminer"/> implementation
    /// </summary>
    internal class TracerIdDeterminer : ITracerIdDeterminer
    {
        /// <summary>
        /// The description being filled; the True id is read from its Constant entry, so Constant
        /// must have been added to it before a True determiner runs.
        /// </summary>
        private readonly ITracerDescription m_CurrentTracerDescription;
        private readonly IBasicBlockIdAssigner m_BasicBlockIdAssigner;
        /// <summary>
        /// Supplies the sequenced flag and the last tracer description at the time GetUniqueId is
        /// called.
        /// </summary>
        private readonly IStackData m_StackData;
        private readonly TracerExpectationType m_TracerExpectationType;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="currentTracerDescription"></param>
        /// <param name="basicBlockIdAssigner"></param>
        /// <param name="stackData"></param>
        /// <param name="tracerExpectationType"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public TracerIdDeterminer(ITracerDescription currentTracerDescription, IBasicBlockIdAssigner basicBlockIdAssigner, IStackData stackData, TracerExpectationType tracerExpectationType)
        {
            if (currentTracerDescription is null)
            {
                throw new ArgumentNullException(nameof(currentTracerDescription));
            }

            if (basicBlockIdAssigner is null)
            {
                throw new ArgumentNullException(nameof(basicBlockIdAssigner));
            }

            if (stackData is null)
            {
                throw new ArgumentNullException(nameof(stackData));
            }

            m_CurrentTracerDescription = currentTracerDescription;
            m_BasicBlockIdAssigner = basicBlockIdAssigner;
            m_StackData = stackData;
            m_TracerExpectationType = tracerExpectationType;
        }

        /// <summary>
        /// <see cref="ITracerIdDeterminer.GetUniqueId"/>
        /// </summary>
        /// <returns></returns>
        public long GetUniqueId()
        {
            // The assigner-based id is always computed first, even when the sequenced branch below
            // replaces it.
            long tracerId = GetUniqueTracerId();

            // Only the Constant type is replaced, as in BSignatureDeterminer.IsSequencedTracer.
            if (IsSequencedTracer())
            {
                tracerId = m_StackData.LastTracerDescription.GetUncodedTracerId(TracerExpectationType.Sequenced);
            }

            return tracerId;
        }

        #region private methods
        /// <summary>
        /// Determines whether the current expected tracer is a <see cref="TracerExpectationType.Sequenced"/> one.
        /// </summary>
        /// <returns></returns>
        private bool IsSequencedTracer()
        {
            return m_TracerExpectationType == TracerExpectationType.Constant && m_StackData.IsSequencedTracer;
        }

        /// <summary>
        /// Retrieves the unique tracer-id for the given <see cref="TracerExpectationType"/>.
        /// </summary>
        /// <returns></returns>
        private long GetUniqueTracerId()
        {
            // Example: if the current Constant id is 40, True yields 41; False calls the assigner
            // with 1, any other type with 0.
            return m_TracerExpectationType == TracerExpectationType.True ? m_CurrentTracerDescription.GetUncodedTracerId(TracerExpectationType.Constant) + 1 : m_BasicBlockIdAssigner.GetUniqueId(m_TracerExpectationType == TracerExpectationType.False ? (byte) 1 : (byte) 0);
        }
        #endregion
    }
}
