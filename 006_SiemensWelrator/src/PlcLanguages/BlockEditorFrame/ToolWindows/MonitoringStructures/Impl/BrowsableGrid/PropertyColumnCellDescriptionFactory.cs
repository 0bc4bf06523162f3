using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
    /// <summary>
    /// Makes the cells of a column of the monitoring structures grid from the row's property container (the
    /// service of each row browsable): the cell shows the property adapter named as the column and cannot be edited.
    /// </summary>
    internal abstract class PropertyColumnCellDescriptionFactory : ICellDescriptionFactory
    {
        public bool IsResponsible(IViewData viewData, string columnIdentifier, IBrowsable rowIdentifier)
        {
            return !(rowIdentifier is IEmptyRowIdentifier) && GetPropertyContainer(rowIdentifier) != null;
        }

        public CellDescription CreateCellDescription(IViewData viewData, string columnIdentifier, IBrowsable rowIdentifier)
        {
            if (!IsResponsible(viewData, columnIdentifier, rowIdentifier))
            {
                throw new InvalidOperationException("Please check IsResponsible before calling CreateCellDescription.");
            }

            var objectAttribute = new ObjectAttribute(rowIdentifier, columnIdentifier)
            {
                PropertyAdapter = GetPropertyContainer(rowIdentifier)[columnIdentifier]
            };
            return new CellDescription(objectAttribute)
            {
                CellPainter = CreatePainter(),
                CellRestriction = CellRestrictions.NotEditable
            };
        }

        /// <summary>The painter of the column's cells.</summary>
        protected abstract CellPainter CreatePainter();

        private static IPropertyContainer GetPropertyContainer(IBrowsable rowIdentifier)
        {
            return (rowIdentifier as IServiceProvider)?.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
        }
    }
}
