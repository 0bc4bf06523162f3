using System.Xml;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Used as an interface to provide additional printing data to the fillXML method of the printing.
	/// If an element does not support IProvidePrintingXmlData only the property value will be used
	/// for printing. Using this interface on has the opportunity to provide other information.
	/// e.g. Unipicture provides the image as base64 encoded stream to print an image without
	/// printer specific dither methods.
	/// </summary>
	public interface IProvidePrintingXmlData
	{
		/// <summary>
		/// Writes extra printing data to the writer; without this interface only the property value
		/// is printed.
		/// </summary>
		void ProvidePrintingXmlData(XmlTextWriter xmlTextWriter);
	}
}
