/*
 * Collects the header data for a failsafe program printout from the F-CPU behind a controller
 * target. Protection state, consistency state, signatures and the last compile time are computed
 * once in the constructor and then read through read-only properties. Classic PLCs get the
 * signature over all classic blocks, while other PLCs get functional signatures from the signature
 * service. The class also groups library instructions used by the safety program into print data
 * libraries keyed by library GUID, and keeps adding to that grouping across calls. If there is no
 * working context or no valid F-CPU, the constructor stops early and the values stay at their
 * defaults.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Tia.AccessControl;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.Model.Common.Data;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.HwConfiguration.Foundation.API;
using Siemens.Welrator.Safety.HwCn.Abstractions;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.TypeModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Hwcn.BusinessLogic;
using Siemens.Welrator.Lang.Welrator.Libraries.Libraries;
using Siemens.Welrator.Lang.Model.Libraries.Templates;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Classic;
using Siemens.Welrator.Lang.Common.Internal;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
    /// <summary>
    /// This compiler class provides information for the printout.
    /// </summary>
    [CLSCompliant(false)]
    internal class FailsafePrintDataGeneral : IFailsafePrintDataGeneral
    {
        #region Fields

        private readonly IWorkingContext m_WorkingContext;
        private readonly ISafetyUmacAuthorization m_SafetyUmac;
        /// <summary>
        /// Stays null when the constructor returns early because there is no working context or no
        /// valid F-CPU.
        /// </summary>
        private readonly IFCpu m_FCpu;
        /// <summary>
        /// Assigned only on the non-classic path of the constructor, by
        /// UpdatePlainFunctionalSignatures.
        /// </summary>
        private IFunctionalSignatures m_PlainFunctionalSignatures;
        private readonly bool m_ProgramIsNotComplete;
        /// <summary>
        /// Libraries keyed by instruction group GUID; the dictionary is never cleared, so repeated
        /// GetUsedPrintDataLibraries calls add to the same set.
        /// </summary>
        private Dictionary<Guid, IFailsafePrintDataLibrary> m_Libs;

        #endregion Fields

        #region Properties

        private IClassicCompileFactory CompileFactory { get; }

        private IIecplInfoPublicFacade IecplInfo { get; }

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        #endregion Properties

        #region Structors

        internal FailsafePrintDataGeneral(ICoreObject controllerTarget, IWorkingContext workingContext, IFailsafeObjectFactory failsafeObjectFactory, 
                    IClassicCompileFactory compileFactory, IIecplInfoPublicFacade iecplInfo, ISafetyUmacAuthorization safetyUmac, bool programIsINotComplete)
        {
            CompileFactory = compileFactory;
            IecplInfo = iecplInfo;
            FailsafeObjectFactory = failsafeObjectFactory;
            m_WorkingContext = workingContext;
            m_SafetyUmac = safetyUmac;
            m_ProgramIsNotComplete = programIsINotComplete;
            m_Libs = new Dictionary<Guid, IFailsafePrintDataLibrary>();

            // Without a working context nothing can be loaded, so every value keeps its default:
            // signatures 0, timestamp DateTime.MinValue and the enum defaults.
            if (workingContext == null)
            {
                return;
            }

            IFCpu fCpu;
            // If the F-CPU cannot be created or is invalid, the object is returned with m_FCpu
            // still null.
            if (!failsafeObjectFactory.TryCreate<IFCpu>(controllerTarget, out fCpu) || !fCpu.IsValid)
            {
                return;
            }

            m_FCpu = fCpu;
            // Protection and consistency are computed for both classic and non-classic PLCs.
            UpdateProtectionState();
            UpdateConsistencyState();

            // On classic PLCs, SignatureOverAllBlocksInBlockFolder is filled and the plain
            // functional signatures are not computed.
            if (IecplUtilities.IsClassicPLC(controllerTarget))
            {
                UpdateSignatureOverClassicBlocks();
                UpdateTimestampLastCompile();
                UpdateSignatureLastCompile();
                return;
            }

            // On non-classic PLCs, SignatureOverAllBlocksInBlockFolder keeps its default of 0.
            UpdateSignatureLastCompile();
            UpdateTimestampLastCompile();
            UpdatePlainFunctionalSignatures();
        }

        #endregion Structors

        #region Methods

        /// <summary>
        /// Update internal print data protection state.
        /// </summary>
        private void UpdateProtectionState()
        {
            // Starts as Unprotected, and UMAC protection wins over a password, so a UMAC-protected
            // project whose program also has a password reports UmacProtected.
            FailsafeProgramProtectionState = FailsafeProgramProtectionState.Unprotected;

            if (m_SafetyUmac.IsProjectProtected)
            {
                FailsafeProgramProtectionState = FailsafeProgramProtectionState.UmacProtected;
            }
            else
            {
                if (m_FCpu.FailsafeProgram.HasPassword)
                {
                    FailsafeProgramProtectionState = FailsafeProgramProtectionState.PasswordProtected;
                }
            }
        }

        /// <summary>
        /// Update the internal consistency status.
        /// </summary>
        private void UpdateConsistencyState()
        {
            // Stays Unknown when the consistency check service cannot be loaded.
            ProgramConsistencyState = FailsafeConsistencyState.Unknown;

            // An incomplete program is reported as Uncompiled without asking the consistency check
            // service.
            if (m_ProgramIsNotComplete)
            {
                ProgramConsistencyState = FailsafeConsistencyState.Uncompiled;
            }
            else
            {
                IConsistencyCheckService consistencyCheck = m_WorkingContext.DlcManager.Load(Dlcs.ConsistencyCheckService) as IConsistencyCheckService;

                if (consistencyCheck != null)
                {
                    ProgramConsistencyState = consistencyCheck.GetConsistencyState(m_FCpu);
                }
            }
        }

        /// <summary>
        /// Update the stored signature from the last compile process.
        /// </summary>
        private void UpdateSignatureLastCompile()
        {
            // An uncompiled program reports 0 as its last compile signature.
            SignatureFromLastCompile = 0x00000000;

            if (m_FCpu.FailsafeProgram.Compiled)
            {
                SignatureFromLastCompile = m_FCpu.FailsafeProgram.OverallSignature;
            }
        }

        /// <summary>
        /// Update the stored last compile time stamp.
        /// </summary>
        private void UpdateTimestampLastCompile()
        {
            // DateTime.MinValue marks that the program has not been compiled.
            TimestampLastCompile = DateTime.MinValue;

            if (m_FCpu.FailsafeProgram.Compiled)
            {
                TimestampLastCompile = m_FCpu.FailsafeProgram.CompileTime;
            }
        }

        /// <summary>
        /// Update the signature over all classic blocks.
        /// </summary>
        private void UpdateSignatureOverClassicBlocks()
        {
            // Stays 0 if the program is not compiled or the signature service cannot be loaded.
            SignatureOverAllBlocksInBlockFolder = 0x00000000;

            if (m_FCpu.FailsafeProgram.Compiled)
            {
                // The signature service is loaded on demand for this one calculation.
                IFailsafeSignatureService signatureService =
                    m_WorkingContext.DlcManager.Load(Dlcs.FailsafeSignatureService) as IFailsafeSignatureService;

                if (signatureService != null)
                {
                    SignatureOverAllBlocksInBlockFolder = signatureService.CalculateOverallSignature(m_FCpu, true);
                }
            }
        }

        /// <summary>
        /// Update the plain functional signatures all blocks.
        /// </summary>
        private void UpdatePlainFunctionalSignatures()
        {
            // Starts from the empty signature set, so the getters below return its values when the
            // program is uncompiled or the service cannot be loaded.
            m_PlainFunctionalSignatures = FunctionalSignatures.EmptySignatures;
            if (m_FCpu.FailsafeProgram.Compiled)
            {
                IFailsafeSignatureService signatureService =
                    m_WorkingContext.DlcManager.Load(Dlcs.FailsafeSignatureService) as IFailsafeSignatureService;

                if (signatureService != null)
                {
                    m_PlainFunctionalSignatures = signatureService.CalculateFunctionalSignatures(m_FCpu, true);
                }
            }
        }

        #region Implementation of IFailsafePrintDataGeneral

        #region Signatures

        /// <summary>
        /// Signature of the complete program in the previous complete successful compile run.
        /// Not to be mixed with the signature over all classic blocks!
        /// </summary>
        public uint SignatureFromLastCompile
        {
            get;
            private set;
        }

        /// <summary>
        /// Signature over all classic blocks.
        /// </summary>
        public uint SignatureOverAllBlocksInBlockFolder
        {
            get;
            private set;
        }

        /// <summary>
        /// Overall functional signature.
        /// </summary>
        public uint PlainFunctionalOverallSignature
        {
            get
            {
                // Reads m_PlainFunctionalSignatures, which is assigned only on the non-classic
                // path of the constructor.
                return m_PlainFunctionalSignatures.FunctionalOverallSignature;
            }
        }

        /// <summary>
        /// Functional software relevant signature.
        /// </summary>
        public uint PlainFunctionalSoftwareSignature
        {
            get
            {
                return m_PlainFunctionalSignatures.FunctionalSoftwareSignature;
            }
        }

        /// <summary>
        /// Functional hardware relevant signature.
        /// </summary>
        public uint PlainFunctionalHardwareSignature
        {
            get
            {
                return m_PlainFunctionalSignatures.FunctionalHardwareSignature;
            }
        }

        /// <summary>
        /// Communication signature.
        /// </summary>
        public uint CommunicationAddressSignature
        {
            get
            {
                return m_PlainFunctionalSignatures.CommunicationAdressSignature;
            }
        }

        #endregion Signatures

        #region Timestamps

        /// <summary>
        /// Timestamp of the previous complete compile process.
        /// </summary>
        public DateTime TimestampLastCompile
        {
            get;
            private set;
        }

        #endregion

        #region Consistency

        /// <summary>
        /// Global FOM based failsafe program consistency state.
        /// </summary>
        public FailsafeConsistencyState ProgramConsistencyState
        {
            get;
            private set;
        }

        /// <summary>
        /// Indicates if the project is consistent at the moment.
        /// </summary>
        public bool IsProgramConsistent
        {
            get
            {
                // The four states listed return false and any other state returns true; for
                // example, Unknown (service unavailable) gives false.
                switch (ProgramConsistencyState)
                {
                    case FailsafeConsistencyState.HardwareInconsistent:
                    case FailsafeConsistencyState.Uncompiled:
                    case FailsafeConsistencyState.SoftwareInconsistent:
                    case FailsafeConsistencyState.Unknown:
                        return false;

                    default:
                        return true;
                }
            }
        }
        #endregion Consistency

        #region Protection

        public FailsafeProgramProtectionState FailsafeProgramProtectionState
        {
            get;
            private set;
        }

        public UmacMode UmacMode
        {
            get
            {
                // Queried from the UMAC authorization on every access instead of being cached in
                // the constructor.
                return m_SafetyUmac.GetUmacMode(m_FCpu);
            }
        }

        #endregion Protection

        #region Hosting

        /// <summary>
        /// Get all hosting (safety host) software units.
        /// </summary>
        public IEnumerable<string> FailsafeHostingSoftwareUnits
        {
            get
            {
                // A new list is built on each access; it is empty when the F-CPU is not in a units
                // environment, and otherwise holds the names of units marked as safety host.
                List<string> victims = new List<string>();
                if (m_FCpu.CpuInformation.IsFailsafeInUnitsEnvironment)
                {
                    victims.AddRange(m_FCpu.GetAllSoftwareUnits()
                        .Where(u => u.IsSafetyHost)
                        .Select(u => u.Name));
                }
                return victims;
            }
        }
        #endregion Hosting

        #region CompileWorkflow

        /// <summary>
        /// The compile workflow add-in used for the failsafe program.
        /// </summary>
        public string UsedCompileWorkflowAddIn
        {
            get
            {
                return m_FCpu.FProgramSettings.UsedCompileWorkflowAddIn;
            }
        }

        #endregion CompileWorkflow

        #endregion Implementation of IFailsafePrintDataGeneral

        #region Private Methods

        /// <summary>
        /// Public entry used by the factory; it passes straight to GetUsedLibs.
        /// </summary>
        public List<IFailsafePrintDataLibrary> GetUsedPrintDataLibraries(IFailsafeBlockTable failsafeBlockTable)
        {
            return GetUsedLibs(failsafeBlockTable);
        }

        /// <summary>
        /// Find all libraries which are used in the safety program.
        /// </summary>
        /// <param name="failsafeBlockTable"></param>
        private List<IFailsafePrintDataLibrary> GetUsedLibs(IFailsafeBlockTable failsafeBlockTable)
        {
            // Null elements and elements without a block are skipped, and only blocks of type
            // Vcontactor or Vinstruction are considered.
            foreach (IFailsafeBlockListElement e in failsafeBlockTable.AllBlocks.GetListElements(true))
            {
                if (e?.Block != null)
                {
                    if (e.Block.Blocktype == BlockClass.Vcontactor || e.Block.Blocktype == BlockClass.Vinstruction)
                    {
                        // The proxy is null for blocks that are not PLC library elements, which
                        // leaves coreBlock null so the block is skipped.
                        VelvoTroLibInstruction block = GetLibraryInstructionProxy(e.CoreObject);
                        // The instruction proxy's IECPLInstructionProxyData service, as a core
                        // object, becomes the library element key.
                        ICoreObject coreBlock = block?.GetService(typeof(IECPLInstructionProxyData)) as ICoreObject;
                        if (coreBlock != null)
                        {
                            // Libraries are grouped by the instruction's group GUID and elements
                            // are reused by id; for example, two blocks using the same library
                            // instruction give one library with one element, and AddPart is called
                            // once for each block.
                            IFailsafePrintDataLibrary newLib = AddLibrary(block.InstructionGroupId.Guid);
                            newLib?.AddElement(coreBlock).AddPart(e.CoreObject);
                        }
                    }
                }
            }

            // Returns every library collected so far, including those from earlier calls, as a new
            // list.
            return m_Libs.Values.ToList();
        }

        private VelvoTroLibInstruction GetLibraryInstructionProxy(ICoreObject part)
        {
            // Only objects whose IECPL kind is PlcLibElement are looked up in the library.
            if (IecplInfo.GetIECPLObject(part).Kind != BlockKind.PlcLibElement)
            {
                return null;
            }

            VelvoTroLibTargetAccess plcTarget = m_FCpu.LibTargetAccess;
            var lookupInsctruction = new LookupByLibObject(part);
            // The lookup result is null when nothing is found or it is not a
            // VelvoTroLibInstruction.
            return (plcTarget.LookupInLibrary(lookupInsctruction, null)) as VelvoTroLibInstruction;
        }

        private IFailsafePrintDataLibrary AddLibrary(Guid libraryGuid)
        {
            IFailsafePrintDataLibrary foundLib;
            // Each GUID gets its library object once; later calls return that same instance so
            // elements collect in it.
            if (!m_Libs.TryGetValue(libraryGuid, out foundLib))
            {
                foundLib = new FailsafePrintDataLibrary(libraryGuid, CompileFactory, FailsafeObjectFactory);
                m_Libs.Add(libraryGuid, foundLib);
            }

            return foundLib;
        }
        
        #endregion Private Methods

        #endregion Methods
    }
}
