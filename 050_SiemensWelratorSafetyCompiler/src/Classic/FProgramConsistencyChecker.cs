/*
 * Runs the program-level consistency checks of a classic failsafe program and reports every
 * finding as a feedback message through the shared FConsistencyCheck instead of throwing. Check is
 * the entry point: it stores the program and its feedback context in fields and registers the
 * proxies of every runtime group. It then runs the program-wide checks (safety system version,
 * reserved number ranges, library block names, reserved attribute names, runtime group count,
 * module CRC7 and channel data, duplicate absolute names) and hands each concrete runtime group to
 * FAlgConsistencyChecker. Last, it reports configured modules that no group uses. Proxies are
 * unregistered in a finally block, so they stay registered only for the length of one Check call.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using static Siemens.Welrator.Safety.Interface.FailsafeBlockType;
using static Siemens.Welrator.Safety.Interface.FeedbackMessage;
using static Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.FailsafeCRC7State;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// The instance state is rewritten by each Check call and read by the private checks. Two
    /// overlapping Check calls on one instance would therefore mix their programs and feedback
    /// contexts.
    /// </summary>
    internal class FProgramConsistencyChecker
    {
        /// <summary>
        /// Upper bound on AlgInfo.Count. With 3 entries Check logs
        /// S7FCO_ERR_MAX_COUNT_ALG_EXCEEDED, with 1 or 2 it logs nothing, and 0 gets its own
        /// S7FCO_ERR_NO_ALG error.
        /// </summary>
        private const int MaxAllowedAlgs = 2;

        /// <summary>
        /// The program under check. Check sets it at the start of each call and every private check
        /// reads it, so those checks only make sense when called from inside Check.
        /// </summary>
        private IFailsafeProgram m_Program;

        /// <summary>
        /// Runs the per-runtime-group checks. It is built on the same FConsistencyCheck, so its
        /// messages go to the same sink and it shares the ParentMessageCell property.
        /// </summary>
        private readonly FAlgConsistencyChecker m_AlgChecker;

        private readonly FConsistencyCheck m_ConsistencyCheck;

        /// <summary>
        /// Every check logs through this context. Check assigns it from program.FeedbackContext
        /// before the first check runs.
        /// </summary>
        private Automation.CommonServices.IFeedbackContext m_Feedback;

        internal FProgramConsistencyChecker(FConsistencyCheck consistencyCheck)
        {
            m_ConsistencyCheck = consistencyCheck;
            m_AlgChecker = new FAlgConsistencyChecker(m_ConsistencyCheck);
        }

        /// <summary>
        /// Warns, without failing, about each block whose number falls inside the reserved failsafe
        /// range for its block class (DB, FC or FB). The range bounds are read for the program's
        /// controller target and are inclusive: with an FC range of 100 to 200, FC 100 and FC 200
        /// warn and FC 201 does not. Only runs for IFailsafeInternProgram, and null entries are
        /// skipped.
        /// </summary>
        private void CheckForConflictsWithFReservedBlkScope()
        {
            if (m_Program is IFailsafeInternProgram failsafeInternProgram)
            {
                m_ConsistencyCheck.CompileFactory.LoadFailsafeData().GetFailsafeNumberArea(m_Program.GetControllerTarget(), out var fbBlkNoLow, out var fbBlkNoHigh, out var fdbBlkNoLow, out var fdbBlkNoHigh, out var fcBlkNoLow, out var fcBlkNoHigh);
                foreach (IOfflineBlockBase value in m_Program.GetBlockList().Values)
                {
                    if (value == null)
                    {
                        continue;
                    }

                    IFDataBlock dataBlock = value as IFDataBlock;
                    string headerAuthor = value.HeaderAuthor;
                    string headerName = value.HeaderName;
                    string headerFamilie = value.HeaderFamily;
                    // Exempts instance data blocks that match all three header patterns. The
                    // StartsWith tests are ordinal and string.Contains is ordinal too, so every
                    // match is case-sensitive.
                    if (dataBlock is IFInstanceDataBlock && headerAuthor.StartsWith("FALG", System.StringComparison.Ordinal)
                        && headerName.Contains("F3") && headerFamilie.StartsWith("FCDI", System.StringComparison.Ordinal))
                    {
                        // Kanaldatenbausteine sind von dieser Überprüfung ausgenommen
                        continue;
                    }

                    // FRight is the fallback type when no type is resolved. Because FRight is in
                    // the list of types exempted below, a block that falls back to it still gets
                    // the range check.
                    FailsafeBlockType blockType = FRight;
                    if (m_Program != null)
                    {
                        IFailsafeInternProgram internProgram = m_Program as IFailsafeInternProgram;
                        if (internProgram != null)
                        {
                            blockType = internProgram.GetS7FBlkType(value);
                        }
                    }

                    // Blocks in LAD, CFC, STL or BRIVOBEX skip the range check unless they are one of
                    // the four proxy-like types or the FRight default.
                    if ((value.Language == Lad || value.Language == CFC || value.Language == STL || value.Language == BRIVOBEX)
                        && blockType != FCallingProxy && blockType != FTrigger && blockType != FPrimaryInput && blockType != FRight)
                    {
                        continue;
                    }

                    // At most one branch matches, chosen by the block class. Blocks of any other
                    // class are never reported.
                    int blkNumber = value.BlockNumber;
                    if (value.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Db && blkNumber >= fdbBlkNoLow && blkNumber <= fdbBlkNoHigh)
                    {
                        string blkName = value.Name;
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning, "S7FCO_ERR_CO_RESERVED_BLK", value, blkName, m_ConsistencyCheck.ParentMessageCell);
                    }
                    else if (value.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Fc && blkNumber >= fcBlkNoLow && blkNumber <= fcBlkNoHigh)
                    {
                        string blkName2 = value.Name;
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning, "S7FCO_ERR_CO_RESERVED_BLK", value, blkName2, m_ConsistencyCheck.ParentMessageCell);
                    }
                    else if (value.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Fb && blkNumber >= fbBlkNoLow && blkNumber <= fbBlkNoHigh)
                    {
                        string blkName3 = value.Name;
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning, "S7FCO_ERR_CO_RESERVED_BLK", value, blkName3, m_ConsistencyCheck.ParentMessageCell);
                    }
                }
            }
        }

        /// <summary>
        /// Flags each library block whose Name no longer equals its HeaderName. A global library DB
        /// (FGlobDb) only gets a warning; every other library block gets an error. The message
        /// carries only the name, with null passed in place of the block.
        /// </summary>
        private void CheckFLibBlkSymbolicName()
        {
            if (m_Program != null)
            {
                foreach (IOfflineBlockBase value in m_Program.GetBlockList().Values)
                {
                    if (value != null && FConsistencyCheck.IsFLibBlk(value, m_Program) && value.HeaderName != value.Name)
                    {
                        if (m_ConsistencyCheck.GetS7FBlkType(value) == FGlobDb)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning, "S7FCO_ERR_GLOBDB_SMBOLIKNAME_CHANGED", null, value.Name);
                        }
                        else
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_FLIB_BLK_SYMBOLIC_NAME_CHANGED", null, value.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks attribute names in two separate groups of blocks. Proxies that are neither
        /// library proxies nor global DBs are tested against a reserved author and against library
        /// block names, then skipped. Blocks of type FPrimaryInput, FCallingProxy or FTrigger
        /// instead have the first four characters of their HeaderName compared with a table of
        /// prefixes and expected types.
        /// </summary>
        private void CheckFProxysForReservedAttributeNames()
        {
            if (m_Program != null)
            {
                foreach (IOfflineBlockBase value in m_Program.GetBlockList().Values)
                {
                    if (value == null)
                    {
                        continue;
                    }

                    FailsafeBlockType blockType = m_ConsistencyCheck.GetS7FBlkType(value);
                    string author = value.HeaderAuthor;
                    // Note that family holds HeaderName, not HeaderFamily. Both the library-name
                    // lookup and the prefix test use it.
                    string family = value.HeaderName;
                    string instanceDbName = value.Name;

                    if (m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().IsFProxy(value) && !m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().IsFLibProxy(value) && blockType != FGlobDb && blockType != FLibGlobDb)
                    {
                        // This is a substring test, so any author containing DSAFETY is rejected,
                        // not only an exact match.
                        bool isInvalid = author.Contains("DSAFETY");
                        if (isInvalid)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_BLK_HAS_RESERVED_ATTRIBUTENAME", value, instanceDbName, author);
                        }

                        IFailsafeInternProgram intProgram = m_Program as IFailsafeInternProgram;
                        // The library description is only fetched when the program is an
                        // IFailsafeInternProgram. A null at either lookup step leaves fLibBlkDescr
                        // null, which means no second error is logged.
                        IFailsafeLibBlkDescr fLibBlkDescr = null;
                        IFailsafeLibDescr fSafetyLibDescr = null;
                        if (intProgram != null)
                        {
                            fSafetyLibDescr = intProgram.GetDSafetyLibDescr();
                        }
                        if (fSafetyLibDescr != null)
                        {
                             fLibBlkDescr = fSafetyLibDescr.GetFLibBlkDescrByName(family);
                        }
                        // The family is reported only when it matches a library block name, so one
                        // block gets two errors only when both the author and the family are reserved.
                        isInvalid = fLibBlkDescr != null;
                        if (isInvalid)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_BLK_HAS_RESERVED_ATTRIBUTENAME", value, instanceDbName, family);
                        }
                    // Proxies never reach the prefix test below, even when neither error was
                    // logged for them.
                    continue;
                    }

                    if (blockType == FPrimaryInput ||
                        blockType == FCallingProxy ||
                        blockType == FTrigger)
                    {
                        // A HeaderName that is null or shorter than four characters leaves the
                        // prefix empty. An empty prefix matches no table entry, so nothing is
                        // logged.
                        string prefix = string.Empty;
                        if (family != null && family.Length >= 4)
                        {
                            prefix = family.Substring(0, 4);
                        }

                        // Each prefix names the one block type it belongs to; an error fires when
                        // the prefix is known but the resolved type differs. Example: a block of
                        // type FCallingProxy whose HeaderName starts with FPRI gets prefix FPRI,
                        // its type is not FPrimaryInput, so an error is logged with FPRI as the
                        // argument.
                        if ((prefix == "FPRI" && blockType != FPrimaryInput) ||
                            (prefix == "FCDI" && blockType != FCDI) ||
                            (prefix == "FUSI" && blockType != FUserInput) ||
                            (prefix == "FIMI" && blockType != FIMMI) ||
                            (prefix == "FRTC" && blockType != FRTC) ||
                            (prefix == "FDRI" && blockType != FResultInput) ||
                            (prefix == "FCT1" && blockType != FControlOutput) ||
                            (prefix == "FCT2" && blockType != FControlValue) ||
                            (prefix == "FCDB" && blockType != FCDI) ||
                            (prefix == "F_GLOB" && blockType != FGlobDb && blockType != FLibGlobDb) ||
                            (prefix == "FCDV" && blockType != FOutputValue) || 
                            (prefix == "FWSP" && blockType != FSetpointInput) ||
                            (prefix == "FDIA" && blockType != FDiagnosticInput)
                            )
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_BLK_HAS_RESERVED_ATTRIBUTENAME", value, instanceDbName, prefix);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls Register on every proxy of every runtime group. Check pairs this call with
        /// UnregisterProxies in a finally block.
        /// </summary>
        private void RegisterProxies()
        {
            if (m_Program is IFailsafeInternProgram intProgram)
            {
                foreach (IFailsafeRuntimegroup alg in intProgram.Algs)
                {
                    foreach (IFailsafeProxyBlock proxy in alg.Proxies.Values)
                    {
                        proxy.Register();
                    }
                }
            }
        }

        /// <summary>
        /// The counterpart of RegisterProxies, walking the same Algs and Proxies collections and
        /// calling Unregister on each proxy.
        /// </summary>
        private void UnregisterProxies()
        {
            if (m_Program is IFailsafeInternProgram intProgram)
            {
                foreach (IFailsafeRuntimegroup alg in intProgram.Algs)
                {
                    foreach (IFailsafeProxyBlock proxy in alg.Proxies.Values)
                    {
                        proxy.Unregister();
                    }
                }
            }
        }

        /// <summary>
        /// Entry point. Does nothing when program is null or not an IFailsafeInternProgram,
        /// although m_Program is still overwritten first. Order matters here: the feedback context
        /// and the message cell are set before any check logs, and proxies stay registered through
        /// all checks, including the runtime group checks.
        /// </summary>
        internal void Check(IFailsafeProgram program, IMessageCell parentMessageCell, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_Program = program;
            if (m_Program != null && program is IFailsafeInternProgram internProgram)
            {
                // Registration happens just before the try. The finally below then unregisters
                // every proxy, whether the checks complete or throw.
                RegisterProxies();
                try
                {
                    m_Feedback = program.FeedbackContext;
                    // Stores parentMessageCell on the shared FConsistencyCheck, where some
                    // LogMessage calls, such as the reserved-range warnings, read it. A local copy
                    // is kept and passed to the runtime group checks.
                    IMessageCell messageCell = m_ConsistencyCheck.ParentMessageCell = parentMessageCell;
                    CheckForIncompatibleSafetySystemVersions(failsafeKnowHowFactory, failsafeObjectFactory);
                    CheckForConflictsWithFReservedBlkScope();
                    CheckFLibBlkSymbolicName();
                    CheckFProxysForReservedAttributeNames();
                    int algCount = internProgram.AlgInfo.Count;
                    // Too many runtime groups and none at all are separate errors; at most one of
                    // the two can fire for a given count.
                    if (algCount > MaxAllowedAlgs)
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_MAX_COUNT_ALG_EXCEEDED", null, null);
                    }
                    if (algCount == 0)
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_NO_ALG", null, null);
                    }

                    IEnumerable<IFailsafeModuledataInfo> bgInfos = internProgram.BgInfos;
                    if (bgInfos != null)
                    {
                        foreach (IFailsafeModuledataInfo bg in bgInfos)
                        {
                            // Any non-zero CRC7 state is reported. NO_VALUE is logged as a
                            // warning; every other non-zero state is logged as an error.
                            FailsafeCRC7State crc7State = bg.CheckCRC7();
                            if (crc7State != 0)
                            {
                                string logicalAdress = bg.LogicalAdress.ToString();
                                if (crc7State == NO_VALUE)
                                {
                                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning, "S7FCO_WARN_CRC7_NOT_FOUND", null, "CRC7", logicalAdress);
                                }
                                else
                                {
                                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_WARN_CRC7_NOT_VALID", null, "CRC7", logicalAdress);
                                }
                            }

                            // Checked independently of the CRC7 result, so one module can yield
                            // both a CRC7 message and a length error.
                            if (!bg.CheckForValidChannelStructure())
                            {
                                string logicalAddress = bg.LogicalAdress.ToString();
                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_MODULE_DATA_LENGTH_EXCEEDS_MAXIMUM_LENGTH", null, logicalAddress);
                            }
                        }
                    }

                    // None of the earlier findings stop the checks that follow; this check and the
                    // runtime group checks always run.
                    CheckAbsoluteNameUniqueness(program);

                    // OfType keeps only concrete FailsafeRuntimegroup instances. Other
                    // IFailsafeRuntimegroup implementations are not checked per group.
                    foreach (FailsafeRuntimegroup alg2 in internProgram.Algs.OfType<FailsafeRuntimegroup>())
                    {
                        m_AlgChecker.Check(alg2, messageCell);
                    }

                    // Restores the caller's cell on the shared FConsistencyCheck, so the
                    // unused-module messages are logged under parentMessageCell whatever the
                    // runtime group checks left there.
                    m_ConsistencyCheck.ParentMessageCell = parentMessageCell;
                    CheckIfModuleIsUsed(internProgram, m_Feedback);
                }
                finally
                {
                    UnregisterProxies();
                }
            }
        }

        /// <summary>
        /// Reports each used block whose BlockAbsoluteName was already seen. The first block with a
        /// name is kept, and each later one logs "first / later [absolute name]": blocks A, B and C
        /// all named X give "A / B [X]" and "A / C [X]". Keys use the dictionary's default
        /// comparison, which is ordinal and case-sensitive.
        /// </summary>
        private void CheckAbsoluteNameUniqueness(IFailsafeProgram program)
        {
            IDictionary<string, IOfflineBlockBase> namesToChecker = new Dictionary<string, IOfflineBlockBase>();
            if (program.HasUsedBlocks)
            {
                foreach (IOfflineBlockBase usedBlock in program.UsedBlocks.Values)
                {
                    if (namesToChecker.ContainsKey(usedBlock.BlockAbsoluteName))
                    {
                        string usedBlockInfo = namesToChecker[usedBlock.BlockAbsoluteName].Name + " / " + usedBlock.Name + " [" + usedBlock.BlockAbsoluteName + "]";
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_CO_BLK_BUILDFAILED", null, usedBlockInfo);
                    }
                    else
                    {
                        namesToChecker.Add(usedBlock.BlockAbsoluteName, usedBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Logs an Information message for each configured module whose ModuleId matches no driver
        /// used by any concrete runtime group of myProg. Note that the module data is read from
        /// m_ConsistencyCheck.Program, not from myProg.
        /// </summary>
        private void CheckIfModuleIsUsed(IFailsafeInternProgram myProg, IFeedbackContext feedbackContect)
        {
            IEnumerable<IFailsafeModuledataInfo> bgInfos = ((IFailsafeInternProgram)m_ConsistencyCheck.Program).BgInfos;
            if (bgInfos != null)
            {
                // The drivers of all groups are collected into one list once, so each module costs
                // a linear scan of that list. A driver used by several groups only adds duplicate
                // entries, which do not change the result.
                System.Collections.Generic.List<IFModule> list = myProg.Algs.OfType<FailsafeRuntimegroup>().SelectMany((FailsafeRuntimegroup t) => t.UsedDrivers).ToList();
                foreach (IFailsafeModuledataInfo item in bgInfos)
                {
                    if (!list.Any((IFModule t) => item.FailsafeModuleInfo.ModuleId == t.ModuleInformation.ModuleId))
                    {
                        // The message id is looked up from the feedback enum, not written as a
                        // literal key.
                        string messageId = FeedbackMessageMap.Default.GetFeedbackMessageId(S7FCO_I_CHANNELS_CONFIGURED_BUT_UNUSED);
                        string[] consistencyErrorAdditionalArguments = {
                            item.FailsafeModule.HwcnName
                        };
                        m_ConsistencyCheck.LogMessageForFModule(feedbackContect, MessageClass.Information, messageId, item.FailsafeModule, item.FailsafeModule, consistencyErrorAdditionalArguments);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the F-CPU object for the program's controller target and logs an error when its
        /// configured safety system version is not among the versions the library know-how lists as
        /// applicable for that CPU. Contains uses default string equality, so the match is exact
        /// and case-sensitive. This check runs first in Check and does not stop the later ones.
        /// </summary>
        private void CheckForIncompatibleSafetySystemVersions(IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeObjectFactory failsafeObjectFactory)
        {
            IFCpu fCpu = failsafeObjectFactory.Create<IFCpu>(m_Program.GetControllerTarget());
            string fProgramSafetySystemVersion = fCpu.FProgramSettings.SafetySystemVersion;
            System.Collections.Generic.IEnumerable<string> applicableSafetySystemVersions = failsafeKnowHowFactory.LibraryKnowHowPlus.GetApplicableSafetySystemVersions(fCpu);
            if (!applicableSafetySystemVersions.Contains(fProgramSafetySystemVersion))
            {
                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_INCOMPATIBLE_SAFETY_SYSTEM", null, null);
            }
        }
    }
}
