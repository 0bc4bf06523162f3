/*
 * Collects B-signature finder results for one F-block, using a coded tree as input.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
	internal interface IBSignatureItemCollector
	{
		IEnumerable<IBSignatureFinderResult> Collect (ICodedTree codedTree, IFBlock block);
	}
}
