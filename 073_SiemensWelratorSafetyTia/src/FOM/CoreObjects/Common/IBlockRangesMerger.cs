/*
 * Set operations on block ranges: the overlap of two sequences, and excluding ranges from others.
 */
using Siemens.Welrator.Safety.Interface;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common
{
	internal interface IBlockRangesMerger
	{
		IEnumerable<BlockRange> Intersect(IEnumerable<BlockRange> first, IEnumerable<BlockRange> second);
		/// <summary>
		/// Order matters: the ranges to remove come first, the ranges they are removed from second.
		/// </summary>
		IEnumerable<BlockRange> Exclude(IEnumerable<BlockRange> toExclude, IEnumerable<BlockRange> excludeFrom);
	}
}
