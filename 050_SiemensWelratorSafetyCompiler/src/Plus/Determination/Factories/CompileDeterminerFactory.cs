/*
 * Registers the developer-setting service and builds the parts of compile determination. It
 * creates a context for given compile data and the determiners in a fixed order, ending with
 * NoCompileDeterminer, which accepts any request.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Determination;
using IFailsafeObjectFactory = global::Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination.Factories
{
  internal class CompileDeterminerFactory : AbstractFactory, ICompileDeterminerFactory
  {
    public CompileDeterminerFactory(IServiceContainer serviceContainer)
        : base(serviceContainer)
    {
    }

    protected override void RegisterServices()
    {
      Register<IFailsafeDevSetting>(DevSettingDispatch);
    }

    public IEnumerable<CompileDeterminerBase> CreateCompileDeterminer()
    {
      // The sequence is lazy and creates new determiners each time it is enumerated. The narrower
      // kinds come before the wider ones, for example fast commissioning before delta and delta
      // before full, with NoCompile last as the catch-all.
      yield return new Compile4TypeCreationDetermination();
      yield return new BlockCompileDeterminer();
      yield return new InternalSplExportProgramCompileDeterminer();
      yield return new FastCommissioningCompileDeterminer();
      yield return new DeltaCompileDeterminer();
      yield return new FullCompileDeterminer();
      yield return new NoCompileDeterminer();
    }
    
    public ICompileDeterminationContext CreateCompileDeterminationContext(IFCompileData iecplCompileDatas)
    {
      return new CompileDeterminationContext(iecplCompileDatas, Resolve<IFailsafeObjectFactory>(), Resolve<IFailsafeDevSetting>());
    }
  }
}
