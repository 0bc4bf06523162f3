using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The selection of the view that has the focus, as the global selection gives it, and the text
	/// object selected in it.
	/// </summary>
	public interface IGlobalFocusService : IGlobalSelectionService
	{
		/// <summary>The handle of the selected text object (an HmiObjectHandle), null where none is selected.</summary>
		object SelectedText { get; set; }
	}
}
