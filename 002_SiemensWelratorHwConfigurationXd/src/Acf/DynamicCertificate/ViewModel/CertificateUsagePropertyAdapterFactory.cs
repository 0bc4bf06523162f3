/*
 * Maps a business-logic property adapter to the UI adapter for its property name. Three names
 * share one construction: the group configuration container, the OPC UA server and the web server
 * each get a DynamicCertificateGroupConfigGridAdapter with fresh collection and row factories.
 * Dependent adapters reach only the warning-level adapters and those three grid adapters; the
 * other cases receive only the source adapter. A name with no matching case returns null.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Factory;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
    
{
    class CertificateUsagePropertyAdapterFactory : ICertificateUsageUiPropertyAdapterFactory
    {
        IPropertyAdapter ICertificateUsageUiPropertyAdapterFactory.CreatePropertyAdapter(
            IPropertyAdapter blPropertyAdapter,
            IEnumerable<IPropertyAdapter> dependentPropertyAdapters)
        {
            // Stays null when no case matches, so callers get null for any property name not
            // listed below.
            IPropertyAdapter returnAdapter = null;
            // A C# switch on a string compares ordinally and case-sensitively, so names must match
            // the business-logic property names exactly.
            switch (blPropertyAdapter.PropertyName)
            {
                case "DynamicCertificateUsage":
                    returnAdapter = new CertificateUsageUiPropertyAdapter(blPropertyAdapter);
                    break;
                case "EnableCertificateWarningLevel":
                    // The view model passes the usage adapter as the only dependent here.
                    returnAdapter = new EnableWarningLevelUiPropertyAdapter(blPropertyAdapter, dependentPropertyAdapters);
                    break;
                case "CertificateWarningLevel":
                    // The view model passes the enable-warning-level adapter and the usage
                    // adapter, in that order, as dependents.
                    returnAdapter = new WarningLevelUiPropertyAdapter(blPropertyAdapter, dependentPropertyAdapters);
                    break;
                case "DynamicCertificateGroupConfigurationContainer":
                    // The `as` cast yields null if the source adapter is not also an
                    // IPropertyContainer.
                    returnAdapter = new View.BrowsableGrid.BrowsableData.DynamicCertificateGroupConfigGridAdapter(
                                        blPropertyAdapter as IPropertyContainer,
                                        dependentPropertyAdapters,
                                        new CertificateConfigBrowsableCollectionFactory(),
                                        new GridRowBrowsableFactory(new GridRowBrowsableTypeInfo()));
                    break;
                case "EnableCertificateManagementRuntimeService":
                    returnAdapter = new EnableCertificateManagementRuntimeUiAdapter(blPropertyAdapter);
                    break;
                case "DynamicCertificatePropertyContainer":
                    // Only the container is passed; the dependent adapters are not used for the
                    // OPC UA clients grid.
                    returnAdapter = new View.BrowsableGrid.BrowsableData.DynamicCertificateOpcUaClientsGridAdapter(
                                    blPropertyAdapter as IPropertyContainer);
                    break;
                case "DynamicCertificateOpcUaServer":
                    // Built the same way as the group configuration case, with new factory
                    // instances for each adapter.
                    returnAdapter = new View.BrowsableGrid.BrowsableData.DynamicCertificateGroupConfigGridAdapter(
                                    blPropertyAdapter as IPropertyContainer,
                                    dependentPropertyAdapters,
                                    new CertificateConfigBrowsableCollectionFactory(),
                                    new GridRowBrowsableFactory(new GridRowBrowsableTypeInfo()));
                    break;
                case "DynamicCertificateWebServer":
                    returnAdapter = new View.BrowsableGrid.BrowsableData.DynamicCertificateGroupConfigGridAdapter(
                                    blPropertyAdapter as IPropertyContainer,
                                    dependentPropertyAdapters,
                                    new CertificateConfigBrowsableCollectionFactory(),
                                    new GridRowBrowsableFactory(new GridRowBrowsableTypeInfo()));
                    break;
                case "ShouldShowDynamicCertDeleteDialog":
                    returnAdapter = new ShowDynamicCertDeleteDialogUiAdapter(blPropertyAdapter);
                    break;
                case "OpcUaEnableServerGlobalDiscoveryPush":
                    returnAdapter = new OpcUaServerGdsPushUiAdapter(blPropertyAdapter);
                    break;
            }

            return returnAdapter;
        }
    }
}
