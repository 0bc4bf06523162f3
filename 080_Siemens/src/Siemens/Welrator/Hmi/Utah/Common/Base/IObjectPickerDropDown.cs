using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The drop-down of an object picker as its editor sets it up: the default type offered,
	/// whether all devices are browsed, and how the entry is validated.
	/// </summary>
	public interface IObjectPickerDropDown
	{
		Type DefaultType { get; set; }
		bool BrowseAllDevices { get; set; }
		ValidationStyle ValidationStyleNew { get; set; }
	}
}
