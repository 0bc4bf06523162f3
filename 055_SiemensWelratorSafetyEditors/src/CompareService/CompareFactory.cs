using Siemens.Welrator.Safety.Editors.CompareService.FullComparison;
using Siemens.Welrator.Safety.Editors.CompareService.QuickComparison;
using Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements;
using Siemens.Welrator.Safety.Editors.CompareService.SignatureReader;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.Editors.CompareService
{
    /// <summary>
    /// Builds the compare sets of the failsafe compare service: the quick compare (password and
    /// program of a CPU, the program compare chosen by the CPU's kind) and the full compares of
    /// CPUs, blocks, UDTs and NVT documents.
    /// </summary>
    internal class CompareFactory : AbstractFactory, ICompareFactory
    {
        public CompareFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        public IQuickCompare CreateQuickCompareSet(IFCpu cpu)
        {
            IQuickCompareElement program = cpu.TypeInformation.IsClassic
                ? (IQuickCompareElement)new ClassicProgramCompare(Resolve<IConsistencyCheckService>(), Resolve<IFOnlineDlc>(), Resolve<IFailsafeSignatureService>())
                : new PlusProgramCompare(Resolve<IConsistencyCheckService>(), Resolve<IFOnlineDlc>(), Resolve<IFailsafeSignatureService>());
            return new QuickCompare(new PasswordCompare(Resolve<IFOnlineDlc>(), Resolve<ISafetyUmac>()), program);
        }

        /// <summary>
        /// The reduced program compares skip the consistency checks the full ones make.
        /// </summary>
        public IQuickCompare CreateExtremQuickButUnsafeCompareSet(IFCpu offlineCpu)
        {
            IQuickCompareElement program = offlineCpu.TypeInformation.IsClassic
                ? (IQuickCompareElement)new ReducedClassicProgramCompare(Resolve<IConsistencyCheckService>(), Resolve<IFOnlineDlc>(), Resolve<IFailsafeSignatureService>())
                : new ReducedPlusProgramCompare(Resolve<IConsistencyCheckService>(), Resolve<IFOnlineDlc>(), Resolve<IFailsafeSignatureService>());
            return new QuickCompare(new PasswordCompare(Resolve<IFOnlineDlc>(), Resolve<ISafetyUmac>()), program);
        }

        public IFullCompare<ICpuBase> CreateProgramBlocksCompare()
        {
            return new ProgramBlocksCompare(Resolve<IClassifier>(), Resolve<IConsistencyCheckService>(), Resolve<IFailsafeSignatureService>());
        }

        public IFullCompare<IOfflineBlockBase> CreateBlockCompare()
        {
            return new BlockCompare(Resolve<IClassifier>(), Resolve<IFOnlineDlc>(), CreateSignatureReader);
        }

        public IFullCompare<IUdtInterfaceSignatureSupplement> CreateUdtCompare()
        {
            return new UdtCompare();
        }

        public IFullCompare<INvtDocumentInterfaceSignatureSupplement> CreateNvtDocumentCompare()
        {
            return new NvtDocumentCompare();
        }

        /// <summary>
        /// A classic CPU's block shows its interface signature; a plus CPU's block its functional
        /// signature, read from the CPU where the block is the online one.
        /// </summary>
        private ISignature CreateSignatureReader(IFBlock block)
        {
            if (block.FCpu.TypeInformation.IsClassic)
            {
                return new ClassicSignatureReader(block);
            }
            var onlineService = Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(block.ExtractEncapsulatedCoreObject().GetTarget());
            if (onlineService != null && onlineService.IsOnlineObject(block))
            {
                return new OnlinePlusSignatureReader(block, onlineService);
            }
            return new OfflinePlusSignatureReader(block);
        }

        protected override void RegisterServices()
        {
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IConsistencyCheckService>(Dlcs.ConsistencyCheckService);
            Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
            Register<ISafetyUmac>(Dlcs.SafetyUmacServiceDlc);
        }
    }
}
