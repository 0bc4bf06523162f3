/*
 * Builds the objects that turn KopFup blocks into plain trees, and shares the services they need.
 * RegisterServices registers the library, know-how, CPU-info, developer-setting and macro services
 * plus the common and node factories. Each Create method then news up one entity and hands it
 * resolved services, a cover cache, a block reference resolver or this factory itself, so the
 * created objects can call back into it. Two values are cached on first use: the list of library
 * block selection strategies and the address module know-how. The know-how is resolved for the
 * first CPU passed and returned for every later CPU.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories
{
    internal class KopFupBlFactory : AbstractFactory, IKopFupBlFactory
    {
        /// <summary>
        /// Filled on the first read of BlockSelectionStrategies and reused afterwards.
        /// </summary>
        private IEnumerable<ILibBlockSelectionStrategy> m_BlockSelectionStrategies;
        /// <summary>
        /// Set by GetAddressModuleKnowHow from the first CPU it receives; it is not cleared or
        /// keyed by CPU.
        /// </summary>
        private IAddressModuleKnowHow m_AddressModuleKnowHow;


        public KopFupBlFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// Registrations are keyed either by a service name string or by an interface mapped to a
        /// concrete type.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeLibraryService>(Interface.Dlcs.FailsafeLibraryService);
            Register<IFailsafeKnowHowProtection>(Interface.Dlcs.FailsafeKnowHowProtectionService);
            Register<Interface.KnowHow.IFailsafeKnowHowFactory>(Interface.Dlcs.FailsafeKnowHowFactory);
            Register<IFCpuInfo>("Siemens.Welrator.Hwcn.FHwcn.FEngineItf.FCpuInfo");
            Register<Interface.Common.IBlCommonFactory, Interface.Common.BlCommonFactory>();
            Register<Compiler.Common.ICompileCommonFactory, Compiler.Common.CompileCommonFactory>();
            Register<IKopFupNodeFactory, KopFupNodeFactory>();
            Register<IMacroInformationService>(Interface.Dlcs.CodeGeneratorService);
            Register<IFailsafeDevSetting>(Interface.Dlcs.DevSettingDispatch);
            // This must stay after the IMacroInformationService registration, because it resolves
            // that service at once; EnoEnabledGates is unset until this method has run.
            EnoEnabledGates = Resolve<IMacroInformationService>().GetEnoEnabledMacros();
        }
        private IBlCommonFactory BlCommonFactory => Resolve<IBlCommonFactory>();
        private ICompileCommonFactory CompileCommonFactory => Resolve<ICompileCommonFactory>();
        private IEnumerable<ILibBlockSelectionStrategy> BlockSelectionStrategies
        {
            get
            {
                // List order is the lookup priority: GetLibBlockSelectionStrategy takes the first
                // entry whose CanSelect is true, so CpuCommunicationBlockSelection is asked before
                // DefaultPlainLibBlockSelection.
                return m_BlockSelectionStrategies ?? (m_BlockSelectionStrategies = new List<ILibBlockSelectionStrategy>
                {
                    new CpuCommunicationBlockSelection(Resolve<IFailsafeLibraryService>()),
                    new DefaultPlainLibBlockSelection(Resolve<IFailsafeLibraryService>())

                });
            }
        }

        public IFNet CreateFNet(IFRuntimegroup fRuntimegroup, IPlainSourceBlockContent plain, PlcLanguages.BlockLogic.ICompileUnit compileUnit, ICoverCache coverCache, IFailsafeIdentManager failsafeIdentManager, int networkDisplayNumber)
        {
            return new FNet(fRuntimegroup, plain, compileUnit, Resolve<IKopFupNodeFactory>(), BlCommonFactory, coverCache, failsafeIdentManager, networkDisplayNumber);
        }

        /// <summary>
        /// Unlike CreateFNet, this variant takes no compile unit, cover cache or ident manager, but
        /// it does receive the block's global accesses.
        /// </summary>
        public IFNet CreateKhpFNet(IFRuntimegroup fRuntimegroup, IPlainSourceBlockContent plain, int networkDisplayNumber, IPlainGlobalAccesses plainGlobalAccesses)
        {
            return new KhpFNet(fRuntimegroup, plain, Resolve<IKopFupNodeFactory>(), networkDisplayNumber, plainGlobalAccesses);
        }

        public ITreeBuilder CreateKopFupTreeBuilder()
        {
            return new KopFupTreeBuilder(this);
        }

        public IUsedFModulesResolver CreateUsedFModuleResolver(ICoverCache coverCache)
        {
            return new UsedFModulesResolver(coverCache);
        }

        public IUsedFCommunicationResolver CreateUsedFCommunicationResolver()
        {
            return new UsedFCommunicationResolver();
        }

        public IPlainCallInfo CreatePlainCallInfo(ICalledInstanceInfo calledInstanceInfo)
        {
            return new Common.Implementation.PlainCallInfo(calledInstanceInfo);
        }
        public IPlainCallInfo CreatePlainCallInfo(IFInstanceDataBlock instanceDataBlock)
        {
            return new Common.Implementation.PlainCallInfo(instanceDataBlock);
        }

        public IPlainSourceBlockContentsEditable CreatePlainSourceBlockCodeContents()
        {
            return new PlainSourceBlockContents();
        }

        public IPlainTree CreateKopFupPlainTree(IFRuntimegroup runtimegroup, ICoverCache coverCache, IBlockReferenceResolver blockReferenceResolver)
        {
            // The tree gets this factory and a new UsedFSystemBlocksResolver built on this
            // factory, so trees made from one factory share its cached strategies and know-how.
            return new KopFupPlainTree(runtimegroup, this, CompileCommonFactory, new UsedFSystemBlocksResolver(this), coverCache, blockReferenceResolver);
        }

        public ILibBlockSelectionStrategy GetLibBlockSelectionStrategy(IFInstructionReference instructionReference)
        {
            // Returns null when no strategy accepts the instruction's generic interface.
            return BlockSelectionStrategies.FirstOrDefault(t => t.CanSelect(instructionReference.GenericInterface));
        }

        /// <summary>
        /// Hands back the same cached sequence on every call, not new strategy instances.
        /// </summary>
        public IEnumerable<ILibBlockSelectionStrategy> CreateLibBlockSelectionStrategies()
        {
            return BlockSelectionStrategies;
        }

        public Interface.TreeBuilder.Nodes.IFNodeVisitor<IPlainGlobalAccessesVisitorData, bool> CreatePlainGlobalDataVisitor()
        {
            return new FGlobalAccessNodeVisitor();
        }

        public IGlobalAccessRestorer<IBlockAccessStorage> CreateBlockAccessRestorer()
        {
            return new BlockAccessRestorer();
        }
        public IGlobalAccessRestorer<IMemoryAccessStorage> CreateMemoryAccessRestorer(IFCpu cpu)
        {
            return new MemoryAccessRestorer(GetAddressModuleKnowHow(cpu));
        }

        public IGlobalAccessRestorer<IPeripheryAccessStorage> CreatePeripheryAccessRestorer(IFCpu cpu, ICoverCache coverCache)
        {
            return new PeripheryAccessRestorer(GetAddressModuleKnowHow(cpu), coverCache);
        }

        public IDataMemberStorageResolver CreateDataMemberStorageResolver(IBlockReferenceResolver blockReferenceResolver, IFCodeBlock fBlock)
        {
            return new DataMemberStorageResolver(blockReferenceResolver, fBlock);
        }

        public IPlainCallableEdit CreatePlainCallable(IFFunction fc)
        {
            return new FunctionCallable(fc);
        }


        public IPlainCallableEdit CreatePlainCallable(IFInstanceDataBlock idb)
        {
            return new InstanceDataBlockCallable(idb);
        }
        public IPlainCallableEdit CreatePlainCallable(IFDataMember multiInstance)
        {
            return new MultiInstanceCallable(multiInstance);
        }

        public IPlainCallablesEdit CreatePlainCallablesRoot(IPlainTree kopFupPlainTree)
        {
            return new PlainCallablesRoot(kopFupPlainTree, new PlainCallableDetector(), this);
        }


        /// <summary>
        /// Checks run in order: a node that is not a call gets a detector with no optional
        /// parameters, a call node that is a KhpFNodeBase gets a storage loader, and any other call
        /// gets an OptionalParameterDetector.
        /// </summary>
        public IOptionalParameterDetector CreateOptionalParameterDetector(Interface.TreeBuilder.Nodes.IFNode fNode)
        {
            if (!fNode.IsCall)
            {
                return new NoOptionalParameterDetector();
            }
            if (fNode is KhpFNodeBase)
            {
                return new OptionalParameterStorageLoader(fNode);
            }
            return new OptionalParameterDetector(fNode);
        }

        public ICoverCache CreatePeripheryCache(IFCpu fCpu)
        {
            // Each call builds a separate CoverCache, so callers that want to share one must reuse
            // the returned instance.
            return new CoverCache(fCpu, Resolve<IFCpuInfo>());
        }
        /// <summary>
        /// Assigned only in RegisterServices from the macro information service.
        /// </summary>
        public HashSet<Interface.CodeGeneration.GateDataTypeData> EnoEnabledGates { get; private set; }
        public IFailsafeDevSetting DevSetting => Resolve<IFailsafeDevSetting>();

        /// <summary>
        /// Blocks that are user know-how protected and locked get the Khp content, which also takes
        /// the block reference resolver. Other blocks get the know-how protection service instead.
        /// Both wrap the caller's callables root in a PlainCallablesRouted.
        /// </summary>
        public IPlainSourceBlockContent CreateKopFupContent(IFRuntimegroup fRuntimegroup, Interface.FOM.FBlockExtensions.IFPlainSourceBlock plain, ICoverCache coverCache, IPlainCallablesEdit plainCallablesEditRoot, IBlockReferenceResolver blockReferenceResolver)
        {
            if (plain.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
            {
                return new KhpPlainSourceBlockContent(fRuntimegroup, plain, this, coverCache, blockReferenceResolver, new PlainCallablesRouted(plainCallablesEditRoot));
            }
            return new PlainSourceBlockContent(fRuntimegroup, plain, this, Resolve<IFailsafeKnowHowProtection>(), coverCache, new PlainCallablesRouted(plainCallablesEditRoot));
        }


        public IPlainGlobalAccessesVisitorData CreatePlainGlobalAccessesVisitorData(IFCodeBlock fBlock, ICoverCache coverCache)
        {
            // The know-how comes from the block's own CPU only if no know-how is cached yet;
            // otherwise the cached one is used.
            return new PlainGlobalAccesses(fBlock, GetAddressModuleKnowHow(fBlock.FCpu), coverCache);
        }

        public IGlobalDataStorer CreateGlobalDataStorer()
        {
            return new GlobalDataStorer();
        }

        public IGlobalDataRestorer CreateGlobalDataRestorer(ICoverCache coverCache, IBlockReferenceResolver blockReferenceResolver)
        {
            return new GlobalDataRestorer(coverCache, blockReferenceResolver, this);
        }


        /// <summary>
        /// Lazy lookup: the first call resolves the know-how for its CPU and keeps it. Later calls
        /// ignore their cpu argument, so all restorers and global-access data share that first
        /// result.
        /// </summary>
        private IAddressModuleKnowHow GetAddressModuleKnowHow(IFCpu cpu)
        {
            if (m_AddressModuleKnowHow == null)
            {
                m_AddressModuleKnowHow = Resolve<IFailsafeKnowHowFactory>().GetAddressModuleKnowHow(cpu);
            }
            return m_AddressModuleKnowHow;
        }
    }
}
