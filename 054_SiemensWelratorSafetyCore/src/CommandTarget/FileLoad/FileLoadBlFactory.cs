/*
 * Supplies FailsafeFileLoadCommandTarget with signature extractors. It registers the consistency
 * check and signature services under their DLC ids so that each new FileLoadSignatureExtractor can
 * be given them.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.FileLoad
{
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
    using static Siemens.Welrator.Safety.Interface.Dlcs;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    internal class FileLoadBlFactory : AbstractFactory, IFileLoadBlFactory
    {
        public FileLoadBlFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IConsistencyCheckService>(Siemens.Welrator.Safety.Interface.Dlcs.ConsistencyCheckService);
            Register<IFailsafeSignatureService>(Siemens.Welrator.Safety.Interface.Dlcs.FailsafeSignatureService);
        }

        public IFileLoadSignatureExtractor GetFileLoadSignatureExtractor()
        {
            // A new extractor is built on each call. The services are passed signature service
            // first, matching the extractor's constructor.
            return new FileLoadSignatureExtractor(Resolve<IFailsafeSignatureService>(), Resolve<IConsistencyCheckService>());
        }
    }
}
