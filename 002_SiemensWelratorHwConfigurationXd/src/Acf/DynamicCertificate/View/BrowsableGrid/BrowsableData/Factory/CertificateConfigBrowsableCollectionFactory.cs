/*
 * Creates a CertificateConfigBrowsableCollection from a business-logic property container, a row
 * browsable factory and a certificate usage adapter, passing all three on unchanged; since the
 * method is an explicit interface implementation, callers reach it only through
 * ICertificateConfigBrowsableCollectionFactory.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Abstraction;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Factory
{
    internal class CertificateConfigBrowsableCollectionFactory
        : Interface.ICertificateConfigBrowsableCollectionFactory
    {
        BrowsableCollection Interface.ICertificateConfigBrowsableCollectionFactory.CreateBrowsableCollection(IPropertyContainer blPropertyContainer, IGridRowBrowsableFactory browsableFactory, IPropertyAdapter certificateUsageAdapter)
        {
            return new CertificateConfigBrowsableCollection(blPropertyContainer, browsableFactory, certificateUsageAdapter);
        }
    }
}
