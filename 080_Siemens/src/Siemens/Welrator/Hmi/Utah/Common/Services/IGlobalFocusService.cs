using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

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

		/// <summary>The properties of the part selected within the focused view (e.g. the selected characters of a text); null where there is none.</summary>
		IPropertyTable FocusedSubSelection { get; }

		/// <summary>Tells that the part selected within the focused view changed.</summary>
		event EventHandler FocusedSubSelectionChanged;
	}
}
