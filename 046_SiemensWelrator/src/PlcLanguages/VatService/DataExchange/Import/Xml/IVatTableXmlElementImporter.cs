using System.Xml;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml
{
	/// <summary>
	/// Sub element importer can be used to import certain data inside of an
	/// encapsulating table element.
	/// </summary>
	internal interface IVatTableXmlElementImporter
	{
		/// <summary>
		/// Imports the current element of the implementation. Implementation is supposed to
		/// move the reader to end tag of processed element in any case.
		/// </summary>
		/// <exception cref="PLCErrorException">Thrown on unrecoverable errors, for example missing table- or constant io.</exception>
		void Import(XmlReader sourceReader, IVarTableStorage destStorage);
	}
}
