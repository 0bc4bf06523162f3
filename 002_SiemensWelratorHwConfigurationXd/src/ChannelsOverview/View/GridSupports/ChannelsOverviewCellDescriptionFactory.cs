/*
 * Creates cell descriptions for a single grid column, identified by the string given at
 * construction. Each cell is backed by an object attribute for its row and that column. The
 * attribute carries the row's property adapter when the row is a property container.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
   class ChannelsOverviewCellDescriptionFactory: ICellDescriptionFactory
    {
        string m_ColumnIdentifier;
        internal ChannelsOverviewCellDescriptionFactory(string columnIdentifier)
        {
            m_ColumnIdentifier = columnIdentifier;
        }
        public bool IsResponsible(IViewData viewData, string columnIdentifier, IBrowsable rowIdentifier)
        {
            // Exact, case-sensitive comparison of the column id; the view data and the row play no
            // part.
            return m_ColumnIdentifier.Equals(columnIdentifier);
        }
        public CellDescription CreateCellDescription(IViewData viewData, string columnIdentifier, IBrowsable rowIdentifier)
        {
            if (!IsResponsible(viewData, columnIdentifier, rowIdentifier))
            {
                // Callers must check IsResponsible first; a request for any other column id raises
                // this exception.
                throw new InvalidOperationException("Please check IsResponsible before calling CreateCellDescription.");
            }

            ObjectAttribute objectAttribute = CreateObjectAttribute(rowIdentifier);
            CellDescription result = new CellDescription(objectAttribute);
            return result;
        }

        ObjectAttribute CreateObjectAttribute(IBrowsable rowIdentifier)
        {
            // A property-container row with a non-empty column id gets the adapter for that
            // column. An empty or null column id gives an attribute without an adapter. Any other
            // row gives null, which is then wrapped in the cell description.
            IPropertyContainer actualPropertyContainer = rowIdentifier as IPropertyContainer;
            if (actualPropertyContainer != null &&(!string.IsNullOrEmpty(m_ColumnIdentifier)))
            {
                ObjectAttribute result = new ObjectAttribute(rowIdentifier, m_ColumnIdentifier);
                result.PropertyAdapter = actualPropertyContainer[m_ColumnIdentifier];
                return result;
            }
            else if (string.IsNullOrEmpty(m_ColumnIdentifier))
            {
                return new ObjectAttribute(rowIdentifier, m_ColumnIdentifier);
            }
            else
            {
                return null;
            }
        }
    }
}
