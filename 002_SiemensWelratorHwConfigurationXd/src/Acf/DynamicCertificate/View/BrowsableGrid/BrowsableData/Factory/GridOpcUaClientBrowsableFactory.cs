/*
 * Wraps a row property container in a new OpcUaClientBrowsable on each call; nothing is cached, so
 * two calls for the same container give two distinct objects, reachable only through
 * IGridOpcUaClientBrowsableFactory.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Abstraction;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Factory
{
    internal class GridOpcUaClientBrowsableFactory
        : Interface.IGridOpcUaClientBrowsableFactory
    {
        IBrowsable Interface.IGridOpcUaClientBrowsableFactory.CreateBrowsable(IPropertyContainer rowBlPropertyContainer)
        {
            return new OpcUaClientBrowsable(rowBlPropertyContainer);
        }
    }
}
