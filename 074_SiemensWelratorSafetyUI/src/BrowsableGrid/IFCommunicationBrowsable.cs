using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Support;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid
{
	/// <summary>
	/// Wrapper object to show FCommunications in create new/edit page of 
	/// fail safe browsable grid.
	/// </summary>
	internal interface IFCommunicationBrowsable : IBrowsable, IPropertyContainer
	{
		/// <summary>
		/// Gets the browsing support.
		/// </summary>
		FCommunicationBrowsingSupport BrowsingSupport { get; }

		/// <summary>
		/// Gets the <see cref="IFCommunication"/> object this object displays.
		/// </summary>
		/// <value>The get f communication.</value>
		IFCommunication FCommunication { get; }

		/// <summary>
		/// Gets all cells of the <see cref="FCommunicationBrowsable"/>.
		/// </summary>
		/// <remarks>
		/// Creating cells can be very expensive. Should preferably not be 
		/// called multiple times.
		/// </remarks>
		IEnumerable<IFCommunicationCell> Cells { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is complete row selected.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is complete row selected; otherwise, <c>false</c>.
		/// </value>
		bool IsCompleteRowSelected { get; }

		/// <summary>
		/// Determines whether the cell is selected.
		/// </summary>
		/// <param name="cell">The cell to determine if it is selected.</param>
		/// <returns>
		/// <c>true</c> if this specified cell is selected; otherwise, <c>false</c>.
		/// </returns>
		bool IsCellSelected(IFCommunicationCell cell);
	}
}
