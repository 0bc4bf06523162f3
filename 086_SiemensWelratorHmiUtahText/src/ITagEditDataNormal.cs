/*
 * Has the same tag filter, tag handle and display type as the formatted tag settings, but a plain
 * length instead of a field length and pattern.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for ITagEditDataNormal.
	/// </summary>
	public interface ITagEditDataNormal
	{
		IHmiObjectMemberSelector TagFilter { get; set;}
		HmiObjectHandle TagHandle { get; set;}
		DisplayTypes DisplayType { get; set;}
		int Length { get; set;}	
	}
}
