/*
 * Produces the plugin's FOM package with one supplement builder, FEngineeringBlockBuilder. That
 * builder gets an IFailsafeObjectFactory resolved from the service container given to the base
 * class.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.FPlugin.Library.Supplement
{
  internal class PluginFomFactory : AbstractFactory, IPluginFomFactory
  {
    public PluginFomFactory(IServiceContainer serviceContainer) : base(serviceContainer)
    {
    }

    /// <summary>
    /// Registers nothing of its own.
    /// </summary>
    protected override void RegisterServices()
    {
    }

    /// <summary>
    /// Each call creates a new package and a new builder.
    /// </summary>
    public IFomPackage CreatePluginFomPackage()
    {
      return new FPlugInFomPackage(
        new List<IFSupplementBuilder>()
        {
          new FEngineeringBlockBuilder(Resolve<IFailsafeObjectFactory>())
        });
    }
  }
}
