using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Reports
{
	/// <summary>
	/// A snap-in that writes the data of the given objects to an XML file for a report.
	/// </summary>
	public interface IProvideXml
	{
		/// <summary>
		/// Writes the objects of the handles to the file; false when nothing was written.
		/// </summary>
		bool ProvideXml(string fileName, IList objectHandles);
		/// <summary>
		/// The pattern of the data set the XML holds.
		/// </summary>
		string DatasetPattern { get; }
		/// <summary>
		/// The order in which the report shows the properties.
		/// </summary>
		string PropertySequence { get; }
	}
}
