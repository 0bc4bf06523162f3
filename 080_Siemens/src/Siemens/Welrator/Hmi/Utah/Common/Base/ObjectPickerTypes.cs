using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The ways an object picker offers objects.
	/// </summary>
	[Flags]
	public enum ObjectPickerTypes
	{
		DefaultPicker = 1,
		Combo = 2,
		Browse = 4,
		Browser = 8,
		BrowserPicker = 16,
		BrowseAllObject = 32,
		Apply = 64,
		CustomPicker = 128,
		ExpandedSingleSelect = 256,
		Filtered = 512
	}
}
