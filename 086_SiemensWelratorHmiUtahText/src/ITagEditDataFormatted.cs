/*
 * Gathers the settings for a formatted tag field: a tag filter and tag handle, a display type, a
 * string field length and a format pattern.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for ITagEditData.
	/// </summary>
	public interface ITagEditDataFormatted
	{
		IHmiObjectMemberSelector TagFilter { get; set;}
		HmiObjectHandle TagHandle { get; set;}
		DisplayTypes DisplayType { get; set;}
		int StringFieldLength { get; set;}
		string FormatPattern { get; set;}
	}
}
