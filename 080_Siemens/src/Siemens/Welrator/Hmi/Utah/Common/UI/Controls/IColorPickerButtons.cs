using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// The service that holds the colour picker drop-downs of the tool bars.
	/// </summary>
	public interface IColorPickerButtons
	{
		/// <summary>The drop-downs (<see cref="IToolBarButtonDropDown"/>s).</summary>
		IList ColorPickerButtons { get; }
	}
}
