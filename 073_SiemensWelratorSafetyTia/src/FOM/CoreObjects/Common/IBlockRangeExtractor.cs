/*
 * Parses a number ranges string into a sequence of block ranges.
 */
using Siemens.Welrator.Safety.Interface;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common
{
	internal interface IBlockRangeExtractor
	{
		IEnumerable<BlockRange> Extract(string numberRangesString);
	}
}
