/*
 * Wires together the version 13 plain functional signature. RegisterServices declares the
 * container services it depends on, and CreatePlainFunctionalSignature then builds a chain: a
 * 32-bit value factory feeds a compensation value provider factory, which feeds a CRC32 signature
 * factory, which feeds the plain BL factory handed to the resulting signature object. The
 * signature factory also receives this factory. The tree builder is chosen per call, depending on
 * whether ready-made plain trees were supplied.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess.KLBV13;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ProtectionSignature;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Storage;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories
{
    internal class FunctionalSignatureFactoryV13 : AbstractFactory, IFunctionalSignatureFactory
    {
        /// <summary>
        /// Maps an algorithm and an ordering to a constructor delegate. Only CRC32 is present:
        /// OrderInvariant yields FSignatureCrc32 and OrderVariant yields FSignatureCrc32_Scramble.
        /// Any other algorithm makes the outer indexer throw KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<FSignatureAlgorithm, IDictionary<FSignatureOrderAlgorithm
            , Func<IFSignatureCrc>>> m_CrcDictionary
                = new Dictionary<FSignatureAlgorithm, IDictionary<FSignatureOrderAlgorithm, Func<IFSignatureCrc>>>
                    {
                        {
                            FSignatureAlgorithm.CRC32, new Dictionary<FSignatureOrderAlgorithm, Func<IFSignatureCrc>>
                                                           {
                                                               { FSignatureOrderAlgorithm.OrderInvariant, () => new FSignatureCrc32() },
                                                               { FSignatureOrderAlgorithm.OrderVariant, () => new FSignatureCrc32_Scramble() }
                                                           }
                        }
                    };

        public FunctionalSignatureFactoryV13(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // Each service is registered under its lookup key and resolved later through Resolve.
            Register<IFProgramFETreeSerializer>(Dlcs.FProgramFETreeSerializerDlcForV13InConvert);
            Register<IFailsafeKnowHowFactory, FailsafeKnowHowFactoryV13>();
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<ITreeBuilder>(Dlcs.TreeBuilderService);
            Register<Automation.CommonServices.ICommandProcessor>(Dlcs.CommandProcessor);
            // The element view provider is the only service here that may be absent without
            // registration failing.
            Register<IFunctionalSignatureElementViewProvider>(Dlcs.FunctionalSignatureElementViewProviderForV13InConvert).AllowServiceNotPresent();
        }

        public IPlainFunctionalSignatureV13 CreatePlainFunctionalSignature(IFCpu cpu, IEnumerable<IPlainTree> plainTrees = null)
        {
            // Always uses CRC32 at 32-bit width, so the value factory built here is
            // FSignatureValueFactory<uint>. The developer settings and the supplement factory are
            // resolved from the container on every call.
            return new PlainFunctionalSignatureV13(cpu,
                GetPlainFunctionalSignatureBlFactory(cpu,
                    GetFSignatureFactory(FSignatureAlgorithm.CRC32,
                        FSignatureBitWidth.Bits32,
                        GetCompensationValueProviderFactory(cpu,
                            CreateFSignatureValueFactory(FSignatureBitWidth.Bits32))), plainTrees),
                Resolve<IFailsafeDevSetting>(), Resolve<ISupplementCachingFailsafeObjectFactory>());
        }

        public IFSignatureValueFactory CreateFSignatureValueFactory(FSignatureBitWidth bitWidth)
        {
            // Bits32 maps to uint and Bits64 maps to ulong; any other value, such as an undefined
            // cast, throws ArgumentException.
            switch (bitWidth)
            {
                case FSignatureBitWidth.Bits32:
                    return new FSignatureValueFactory<uint>();
                case FSignatureBitWidth.Bits64:
                    return new FSignatureValueFactory<ulong>();
                default:
                    throw new ArgumentException($"Invalid bitwidth value {bitWidth}");
            }
        }

        /// <summary>
        /// Each call runs the stored delegate, so a new CRC object is returned every time and none
        /// is shared.
        /// </summary>
        public IFSignatureCrc CreateFSignatureCrc(FSignatureAlgorithm algorithm, FSignatureOrderAlgorithm orderAlgorithm) { return m_CrcDictionary[algorithm][orderAlgorithm](); }

        private IPlainFunctionalSignatureBlFactory GetPlainFunctionalSignatureBlFactory(IFCpu cpu, IFSignatureFactory fSignatureFactory, IEnumerable<IPlainTree> plainTrees = null)
        {
            // The safety system version from the CPU's F-program settings becomes the compatible
            // system version used for driver block signatures.
            return new PlainFunctionalSignatureBlFactory(cpu, fSignatureFactory, Resolve<IFailsafeKnowHowFactory>(), Resolve<IFailsafeDevSetting>(), Resolve<Automation.CommonServices.ICommandProcessor>(),
                GetTreeBuilder(plainTrees, cpu), Resolve<IFProgramFETreeSerializer>(), Resolve<IBlockInterfaceFactory>(),
                Resolve<IInterfaceCommonFactory>(), Resolve<ISupplementCachingFailsafeObjectFactory>(), Resolve<IFunctionalSignatureElementViewProvider>(), cpu.FProgramSettings.SafetySystemVersion);
        }

        private ITreeBuilder GetTreeBuilder(IEnumerable<IPlainTree> plainTrees, IFCpu cpu)
        {
            // A non-null sequence, even an empty one, selects the provided-tree builder. Only null
            // falls back to the single-evaluation builder over all runtime groups of the program.
            if (plainTrees != null)
            {
                return new ProvidedTreeBuilder(Resolve<ITreeBuilder>(), plainTrees);
            }

            return new SingleEvaluationTreeBuilder(Resolve<ITreeBuilder>(), cpu.FailsafeProgram.Runtimegroups);
        }

        private IFSignatureFactory GetFSignatureFactory(FSignatureAlgorithm algorithm, FSignatureBitWidth bitWidth, ICompensationValueProviderFactory compensationValueProviderFactory) { return new FSignatureFactory(this, algorithm, bitWidth, compensationValueProviderFactory); }

        private ICompensationValueProviderFactory GetCompensationValueProviderFactory(IFCpu cpu, IFSignatureValueFactory signatureValueFactory)
        {
            // The compensation provider factory gets the same value factory that fixes the
            // signature value type, so both use one bit width.
            return new CompensationValueProviderFactory(cpu, Resolve<IFailsafeDevSetting>(), Resolve<IFailsafeKnowHowFactory>(), signatureValueFactory);
        }
    }
}
