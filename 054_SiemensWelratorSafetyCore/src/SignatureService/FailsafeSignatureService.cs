/*
 * Answers signature requests for blocks, CPUs and devices by resolving a factory from the
 * container on each call and handing the work to a calculator created for that input. Coded and
 * plain functional signature objects are kept per CPU between calls, so for a given CPU the
 * functional-signature calculation must come before the system-signature calls, and the cleanup
 * calls dispose and drop those objects. Plain system signatures are pushed into the overall
 * signature calculator's cache when that calculator supports caching, which ties the plain
 * lifecycle to later overall results. Attaching registers the factories and builds the FOM package
 * that GetFomPackage returns; detaching disposes the signature notificators.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Safety.Core.SignatureService.CompileSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.FccSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Package;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.SystemSignatureCalculator.TaskBasedSystemSignatureCalculator;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Transform;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Validation;
    using Siemens.Welrator.Safety.Core.SignatureService.HardwareSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.OverallSignature;
    using Siemens.Welrator.Safety.Common;
    using Siemens.Welrator.Safety.Common.IO.Tasks;
    using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
    using Siemens.Welrator.Safety.Core.Security;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
    using Siemens.Welrator.Safety.Interface.Security;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    /// <summary>
    /// Every entry point resolves IFailsafeSignatureServiceFactory or IFunctionalSignatureFactory
    /// anew, so nothing works until OnPostAttach has registered them. The only state kept across
    /// calls is the two per-CPU dictionaries, the notificators and the FOM package.
    /// </summary>
    public class FailsafeSignatureService 
        : AbstractDlc, 
          IFailsafeSignatureService,
          ICodedFunctionalSignatureService,
          IPlainFunctionalSignatureService,
          ICompileSignatureService,
          IHardwareSignatureService,
          IFomPackageProvider
    {
        #region Inner Fields

        /// <summary>
        /// Static, so it is shared by all instances. OnPostAttach sets it to true only when both
        /// assembly iterations report true; while it is false, each attach runs the iterations
        /// again.
        /// </summary>
        private static bool s_IsLoaded;

        /// <summary>
        /// Stores the calculated Coded Functional Signatures per CPU(CD not TI).
        /// </summary>
        private readonly Dictionary<IFCpu, ICodedFunctionalSignature> m_CodedFunctionalSignatures = new Dictionary<IFCpu, ICodedFunctionalSignature>();

        /// <summary>
        /// Stores the calculated Plain Functional Signatures per CPU(CD not TI).
        /// </summary>
        private readonly IDictionary<IFCpu, IPlainFunctionalSignature> m_PlainFunctionalSignatures = 
            new Dictionary<IFCpu, IPlainFunctionalSignature>();

        /// <summary>
        /// Stays null until OnPostAttach assigns it, so GetFomPackage returns null before the first
        /// attach.
        /// </summary>
        private FunctionalSignatureDomainObjectsPackage m_FunctionalSignatureDomainObjectPackage;

        #endregion
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeSignatureService"/> class.
        /// </summary>
        private FailsafeSignatureService()
        {
            // The property has only a getter, so the dictionary can be created only here;
            // OnPreDetach clears it but never replaces it.
            this.SignatureNotificators = new Dictionary<string, IOverallSignatureNotificator>();
        }

        /// <summary>
        ///     Gets service's signature notificators that are responsible to update the overall signature
        ///     handler and mark it to be calculated when the fCPU is in RUN-Mode.
        /// </summary>
        private IDictionary<string, IOverallSignatureNotificator> SignatureNotificators
        {
            get;
        }

        #endregion

        #region Implementation of ISignatureService

        /// <summary>
        /// The factory picks a calculator that fits this block. The value returned by Calculate is
        /// not passed on, so any result has to reach the caller through the block or the calculator
        /// itself.
        /// </summary>
        public void CalculateInterfaceSignature(IFBlock block)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            ISignatureCalculator calculator = factory.CreateBlockInterfaceChecksumCalculator(block);
            calculator.Calculate(block, true);
        }

        /// <summary>
        /// Same pattern as CalculateInterfaceSignature, but with the CRC calculator that the
        /// factory creates for the block.
        /// </summary>
        public void CalculateBlockSignature(IFBlock block)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            ISignatureCalculator calculator = factory.CreateCrcCalculator(block);
            calculator.Calculate(block, true);
        }

        public uint CalculateOverallSignature(ICpuBase cpu, bool useCachingIfPossible = true)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            // The manager chooses the calculator per CPU. TryGetCachingSignatureCalculator and
            // CalculateFunctionalSignatures do the same lookup, so a cache reset or preset on that
            // calculator affects what this call returns.
            ISignatureCalculator signatureCalculator = factory.GetOverallSignatureCalculatorManager().GetSignatureCalculator(cpu);

            return signatureCalculator.Calculate(cpu, useCachingIfPossible);
        }

        public uint CalculateFccActual(IProgrammableDevice device, bool useCachingIfPossible = true)
        {
            // Passing a null connection selects the device-only branch of the overload below.
            return this.CalculateFccActual(device, null, useCachingIfPossible);
        }

        public uint CalculateFccActual(IProgrammableDevice device, IFailsafeConnection connection, bool useCachingIfPossible = true)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            // Both branches build the same calculator and differ only in the Calculate overload
            // they call. Calculate is called directly on the result of the as cast.
            if (connection == null)
            {
                IFccCalculator calculator = factory.CreateFccActualCalculator(device) as IFccCalculator;
                return calculator.Calculate(device, useCachingIfPossible);
            }
            else
            {
                IFccCalculator calculator = factory.CreateFccActualCalculator(device) as IFccCalculator;
                return calculator.Calculate(device, connection, useCachingIfPossible);
            }
        }

        public uint CalculateFccConfigSoftware(IProgrammableDevice device, uint onlineSafetyHardwareSignatureExpected)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            // The as cast yields null when the factory result is not an IFccCalculator; in that
            // case the method returns 0, so callers cannot tell "no calculator" apart from a
            // computed 0.
            IFccCalculator calculator = factory.CreateFccConfigSoftwareCalculator(device) as IFccCalculator;
            if (calculator != null)
            {
                return calculator.Calculate(device, onlineSafetyHardwareSignatureExpected);
            }

            return 0;
        }

        public uint CalculateFccConfigHardware(IProgrammableDevice device, uint onlineFccSwPart)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            // The caller passes in the online FCC SW part value, which is forwarded as the second
            // argument. The method returns 0 when no IFccCalculator is available.
            IFccCalculator calculator = factory.CreateFccConfigHardwareCalculator(device) as IFccCalculator;
            if (calculator != null)
            {
                return calculator.Calculate(device, onlineFccSwPart);
            }

            return 0;
        }

        public uint CalculateFccSwPart(IProgrammableDevice device)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            IFccCalculator calculator = factory.CreateFccSwPartCalculator(device) as IFccCalculator;
            if (calculator != null)
            {
                // The device-only SW part takes no input value, so 0u fills the second argument of
                // the shared Calculate signature.
                return calculator.Calculate(device, 0u);
            }

            return 0;
        }

        public void CalculateFccCompensation(ICpuBase cpu)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            // The value returned by Calculate is not passed on; only its effect on the CPU or
            // calculator matters to the caller.
            IFccCalculator calculator = factory.CreateFccCompensationCalculator(cpu) as IFccCalculator;
            calculator.Calculate(cpu, true);
        }

        public uint CalculateFccValue(ICpuBase cpu)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            // Unlike the compensation call above, the value from Calculate is returned to the
            // caller.
            IFccCalculator calculator = factory.CreateFccValueCalculator(cpu) as IFccCalculator;
            return calculator.Calculate(cpu, true);
        }

        public void ResetOverallSignature(IFCpu fCpu)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            // Each call creates a new handler from the factory and resets the given F-CPU through
            // it; no handler is kept between calls.
            var calculator = factory.CreateOverallSignatureHandler();
            calculator.Reset(fCpu);
        }

        public void ResetCachedSignature(IFCpu cpu)
        {
            ICachingSignatureCalculator cachingSignatureCalculator;
            // Does nothing when the CPU's overall calculator does not implement
            // ICachingSignatureCalculator.
            if (this.TryGetCachingSignatureCalculator(cpu, out cachingSignatureCalculator))
            {
                cachingSignatureCalculator.ResetCachedSignature();
            }
        }

        /// <summary>
        /// Called from CalculatePlainSystemSignatures. It places signatures already computed from
        /// plain trees into the cache of the overall calculator, so a later overall calculation can
        /// use them. It does nothing for a calculator without caching.
        /// </summary>
        private void PreSetIntegratedOverallSignature(IFCpu cpu, IFunctionalSignatures overallIntegratedSignatures)
        {
            ICachingSignatureCalculator cachingSignatureCalculator;
            if (this.TryGetCachingSignatureCalculator(cpu, out cachingSignatureCalculator))
            {
                cachingSignatureCalculator.PreSetCachedSignature(overallIntegratedSignatures);
            }
        }

        private bool TryGetCachingSignatureCalculator(IFCpu cpu, out ICachingSignatureCalculator cachingSignatureCalculator)
        {
            // The lookup matches CalculateOverallSignature, so the calculator found here is the
            // one that later computes the overall signature for this CPU.
            ISignatureCalculator calculator = this.Resolve<IFailsafeSignatureServiceFactory>().GetOverallSignatureCalculatorManager().GetSignatureCalculator(cpu);
            cachingSignatureCalculator = calculator as ICachingSignatureCalculator;
            return cachingSignatureCalculator != null;
        }

        public IFunctionalSignatures CalculateFunctionalSignatures(IFCpu fCpu, bool useCachingIfPossible = true)
        {
            IFailsafeSignatureServiceFactory factory = this.Resolve<IFailsafeSignatureServiceFactory>();

            // As in TryGetCachingSignatureCalculator, the cast is checked. A calculator without
            // caching (the plain one of a developer setting) calculates the signatures itself;
            // any other calculator yields null.
            ISignatureCalculator calculator = factory.GetOverallSignatureCalculatorManager().GetSignatureCalculator(fCpu);
            if (!(calculator is ICachingSignatureCalculator cachingSignatureCalculator))
            {
                return (calculator as IPlainFunctionalSignatureCalculator)?.CalculateFunctionalSignatures(fCpu);
            }

            return cachingSignatureCalculator.CalculateFunctionalSignatures(fCpu, useCachingIfPossible);
        }

        #endregion

        #region Implementation of ICodedFunctionalSignatureService

        /// <summary>
        /// Creates a new coded signature on each call and stores it under the CPU, replacing any
        /// earlier entry. The later system-signature calls for this CPU use it. The returned flag
        /// is whatever the coded signature's CalculateFunctionalSignatures reports.
        /// </summary>
        bool ICodedFunctionalSignatureService.CalculateCodedFunctionalSignatures(IFCpu cpu, ICodedTree codedTree)
        {
            ICodedFunctionalSignature codedFunctionalSignature = this.Resolve<IFunctionalSignatureFactory>().CreateCodedFunctionalSignature(cpu);
            this.m_CodedFunctionalSignatures[cpu] = codedFunctionalSignature;

            bool wasExternalSignatureUsed = codedFunctionalSignature.CalculateFunctionalSignatures(codedTree);
            return wasExternalSignatureUsed;
        }

        void ICodedFunctionalSignatureService.CalculateCodedSystemSignatures(IFCpu cpu)
        {
            // Precondition: CalculateCodedFunctionalSignatures has run for this CPU and
            // CleanupCodedCompilerCacheData has not removed the entry since; otherwise the
            // lifecycle exception is thrown.
            if (!this.m_CodedFunctionalSignatures.ContainsKey(cpu))
            {
                throw new InvalidOperationException("Error in lifecycle! No Functional signature present!");
            }

            this.m_CodedFunctionalSignatures[cpu].CalculateSystemSignatures(cpu);
        }

        void ICodedFunctionalSignatureService.UpdateCodedSystemSignature(IFCpu cpu)
        {
            // Same precondition as CalculateCodedSystemSignatures. Here the stored signature
            // updates the coded system signature instead of calculating it again.
            if (!this.m_CodedFunctionalSignatures.ContainsKey(cpu))
            {
                throw new InvalidOperationException("Error in lifecycle! No Functional signature present!");
            }

            this.m_CodedFunctionalSignatures[cpu].UpdateCodedSystemSignature(cpu);
        }

        void ICodedFunctionalSignatureService.CleanupCodedCompilerCacheData(IFCpu cpu)
        {
            // Does nothing for a CPU with no entry. The null-conditional Dispose also covers an
            // entry stored as null, and the key is removed in both cases.
            if (this.m_CodedFunctionalSignatures.ContainsKey(cpu))
            {
                this.m_CodedFunctionalSignatures[cpu]?.Dispose();
                this.m_CodedFunctionalSignatures.Remove(cpu);
            }
        }

        #endregion

        #region Implementation of ICodedFunctionalSignatureService

        /// <exception cref="ArgumentNullException"><paramref name="cpu"/> is <see langword="null" />.</exception>
        IDictionary<IFBlock, uint> Siemens.Welrator.Safety.Interface.SignatureService.ICodedFunctionalSignatureService.CalculateAllModuleFunctionalHardwareSignatures(IFCpu cpu)
        {
            if (cpu is null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            // This coded signature is created only for this call and is not stored in the per-CPU
            // dictionary, so it does not depend on the coded lifecycle order and is not disposed
            // by the cleanup call.
            ICodedFunctionalSignature sig = this.Resolve<IFunctionalSignatureFactory>().CreateCodedFunctionalSignature(cpu);

            return sig.CalculateAllModuleFunctionalHardwareSignatures(cpu);
        }

        /// <exception cref="ArgumentNullException"><paramref name="coverIdb"/> is <see langword="null" />.</exception>
        uint Siemens.Welrator.Safety.Interface.SignatureService.ICodedFunctionalSignatureService.CalculateModuleFunctionalHardwareSignature(IFInstanceDataBlock coverIdb)
        {
            if (coverIdb is null)
            {
                throw new ArgumentNullException(nameof(coverIdb));
            }

            // The CPU is taken from the block itself, and the coded signature is created for that
            // CPU.
            IFCpu fCpu = coverIdb.FCpu;

            ICodedFunctionalSignature sig = this.Resolve<IFunctionalSignatureFactory>().CreateCodedFunctionalSignature(fCpu);

            return sig.CalculateModuleFunctionalHardwareSignature(coverIdb);
        }

        #endregion

        #region Implementation of ICompileSignatureService

        /// <summary>
        /// The broker is initialized with the expectation data before the compile signatures are
        /// calculated. The using block disposes the compile signatures on the way out. The finally
        /// block then clears the compiler storage and finishes the broker, even when Initialize or
        /// Calculate throws, so the broker is never left open.
        /// </summary>
        IDictionary<IFCodeBlock, ulong> ICompileSignatureService.CalculateCompileSignatures(ICodedTree codedTree, ICompileSignatureExpectationData data, bool preProtectRun)
        {
            ICompileSignatureInformationBroker compileSignatureInformationBroker = this.Resolve<IFunctionalSignatureFactory>().CreateCompileSignatureInformationBroker();

            try
            {
                compileSignatureInformationBroker.Initialize(data);

                using (ICompileSignatures compileSignatures = this.Resolve<IFunctionalSignatureFactory>().CreateCompileSignatures(codedTree.FCpu))
                {
                    IDictionary<IFCodeBlock, ulong> result = compileSignatures.Calculate(codedTree, preProtectRun);

                    return result;
                }
            }
            finally
            {
                this.Resolve<IFunctionalSignatureFactory>().ClearFunctionalSignatureCompilerStorage();
                compileSignatureInformationBroker.Finish();
            }
        }

        #endregion

        #region Implementation of IPlainSignatureService

        /// <summary>
        /// Calculates and persists the signature information for functional signature
        /// from the provided <see cref="IPlainTree"/>s. This method should only be
        /// used by the caching with GSig implementation.
        /// </summary>
        /// <param name="cpu">An instance implementing <see cref="IFCpu"/>.</param>
        /// <param name="plainTrees">
        /// An instance implementing <see cref="IEnumerable{T}"/> of type <see cref="IPlainTree"/>. This represents
        /// the plain trees, i.e. representation of the safety program.
        /// </param>
        bool IPlainFunctionalSignatureService.CalculatePlainFunctionalSignaturesAndPersist(IFCpu cpu, IEnumerable<IPlainTree> plainTrees)
        {
            // The new plain signature replaces any earlier entry for the CPU;
            // CalculatePlainSystemSignatures and UpdatePlainSystemSignature read it later.
            IPlainFunctionalSignature plainFunctionalSignature = this.Resolve<IFunctionalSignatureFactory>().CreatePlainFunctionalSignature(cpu, plainTrees);
            this.m_PlainFunctionalSignatures[cpu] = plainFunctionalSignature;

            // A direct cast, so an InvalidCastException is thrown if the factory returns a plain
            // signature that does not implement IGranularPlainFunctionalSignature.
            IGranularPlainFunctionalSignature granularPlainFunctionalSignature = (IGranularPlainFunctionalSignature)plainFunctionalSignature;      
            bool wasExternalSignatureUsed = granularPlainFunctionalSignature.CalculateFunctionalSignaturesAndPersist();
            return wasExternalSignatureUsed;
        }

        void IPlainFunctionalSignatureService.CalculatePlainSystemSignatures(IFCpu cpu)
        {
            IPlainFunctionalSignature plainFunctionalSignature ;
            // Precondition: CalculatePlainFunctionalSignaturesAndPersist has stored an entry for
            // this CPU and the plain cleanup call has not removed it since.
            if (!this.m_PlainFunctionalSignatures.TryGetValue(cpu, out plainFunctionalSignature))
            {
                throw new InvalidOperationException("Error in lifecycle! No Functional signature present!");
            }

            IGranularPlainFunctionalSignature granularPlainFunctionalSignature = (IGranularPlainFunctionalSignature)plainFunctionalSignature;
            IFunctionalSignatures integratedFunctionalSignatures = granularPlainFunctionalSignature.CalculateSystemSignatures();
            // The integrated signatures are handed to the overall calculator's cache. A calculator
            // without caching ignores them.
            this.PreSetIntegratedOverallSignature(cpu, integratedFunctionalSignatures);
        }

        /// <summary>
        /// Updating runs the full system-signature calculation again, including the cache preset,
        /// so it has the same precondition as CalculatePlainSystemSignatures.
        /// </summary>
        void IPlainFunctionalSignatureService.UpdatePlainSystemSignature(IFCpu cpu)
        {            
            ((IPlainFunctionalSignatureService)this).CalculatePlainSystemSignatures(cpu);
        }

        void IPlainFunctionalSignatureService.CleanupPlainCompilerCacheData(IFCpu cpu)
        { 
            // Mirrors the coded cleanup: it does nothing when the CPU has no entry, and otherwise
            // disposes the entry if it is not null and removes the key.
            if (this.m_PlainFunctionalSignatures.ContainsKey(cpu))
            {
                this.m_PlainFunctionalSignatures[cpu]?.Dispose();
                this.m_PlainFunctionalSignatures.Remove(cpu);
            }
        } 

        IFunctionalSignaturesBlockData<uint> IPlainFunctionalSignatureService.CalculateBlockSignatures(IFCpu fCpu, FunctionalSignatureVersion fSignatureVersion)
        {
            // Uses the convert variant of the factory with null as the second argument. The object
            // is created for this call only and is not stored per CPU.
            IPlainFunctionalSignature plainFunctionalSignature = this.Resolve<IFunctionalSignatureFactory>().CreatePlainFunctionalSignatureForConvert(fCpu, null);
            IFunctionalSignaturesBlockData<uint> result = ((IGranularPlainFunctionalSignature)plainFunctionalSignature).CalculateBlockSignatures(fSignatureVersion);
            return result;
        }

        IFunctionalSignaturesData<uint> IPlainFunctionalSignatureService.CalculateAndProvideAllSignaturesWithoutCompensatingIntegration(IFCpu fCpu, IEnumerable<IPlainTree> plainTrees)
        {
            // A plain signature created only for this call, not stored. It does not touch the
            // per-CPU dictionary or the overall calculator's cache.
            IPlainFunctionalSignature plainFunctionalSignature = this.Resolve<IFunctionalSignatureFactory>().CreatePlainFunctionalSignature(fCpu, plainTrees);
            IFunctionalSignaturesData<uint> result = plainFunctionalSignature.CalculateAndProvideAllSignaturesWithoutCompensatingIntegration();
            return result;
        }

        void IPlainFunctionalSignatureService.CompensateBlockSignatures(IFCpu fCpu, FunctionalSignatureVersion oldFunctionalSignatureVersion, FunctionalSignatureVersion newFunctionalSignatureVersion, IEnumerable<FunctionalSignatureType> functionalSignatureTypesToCompensate, bool verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne)
        {
            // A compensation service is created on each call from the functional signature
            // factory.
            FunctionalSignature.Compensation.IFSignatureCompensationService signatureCompensationService = this.Resolve<IFunctionalSignatureFactory>().CreateSignatureCompensationService();
            // The target is always CompensationTarget.ConvertedPlainBlocks; the versions,
            // signature types and verification flag are forwarded unchanged.
            signatureCompensationService.CompensateSignatures(fCpu, CompensationTarget.ConvertedPlainBlocks, oldFunctionalSignatureVersion, newFunctionalSignatureVersion, functionalSignatureTypesToCompensate, verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne);
        }

        void IPlainFunctionalSignatureService.StoreCompensationInformationToKhpBlocks(IFCpu fCpu, FunctionalSignatureVersion oldFunctionalSignatureVersion)
        {
            FunctionalSignature.Compensation.IFSignatureCompensationService signatureCompensationService = this.Resolve<IFunctionalSignatureFactory>().CreateSignatureCompensationService();
            // Uses the same compensation service as CompensateBlockSignatures, but stores
            // information for the old version instead of compensating.
            signatureCompensationService.StoreCompensationInformationToKhpBlocks(fCpu, oldFunctionalSignatureVersion);
        }

        bool IPlainFunctionalSignatureService.IsConsistentForUserKnowHowProtection(IFPlainSourceBlock fPlainSourceBlock, IDiverseModuleBitAddresses diverseModuleBitAddresses)
        {
            // Both arguments are checked before the factory is resolved, so a null argument never
            // reaches the KHP support.
            if (fPlainSourceBlock is null)
            {
                throw new ArgumentNullException(nameof(fPlainSourceBlock));
            }

            if (diverseModuleBitAddresses is null)
            {
                throw new ArgumentNullException(nameof(diverseModuleBitAddresses));
            }

            return this.Resolve<IFunctionalSignatureFactory>().CreateFunctionalSignatureKhpSupport().IsConsistentForUserKnowHowProtection(fPlainSourceBlock, diverseModuleBitAddresses);
        }

        /// <summary>
        /// Public rather than an explicit interface member, so it can be called directly on the
        /// class. Only the block is checked for null before delegating.
        /// </summary>
        public bool IsPlainCodedConsistentForUserKnowHowProtection(IFPlainSourceBlock plainSourceBlock)
        {
            if (plainSourceBlock is null)
            {
                throw new ArgumentNullException(nameof(plainSourceBlock));
            }

            return this.Resolve<IFunctionalSignatureFactory>().CreateFunctionalSignatureKhpSupport().IsPlainCodedConsistentForUserKnowHowProtection(plainSourceBlock);
        }

        public void UpdateKhpConsistencyPersistenceOnConvert(IFCpu fCpu, KnowHowProtectedFunctionalSignatureDataVersion fromVersion)
        {
            // Only the CPU is checked for null; fromVersion is forwarded to the KHP support
            // unchanged.
            if (fCpu is null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            this.Resolve<IFunctionalSignatureFactory>().CreateFunctionalSignatureKhpSupport().UpdateKhpConsistencyPersistenceToLatestVersionOnConvert(fCpu, fromVersion);
        }

        void IPlainFunctionalSignatureService.StoreKnowHowInformation(IFCpu cpu, IEnumerable<IPlainTree> plainTrees, IEnumerable<IFBlock> fBlocks)
        {
            // The plain signature is created for this call only and is not stored. It computes and
            // stores know-how protection information for the given blocks.
            Resolve<IFunctionalSignatureFactory>().CreatePlainFunctionalSignature(cpu, plainTrees).CalculateAndStoreUserKnowHowProtectionInformation(fBlocks);
        }

        void IPlainFunctionalSignatureService.InvalidateKnowHowInformation(IEnumerable<IFBlock> fBlocks)
        {
            // Delegates to the KHP support without checking the block collection.
            Resolve<IFunctionalSignatureFactory>().CreateFunctionalSignatureKhpSupport().InvalidateKnowHowInformation(fBlocks);
        }
        #endregion

        #region Implementation of IHardwareSignatureService

       uint IHardwareSignatureService.CalculateGenerationHardwareSignatureForFIOStatus(IFCpu fCpu, ITreeEnumeration plainTree)
        {
            // The factory supplies the calculator for the FIO status hardware signature, and its
            // result is returned unchanged.
            return this.Resolve<IFailsafeSignatureServiceFactory>().GenerationHardwareSignatureForFIOStatusCalculator().Calculate(fCpu, plainTree);
        }
        #endregion

        #region Implementation of IFomPackageProvider
        public IFomPackage GetFomPackage()
        {
            // Returns the package built in OnPostAttach, or null before the first attach.
            return this.m_FunctionalSignatureDomainObjectPackage;
        }

        #endregion

        #region overrides

        /// <summary>
        /// Called before parent Dlc will be detached
        /// </summary>
        protected override void OnPreDetach()
        {
            // Each notificator is cast directly to IDisposable, so one that does not implement it
            // throws InvalidCastException and stops the loop before Clear runs.
            foreach (var sigNotificator in this.SignatureNotificators.Values)
            {
                ((IDisposable)sigNotificator).Dispose();
            }

            // Clearing after disposal leaves no disposed notificator in the dictionary for a later
            // attach.
            this.SignatureNotificators.Clear();
        }

        /// <summary>
        /// Called after parent Dlc will be attached
        /// </summary>
        protected override void OnPostAttach()
        {
            // Because the flag is static, the assembly iterations run only until one attach
            // succeeds in the process.
            if (!s_IsLoaded)
            {
                Safety.Common.Security.AssemblyIterator implementationIterator = new Safety.Common.Security.AssemblyIterator();
                s_IsLoaded = implementationIterator.IterateOverAssemblySet(CoreLoader.AssembliesGlobal);

                Safety.Interface.Security.AssemblyIterator interfaceImplementationIterator = new Safety.Interface.Security.AssemblyIterator();
                // The compound &= on bool evaluates the second iteration even when the first
                // returned false. For example, true then false leaves the flag false, so the next
                // attach runs both iterations again.
                s_IsLoaded &= interfaceImplementationIterator.IterateOverAssemblySet(CoreLoader.AssembliesOptional, true);
            }

            // The registrations must come before the Resolve calls below, since the package is
            // built from these services.
            this.Register<IFailsafeSignatureServiceFactory, FailsafeSignatureServiceFactory>();
            this.Register<IFunctionalSignatureFactory, FunctionalSignatureFactory>();
            // This storage is registered by its fully qualified type name as a string rather than
            // by a type argument.
            this.Register<IOnlineGroupSignatureStorage>("Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureCache");
            this.Register<IGroupSignatureFactory, GroupSignatureFactory>();

            // Built on each attach from the resolved services, replacing any package built by an
            // earlier attach.
            this.m_FunctionalSignatureDomainObjectPackage = new FunctionalSignatureDomainObjectsPackage(
                this.Resolve<IInterfaceCommonFactory>(),
                this.Resolve<IFunctionalSignatureFactory>(),
                this.Resolve<IOnlineGroupSignatureStorage>(),
                this.Resolve<IGroupSignatureFactory>());
        }
        #endregion
    }
}
