using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.KnowHowProtection;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature {
    /// <summary>
    /// Plain functional signature class
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class PlainFunctionalSignature : IPlainFunctionalSignature, IGranularPlainFunctionalSignature
    {
        private bool m_Disposed;
        private readonly IFCpu m_FCpu;
        private readonly IKnowHowProtectionTreeStorage m_KnowHowProtectionTreeStorage;
        private IFSignatureDetermination m_DeterminationForCompile;
        private static ResourceManager s_ResourceManager;
        private static CultureInfo s_ResourceCulture;
        private static readonly Action<IFProgramFETree> s_NoTreeAction = fProgramFeTree => { };

        /// <summary>
        /// Avoid signature calculation, if f-programs overall signature does not match calculated values
        /// </summary>
        private bool AvoidSignatureCalculation => !m_FCpu.FailsafeProgram.HasValidOverallSignature;

        /// <summary>
        /// Retrieves the fail safe block name resolver.
        /// </summary>
        /// <value>
        /// The failsafe block name resolver.
        /// </value>
        private IPlainFunctionalSignatureBlFactory BlFactory { get; set; }

        private IFailsafeDevSetting FailsafeDevSetting { get; }

        /// <summary>
        /// Creates a PlainFunctionalSignature instance
        /// </summary>
        /// <param name="fCpu">CPU to calculate plain functional signature for</param>
        /// <param name="functionalSignatureBlFactory"></param>
        /// <param name="failsafeDevSetting"></param>
        /// <param name="knowHowProtectionTreeStorage"></param>
        public PlainFunctionalSignature(IFCpu fCpu, IFunctionalSignatureBlFactory functionalSignatureBlFactory, IFailsafeDevSetting failsafeDevSetting, IKnowHowProtectionTreeStorage knowHowProtectionTreeStorage)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException("functionalSignatureBlFactory");
            }
            m_FCpu = fCpu ?? throw new ArgumentNullException("fCpu");
            m_KnowHowProtectionTreeStorage = knowHowProtectionTreeStorage;
            BlFactory = (functionalSignatureBlFactory as IPlainFunctionalSignatureBlFactory) ?? throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Wrong type {0} of a functionalSignatureBlFactory detected", functionalSignatureBlFactory.GetType().Name), "functionalSignatureBlFactory");
            FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException("failsafeDevSetting");
            FSDebug.EnableWriteDebugMessages = FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.DumpFeTrees);
        }

        internal PlainFunctionalSignature()
        {
        }

        /// <summary>
        /// Calculates all signatures for the given fCpu
        /// </summary>
        /// <returns> Functional signatures, if not calculatable, returns <see cref="FunctionalSignatures.EmptySignatures"/></returns>
        public IFunctionalSignatures CalculateAllSignatures()
        {
            if (!TryCalculateAllSignatures(false, s_NoTreeAction, out var fsData))
            {
                return FunctionalSignatures.EmptySignatures;
            }

            var integratedFunctionalSignatures = CalculateIntegratedOverallSignatureWithPartSignatures(fsData);
            if (integratedFunctionalSignatures.FunctionalOverallSignature != m_FCpu.FailsafeProgram.OverallSignature)
            {
                return FunctionalSignatures.EmptySignatures;
            }

            return integratedFunctionalSignatures;
        }

        /// <summary>
        /// Calculates all signatures for the given fCpu
        /// </summary>
        /// <returns> Functional signatures, if not calculatable, returns <see cref="FunctionalSignatures.EmptySignatures"/></returns>
        public IFunctionalSignatures CalculateSystemSignatures()
        {
            CheckForDisposed();
            var fProgramFeTree = GetUpToDateFETree();
            SerializeFeTree(fProgramFeTree, m_FCpu.Name + "_Sys_P");
            var fsData = BlFactory.GetFunctionalSignaturesData<uint>(fProgramFeTree.CalculatedSignatures);

            var integratedFunctionalSignatures = CalculateIntegratedOverallSignatureWithPartSignatures(fsData);
            if (integratedFunctionalSignatures.FunctionalOverallSignature != m_FCpu.FailsafeProgram.OverallSignature)
            {
                return FunctionalSignatures.EmptySignatures;
            }

            return integratedFunctionalSignatures;

        }

        /// <summary>
        /// calculate and persist functional signatures
        /// used by CalculateAllFunctionalSignaturesCommand command 
        /// </summary>
        public bool CalculateFunctionalSignaturesAndPersist()
        {
            var feTreeCreator = BlFactory.GetTreeCreator(BlFactory.GetDependencyResolution<IFNodeInfo, Interface.TreeBuilder.Nodes.IFNode>(), BlFactory.GetBlockParser());
            var sourceAnalyzer = BlFactory.GetSourceAnalyzer(feTreeCreator, m_FCpu);
            m_DeterminationForCompile?.Dispose();
            m_DeterminationForCompile = BlFactory.GetFSignatureDetermination(m_FCpu, sourceAnalyzer, true, FunctionalSignatureVersion.Current);
            IFProgramFETree fProgramFETree;
            var signatureTypesGroup64 = m_DeterminationForCompile.DetermineSignature(FSignatureTypeGroup.FunctionalSignature64, out fProgramFETree);
            var signatureTypesGroup = m_DeterminationForCompile.DetermineSignature(FSignatureTypeGroup.FunctionalSignature, out fProgramFETree);
            return (signatureTypesGroup64 && signatureTypesGroup) && fProgramFETree.CalculatedSignatures.SoftwareFunctionalSignature.HasValue;
        }

        /// <summary>
        /// Calculates the know how protection signatures and stores them information
        /// </summary>
        /// <param name="fBlocks">The blocks for which the know how protection will be calculated.</param>
        public void CalculateAndStoreUserKnowHowProtectionInformation(System.Collections.Generic.IEnumerable<IFBlock> fBlocks)
        {
            if (!fBlocks.Any())
            {
                return;
            }

            var storageAction = new Action<IFProgramFETree>(t => m_KnowHowProtectionTreeStorage.Store(t, fBlocks));
            TryCalculateAllSignatures(alwaysCalculate: true, treeAction: storageAction, fsData: out var _);
        }

        /// <summary>
        /// Calculates all signatures for an CPU
        /// </summary>
        /// <param name="functionalSignatureVersion">Functional signature version to be calculated</param>
        /// <returns>all function signatures for given cpu</returns>
        public IFunctionalSignaturesBlockData<uint> CalculateBlockSignatures(FunctionalSignatureVersion functionalSignatureVersion = FunctionalSignatureVersion.Current)
        {
            var fProgramFeTree = CalculateFProgramFeTree(functionalSignatureVersion);
            var internalBlockSignatures = CalculateInternalBlockSignatures(fProgramFeTree, functionalSignatureVersion);

            var publicBlockSignatures = new System.Collections.Generic.Dictionary<IFBlock, uint>();
            foreach (var internalBlockSignature in internalBlockSignatures)
            {
                foreach (var signature in internalBlockSignature.Value.Where(t => t.Key == FunctionalSignatureType.BlockSignature))
                {
                    publicBlockSignatures.Add(internalBlockSignature.Key, signature.Value);
                }
            }
            return BlFactory.GetFunctionalSignaturesBlockData(fProgramFeTree.CalculatedSignatures, publicBlockSignatures);
        }

        /// <summary>
        /// Calculates all internal signatures for an CPU
        /// </summary>
        /// <param name="functionalSignatureVersion">Functional signature version to be calculated</param>
        /// <returns>all internal function signatures for given cpu</returns>
        public System.Collections.Generic.IDictionary<IFBlock, System.Collections.Generic.IDictionary<FunctionalSignatureType, uint>> GetInternalBlockSignatures(FunctionalSignatureVersion functionalSignatureVersion = FunctionalSignatureVersion.Current)
        {
            var fProgramFeTree = CalculateFProgramFeTree(functionalSignatureVersion);
            var internalBlockSignatures = CalculateInternalBlockSignatures(fProgramFeTree, functionalSignatureVersion);
            return internalBlockSignatures;
        }

        /// <summary>
        /// Returns the Functional Signatures without hardware functional signature compensation
        /// </summary>
        /// <returns>Calculated Functional Signatures</returns>
        public IFunctionalSignaturesData<uint> CalculateAndProvideAllSignaturesWithoutCompensatingIntegration()
        {
            var fProgramFeTree = CalculateFProgramFeTree();
            return BlFactory.GetFunctionalSignaturesData<uint>(fProgramFeTree.CalculatedSignatures);
        }

        /// <summary>
        /// Calculates the intern block signatures, by using the given fprogram tree.
        /// </summary>
        /// <param name="fProgramFeTree">The FETree of the failsafe program</param>
        /// <param name="functionalSignatureVersion">Functional signature version to be calculated</param>
        /// <returns>Returns the function signatures of the (macro) blocks</returns>
        private IDictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>> CalculateInternalBlockSignatures(IFProgramFETree fProgramFeTree,
            FunctionalSignatureVersion functionalSignatureVersion = FunctionalSignatureVersion.Current)
        {
            var internalSignatures = new Dictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>>();
            foreach (var blockFeElement in fProgramFeTree.GetAllBlockFeElements())
            {
                var typeBasedSignatures = new Dictionary<FunctionalSignatureType, uint>();
                //copy all from FSignatures to the result dictionary
                foreach (FunctionalSignatureType sigType in Enum.GetValues(typeof(FunctionalSignatureType)))
                {
                    var fSignType = FunctionalSignatureTypeMapper.MapSignatureType(sigType);
                    var signatureProvider = blockFeElement.FSignatures.GetSignature(fSignType);
                    typeBasedSignatures.Add(sigType, signatureProvider?.SignatureValue.GetValue<uint>() ?? 0);
                }
                internalSignatures[blockFeElement.FBlock] = typeBasedSignatures;
            }

            SerializeFeTree(fProgramFeTree, $"{m_FCpu.Name}_Conv_{functionalSignatureVersion}");

            return internalSignatures;
        }

        private bool TryCalculateAllSignatures(bool alwaysCalculate, Action<IFProgramFETree> treeAction, out IFunctionalSignaturesData<uint> fsData)
        {
            if ((!alwaysCalculate && AvoidSignatureCalculation) || DataModelIsCorrupt())
            {
                fsData = null;
                return false;
            }

            var fProgramFeTree = CalculateFProgramFeTree();
            treeAction?.Invoke(fProgramFeTree);

            //Serialize FETree for Diagnostics/FSig32 handling
            SerializeFeTree(fProgramFeTree, m_FCpu.Name + "_All_P");

            fsData = BlFactory.GetFunctionalSignaturesData<uint>(fProgramFeTree.CalculatedSignatures);
            return true;
        }

        private bool DataModelIsCorrupt()
        {
            return BlFactory.GetDiverseModuleBitAddresses(m_FCpu).Any(t => t.IsDefect);
        }

        private IFProgramFETree CalculateFProgramFeTree(FunctionalSignatureVersion functionalSignatureVersion = FunctionalSignatureVersion.Current)
        {
            var feTreeCreator = BlFactory.GetTreeCreator(BlFactory.GetDependencyResolution<IFNodeInfo, Interface.TreeBuilder.Nodes.IFNode>(), BlFactory.GetBlockParser());
            var sourceAnalyzer = BlFactory.GetSourceAnalyzer(feTreeCreator, m_FCpu);
            using (var fSignatureDetermination = BlFactory.GetFSignatureDetermination(m_FCpu, sourceAnalyzer, false, functionalSignatureVersion))
            {
                IFProgramFETree fProgramFETree;
                if (fSignatureDetermination.DetermineSignature(FSignatureTypeGroup.FunctionalSignature, out fProgramFETree))
                {
                    // fProgramFETree is from here already known
                    fSignatureDetermination.DetermineSignature(FSignatureTypeGroup.SystemSignature, out fProgramFETree);
                    return fProgramFETree;
                }
            }

            throw new FunctionalSignatureCalculationException("Plain functional signature could not be calculated");
        }

        private IFunctionalSignatures CalculateIntegratedOverallSignatureWithPartSignatures(IFunctionalSignaturesData<uint> functionalSignaturesData)
        {
            return new FunctionalSignatures(BlFactory.GetIntegratedOverallSignatureCalculator().Calculate(m_FCpu, functionalSignaturesData),
                functionalSignaturesData.SoftwareFunctionalSignature, functionalSignaturesData.HardwareFunctionalSignature,
                functionalSignaturesData.CommunicationPropertiesSignature, functionalSignaturesData.CommunicationAdressSignature);
        }

        private void SerializeFeTree(IFProgramFETree fProgramFeTree, string baseName)
        {
            if (FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.LogCalculatedSignatures))
            {
                BlFactory.GetFETreeSerializer().Serialize<ISourceElement>(fProgramFeTree, baseName, filterForCompileSignature: false,
                                    debugMode: FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.DumpFeTrees));
            }
        }

        private IFProgramFETree GetUpToDateFETree()
        {
            IFProgramFETree fProgramFeTree;
            if (m_DeterminationForCompile == null || !m_DeterminationForCompile.IsTreeUpToDate(m_FCpu.FailsafeProgram))
            {
                fProgramFeTree = CalculateFProgramFeTree();
            }
            else
            {
                m_DeterminationForCompile.DetermineSignature(FSignatureTypeGroup.SystemSignature, out fProgramFeTree);
            }
            return fProgramFeTree;
        }

        #region Resources

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_ResourceManager == null)
                {
                    s_ResourceManager = new ResourceManager("Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.PlainFunctionalSignature", typeof(PlainFunctionalSignature).Assembly);
                }
                return s_ResourceManager;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return s_ResourceCulture; }
            set { s_ResourceCulture = value; }
        }

        internal static string MsgCalcPlainFunctionalSignature => ResourceManager.GetString("MsgCalcPlainFunctionalSignature", s_ResourceCulture);

        #endregion Resources

        #region IDisposable

        public void Dispose()
        {
            if (!m_Disposed)
            {
                m_Disposed = true;
                if (m_DeterminationForCompile != null)
                {
                    m_DeterminationForCompile.Dispose();
                    m_DeterminationForCompile = null;
                }

                if (BlFactory != null)
                {
                    BlFactory.Dispose();
                    BlFactory = null;
                }
            }
        }

        private void CheckForDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        #endregion IDisposable
    }
}
