/*
 * Builds a GridRowBrowsable for each row container and usage adapter it is given, always attaching
 * the single IBrowsableTypeInfo given at construction, so every row made by one factory reports
 * the same browsable type.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Factory
{
	internal class GridRowBrowsableFactory :IGridRowBrowsableFactory
	{
        private readonly IBrowsableTypeInfo m_BrowsableTypeInfo;

        internal GridRowBrowsableFactory(IBrowsableTypeInfo browsableTypeInfo)
        {
            this.m_BrowsableTypeInfo = browsableTypeInfo;
        }

        IBrowsable IGridRowBrowsableFactory.CreateBrowsable(IPropertyContainer rowBlPropertyContainer, IPropertyAdapter usagePropertyAdapter)
        {
            return new GridRowBrowsable(rowBlPropertyContainer, this.m_BrowsableTypeInfo, usagePropertyAdapter);
        }
	}
}
