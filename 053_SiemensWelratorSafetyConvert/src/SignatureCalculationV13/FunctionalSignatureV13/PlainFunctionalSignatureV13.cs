/*
 * Calculates the plain functional signatures of a CPU's failsafe program and collects per-block
 * signatures. CalculateBlockSignatures first builds the functional element tree through a
 * signature determination, running the functional signature before the system signature. It then
 * gathers block signatures from that tree, adds system library blocks with 0 and driver cover IDBs
 * with their stored signature, and returns these together with the overall and system signatures.
 * CalculateDriverIdbSignature chains an interface CRC with the hosting module's logical address.
 * The business logic factory is owned here and disposed with this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Transforms the coding of the F-program as a set of hierarchically organized entities.
    /// This tree of entities is used to determine the plain and the FB-overall signature syntax.
    /// </summary>
    internal partial class PlainFunctionalSignatureV13 : IPlainFunctionalSignatureV13, IDisposable
    {
        #region member fields

        /// <summary>
        /// Non-null from construction until Dispose; Dispose disposes the factory and sets this to
        /// null.
        /// </summary>
        private IPlainFunctionalSignatureBlFactory BlFactory { get; set; }
        private IFailsafeDevSetting FailsafeDevSetting { get; }

        private bool m_Disposed;
        private readonly IFCpu m_Cpu;
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        #endregion

        /// <summary>
        /// Constructor of Signature driver
        /// </summary>
        /// <param name="cpu">Reference on cpu</param>
        /// <param name="functionalSignatureBlFactory">Business logic factory</param>
        /// <param name="failsafeDevSetting">Failsafe development settings</param>
        /// <param name="supplementCachingFailsafeObjectFactory">supplement caching failsafe object factory</param>
        public PlainFunctionalSignatureV13(IFCpu cpu, IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFailsafeDevSetting failsafeDevSetting,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException("functionalSignatureBlFactory");
            }
            // The type check runs before the cpu and other null checks, so a factory of the wrong
            // type raises ArgumentException even when cpu is also null.
            if (!(functionalSignatureBlFactory is IPlainFunctionalSignatureBlFactory))
            {
                throw new ArgumentException(string.Format("Wrong type {0} of a functionalSignatureBlFactory detected", functionalSignatureBlFactory.GetType().Name), nameof(functionalSignatureBlFactory));
            }

            m_Cpu = cpu ?? throw new ArgumentNullException("cpu");
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory ?? throw new ArgumentNullException(nameof(supplementCachingFailsafeObjectFactory));
            BlFactory = (IPlainFunctionalSignatureBlFactory)functionalSignatureBlFactory;
            FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
            // Enables debug message output from the developer setting at construction time.
            FSDebug.EnableWriteDebugMessages = FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.Fs_L_ExpertModeV13) ||
                                               FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.Fs_L_ExpertModeV13);
        }

        /// <summary>
        /// Calculates the driver IDB signature
        /// </summary>
        /// <param name="idb">driver IDB</param>
        /// <returns>CRC signature</returns>
        public uint CalculateDriverIdbSignature(IFInstanceDataBlock idb)
        {
            // Two CRC objects are used. The first is filled with the IDB's interface signature,
            // and the second starts fresh, takes that CRC value and then the logical address. The
            // result of that last step is the returned value.
            IFSignatureCrc interfaceSigCrc = BlFactory.GetFSignatureFactory().CreateFSignatureCrc(FSignatureTypeGroup.SystemSignature);
            BlFactory.GetBlockInterfaceSignatureCalculator().CalculateInterfaceSignature(interfaceSigCrc, idb, FSignatureTypeGroup.SystemSignature);
            IFSignatureCrc fSigCrc = BlFactory.GetFSignatureFactory().CreateFSignatureCrc(FSignatureTypeGroup.SystemSignature);
            fSigCrc.CalcFuncSigCRC_NextValue(interfaceSigCrc.CurrentValue);
            return fSigCrc.CalcFuncSigCRC_NextValue(GetLAddr(idb)).GetValue<uint>();
        }

        /// <summary>
        /// Gets the LAddr of the module that hosts a given IDB.
        /// </summary>
        private uint GetLAddr(IFDataBlock dataBlock)
        {
            // get module information about the assigned ET200S module
            return (uint)m_SupplementCachingFailsafeObjectFactory.Create<IDriverCoverInstance>(dataBlock).Module.Module.ModuleInformation.LogicalAdr;
        }

        /// <summary>
        /// Keys are blocks, and the first value added for a block wins. Tree signatures therefore
        /// take precedence over the 0 given to system library blocks and the stored value of cover
        /// IDBs.
        /// </summary>
        public IFunctionalSignaturesBlockData<uint> CalculateBlockSignatures(IFCpu cpu)
        {
            IDictionary<IFBlock, uint> signaturesDict = new Dictionary<IFBlock, uint>();

            // first, calculate the F-FB/FC signatures
            IFProgramFETree fProgramFeTree = CalculateFProgramFeTree();

            // A block can appear as several tree elements, and only the signature of its first
            // element is kept.
            foreach (var fBlockElement in fProgramFeTree.GetAllBlockFeElements())
            {
                if (!signaturesDict.ContainsKey(fBlockElement.FBlock))
                {
                    signaturesDict.Add(fBlockElement.FBlock, fBlockElement.BlockSignature.GetValue<uint>());
                }
            }

            // then of all F-F/FC blocks of the program whether they are internally used system blocks
            IEnumerable<IFBlock> blocks = cpu.FailsafeProgram.GetAllFBlocks();
            // These system library blocks, selected by IsSystemLibBlock, get 0 unless the tree
            // already gave them a signature.
            foreach (var blockFBlock in blocks.Where(IsSystemLibBlock))
            {
                if (!signaturesDict.ContainsKey(blockFBlock))
                {
                    signaturesDict.Add(blockFBlock, 0);
                }
            }

            // then of all cover idbs of the program
            foreach (var idbFBlock in blocks.Where(IsCoverIdb))
            {
                if (!signaturesDict.ContainsKey(idbFBlock))
                {
                    // Cover IDBs take the functional signature already stored in their block
                    // signature supplement, not one calculated from the tree.
                    signaturesDict.Add(idbFBlock, idbFBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value);
                }
            }

            // For a CPU named PLC_1, the base name passed on is "PLC_1_Conv_V13".
            SerializeFETree(fProgramFeTree, m_Cpu.Name + "_Conv_V13");

            return BlFactory.GetFunctionalSignaturesBlockData(
                fProgramFeTree.OverallSignature.GetValue<uint>(),
                fProgramFeTree.SystemSignature.GetValue<uint>(),
                signaturesDict);
        }

        /// <summary>
        /// Analyzes and transforms the failsafe program as functional element tree
        /// </summary>
        /// <returns>Functional element tree</returns>
        private IFProgramFETree CalculateFProgramFeTree()
        {
            // A new tree creator and source analyzer are built for each call. The analyzer is
            // disposed along with the signature determination when the using block ends.
            IFETreeCreator treeCreator = BlFactory.GetTreeCreator(BlFactory.GetDependencyResolution<IFNodeInfo, Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode>(), BlFactory.GetBlockParser());
            ISourceAnalyzer sourceAnalyzer = BlFactory.GetSourceAnalyzer(BlFactory.GetTreeBuilder(), treeCreator, m_Cpu);

            using (IFSignatureDetermination signatureDetermination = BlFactory.GetFSignatureDetermination(m_Cpu, sourceAnalyzer, false))
            {
                IFProgramFETree fProgramFeTree;
                // Only a successful functional run leads to the system signature step; otherwise
                // control falls through to the exception after the using block.
                if (signatureDetermination.DetermineSignature(FSignatureTypeGroup.FunctionalSignature, out fProgramFeTree))
                {
                    // The system determiner is seeded with the tree stored by the previous call
                    // and fills in its system signature. This call's result is ignored, so the
                    // tree is returned even if the system calculation fails.
                    signatureDetermination.DetermineSignature(FSignatureTypeGroup.SystemSignature, out fProgramFeTree);
                    return fProgramFeTree;
                }
            }
            // Reached only when the functional signature calculation returns false.
            throw new FunctionalSignatureCalculationException("Plain functional signature could not be calculated");
        }

        private void SerializeFETree(IFProgramFETree fProgramFeTree, string baseName)
        {
            // Serialization happens only when the developer setting for writing the FE file is
            // active; expert mode is passed on as the last argument.
            if (FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.Fs_L_V13_WriteFEFile))
            {
                BlFactory.GetFETreeSerializer().Serialize(
                    fProgramFeTree, baseName,
                    false,
                    FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.Fs_L_ExpertModeV13));
            }
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!m_Disposed)
            {
                m_Disposed = true;

                if (BlFactory != null)
                {
                    BlFactory.Dispose();
                    BlFactory = null;
                }
            }
        }

        /// <summary>
        /// Filter for system lib blocks
        /// </summary>
        private bool IsSystemLibBlock(IFBlock fBlock)
        {
            // The is check also returns false for a null extension, so no HasBlockExtension test
            // is needed here. A block qualifies only with system origin, a non-driver group, and
            // either the user FB interface role or the user IDB interface role in the
            // communication group.
            if (fBlock.FBlockExtension is IFLibraryBlock)
            {
                if (fBlock.FBlockExtension.Origin == BlockOrigin.SystemBlock)
                {
                    if ((fBlock.FBlockExtension.Group != BlockGroup.Driver))
                    {
                        if ((fBlock.FBlockExtension.Role == BlockMainRole.UserFBInterface) || ((fBlock.FBlockExtension.Role == BlockMainRole.UserIDBInterface) && (fBlock.FBlockExtension.Group == BlockGroup.Communication)))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Filter for cover idb
        /// </summary>
        private bool IsCoverIdb(IFBlock fBlock)
        {
            // Only instance data blocks with an extension, the user IDB interface role and the
            // driver group count as cover IDBs.
            if (fBlock is IFInstanceDataBlock)
            {
                if (fBlock.HasBlockExtension)
                {
                    if ((fBlock.FBlockExtension.Role == BlockMainRole.UserIDBInterface) && (fBlock.FBlockExtension.Group == BlockGroup.Driver))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
