/*
 * One B-signature result: its names, integer value, temp index, location text, owning block and
 * type string, plus a conversion of the result itself to XML.
 */
using System.Xml.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
	internal interface IBSignatureFinderResult
	{
		string Name { get; }
		string LocalConstantName { get; }
		int Value { get; }
		int TempIndex { get; }
		string Location { get; }
		IOfflineBlockBase Block { get; }
		string SignatureType { get; }
		XElement ObjectToXml ();
	}
}
