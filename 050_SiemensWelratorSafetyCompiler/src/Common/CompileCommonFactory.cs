/*
 * Builds the shared helpers the safety compiler uses for coded block interfaces: variable name
 * converters, instance wrappers, data member resolvers, typed constant converters and variable
 * conventions. On construction it loads the guideline factory extensions the DLC manager offers.
 * It also registers the signature service and product extender that the lazily built
 * value-packages factory resolves later. CreateCodedInterfaceGuideline picks a library or a
 * standard guideline, depending on whether library know-how holds member infos for the block, and
 * only standard guidelines are handed to the extensions. Most Create methods return a fresh object
 * per call, while all guidelines share one resolver held by the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Common.Conventions;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Common
{
    class CompileCommonFactory : AbstractFactory, ICompileCommonFactory
    {
        /// <summary>
        /// Loaded once in the constructor and materialized into a list, so later calls see the same
        /// extensions without loading them again.
        /// </summary>
        private readonly IEnumerable<ICodedInterfaceGuidelineFactoryExtension> m_CodedInterfaceGuidelineFactoryExtensions;
        /// <summary>
        /// Stays null until the CommonValuePackagesFactory property is first read.
        /// </summary>
        private ICommonValuePackagesFactory m_CommonValuePackagesFactory;
        /// <summary>
        /// One resolver shared by every guideline this factory creates, whereas
        /// CreateDataMemberResolver hands out a separate instance on each call.
        /// </summary>
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal = new DataMemberResolverInternal();

        public CompileCommonFactory( IServiceContainer serviceContainer)
            : base( serviceContainer)
        {
            var manager = DlcManager;
            var loadFilter = new DlcLoadFilter();
            loadFilter.InterfaceIds = new[] { typeof(ICodedInterfaceGuidelineFactoryExtension).FullName };
            // The filter limits loading to DLCs that declare the extension interface by its full
            // type name, and OfType drops any loaded object that does not implement it.
            m_CodedInterfaceGuidelineFactoryExtensions = manager.Load(loadFilter).OfType<ICodedInterfaceGuidelineFactoryExtension>().ToList();
        }

        protected override void RegisterServices()
        {
            // These registrations back the Resolve calls in the CommonValuePackagesFactory
            // property.
            Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
            Register<IProductExtender>("Siemens.Welrator.Safety.Common.ProductExtender");
        }

        public IInterfaceCodeVariableNameConverter CreateInterfaceCodedVariableNameConverter()
        {
            // Each call returns a new converter configured with the "#" string.
            return new InterfaceCodeVariableNameConverter("#");
        }

        public IHasInstance CreateInstance(IFInstanceDataBlock instanceDataBlock)
        {
            if (instanceDataBlock == null)
                throw new ArgumentNullException("instanceDataBlock");

            return new HasInstance(instanceDataBlock);
        }

        public IHasInstance CreateInstance(ICompileInterfaceMember multiinstance)
        {
            if (multiinstance == null)
                throw new ArgumentNullException("multiinstance");

            return new HasInstance(multiinstance);
        }

        public ICodedInterfaceGuideline CreateCodedInterfaceGuideline(IOfflineBlockBase block, ICodedTree codedTree, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            ICodedInterfaceGuideline codedInterfaceGuideline;
            var memberInformations = libraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(block);
            // A block with at least one library member info gets a library guideline built from
            // those infos, and an empty result falls back to the standard guideline.
            if (memberInformations.Any())
            {
                codedInterfaceGuideline = new LibraryCodedInterfaceGuideline(m_DataMemberResolverInternal, memberInformations, codedTree, block);
            }
            else
            {
                codedInterfaceGuideline = new StandardCodedInterfaceGuideline(m_DataMemberResolverInternal, codedTree, block);
                // Only standard guidelines are passed to the extensions; library guidelines are
                // returned without them.
                CallInterfaceGuidelineFactoryExtension(codedInterfaceGuideline, block);
            }

            return codedInterfaceGuideline;
        }

        private void CallInterfaceGuidelineFactoryExtension(ICodedInterfaceGuideline interfaceGuideline, IOfflineBlockBase block)
        {
            m_CodedInterfaceGuidelineFactoryExtensions.ForEach(t => t.OnCreatedGuideline(interfaceGuideline, block));
        }

        public ICommonValuePackagesFactory CommonValuePackagesFactory
        {
            get
            {
                // Built on first read and cached, so the signature service and the DSL extensions
                // are resolved once per factory.
                if (m_CommonValuePackagesFactory == null)
                {
                    IEnumerable<IDslExtension> dslExtensions =
                        Resolve<IProductExtender>().Get<IDslExtension>(null);
                    m_CommonValuePackagesFactory = new CommonValuePackagesFactory(Resolve<IFailsafeSignatureService>(), dslExtensions);
                }
                return m_CommonValuePackagesFactory;
            }
        }

        public IDataMemberResolverInternal CreateDataMemberResolver()
        {
            return new DataMemberResolverInternal();
        }

        public IEnumerable<ICodedInterfaceGuidelineFactoryExtension> GetCodedInterfaceGuidelineFactoryExtension()
        {
            return m_CodedInterfaceGuidelineFactoryExtensions;
        }

        public IDataMemberResolverWithCache CreateDataMemberResolverWithCache()
        {
            return new DataMemberResolverWithCache();
        }

        public IPlainCodedVariableConventions PlainCodedVariableConventions
        {
            get
            {
                // Each read returns a new conventions object configured with a double-quote
                // string.
                return new PlainCodedVariableConventions("\"");
            }
        }

        public ITypedConstantConverter CreateTypedConstantConverter()
        {
            return new TypedConstantConverter();
        }
    }
}
