using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Interfaces
{
    /// <summary>
    /// The view interface of the Tag window.
    /// </summary>
    public interface IIoTagView
    {
        /// <summary>
        /// Returns the underlying grid of the view.
        /// </summary>
        /// <returns>The underlying grid of the view.</returns>
        IGrid GetGrid();

        /// <summary>
        /// Reloads the data in the grid.
        /// </summary>
        void ReloadGridData();

        /// <summary>
        /// Refreshes the grid.
        /// </summary>
        void RefreshGrid();

        /// <summary>
        /// Shows/Hides the grid.
        /// </summary>
        void ShowGrid(bool visible);

        /// <summary>
        /// Returns the view specific number of hidden columns in the grid.
        /// </summary>
        IDictionary<string, List<string>> HiddenColumnInfo();

        /// <summary>
        /// This method creates the tag icon.
        /// </summary>
        /// <param name="rowIdentifier">The grid row identifier.</param>
        void CreateTagIcon(ITagRowItem rowIdentifier);

        /// <summary>
        /// This method removes the tag icon.
        /// </summary>
        /// <param name="row">The grid row object.</param>
        void RemoveTagIcon(ITagRowItem row);

        /// <summary>
        /// This method creates an error indicator touple when the Name text box is empty for  a new tag.
        /// </summary>
        /// <param name="rowIdentifier">The grid row identifier.</param>
        /// <param name="nameAdapter">The property adpater.</param>
        void DisplayErrorOnEmptyText(ITagRowItem rowIdentifier, IPropertyAdapter nameAdapter);

        /// <summary>
        /// Property to determine whether delete cell error has been observed or not.
        /// </summary>
        bool DeleteCellErrorActive { get; set; }

        /// <summary>
        /// Property to determine whether the view is read only.
        /// </summary>
        bool ReadOnly { get; }
    }
}
