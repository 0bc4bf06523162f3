using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.UI.CopyPasteHandling;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid
{
	/// <summary>
	/// Interface for FCommunicationSelectionProvider used in FCommunicationCopyPasteHandling.cs,
	/// to get the selected cells and rows depending on command target in the browsable grid
	/// </summary>
	internal interface IFCommunicationSelectionProvider
	{
		/// <summary>
		/// Gets the local selection provider.
		/// </summary>
		ILocalSelectionProvider LocalSelectionProvider { get; }

		/// <summary>
		/// Determines whether the specified row is complete selected.
		/// </summary>
		/// <param name="fCommunicationBrowsable">The row to determine if it is selected.</param>
		/// <returns>
		/// <c>true</c> if the specified row is complete selected; otherwise, <c>false</c>.
		/// </returns>
		bool IsCompleteRowSelected(IFCommunicationBrowsable fCommunicationBrowsable);

		/// <summary>
		/// Determines whether any cell of the given row is selected.
		/// </summary>
		/// <param name="fCommunicationBrowsable">The row to check.</param>
		/// <returns>
		///   <c>true</c> if any cell of the given row is selected; otherwise, <c>false</c>.
		/// </returns>
		bool IsAnyColumnOfRowSelected(IFCommunicationBrowsable fCommunicationBrowsable);

		/// <summary>
		/// Determines whether the specified cell is selected.
		/// </summary>
		/// <param name="cell">The cell to determine if it is selected.</param>
		/// <returns>
		/// <c>true</c> if the specified cell is selected; otherwise, <c>false</c>.
		/// </returns>
		bool IsCellSelected(IFCommunicationCell cell );

		/// <summary>
		/// Gets a list of the selected cells in the given row.
		/// </summary>
		/// <param name="fCommunicationBrowsable">The row which contains the cells.</param>
		/// <returns>A list of the selected cells in the given row.</returns>
		IEnumerable<IFCommunicationCell> GetSelectedCells(IFCommunicationBrowsable fCommunicationBrowsable);
	}
}
