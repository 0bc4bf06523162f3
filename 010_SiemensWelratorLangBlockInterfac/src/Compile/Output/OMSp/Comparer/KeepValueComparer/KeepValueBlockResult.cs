/*
 * Holds the outcome of a keep-value check for one block: the evaluation status plus copy segments
 * grouped by classic, retain and volatile source area. The segment sequences are stored as given,
 * so later changes to lists passed in show through the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
    internal class KeepValueBlockResult
    {
        /// <summary>
        /// Form for results without segments; it supplies three empty lists.
        /// </summary>
        public KeepValueBlockResult(EvaluationResult evaluationResult)
            : this(evaluationResult, new List<ICopyBlockMemorySegment>(), new List<ICopyBlockMemorySegment>(), new List<ICopyBlockMemorySegment>())
        {
        }

        /// <summary>
        /// A null segment sequence throws ArgumentNullException; the status is not checked.
        /// </summary>
        public KeepValueBlockResult(EvaluationResult evaluationResult, IEnumerable<ICopyBlockMemorySegment> classicCopyBlockMemorySegments, IEnumerable<ICopyBlockMemorySegment> retainCopyBlockMemorySegments, IEnumerable<ICopyBlockMemorySegment> volatileCopyBlockMemorySegments)
        {
            EvaluationResult = evaluationResult;

            ClassicCopyBlockMemorySegments = classicCopyBlockMemorySegments ?? throw new ArgumentNullException(nameof(classicCopyBlockMemorySegments));
            RetainCopyBlockMemorySegments = retainCopyBlockMemorySegments ?? throw new ArgumentNullException(nameof(retainCopyBlockMemorySegments));
            VolatileCopyBlockMemorySegments = volatileCopyBlockMemorySegments ?? throw new ArgumentNullException(nameof(volatileCopyBlockMemorySegments));
        }

        public EvaluationResult EvaluationResult { get; }

        public IEnumerable<ICopyBlockMemorySegment> ClassicCopyBlockMemorySegments { get; }

        public IEnumerable<ICopyBlockMemorySegment> RetainCopyBlockMemorySegments { get; }

        public IEnumerable<ICopyBlockMemorySegment> VolatileCopyBlockMemorySegments { get; }

        /// <summary>
        /// Concatenates classic, retain and volatile segments in that order and copies them into a
        /// new list, so the returned list does not follow later changes to the source sequences.
        /// </summary>
        public IEnumerable<ICopyBlockMemorySegment> GetAllMemorySegments()
        {
            return ClassicCopyBlockMemorySegments.Concat(RetainCopyBlockMemorySegments).Concat(VolatileCopyBlockMemorySegments).ToList();
        }
    }
}
