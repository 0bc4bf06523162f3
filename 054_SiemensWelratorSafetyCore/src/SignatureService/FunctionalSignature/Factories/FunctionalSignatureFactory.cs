/*
 * Builds the objects that compute functional signatures for a failsafe CPU (plain, coded and
 * compile signatures), along with CRC engines, signature value factories and helper services. Each
 * public Create method builds a chain. A value factory of the chosen bit width feeds a
 * compensation value provider factory for one path type. That feeds an FSignatureFactory holding
 * the shared compiler storage, which feeds a business-logic factory whose dependencies are
 * resolved from the services registered in RegisterServices. The plain and coded paths use CRC32
 * with 32-bit values, and the compile path uses CRC64 with 64-bit values. The compiler storage and
 * the compile signature information broker are created lazily once per factory instance and then
 * reused.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Core.SignatureService.CompileSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Factory;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.KnowHowProtection;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
    /// <inheritDoc />
    internal class FunctionalSignatureFactory : AbstractFactory, IFunctionalSignatureFactory, ICompileSignatureStorageEntityFactory
    {
        /// <summary>
        /// Backing field for the lazily created FunctionalSignatureCompilerStorage property; every
        /// FSignatureFactory built by this instance receives the same storage object.
        /// </summary>
        private IFunctionalSignatureCompilerStorage m_FunctionalSignatureCompilerStorage;
        /// <summary>
        /// Cached by CreateCompileSignatureInformationBroker, so the coded and compile
        /// business-logic factories built from this instance share one broker.
        /// </summary>
        private ICompileSignatureInformationBroker m_CompileSignatureInformationBroker;

        /// <summary>
        /// Lookup table from algorithm and order mode to a constructor taking the debug-info flag:
        /// OrderInvariant maps to the plain CRC class, OrderVariant to the _Scramble class. For
        /// example, CRC64 with OrderVariant and true yields new FSignatureCrc64_Scramble(true). A
        /// combination missing from the table makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<FSignatureAlgorithm, IDictionary<FSignatureOrderAlgorithm, Func<bool,IFSignatureCrc>>> m_CrcDictionary =
            new Dictionary<FSignatureAlgorithm, IDictionary<FSignatureOrderAlgorithm, Func<bool, IFSignatureCrc>>>
            {
                {FSignatureAlgorithm.CRC32, new Dictionary<FSignatureOrderAlgorithm, Func<bool, IFSignatureCrc>>
                    {
                        {FSignatureOrderAlgorithm.OrderInvariant, (d) => new FSignatureCrc32(d)},
                        {FSignatureOrderAlgorithm.OrderVariant, (d) => new FSignatureCrc32_Scramble(d)}
                    }
                },
                {FSignatureAlgorithm.CRC64, new Dictionary<FSignatureOrderAlgorithm, Func<bool, IFSignatureCrc>>
                    {
                        {FSignatureOrderAlgorithm.OrderInvariant, (d) => new FSignatureCrc64(d)},
                        {FSignatureOrderAlgorithm.OrderVariant, (d) => new FSignatureCrc64_Scramble(d)}
                    }
                }
            };

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="serviceContainer">service container</param>
        public FunctionalSignatureFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <inheritDoc />
        protected override void RegisterServices()
        {
            // These registrations define what Resolve returns in the builder methods below. Only
            // the element view provider and the mock factory are marked AllowServiceNotPresent.
            Register<IFProgramFETreeSerializer>(Dlcs.FProgramFETreeSerializerDlc);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<ITreeBuilder>(Dlcs.TreeBuilderService);
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
            Register<IFunctionalSignatureElementViewProvider>(Dlcs.FunctionalSignatureElementViewProvider).AllowServiceNotPresent();
            // The two-type-argument registrations pair an interface with a concrete class from
            // this code base, instead of naming a service key.
            Register<IFailsafeSignatureServiceFactory, FailsafeSignatureServiceFactory>();
            Register<IScsSystemSignatureActualFactory, ScsSystemSignatureActualFactory>();
            Register<IFPluginMockFactory>(Dlcs.MockFactory).AllowServiceNotPresent();
            Register<IMacroCodeGenerator>(Dlcs.CodeGeneratorService);
            Register<ISupplementCachingFailsafeObjectFactory, SupplementCachingFailsafeObjectFactory>();
            // The product extender is registered under a literal name; GetPlugins asks it for
            // further ISafetyCoreExtension instances beyond CoreModuleExtension.
            Register<IProductExtender>("Siemens.Welrator.Safety.Common.ProductExtender");
            Register<ISafetyCoreExtension, CoreModuleExtension>();
        }

        /// <summary>
        /// fs signature compiler storage
        /// </summary>
        private IFunctionalSignatureCompilerStorage FunctionalSignatureCompilerStorage
        {
            // Created on first access, with this factory passed in, and kept for the lifetime of
            // the instance. If ClearFunctionalSignatureCompilerStorage is called first, the
            // storage is created and then immediately reset.
            get { return m_FunctionalSignatureCompilerStorage ?? (m_FunctionalSignatureCompilerStorage = new FunctionalSignatureCompilerStorage(this)); }
        }

        /// <summary>
        /// creates a PlainFunctionalSignatureCalculator
        /// </summary>
        /// <returns>the created PlainFunctionalSignatureCalculator</returns>
        public IPlainFunctionalSignatureCalculator CreatePlainFunctionalSignatureCalculator()
        {
            // Returns a new calculator on each call; it receives this factory as its creator.
            return new PlainFunctionalSignatureCalculator(this);
        }

        /// <summary>
        /// Builds the plain chain from a 32-bit value factory, a Plain-path compensation provider
        /// and a CRC32 FSignatureFactory into a plain business-logic factory. The same
        /// business-logic factory instance goes both to the signature and to the know-how
        /// protection populator. A null plainTrees makes the trees come from the CPU's runtime
        /// groups; otherwise the given trees are used.
        /// </summary>
        public IPlainFunctionalSignature CreatePlainFunctionalSignature(IFCpu cpu, IEnumerable<IPlainTree> plainTrees = null)
        {
            var plainFunctionalSignatureBlFactory = GetPlainFunctionalSignatureBlFactory(cpu, GetFSignatureFactory(FSignatureAlgorithm.CRC32, FSignatureBitWidth.Bits32, GetCompensationValueProviderFactory(cpu, FSignaturePathType.Plain, CreateFSignatureValueFactory(FSignatureBitWidth.Bits32))), plainTrees);
            return new PlainFunctionalSignature(
                cpu,
                plainFunctionalSignatureBlFactory,
                Resolve<IFailsafeDevSetting>(),
                CreateKnowHowProtectionStoragePopulator(plainFunctionalSignatureBlFactory));
        }

        /// <summary>
        /// Creates a new compensation service and compensator factory on each call, so every
        /// business-logic factory built below gets its own instance.
        /// </summary>
        public IFSignatureCompensationService CreateSignatureCompensationService()
        {
            return new FSignatureCompensationService(new CompensatorFactory(this, Resolve<IFailsafeDevSetting>()));
        }

        /// <summary>
        /// Identical chain to CreatePlainFunctionalSignature except for the ForConvert
        /// business-logic factory, which is built without the propagation information cache
        /// delegate.
        /// </summary>
        public IPlainFunctionalSignature CreatePlainFunctionalSignatureForConvert(IFCpu cpu, IEnumerable<IPlainTree> plainTrees = null)
        {
            var plainFunctionalSignatureBlFactory = GetPlainFunctionalSignatureBlFactoryForConvert(cpu, GetFSignatureFactory(FSignatureAlgorithm.CRC32, FSignatureBitWidth.Bits32, GetCompensationValueProviderFactory(cpu, FSignaturePathType.Plain, CreateFSignatureValueFactory(FSignatureBitWidth.Bits32))), plainTrees);
            return new PlainFunctionalSignature(
                cpu,
                plainFunctionalSignatureBlFactory,
                Resolve<IFailsafeDevSetting>(),
                CreateKnowHowProtectionStoragePopulator(plainFunctionalSignatureBlFactory));
        }

        /// <summary>
        /// creates a new CodedFunctionalSignature
        /// </summary>
        /// <returns>a new CodedFunctionalSignature</returns>
        public ICodedFunctionalSignature CreateCodedFunctionalSignature(IFCpu cpu)
        {
            // The coded chain uses the Coded path type and always builds its trees from the CPU's
            // runtime groups, because GetCodedFunctionalSignatureBlFactory passes null trees.
            var codedFunctionalSignatureBlFactory = GetCodedFunctionalSignatureBlFactory(cpu, GetFSignatureFactory(FSignatureAlgorithm.CRC32, FSignatureBitWidth.Bits32, GetCompensationValueProviderFactory(cpu, FSignaturePathType.Coded, CreateFSignatureValueFactory(FSignatureBitWidth.Bits32))));
            return new CodedFunctionalSignature(codedFunctionalSignatureBlFactory, Resolve<IFailsafeDevSetting>(),CreateKnowHowProtectionStoragePopulator(codedFunctionalSignatureBlFactory));
        }

        /// <summary>
        /// creates new CompileSignatures for a
        /// given cpu
        /// </summary>
        /// <returns>new CompileSignatures</returns>
        public ICompileSignatures CreateCompileSignatures(IFCpu cpu)
        {
            // The compile chain is the only one using CRC64 and 64-bit values, with the Compile
            // path type. Unlike the plain and coded signatures, it gets no know-how protection
            // populator.
            return new CompileSignatures(GetCompileSignatureBlFactory(cpu, GetFSignatureFactory(FSignatureAlgorithm.CRC64, FSignatureBitWidth.Bits64, GetCompensationValueProviderFactory(cpu, FSignaturePathType.Compile, CreateFSignatureValueFactory(FSignatureBitWidth.Bits64)))), Resolve<IFailsafeDevSetting>());
        }

        /// <summary>
        /// Creates the F signature value factory.
        /// </summary>
        /// <param name="bitWidth">Width of the bit.</param>
        /// <returns>The IFSignatureValueFactory</returns>
        /// <exception cref="System.ArgumentException">Invalid bitwidth value</exception>
        public IFSignatureValueFactory CreateFSignatureValueFactory(FSignatureBitWidth bitWidth)
        {
            // Only the two widths are supported: Bits32 gives a uint-based factory and Bits64 a
            // ulong-based one. Any other enum value, such as an integer cast to
            // FSignatureBitWidth, throws ArgumentException.
            if (bitWidth == FSignatureBitWidth.Bits32)
            {
                return new FSignatureValueFactory<uint>();
            }
            if (bitWidth == FSignatureBitWidth.Bits64)
            {
                return new FSignatureValueFactory<ulong>();
            }
            throw new ArgumentException("Invalid bitwidth value",nameof(bitWidth));
        }

        /// <summary>
        /// Creates the crc.
        /// </summary>
        /// <param name="algorithm">The algorithm.</param>
        /// <param name="orderAlgorithm">The order algorithm.</param>
        /// <param name="createDebugInfos">True, if debug infos for crc should be attached to blockfe enities deriving from AbstractElement, otherwise false</param>
        /// <returns>An IFSignatureCrc</returns>
        public IFSignatureCrc CreateFSignatureCrc(FSignatureAlgorithm algorithm, FSignatureOrderAlgorithm orderAlgorithm, bool createDebugInfos = false) { return m_CrcDictionary[algorithm][orderAlgorithm].Invoke(createDebugInfos); }

        /// <summary>
        /// Clears the functional signature compiler storage.
        /// </summary>
        public void ClearFunctionalSignatureCompilerStorage()
        {
            // Accessed through the property, so storage is created if needed. Resetting it affects
            // every FSignatureFactory already built by this instance, since they all hold the same
            // storage.
            FunctionalSignatureCompilerStorage.ResetAll();
        }

        /// <summary>
        /// Resolves its dependencies on every call and gets a fresh compensation service. It also
        /// gets its own 32-bit value factory, separate from the one inside fSignatureFactory. The
        /// propagation cache delegate resolves the macro code generator only when invoked, once for
        /// each CPU it is called with.
        /// </summary>
        private IPlainFunctionalSignatureBlFactory GetPlainFunctionalSignatureBlFactory(IFCpu cpu, IFSignatureFactory fSignatureFactory, IEnumerable<IPlainTree> plainTrees = null)
        {
            return new PlainFunctionalSignatureBlFactory(
                cpu,
                fSignatureFactory,
                Resolve<IFailsafeKnowHowFactory>(),
                Resolve<IFailsafeDevSetting>(),
                Resolve<ICommandProcessor>(),
                GetTreeBuilder(plainTrees, cpu),
                Resolve<IFProgramFETreeSerializer>(),
                Resolve<IBlockInterfaceFactory>(),
                Resolve<IInterfaceCommonFactory>(),
                Resolve<IFunctionalSignatureElementViewProvider>(),
                CreateFSignatureValueFactory(FSignatureBitWidth.Bits32),
                Resolve<IFPluginMockFactory>(),
                (fCpu) => new PropagationInformationCacheFromMacros(Resolve<IMacroCodeGenerator>(), fCpu),
                Resolve<ISupplementCachingFailsafeObjectFactory>(),
                CreateSignatureCompensationService(),
                GetPlugins()
            );

        }

        /// <summary>
        /// Takes the same arguments as GetPlainFunctionalSignatureBlFactory, minus the propagation
        /// information cache delegate.
        /// </summary>
        private IPlainFunctionalSignatureBlFactory GetPlainFunctionalSignatureBlFactoryForConvert(IFCpu cpu, IFSignatureFactory fSignatureFactory, IEnumerable<IPlainTree> plainTrees = null)
        {
            return new PlainFunctionalSignatureBlFactoryForConvert(
                cpu,
                fSignatureFactory,
                Resolve<IFailsafeKnowHowFactory>(),
                Resolve<IFailsafeDevSetting>(),
                Resolve<ICommandProcessor>(),
                GetTreeBuilder(plainTrees, cpu),
                Resolve<IFProgramFETreeSerializer>(),
                Resolve<IBlockInterfaceFactory>(),
                Resolve<IInterfaceCommonFactory>(),
                Resolve<IFunctionalSignatureElementViewProvider>(),
                CreateFSignatureValueFactory(FSignatureBitWidth.Bits32),
                Resolve<IFPluginMockFactory>(),
                Resolve<ISupplementCachingFailsafeObjectFactory>(),
                CreateSignatureCompensationService(),
                GetPlugins()
            );

        }

        /// <summary>
        /// The cast lets both branches of the conditional share the ITreeBuilder type. Both
        /// branches wrap the resolved tree builder: null trees evaluate the CPU's failsafe runtime
        /// groups, and non-null trees are handed over as given.
        /// </summary>
        private ITreeBuilder GetTreeBuilder(IEnumerable<IPlainTree> plainTrees, IFCpu cpu)
        {
            return plainTrees == null
                   ? (ITreeBuilder)new SingleEvaluationTreeBuilder(Resolve<ITreeBuilder>(), cpu.FailsafeProgram.Runtimegroups)
                   : new ProvidedTreeBuilder(Resolve<ITreeBuilder>(), plainTrees);
        }

        /// <summary>
        /// Gets the same argument list as GetCompileSignatureBlFactory, including the cached
        /// information broker, so coded and compile signatures from one instance exchange
        /// information through that broker.
        /// </summary>
        private ICodedFunctionalSignatureBlFactory GetCodedFunctionalSignatureBlFactory(IFCpu cpu, IFSignatureFactory fSignatureFactory)
        {
            return new CodedFunctionalSignatureBlFactory(
                cpu,
                fSignatureFactory,
                Resolve<IFailsafeKnowHowFactory>(),
                Resolve<IFailsafeDevSetting>(),
                Resolve<ICommandProcessor>(),
                GetTreeBuilder(null, cpu),
                Resolve<IFProgramFETreeSerializer>(),
                Resolve<IBlockInterfaceFactory>(),
                Resolve<IInterfaceCommonFactory>(),
                CreateCompileSignatureInformationBroker(),
                Resolve<IScsSystemSignatureActualFactory>(),
                Resolve<IFailsafeSignatureServiceFactory>(),
                Resolve<IFunctionalSignatureElementViewProvider>(),
                Resolve<IFPluginMockFactory>(),
                Resolve<ISupplementCachingFailsafeObjectFactory>(),
                GetPlugins()
            );
        }

        /// <summary>
        /// Creates the compile signature information broker.
        /// </summary>
        /// <returns>Compile signature information broker</returns>
        public ICompileSignatureInformationBroker CreateCompileSignatureInformationBroker() { return m_CompileSignatureInformationBroker ?? (m_CompileSignatureInformationBroker = new CompileSignatureInformationBroker()); }

        /// <summary>
        /// Creates the system signature external dependency calculator.
        /// </summary>
        /// <param name="diverseModuleBitAddresses">The diverse module bit addresses.</param>
        /// <param name="version">The version.</param>
        /// <returns>An ISystemSignatureExternalDependencyCalculator.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public ISystemSignatureExternalDependencyCalculator CreateSystemSignatureExternalDependencyCalculator(IDiverseModuleBitAddresses diverseModuleBitAddresses,  KnowHowProtectedFunctionalSignatureDataVersion version)
        {
            // The know-how protection data version picks the matching calculator class, V0 through
            // V3, each built with the same bit addresses. Any other value throws
            // ArgumentOutOfRangeException carrying the offending version.
            switch (version)
            {
                case KnowHowProtectedFunctionalSignatureDataVersion.V0:
                    return new PlainSystemSignatureExternalDependencyCalculatorV0(diverseModuleBitAddresses);
                case KnowHowProtectedFunctionalSignatureDataVersion.V1:
                    return new PlainSystemSignatureExternalDependencyCalculatorV1(diverseModuleBitAddresses);
                case KnowHowProtectedFunctionalSignatureDataVersion.V2:
                    return new PlainSystemSignatureExternalDependencyCalculatorV2(diverseModuleBitAddresses);
                case KnowHowProtectedFunctionalSignatureDataVersion.V3:
                    return new PlainSystemSignatureExternalDependencyCalculatorV3(diverseModuleBitAddresses);
                default:
                    throw new ArgumentOutOfRangeException("version",version,null);
            }
        }

        /// <summary>
        /// Creates the functional signature khp support.
        /// </summary>
        /// <returns>An IFunctionalSignatureKhpSupport.</returns>
        public IFunctionalSignatureKhpSupport CreateFunctionalSignatureKhpSupport()
        {
            // Returns a new instance on each call, backed by the resolved supplement-caching
            // object factory.
            return new FunctionalSignatureKhpSupport(Resolve<ISupplementCachingFailsafeObjectFactory>());
        }

        /// <summary>
        /// Returns a CompileSignatureBlFactory typed as ICodedFunctionalSignatureBlFactory, with
        /// the same dependencies as the coded path. The difference comes from the 64-bit CRC64
        /// fSignatureFactory that CreateCompileSignatures passes in.
        /// </summary>
        private ICodedFunctionalSignatureBlFactory GetCompileSignatureBlFactory(IFCpu cpu, IFSignatureFactory fSignatureFactory)
        {
            return new CompileSignatureBlFactory(
                cpu,
                fSignatureFactory,
                Resolve<IFailsafeKnowHowFactory>(),
                Resolve<IFailsafeDevSetting>(),
                Resolve<ICommandProcessor>(),
                GetTreeBuilder(null, cpu),
                Resolve<IFProgramFETreeSerializer>(),
                Resolve<IBlockInterfaceFactory>(),
                Resolve<IInterfaceCommonFactory>(),
                CreateCompileSignatureInformationBroker(),
                Resolve<IScsSystemSignatureActualFactory>(),
                Resolve<IFailsafeSignatureServiceFactory>(),
                Resolve<IFunctionalSignatureElementViewProvider>(),
                Resolve<IFPluginMockFactory>(),
                Resolve<ISupplementCachingFailsafeObjectFactory>(),
                GetPlugins()
            );
        }

        private IFSignatureFactory GetFSignatureFactory(FSignatureAlgorithm algorithm, FSignatureBitWidth bitWidth, ICompensationValueProviderFactory compensationValueProviderFactory)
        {
            // Passes this factory and the shared compiler storage, so every signature factory
            // built here works against the same storage that
            // ClearFunctionalSignatureCompilerStorage resets.
            return new FSignatureFactory(this, FunctionalSignatureCompilerStorage, algorithm, bitWidth, compensationValueProviderFactory, Resolve<IFailsafeDevSetting>());
        }

        private ICompensationValueProviderFactory GetCompensationValueProviderFactory(IFCpu cpu, FSignaturePathType pathType, IFSignatureValueFactory signatureValueFactory)
        {
            // Binds the path type and value factory to the CPU, so compensation values match the
            // bit width of the signature they serve.
            return new CompensationValueProviderFactory(cpu, pathType, Resolve<IFailsafeDevSetting>(), Resolve<IFailsafeKnowHowFactory>(), signatureValueFactory);
        }

        private IKnowHowProtectionTreeStorage CreateKnowHowProtectionStoragePopulator(IFunctionalSignatureBlFactory functionalSignatureBlFactory)
        {
            return new KnowHowProtectionStoragePopulator(functionalSignatureBlFactory);
        }

        private List<IFunctionalSignatureExtensionPlugin> GetPlugins()
        {
            // The built-in CoreModuleExtension always comes first, followed by the product
            // extender's extensions in their returned order. Only those reporting
            // HasFunctionalSignatureExtensionPlugin contribute their plugin, and a new list is
            // built on each call.
            return Enumerable.Repeat(Resolve<ISafetyCoreExtension>(), 1).Concat(Resolve<IProductExtender>().Get<ISafetyCoreExtension>()).
                Where(x => x.HasFunctionalSignatureExtensionPlugin).Select(x => x.FunctionalSignatureExtensionPlugin).ToList();
        }

        public IFunctionalSignatureStorageValue<ulong> GetAtomicStorageValue(ulong value)
        {
            // An atomic entry carries the flag true and the value, with no structure attached.
            return new FunctionalSignatureStorageValue<ulong>(true, value, null);
        }

        public IFunctionalSignatureStorageValue<ulong> GetStructureStorageValue(IBlockFunctionalElement structure)
        {
            // A structure entry carries the flag false, the value 0 and the structure element that
            // stands in for a number.
            return new FunctionalSignatureStorageValue<ulong>(false, 0, structure);
        }
    }
}
