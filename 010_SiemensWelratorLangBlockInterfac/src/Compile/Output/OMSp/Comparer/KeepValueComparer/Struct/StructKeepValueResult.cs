/*
 * Pairs a struct comparison outcome with the segments to copy for it. The segment sequence is
 * never null, and StructTypeInfoComparer leaves it empty for UnsupportedChange.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Struct
{
	internal class StructKeepValueResult
	{
		public EvaluationResult EvaluationResult { get; }

		public IEnumerable<StructMemberSegment> StructMemberSegments { get; }

		public StructKeepValueResult(EvaluationResult evaluationResult, IEnumerable<StructMemberSegment> memberSegments)
		{
			EvaluationResult = evaluationResult;
			StructMemberSegments = memberSegments ?? throw new ArgumentNullException(nameof(memberSegments));
		}
	}
}
