/*
 * Declares one helper that places the cursor for appending in the selected cell of an IDomainGrid.
 */
using Siemens.Automation.DomainServices.DomainGrid;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
    internal interface IGridUtilities
    {
        void SetCursorForAppendInCurrentlySelectedGridCell(IDomainGrid domainGrid);
    }
}
