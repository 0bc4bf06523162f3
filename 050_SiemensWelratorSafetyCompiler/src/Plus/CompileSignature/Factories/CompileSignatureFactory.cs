/*
 * Registers CompileSignatureDataFactory as the data factory service and creates data provider
 * implementations from it and the supplement-caching failsafe object factory, both resolved from
 * the container.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories
{
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;

    internal class CompileSignatureFactory : AbstractFactory, ICompileSignatureFactory
    {
        public CompileSignatureFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<ICompileSignatureDataFactory, CompileSignatureDataFactory>();
        }

        /// <summary>
        /// Returns a new provider on every call, resolving both dependencies each time.
        /// </summary>
        public ICompileSignatureDataProvider CreateCompileSignatureDataProviderImplementation()
        {
            return new CompileSignatureDataProviderImplementation(Resolve<ISupplementCachingFailsafeObjectFactory>(), Resolve<ICompileSignatureDataFactory>());
        }
    }
}
