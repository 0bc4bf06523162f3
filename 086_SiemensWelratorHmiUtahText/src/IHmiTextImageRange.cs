using System.Xml;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of IHmiTextImageRange.
	/// </summary>
	public interface IHmiTextImageRange : IHmiObject, ISize, IDisplayName, ISizeX
	{
		/// <summary>
		/// Each entry holds a value range and a handle to its text or image; ListParent is the list
		/// that owns the entry.
		/// </summary>
		IRange RangeValue { get; set;}

		HmiObjectHandle EntryHandle { get; set;}

		IHmiTextImageList ListParent { get;}

		/// <summary>
		/// Method to write the TextImageRange object into a xmltextwriter.
		/// </summary>
		/// <param name="xmlTextWriter">	The xmltextwriter to write the TextImageRange object in. </param>
		/// <param name="imagePath">		The path where the image is stored if this TextImageRange object has one.</param>
		void WriteXml(XmlTextWriter xmlTextWriter, string imagePath);
	}
}
