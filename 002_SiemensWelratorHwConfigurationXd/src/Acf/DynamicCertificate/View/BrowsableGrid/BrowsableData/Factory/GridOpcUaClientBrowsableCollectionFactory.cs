/*
 * Creates an OpcUaClientBrowsableCollection for a row property container and an OPC UA client
 * browsable factory, forwarding both unchanged. Unlike the certificate collection factory, the
 * method is public and returns the IBrowsableCollection interface rather than a concrete
 * collection.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Abstraction;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Factory
{
    internal class GridOpcUaClientBrowsableCollectionFactory
        : Interface.IGridOpcUaClientBrowsableCollectionFactory
    {
        public IBrowsableCollection CreateBrowsableCollection(IPropertyContainer rowBlPropertyContainer, Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface.IGridOpcUaClientBrowsableFactory browsableFactory)
        {
            return new OpcUaClientBrowsableCollection(rowBlPropertyContainer, browsableFactory);
        }
    }
}
