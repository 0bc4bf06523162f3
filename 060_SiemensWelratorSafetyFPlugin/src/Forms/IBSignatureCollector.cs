/*
 * Finds B-signature results across a set of offline blocks, and converts the B-signatures of a
 * single block to an XML document.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
	internal interface IBSignatureCollector
	{
		IEnumerable<IBSignatureFinderResult> FindSignatures (IEnumerable<IOfflineBlockBase> blocks);

		XDocument ConvertBSignaturesToXml (IOfflineBlockBase block);
	}
}
