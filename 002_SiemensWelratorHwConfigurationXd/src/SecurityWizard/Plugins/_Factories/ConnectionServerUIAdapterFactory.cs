/*
 * Creates UI adapters for the UMC connection-server properties of a CPU. The constructor resolves
 * a command handler for the CPU's core object and fetches that handler's property adapters once.
 * Each call to Create wraps one named business-logic adapter in its UI adapter, together with the
 * command handler and a list of dependent adapters.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins._Factories
{
  using System.Collections.Generic;
  using System.Linq;

  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.ModulesFramework;

  /// <summary>
  /// ConnectionServerUIAdapterFactory.
  /// </summary>
  internal class ConnectionServerUIAdapterFactory : IUmcConnectionServerUIAdapterFactory
  {
    private readonly ICoreObject m_CoreObject;
    /// <summary>
    /// Filled once in the constructor from the handler and looked up by property name; a name
    /// missing from it throws on lookup.
    /// </summary>
    private readonly IDictionary<string, IPropertyAdapter> m_BLPropertyAdapters;
    private readonly IUmcCommandHandler m_ConnectionServerCommandHandler;
    /// <summary>
    /// Overwritten on every Create call. Each UI adapter keeps the list assigned during its own
    /// call.
    /// </summary>
    private IEnumerable<IPropertyAdapter> dependentPropertyAdapter;

    internal ConnectionServerUIAdapterFactory(IConfigBase cpuCommon)
    {
      this.m_CoreObject = cpuCommon.CoreObject;

      // The factory is resolved through the working context of the submodule's basics facade, so
      // the caller must pass a fully set up config object.
      IUmcCommandHandlerFactory connectionServerCommandHandlerFactory = cpuCommon.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IUmcCommandHandlerFactory>();
      this.m_ConnectionServerCommandHandler = connectionServerCommandHandlerFactory.Create(this.m_CoreObject);
      this.m_BLPropertyAdapters = this.m_ConnectionServerCommandHandler.GetProperties();
    }

    IPropertyAdapter IUmcConnectionServerUIAdapterFactory.Create(string propertyName)
    {
      // Only the four UMC names below are supported; any other name returns null.
      switch (propertyName)
      {
        case "UmcServerAddress":
          IPropertyAdapter umcServerAddressAdapter = this.m_BLPropertyAdapters[propertyName];

          this.dependentPropertyAdapter = new List<IPropertyAdapter>
                                         {
                                          this.m_BLPropertyAdapters["UmcServerAddress"],
                                         };

          return new UmcServerAddressUIAdapter(this.m_CoreObject, propertyName, this.m_ConnectionServerCommandHandler, umcServerAddressAdapter, this.dependentPropertyAdapter);
        case "UmcServerID":
          IPropertyAdapter umcServerIdAdapter = this.m_BLPropertyAdapters[propertyName];

          this.dependentPropertyAdapter = new List<IPropertyAdapter>
                                          {
                                           this.m_BLPropertyAdapters["UmcServerID"],
                                          };

          return new UmcServerIdUIAdapter(this.m_CoreObject, propertyName, this.m_ConnectionServerCommandHandler, umcServerIdAdapter, this.dependentPropertyAdapter);
        case "UmcTrustedCertificateIds":
          IPropertyAdapter trustedCertificateAdapter = this.m_BLPropertyAdapters[propertyName];

          this.dependentPropertyAdapter = new List<IPropertyAdapter>
                                          {
                                            this.m_BLPropertyAdapters["UmcTrustedCertificateIds"],
                                          };

          return new UmcTrustedCertificateIdUIAdapter(this.m_CoreObject, propertyName, this.m_ConnectionServerCommandHandler, trustedCertificateAdapter, this.dependentPropertyAdapter);
        case "UmcConnectionState":
          IPropertyAdapter umcConnectionStateAdapter = this.m_BLPropertyAdapters[propertyName];

          // The connection state also depends on CentralUserConfiguration, so it is the only
          // adapter given two dependents.
          this.dependentPropertyAdapter = new List<IPropertyAdapter>
                                         {
                                          this.m_BLPropertyAdapters["UmcConnectionState"],
                                          this.m_BLPropertyAdapters["CentralUserConfiguration"],
                                         };

          // This adapter gets a copy made by ToList, while the other cases pass the field's list
          // itself.
          return new UmcConnectionStatusUIAdapter(this.m_CoreObject, propertyName, this.m_ConnectionServerCommandHandler, umcConnectionStateAdapter, this.dependentPropertyAdapter.ToList());
        default:
          return null;
      }
    }
  }
}
