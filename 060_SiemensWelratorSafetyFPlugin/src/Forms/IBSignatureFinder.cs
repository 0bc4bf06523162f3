/*
 * Named matching strategy: it filters existing finder results with a pattern string, and
 * DisplayName is its label.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
	internal interface IBSignatureFinder
	{
		string DisplayName { get; }
		IEnumerable<IBSignatureFinderResult> FindeMatches (string pattern, IEnumerable<IBSignatureFinderResult> inputData);
	}
}
