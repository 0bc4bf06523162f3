using System.ComponentModel.Composition;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Tia.Common.Implementation;

namespace Siemens.Welrator.Safety.Tia.Common
{
  /// <summary>
  /// Implementation of the factory responsible for Failsafe - Common.
  /// </summary>
  /// <remarks>
  /// NOTE: As we don't know the feature which loads it, this implementation needs to be stateless.
  /// </remarks>
  [Export(typeof(IGlobalCommonFactory))]
  class GlobalCommonFactory : AbstractFactory, IGlobalCommonFactory
  {
    #region Constructors

    /// <summary>
    /// Takes only the service container, so every dependency is resolved on use rather than stored.
    /// </summary>
    public GlobalCommonFactory(IServiceContainer serviceContainer) :
      base(serviceContainer)
    {
    }

    #endregion Constructors

    #region Methods (implementing IGlobalCommonFactory interface)

    public ITypeInformation CreateCpuInformation(ICoreObject cpuCore)
    {
      // Each call builds a new TypeInformation from the target info, so the factory keeps no
      // per-CPU state.
      return new TypeInformation(Resolve<IIecplTargetPublicFacade>().GetTargetInfo(cpuCore));
    }

    #endregion Methods (implementing IGlobalCommonFactory interface)

    protected override void RegisterServices()
    {
      // Supplies the IIecplTargetPublicFacade that CreateCpuInformation resolves.
      Register<IIecplTargetPublicFacade>(Dlcs.IecplUtilities);
    }
  }
}
