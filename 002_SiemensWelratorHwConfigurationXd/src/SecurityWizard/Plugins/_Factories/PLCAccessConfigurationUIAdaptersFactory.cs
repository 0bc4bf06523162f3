/*
 * Creates UI adapters for a CPU's access-control settings. The constructor resolves the
 * access-control command handler for the common submodule and fetches its property adapters once.
 * Create pairs one of those adapters with that handler.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins._Factories
{
  using System.Collections.Generic;

  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.ModulesFramework;

  /// <summary>
  /// PLCAccessConfigurationUIAdaptersFactory.
  /// </summary>
  internal class PLCAccessConfigurationUIAdaptersFactory : VELVOTROAccessConfigurationUIAdaptersFactory
  {
    private readonly ICoreObject m_CpuCommon;
    private readonly IDictionary<string, IPropertyAdapter> m_BLPropertyAdapters;
    private readonly IAccessControlConfigCommandHandler m_AccessControlConfigCommandHandler;

    internal PLCAccessConfigurationUIAdaptersFactory(IConfigBase cpuCommon)
    {
      this.m_CpuCommon = cpuCommon.CoreObject;

      IAccessControlConfigCommandHandlerFactory commandHandlerFactory = cpuCommon.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IAccessControlConfigCommandHandlerFactory>();
      this.m_AccessControlConfigCommandHandler = commandHandlerFactory.Create(this.m_CpuCommon);
      // Looked up by name in Create; a supported name missing from this dictionary throws there.
      this.m_BLPropertyAdapters = this.m_AccessControlConfigCommandHandler.GetProperties();
    }

    IPropertyAdapter VELVOTROAccessConfigurationUIAdaptersFactory.Create(string propertyName)
    {
      // Only AccessControlAtRuntime and EnableLegacyAccessControlViaAccessLevel are mapped; any
      // other name returns null. Both adapters share the same command handler.
      switch (propertyName)
      {
        case "AccessControlAtRuntime":
          return new AccessControlAtRuntimeUIAdapter(this.m_CpuCommon, this.m_BLPropertyAdapters[propertyName], this.m_AccessControlConfigCommandHandler);
        case "EnableLegacyAccessControlViaAccessLevel":
          return new LegacyAccessControlUIAdapter(this.m_CpuCommon, this.m_BLPropertyAdapters[propertyName], this.m_AccessControlConfigCommandHandler);
        default:
          return null;
      }
    }
  }
}
