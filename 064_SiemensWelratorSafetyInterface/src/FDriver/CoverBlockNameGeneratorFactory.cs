/*
 * Creates cover block name generators, each with its own new periphery block name generator, and
 * registers no services of its own in the container.
 */
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Interface.FDriver
{
  public class CoverBlockNameGeneratorFactory : AbstractFactory,
                                                ICoverBlockNameGeneratorFactory
  {
    #region Construction

    public CoverBlockNameGeneratorFactory(IServiceContainer serviceContainer)
      : base(serviceContainer)
    {
    }

    #endregion

    #region AbstractFactory implementation

    protected override void RegisterServices()
    {
    }

    #endregion

    #region ICoverBlockNameGeneratorFactory implementation

    public ICoverBlockNameGenerator CreateCoverBlockNameGenerator()
    {
      return new CoverBlockNameGenerator(new PeripheryBlockNameGenerator());
    }

    #endregion
  }
}
